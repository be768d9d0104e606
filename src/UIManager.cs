/*
 * A lazy singleton that loads panels on demand. GetPanel instantiates "UI/" + the type name from
 * Resources, parents it under Canvas/Panel and caches it by type name. Later calls return that
 * same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager
{
    private static UIManager Ins;

    public static UIManager ins
    {
        get
        {
            if (Ins == null)
            {
                Ins = new UIManager();
            }
            return Ins;
        }
    }

    /// <summary>
    /// Canvas的Transform组件，所有UI都是在这个Canvas中。
    /// </summary>
    private Transform canvasTransform = null;
    /// <summary>
    /// 所有UI面板都是放在Resources文件夹中，这个是它的文件夹路径
    /// </summary>
    private const string ui_path = "UI/";

    private Transform CanvasTransform
    {
        get
        {
            if (canvasTransform == null)
            {
                // Requires an object at "Canvas/Panel". The lookup repeats when the cached
                // Transform reads as null, as a destroyed Unity object does.
                canvasTransform = GameObject.Find("Canvas/Panel").transform;
            }
            return canvasTransform;
        }
    }

    /// <summary>
    /// 用来缓存预制体
    /// </summary>
    Dictionary<string, BasePanel> panelDic;
    public T GetPanel<T>() where T : BasePanel
    {
        //如果没有初始化字段，先new出来。
        if (panelDic == null)
        {
            panelDic = new Dictionary<string, BasePanel>();
        }
        // A cached entry that reads as null, as a destroyed panel does, is loaded again.
        BasePanel panel = panelDic.TryGetValue(typeof(T).ToString());
        if (panel == null)
        {
            // The prefab's name must equal the type's full name.
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(ui_path + typeof(T).ToString()));
            obj.transform.SetParent(CanvasTransform, false);
            panel = obj.GetComponent<BasePanel>();
            panelDic[typeof(T).ToString()] = panel;
        }

        // Yields null if the prefab's BasePanel is of another type.
        return panel as T;
    }

    List<GameObject> tips = new List<GameObject>();
    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="tips"></param>
    public void ShowTips(string tips)
    {
        // Requires TipManager.Start to have set ins.
        TipManager.ins.ShowText(tips);
    }
}
