/*
 * Uses the same pattern as the web request helper but with the older WWW class. The lazy ins
 * property finds a scene object named WWWHelper or creates a persistent one. Request starts
 * _Request on it, and _Request yields until the download ends, logs any error and hands the WWW to
 * the callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class WWWHelper : MonoBehaviour
{
    private static WWWHelper _ins;
    private static WWWHelper ins
    {
        get
        {
            if (_ins == null)
            {
                GameObject[] arr = Resources.FindObjectsOfTypeAll<GameObject>();
                foreach (GameObject go in arr)
                {
                    if (go.name == typeof(WWWHelper).Name)
                    {
                        if (go.scene.name != null)
                        {
                            _ins = go.GetComponent<WWWHelper>();
                            break;
                        }
                    }
                }
            }

            if (_ins == null)
            {
                _ins = new GameObject(typeof(WWWHelper).Name).AddComponent<WWWHelper>();
                // In play mode the new host is kept across scene loads; in edit mode it is created
                // without DontDestroyOnLoad.
                if (Application.isPlaying)
                    DontDestroyOnLoad(_ins);
            }

            return _ins;
        }
    }

    static IEnumerator _Request(string url, Action<WWW> action)
    {
        var req = new WWW(url);
        yield return req;
        if (!string.IsNullOrEmpty(req.error))
            Debug.LogError(req.error);
        if (action != null)
            action(req);
    }

    public static void Request(string url, Action<WWW> action)
    {
        if (!string.IsNullOrEmpty(url))
            ins.StartCoroutine(_Request(url, action));
    }
}
