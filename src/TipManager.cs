/*
 * A scene singleton whose ins is set in Start and is null before then. GetTipsGo returns the first
 * inactive tip in its list; failing that it instantiates tipManeger under this transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipManager : MonoBehaviour
{
    public static TipManager ins;

    List<GameObject> tips = new List<GameObject>();

    public GameObject tipManeger;

    void Start()
    {
        ins = this;
    }

    public void ShowText(string text)
    {

    }

    GameObject GetTipsGo()
    {
        foreach (var item in tips)
        {
            if (!item.activeSelf)
                return item;
        }

        var go = Instantiate(tipManeger);
        go.transform.SetParent(transform, false);
        return null;
    }
}
