/*
 * Runs a step-by-step tutorial. Each step waits for a named GameObject to exist and lifts it above
 * this overlay by adding a Canvas with overriding sort order plus a GraphicRaycaster. It also
 * shows the matching hint. Clicking the target strips those components and advances. After the
 * last step, "KingGuide" is saved to PlayerPrefs and the panel hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewGuideTipsPanel : BasePanel
{
    private int nowIndex = 0;
    /// <summary>
    /// setps and tips are parallel arrays: the same index gives a target's name and its hint text.
    /// </summary>
    string[] setps = new string[] { "Item(Clone)", "BuyItemButton", "ItemItem(Clone)", "SellItemButton", "AgeRootGo", "NextYearBtn" };
    string[] tips = new string[] { "-点击购买商品-", "-购买-", "-点击出售商品-", "-出售-", "-赚够一个亿，进入皇宫-", "-点击进入下一年-" };
    public Text tipsTxt;
    public override void OnEnter()
    {
        transform.SetAsLastSibling();
        Next();
    }

    //取消高亮
    void CancelHightLight(GameObject go)
    {
        Destroy(go.GetComponent<GraphicRaycaster>());
        Destroy(go.GetComponent<Canvas>());
        Next();
        // Unsubscribing stops later clicks on the same object from advancing the guide again.
        EventTriggerListener.GetListener(go).onPointerClick -= CancelHightLight;
    }

    //下一步
    public void Next()
    {
        if (nowIndex < setps.Length)
        {
            ShowHightLight(setps[nowIndex]);
            tipsTxt.text = tips[nowIndex];
            nowIndex++;
        }
        else
        {
            PlayerPrefs.SetInt("KingGuide", 1);
            gameObject.SetActive(false);
            
        }
    }

    //显示高亮
    void ShowHightLight(string name)
    {
        StartCoroutine(FindUI(name));
        transform.SetAsLastSibling();
    }

    IEnumerator FindUI(string name)
    {
        var objs = GameObject.Find(name);
        // Polls every 0.1 seconds until the target exists, because some targets appear only after
        // other UI has been built.
        while (objs == null)
        {
            yield return new WaitForSeconds(0.1f);
            Debug.Log("wait");
            objs =  GameObject.Find(name);
        }
        objs.AddComponent<Canvas>().overrideSorting = true;
        objs.AddComponent<GraphicRaycaster>();
        objs.GetComponent<Canvas>().sortingOrder = 2;
        EventTriggerListener.GetListener(objs).onPointerClick += CancelHightLight;
    }

}
