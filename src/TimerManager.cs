using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed callbacks on a shared object, created on first use, in scaled time.
/// </summary>
public class TimerManager : MonoBehaviour
{
    private static TimerManager _ins;

    public static void AddDelayTimer(string name, float delay, Action<object[]> callback)
    {
        if (_ins == null)
        {
            _ins = new GameObject(typeof(TimerManager).Name).AddComponent<TimerManager>();
        }
        _ins.StartCoroutine(_ins.DelayTimer(name, delay, callback));
    }

    IEnumerator DelayTimer(string name, float delay, Action<object[]> callback)
    {
        yield return new WaitForSeconds(delay);
        callback(new object[] { name });
    }
}
