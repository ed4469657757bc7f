/*
 * Creates one shared T with new T() on first read of instance; its constructor calls OnCreated for
 * setup.
 */
using UnityEngine;

public class SingletonSc<T> where T : new() {
    private static T _instance;
    public static T instance {
        get {
            if( null == _instance ) { 
                _instance = new T();
            }

            return _instance;
        }
    }

    protected SingletonSc() {
        OnCreated();
    }

    protected virtual void OnCreated() { }
}
