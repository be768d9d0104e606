/*
 * Base for pop-up panels. Subclasses call OnStart to show a panel with a scale-in tween and OnEnd
 * to hide it with a scale-out tween; both play the same UI sound. OnStart must run before OnEnd,
 * since OnStart is where the CanvasGroup is fetched. The Closing flag is cleared by OnStart and
 * set by OnEnd, which lets subclasses ignore clicks while a panel is closing.
 */
using System;
using DG.Tweening ;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class BasePanel : MonoBehaviour
{
    public Transform panelRoot;
    private CanvasGroup CG;

    protected bool Closing = false;

    void Awake()
    {

    }

    public virtual void OnEnter() //进入面板
    {
        
    }

    public virtual void OnEnter(params object[] args)
    {
       
    }

    public virtual void OnExit()
    {

    }

    public virtual void UpdatePanel()
    {

    }

    public virtual void UpdateCoin(double coin)
    {

    }

    public void OnStart(Action action = null)
    {
        SoundControl.Instance.PlaySoundUI("umenucl01", 1f);
        CG = this.gameObject.GetComponent<CanvasGroup>();

        this.gameObject.SetActive(true);

        // panelRoot grows from zero scale to one over 0.2 s with OutBack, and the optional action
        // runs when that tween ends. Alpha is set to 1 at once, so a panel cut off mid-fade still
        // shows fully.
        panelRoot.localScale = Vector3.zero;

        CG.DOKill();
        CG.alpha = 1;
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
        panelRoot.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() => {
            if (action != null)
            {
                action();
            }
        });

        Closing = false;
    }

    public void OnEnd(Action action = null)
    {
        // Repeated calls while closing return early, so deactivation and the action run once per
        // close.
        if (Closing)
        {
            return;
        }

        Closing = true;

        CG.DOKill();

        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
        // The GameObject is deactivated first and the action runs after it.
        panelRoot.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() => {
            this.gameObject.SetActive(false);
            if (action != null)
            {
                action();
            }
        });
        SoundControl.Instance.PlaySoundUI("umenucl01", 1f);
    }

    public virtual void SetInfomation(params object[] args)
    {
       
    }

    /// <summary>
    /// The sequence is killed once the 1 s count finishes.
    /// </summary>
    public void SetTextAnimation(Text text,float oldValue,float newValue)
    {
        Sequence TurnCardSeq = DOTween.Sequence();
        TurnCardSeq.SetAutoKill(true);
        // Tweens a float from oldValue to newValue over 1 s and writes value.ToString() on every
        // update, so intermediate values show with fractions.
        TurnCardSeq.Append(DOTween.To(delegate (float value)
        {
            text.text = value.ToString();
        }, oldValue, newValue, 1));
    }
}
