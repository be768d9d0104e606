/*
 * Wraps ad, analytics and rating hooks for the game on a scene object found by name. Start begins
 * a repeating banner coroutine and loads the last comment date from PlayerPrefs into commentTime.
 * EnableCommentPanel reads that date through IsCanComment. CommentToChannel and RecordCommentTime
 * overwrite and persist it, so the comment panel opens at most once per stored day. Event is a
 * static helper that turns an id and an optional key/value pair into a TJGsa.Param for reporting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelviNia.Rate;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    private static AdManager _instance;

    /// <summary>
    /// Resolved lazily on first access by looking up the GameObject named "Scripts"; that object
    /// must exist and carry this component, or the lookup throws.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<AdManager>();
            }

            return _instance;
        }
    }

    private bool Toggle;

    public class OnLineArgs
    {
        public string customAdOpen;
    }

    private float interval = 120f;

    /// <summary>
    /// Escape quits through TJApp, and Space sets Time.timeScale back to 1, which restarts
    /// scaled-time coroutines such as the banner loop.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            TJApp.Quit();
        if (Input.GetKeyDown(KeyCode.Space))
            Time.timeScale = 1;
    }

    private void Start()
    {
        ShowBanner();
        // Falls back to the current field value, so a first launch uses the default stored in
        // commentTime.
        commentTime = PlayerPrefs.GetString("CommentTime", commentTime);
        TJCfg.WaitForData(() => { });
    }

    /// <summary>
    /// Runs the callback at once, with no ad shown first.
    /// </summary>
    public void ShowRewardAD(Action action)
    {
        action.Invoke();
    }

    static void AdCanceled()
    {
    }

    static void AdFailed()
    {
        TJSDKBase.Instance.ShowToast("暂无广告");
    }

    static void AdSuccess()
    {
    }

    public void ShowIncent()
    {
    }

    public void ShowBanner()
    {
        StartCoroutine(ShowBannerLoop());
    }

    private string commentTime = "1970,10,10";

    /// <summary>
    /// Shows one banner right away, then one every interval seconds (120 by default);
    /// WaitForSeconds uses scaled time, so the loop stalls while Time.timeScale is 0.
    /// </summary>
    private IEnumerator ShowBannerLoop()
    {
        Show_Banner();
        while (true)
        {
            yield return new WaitForSeconds(interval);
            Show_Banner();
        }
    }

    private void Show_Banner()
    {
    }

    /// <summary>
    /// An empty key sends the event with only its id; otherwise the value is sent under key.
    /// </summary>
    public static void Event(string id, string key = "", string value = "")
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = id;
        if (key != string.Empty)
        {
            param.dic[key] = value;
        }

        TJGsa.Event(param);
    }

    /// <summary>
    /// Opens the comment panel only when IsCanComment reports that the stored day has passed.
    /// </summary>
    public void EnableCommentPanel()
    {
        if (IsCanComment())
        {
            UIManager.ins.GetPanel<CommitPanel>().OnEnter();
        }
    }

    /// <summary>
    /// commentTime must hold three comma-separated integers, or int.Parse throws. Year, then month,
    /// then day are compared, and each test runs only if the one before did not return. With a
    /// stored "Y,3,20" and the current year also Y, month 4 returns true, while month 3 returns
    /// true on day 21 and false on day 20.
    /// </summary>
    bool IsCanComment()
    {
        string[] s = commentTime.Split(',');
        int year = int.Parse(s[0]);
        int month = int.Parse(s[1]);
        int day = int.Parse(s[2]);

        if (DateTime.Now.Year > year)
        {
            return true;
        }

        if (DateTime.Now.Month > month)
        {
            return true;
        }

        if (DateTime.Now.Day > day)
        {
            return true;
        }

        return false;
    }

    public void RecordCommentTime()
    {
        // Written without zero padding, in the same "year,month,day" shape that IsCanComment
        // splits.
        commentTime = DateTime.Now.Year + "," + DateTime.Now.Month + "," + DateTime.Now.Day;
        PlayerPrefs.SetString("CommentTime", commentTime);
        PlayerPrefs.SetInt("TodayIsComment", 1);
    }

    /// <summary>
    /// Maps the channel string to a RateApp.Channel value for the rating call. An unlisted channel
    /// skips rating, but the comment time is still recorded.
    /// </summary>
    public void CommentToChannel()
    {
        //好评跳转
        string channel = TJApp.channel;
        switch (channel)
        {
            case "oppo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.oppo);
                break;
            case "xiaomi":
                TJSDKBase.Instance.RateGame(RateApp.Channel.xiaomi);
                break;
            case "lenovo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.lenovo);
                break;
            case "baidu":
                TJSDKBase.Instance.RateGame(RateApp.Channel.baidu);
                break;
            case "4399":
                TJSDKBase.Instance.RateGame(RateApp.Channel.m4399);
                break;
            case "vivo":
                TJSDKBase.Instance.RateGame(RateApp.Channel.vivo);
                break;
            case "qihoo360":
                TJSDKBase.Instance.RateGame(RateApp.Channel.qihoo);
                break;
            case "jiuyou":
                TJSDKBase.Instance.RateGame(RateApp.Channel.jiuyou);
                break;
            case "haoyou":
                TJSDKBase.Instance.RateGame(RateApp.Channel.haoyou);
                break;
            case "meizu":
                TJSDKBase.Instance.RateGame(RateApp.Channel.meizu);
                break;
            case "taptap":
                TJSDKBase.Instance.RateGame(RateApp.Channel.taptap);
                break;
        }

        RecordCommentTime();
    }
}
