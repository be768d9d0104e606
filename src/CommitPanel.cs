/*
 * Comment prompt: confirming sends the player to comment through AdManager, closing records the
 * comment time, and both hide the panel.
 */
using UnityEngine;

public class CommitPanel : BasePanel
{
    public override void OnEnter()
    {
        OnStart(null);
    }
    public override void OnExit()
    {
        OnEnd(null);
    }
    public void OnCommitClick()
    {
        AdManager.Instance.CommentToChannel();
        OnExit();
    }
    public void OnCloseClick()
    {
        AdManager.Instance.RecordCommentTime();
        OnExit();
    }
}
