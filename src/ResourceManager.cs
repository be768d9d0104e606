/*
 * Synchronous Resources.Load wrappers that pass the loaded asset to a callback. The callback never
 * runs if nothing loads, or if LoadGameObject's asset is not a GameObject.
 */
using System;
using UnityEngine;

public class ResourceManager
{
    public static void LoadGameObject(string path, Action<GameObject> callback)
    {
        GameObject go = Resources.Load(path) as GameObject;
        if (go != null)
        {
            callback(go);
        }
    }

    public static void LoadRes(string path, Action<object[]> callback)
    {
        var temp = Resources.Load(path);
        if (temp != null)
        {
            // The single loaded asset is wrapped in a one-element array.
            callback(new object[] { temp });
        }
    }
}
