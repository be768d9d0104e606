/*
 * Runs HTTP GET requests as coroutines on one hidden helper component, so static callers without
 * their own MonoBehaviour can fetch a URL and get the finished request back through a callback.
 * The lazy ins property finds or creates the host object. Get starts the coroutine on that host,
 * and _Get waits for the request, logs any error, calls the callback and then disposes the
 * request.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;

public class UnityWebRequestHelper : MonoBehaviour
{
    private static UnityWebRequestHelper _ins;
    private static UnityWebRequestHelper ins
    {
        get
        {
            if (_ins == null)
            {
                GameObject[] arr = Resources.FindObjectsOfTypeAll<GameObject>();
                foreach (GameObject go in arr)
                {
                    if (go.name == typeof(UnityWebRequestHelper).Name)
                    {
                        if (go.scene.name != null)
                        {
                            _ins = go.GetComponent<UnityWebRequestHelper>();
                            break;
                        }
                    }
                }
            }

            if (_ins == null)
            {
                _ins = new GameObject(typeof(UnityWebRequestHelper).Name).AddComponent<UnityWebRequestHelper>();
                if (Application.isPlaying)
                    DontDestroyOnLoad(_ins);
            }

            return _ins;
        }
    }

    static IEnumerator _Get(string url, Action<UnityWebRequest> action)
    {
        var request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (!string.IsNullOrEmpty(request.error))
            Debug.LogError(request.error);
        if (action != null)
            action(request);
        // The callback runs before Dispose, so it must read the response inside the call rather
        // than keep the request for later.
        request.Dispose();
    }

    public static void Get(string url, Action<UnityWebRequest> action)
    {
        if (!string.IsNullOrEmpty(url))
            ins.StartCoroutine(_Get(url, action));
    }
}
