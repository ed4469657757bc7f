/*
 * Extends Transform with helpers that build hierarchy path names, test nesting depth, find a
 * descendant's component by name, and wire UI Button or Toggle callbacks. The wiring methods
 * resolve their target through FindChild and return null, registering nothing, when no match is
 * found.
 */
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Walks up to the root, putting each ancestor name in front with InSplit, so a Button under
    /// Panel under Canvas gives Canvas/Panel/Button.
    /// </summary>
    public static string GetFullName(this Transform tr, string InSplit = "/")
	{
		var sObjectName = tr.name;
		while (tr.parent != null)
		{
			tr = tr.parent;
			sObjectName = tr.name + InSplit + sObjectName;
		}
		return sObjectName;
	}

	/// <summary>
	/// Returns false once the walk meets InStepCount + 2 ancestors; with InStepCount 1, two
	/// ancestors pass and three fail.
	/// </summary>
	public static bool IsStepInnerCheck(this Transform tr, int InStepCount)
	{
		var iCount = 0;
		while (tr.parent != null)
		{
			tr = tr.parent;
			if (InStepCount < iCount)
			{ return false; }
			++iCount;
		}
		return true;
	}

	/// <summary>
	/// Builds the path from just below the ancestor named InParentName down to tr, climbing at most
	/// InStepCount levels. With Canvas/Panel/Button, Canvas and a step count of 1, one step gives
	/// Panel/Button and true; with 0 it fails.
	/// </summary>
	public static bool IsStepInnerCheckFullName(this Transform tr, out string outString, string InParentName, int InStepCount, string InSplit = "/")
	{
		string sObjectName = tr.name;
		int iCount = 0;

		if (sObjectName.IndexOf(' ') != -1)
		{
			outString = string.Empty;
			return false;
		}

		if (tr.parent != null && tr.parent.name.Equals(InParentName))
		{
			outString = sObjectName;
			return true;
		}
		
		// Reaching the root without meeting InParentName still returns true, with the path built
		// so far.
		while (tr.parent != null && tr.parent.name != InParentName)
		{
			if (InStepCount <= iCount)
			{
				outString = string.Empty;
				return false;
			}
			tr = tr.parent;
			sObjectName = tr.name + InSplit + sObjectName;
			++iCount;
		}
		outString = sObjectName;
		return true;
	}

    public static T FindChild<T>(this Transform tr, string InFindChild) where T : Component
    {
        return FindInAllChild<T>(tr, InFindChild);
	}

    /// <summary>
    /// Checks tr, then a direct child found by Transform.Find, then recurses depth-first in child
    /// order. A direct child match that lacks T returns null at once, without searching deeper.
    /// </summary>
    static T FindInAllChild<T>(this Transform tr, string InFindChild) where T : Component
    {
        if(tr.name.Equals(InFindChild) == true)
            return tr.GetComponent<T>();

        Transform Target = tr.Find(InFindChild);
        if (Target != null)
            return Target.GetComponent<T>();

        var Childs = tr.childCount;
        for (int i = 0; i < Childs; ++i)
        {
            T result = FindInAllChild<T>(tr.GetChild(i), InFindChild);
            if (result != null)
                return result;
        }
        return null;
    }

    public static Toggle SetToggleAction(this Transform tr, string InButtonObjectName, Action<bool> InCallBack)
    {
        var toggle = FindChild<Toggle>(tr, InButtonObjectName);
        if (toggle == null)
            return null;

        // Listeners are added, not replaced, so wiring the same toggle twice runs the callback
        // twice per change.
        toggle.onValueChanged.AddListener((bool bValue) => { InCallBack(bValue); });
        return toggle;
    }

    public static Button SetButtonAction_Down(this Transform tr, string InButtonObjectName, Action InCallBack)
    {
        var button = FindChild<Button>(tr, InButtonObjectName);
        if (button == null)
            return null;

        button.onClick.AddListener(() => { InCallBack(); });
        return button;
    }
    public static Button SetButtonAction(this Transform tr, string InButtonObjectName, Action InCallBack)
    {
        var button = FindChild<Button>(tr, InButtonObjectName);
        if (button == null)
            return null;

        button.onClick.AddListener(() => { InCallBack(); });
        return button;
    }
    public static Button SetButtonAction<T>(this Transform tr, string InButtonObjectName, Action<T> InCallBack, T InValue)
    {
        var button = FindChild<Button>(tr, InButtonObjectName);
        if (button == null)
            return null;

        // InValue is captured at registration, so every click passes that same value.
        button.onClick.AddListener(() => { InCallBack(InValue); });
        return button;
    }
    public static Button SetButtonAction<T1, T2>(this Transform tr, string InButtonObjectName, Action<T1, T2> InCallBack, T1 InValue1, T2 InValue2)
    {
        var button = FindChild<Button>(tr, InButtonObjectName);
        if (button == null)
            return null;

        button.onClick.AddListener(() => { InCallBack(InValue1, InValue2); });
        return button;
    }
    public static Button SetButtonAction<T1, T2, T3>(this Transform tr, string InButtonObjectName, Action<T1, T2, T3> InCallBack, T1 InValue1, T2 InValue2, T3 InValue3)
    {
        var button = FindChild<Button>(tr, InButtonObjectName);
        if (button == null)
            return null;

        button.onClick.AddListener(() => { InCallBack(InValue1, InValue2, InValue3);  });
        return button;
    }
    public static Button SetButtonAction<T1, T2, T3, T4>(this Transform tr, string InButtonObjectName, Action<T1, T2, T3, T4> InCallBack, T1 InValue1, T2 InValue2, T3 InValue3, T4 InValue4)
    {
        var button = FindChild<Button>(tr, InButtonObjectName);
        if (button == null)
            return null;

        button.onClick.AddListener(() => { InCallBack(InValue1, InValue2, InValue3, InValue4); });
        return button;
    }
}
