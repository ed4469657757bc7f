/*
 * Gives each MonoBehaviour type T one object that survives scene loads. The first Awake claims the
 * static slot and keeps its root alive, later copies destroy themselves, and subclasses hook in
 * through OnAwake and OnStart.
 */
using System;
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour {
    protected static T _instance;
    public static T instance {
        get {
            // Adding T through the GameObject constructor runs Awake at once, which fills
            // _instance before the return.
            if( null == _instance ) { 
                new GameObject( typeof( T ).ToString(), new Type[] { typeof( T ) } );
            }

            return _instance;
        }
    }

    void Awake() {
        if( null == _instance ) { 
            _instance = gameObject.GetComponent<T>();
            if( null != _instance.gameObject.transform.root ) {
                DontDestroyOnLoad( _instance.gameObject.transform.root );
            }
            else {
                DontDestroyOnLoad( _instance.gameObject );
            }
            OnAwake();
        }
        else {
            Debug.LogError( "[SingletonMono Error] SingletonMono was duplicated." + this );
            Destroy( gameObject );
        }
    }

    void Start() {
        OnStart();
    }

    protected virtual void OnAwake() {
        
    }

    protected virtual void OnStart() {
        
    }
}
