/*
 * Builds the end-of-life summary from RecordManager records, king events, final and peak wealth
 * and a rating, then types it out and reveals the close button when typing finishes. Closing
 * restores time scale, restarts the assassination scene and clears the save.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RecordTipPanel : BasePanel
{
    public GameObject closeBtn;
    int count = 0;
    public Text descTip;

    public string targetText = string.Empty;

    public void CloseBtnClick()
    {
        OnExit();
    }

    public override void OnEnter()
    {
        count++;
        // Moved to the end of its siblings so it draws above them.
        transform.SetAsLastSibling();
        AdManager.Instance.ShowIncent();
        OnStart();
        closeBtn.gameObject.SetActive(false);
        descTip.text = string.Empty;
        targetText = string.Empty;

        foreach (var item in RecordManager.Instance.recordString)
        {
            targetText = targetText + item.Value + "\n";
        }

        if (RecordManager.Instance.kingEvent.Count > 0)
        { 
            foreach (var item in RecordManager.Instance.kingEvent)
            {
                targetText = targetText + item + "\n";
            }
        }

        if (MainGamePanel.playerData != null)
        {
            targetText = targetText + "你在人生的最后一年，拥有的总资产为:"+ string.Format("{0:c0}", MainGamePanel.playerData.totleMoney).Replace("$", string.Empty)+ "\n";
            targetText = targetText + string.Format("你在{0}岁时，资产达到巅峰，高达：{1}", MainGamePanel.playerData.maxMoneyAge, string.Format("{0:c0}", MainGamePanel.playerData.maxMoney)).Replace("$", string.Empty) + "\n";
        }

        // This check comes before the rating line, so "无" appears only when there are no records,
        // no events and no playerData.
        if (string.IsNullOrEmpty(targetText))
        {
            targetText = "无" + "\n";
        }

        targetText = targetText + "说书的评价你:" + "\n";

        string comm = RecordManager.Instance.GetRate();

        if (string.IsNullOrEmpty(comm))
        {
            comm = "无话可说";
        }

        targetText = targetText + comm;

        // Typing takes 0.1 s per character, so 200 characters take 20 s; SetUpdate(true) keeps it
        // running while timeScale is 0.
        descTip.DOText(targetText, 0.1f * targetText.Length).SetUpdate(true).OnComplete(() => closeBtn.gameObject.SetActive(true));
    }

    public override void OnExit()
    {
        OnEnd(new System.Action(()=> {
            Time.timeScale = 1f;
            Destroy(GameManager.Instance.AssassinateRoot);
            GameManager.Instance.StartAssassinate(true);
            // count grows on each OnEnter, so the comment panel is offered from the third showing
            // on.
            if (count >= 3)
            {
                AdManager.Instance.EnableCommentPanel();
            }
            // Clearing the save makes the next main-game entry start new data.
            MainGamePanel.DeleteData();
        }));
    }
}
