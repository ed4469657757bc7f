/*
 * Tracks the one timed item in use and refreshes slot names, prices and counts from the server.
 * Btn_Use posts item_use, starts a local 3600-second timer and locks all four Use buttons. The
 * server reply triggers a ping, and the ping's reply supplies the new count for the slot held in
 * Inherence. Update counts itemtime down each frame, mirrors it into UserInfo.SetItemTime, and
 * clears the saved time and type once it reaches zero after a start. MainStart reapplies the
 * locked state when a saved timer is still running after the item list loads.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

//====================================================================
// 인벤토리 값 갱신 
//====================================================================

public class InventoryRenewal : SingletonMono<InventoryRenewal>
{
    /// <summary>
    /// Names from get_itemList, indexed by slot number minus one; InventoryText reads them for the
    /// in-use label.
    /// </summary>
    public string[] NewItemName = new string[4];
    /// <summary>
    /// Slot number 1 to 4 of the item in use; onCallbackSucessedNum uses it to choose which count
    /// field to read.
    /// </summary>
    public int Inherence;
    public bool itemuse;
    public float itemtime;
    /// <summary>
    /// Stays false until MainStart or Btn_Cooltime runs, so Update does not reset UserInfo before
    /// any item has started.
    /// </summary>
    bool startSwitch = false;

    /// <summary>
    /// Copies the saved timer and item type from UserInfo; MainStart passes Inherence to
    /// ItemSetText, so the label matches only after this has run.
    /// </summary>
    public void StartItemTime()
    {
        itemtime = SingletonSc<UserInfo>.instance.SaveItemTime;
        Inherence = SingletonSc<UserInfo>.instance.SaveItemType;
    }

    public void MainStart()
    {
        itemuse = true;
        // Disables the Use button on all four slots, so only one timed item can run at a time.
        for (int k = 1; k < 5; k++)
        {
            GameObject ItemUse = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + k).transform.Find("Item_Use").gameObject;
            GameObject ItemUseText = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + k).Find("Item_Use").Find("Item_Text").gameObject;
            GameObject ItemUseTextMenu = GameObject.Find("Panel").transform.Find("Win_base").Find("ItemUseText").gameObject;
            GameObject ItemTextManager = GameObject.Find("InventoryText").gameObject;
            ItemUse.GetComponent<Button>().interactable = false;
            ItemUseText.GetComponent<Text>().text = $"<color=red>대기중</color>";
            ItemTextManager.GetComponent<InventoryText>().ItemSetText(Inherence);
        }
        startSwitch = true;
    }

    void Update()
    {
        // Both checks run in the same frame, so the frame that takes itemtime to zero also resets.
        // For example, 0.01 minus a deltaTime of 0.016 gives -0.006, and the reset happens in that
        // same Update.
        if (itemtime > 0)
        {
            TimeUpdate();
        }
        if (itemtime <= 0)
        {
            // itemuse and startSwitch together limit the reset to once per use; clearing itemuse
            // stops it from repeating.
            if (itemuse == true)
            {
                if (startSwitch == true)
                {
                    itemuse = false;
                    GameObject.Find("InventoryText").gameObject.GetComponent<InventoryText>().StartText = false;
                    SingletonSc<UserInfo>.instance.SetItemTime = 0f;
                    SingletonSc<UserInfo>.instance.SetItemType = 0;
                }
            }
        }
    }

    private void TimeUpdate()
    {
        // The last frame can leave a small negative value, which is also written to UserInfo;
        // InventoryText treats anything at or below zero as no item.
        itemtime -= Time.deltaTime;
        SingletonSc<UserInfo>.instance.SetItemTime = itemtime;
    }

    public void InventoryUpdate()
    {
        // get_itemList hits PostRequest's function-only branch, so the user value added by
        // SendFunctionValue is not sent.
        HttpNetworkManager.instance.SendFunctionValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "get_itemList", null, null, onCallbackSucessedSerial, onCallbackFailedSerial);
    }
    void onCallbackSucessedSerial(string InValue)
    {
        // Expects a top-level array whose first element holds ResponseStatusCode.Data as an array
        // of objects with string name and price.
        JsonData collect = JsonMapper.ToObject(InValue)[0]["ResponseStatusCode"]["Data"];

        // The list must have at most four entries, since NewItemName holds four and the slots run
        // from Item_Space1 to Item_Space4.
        for (int k = 0; k < collect.Count; k++)
        {
            GameObject Invenobject = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + (k + 1)).gameObject;
            string name = (string)collect[k]["name"];
            string price = (string)collect[k]["price"];
            Invenobject.GetComponent<InventoryData>().ItemSetName(name);
            Invenobject.GetComponent<InventoryData>().ItemSetPrice(int.Parse(price));
            NewItemName[k] = name;

            // MainStart runs only after the fourth entry, so the in-use label can use the fresh
            // names; a list with fewer entries never triggers it.
            if (k == 3)
            {
                if (SingletonSc<UserInfo>.instance.SaveItemTime != 0)
                {
                    MainStart();
                }
            }
        }
    }
    void onCallbackSucessedNum(string InValue)
    {
        // Brackets are removed so an array-wrapped reply parses as a single object whose Data
        // holds item01 to item04 as strings; for example, Inherence 3 reads item03.
        JsonData collect = JsonMapper.ToObject(InValue.Replace("[", "").Replace("]", ""))["ResponseStatusCode"]["Data"];

        string _itemnum = (string)collect[$"item0{Inherence}"];
        GameObject Invenobject = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + Inherence).gameObject;
        Invenobject.GetComponent<InventoryData>().ItemSetNum(int.Parse(_itemnum));
    }

    void onCallbackSucessedItemUse(string InValue)
    {
        // The item_use reply body is not read; the follow-up ping returns the updated counts.
        HttpNetworkManager.instance.SendOnceValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "null", "0", onCallbackSucessedNum, onCallbackFailedSerial);
    }

    void onCallbackFailedSerial(string InValue)
    {
        Debug.Log("InventoryRenewal Error");
    }

    /// <summary>
    /// Inherence is set before the request so that the ping reply updates the right slot.
    /// </summary>
    public void Btn_Use(int ItemInherence, int ItemNum)
    {
        Inherence = ItemInherence;
        Btn_Cooltime(ItemInherence, ItemNum);
    }

    private void Btn_Cooltime(int ItemInherence, int ItemNum)
    {
        // Each branch sends item_use with itemidx set to the slot number and starts the
        // 3600-second timer right away, without waiting for the server. Any other number only
        // logs, but the loop below still locks the buttons.
        if (ItemInherence == 1)
        {
            HttpNetworkManager.instance.SendFunctionValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "item_use", ItemInherence.ToString(), null, onCallbackSucessedItemUse, onCallbackFailedSerial);
            itemtime = 3600;
            itemuse = true;
            SingletonSc<UserInfo>.instance.SetItemType = 1;
        }
        else if (ItemInherence == 2)
        {
            HttpNetworkManager.instance.SendFunctionValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "item_use", ItemInherence.ToString(), null, onCallbackSucessedItemUse, onCallbackFailedSerial);
            itemtime = 3600;
            itemuse = true;
            SingletonSc<UserInfo>.instance.SetItemType = 2;
        }
        else if (ItemInherence == 3)
        {
            HttpNetworkManager.instance.SendFunctionValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "item_use", ItemInherence.ToString(), null, onCallbackSucessedItemUse, onCallbackFailedSerial);
            itemtime = 3600;
            itemuse = true;
            SingletonSc<UserInfo>.instance.SetItemType = 3;
        }
        else if (ItemInherence == 4)
        {
            HttpNetworkManager.instance.SendFunctionValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "item_use", ItemInherence.ToString(), null, onCallbackSucessedItemUse, onCallbackFailedSerial);
            itemtime = 3600;
            itemuse = true;
            SingletonSc<UserInfo>.instance.SetItemType = 4;
        }
        else
        {
            Debug.Log("해당되는 인벤토리가 없음");
        }

        for (int k = 1; k < 5; k++)
        {
            GameObject ItemUse = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + k).transform.Find("Item_Use").gameObject;
            GameObject ItemUseText = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + k).Find("Item_Use").Find("Item_Text").gameObject;
            GameObject ItemUseTextMenu = GameObject.Find("Panel").transform.Find("Win_base").Find("ItemUseText").gameObject;
            GameObject ItemTextManager = GameObject.Find("InventoryText").gameObject;
            ItemUse.GetComponent<Button>().interactable = false;
            ItemUseText.GetComponent<Text>().text = $"<color=red>대기중</color>";
            ItemTextManager.GetComponent<InventoryText>().ItemSetText(ItemInherence);
        }
        startSwitch = true;
    }
}
