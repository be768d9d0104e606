/*
 * One achievement entry. It loads its icon and title sprites by name from Resources, choosing the
 * icon by whether the achievement is unlocked. On click, it sends the achievement's description to
 * TaskPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    public Image Icon;
    public Button tipsBtn;
    public Image achievementName;
    private int ItemId;

    public void InitTaskItem(int id)
    {
        ItemId = id;
        // Any non-zero value stored under "Achievement" + id marks the achievement as unlocked.
        bool _Achievement = !PlayerPrefs.GetInt("Achievement" + id, 0).Equals(0);
        var name = Table<achievementData>.Find(ItemId).achievementName.Trim();
        if (_Achievement)
        {
            // Sprite names are the trimmed achievement name plus a suffix: _A when unlocked, _D
            // otherwise, and _T for the title.
            Icon.sprite = Resources.Load<Sprite>("achievement/" + name + "_A");        
        }
        else
        {
            Icon.sprite =Resources.Load<Sprite>("achievement/" + name + "_D");
        }
        Icon.SetNativeSize();
        achievementName.sprite = Resources.Load<Sprite>("achievement/" + name + "_T");
        achievementName.SetNativeSize();
    }

    public void OnBtnClick()
    {
        var ss = Table<achievementData>.Find(ItemId).achievementLogic;
        // Entries whose isShow is "no" hide their description behind "???".
        if (Table<achievementData>.Find(ItemId).isShow.Equals("no"))
        {
            ss = "???";
        }
        UIManager.ins.GetPanel<TaskPanel>().ShowInfo(ss);
    }


}
