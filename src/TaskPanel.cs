/*
 * Achievement list panel. Each time it opens, it clears the old entries and creates one TaskItem
 * per achievementData row. It also shows or hides the description popup that the items request.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskPanel : BasePanel
{
    public GameObject taskItem;
    public Transform root;
    public Text info;
    public GameObject tips;
    public override void OnEnter()
    {
        OnStart();
        transform.SetAsLastSibling();
        // The count is read once before the loop. Destroy is deferred to the end of the frame, so
        // child indices stay valid while the loop runs.
        int rootCount = root.childCount;
        for (int i = 0; i < rootCount; i++)
        {
            Destroy(root.transform.GetChild(i).gameObject);
        }
        Init();
    }
   public override void OnExit()
    {
        OnEnd();
    }

    public void OnCloseBtnClick()
    {
        OnExit();
    }

    void Init()
    {
        var achievementDatas = Table<achievementData>.values;
        foreach (var item in achievementDatas)
        {
            GameObject itemObj = Instantiate(taskItem);
            itemObj.transform.localScale = Vector3.one;
            // Passing false keeps the template's local layout instead of preserving its world
            // position.
            itemObj.transform.SetParent(root, false);
            itemObj.GetComponent<TaskItem>().InitTaskItem(item.ID);
            itemObj.SetActive(true);
        }
    }

    public void ShowInfo(string tipsInfo)
    {
        tips.SetActive(true);
        info.text = tipsInfo;
    }

    public void OnTipsClick()
    {
        tips.SetActive(false);
    }

}
