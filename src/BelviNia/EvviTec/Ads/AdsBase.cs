/*
 * Defines the common shape of an ad provider: show, load, ready-check and close methods for
 * splash, banner, insert, incentive and native ads. It also holds the banner placement and
 * per-type result callbacks that such code can keep. Nearly every virtual member only logs an
 * error asking for an override; ready checks then return false, except IsSplashReady, which
 * returns hasInit. The two SetBannerPos overloads do real work, storing placement for later banner
 * calls. Nested constant classes give the ad type names and event names used as strings.
 */
using System;
using BelviNia.Tools;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{

    public class AdsBase : TJLogger
    {

        /// <summary>
        /// String names for ad kinds, kept as constants so they can be compared with plain strings.
        /// </summary>
        public class AdsTypes
        {
            public const string splash = "Splash";       //闪屏
            public const string banner = "Banner";       //横幅
            public const string insert = "Insert";       //插屏
            public const string incentInsert = "IncentInsert";//激励插屏
            public const string incent = "Incent";       //激励视频
            public const string video = "Video";         //原生视频
            public const string native = "Native";         //原生广告
            public const string awake = "Awake";         //唤醒视频
            public const string lockAd = "Lock";         //锁屏
            public const string exit = "Exit";           //退出广告
        }

        /// <summary>
        /// Event names as plain strings; "onADComplete" and "onADIncomplete" tell a finished
        /// viewing from an unfinished one.
        /// </summary>
        public class AdsStates
        {
            public const string recive = "onADReceive";         //广告数据接收
            public const string noAD = "onNoAD";                //没有广告
            public const string open = "onADOpened";            //展示
            public const string exposure = "onADExposure";      //曝光打点
            public const string complete = "onADComplete";      //观看完成实时返回
            public const string incomplete = "onADIncomplete";  //观看未完成实时返回
            public const string clicked = "onADClicked";        //点击
            public const string closed = "onADClosed";          //关闭
            public const string error = "onADError";            //报错
        }

        /// <summary>
        /// bannerPos is never initialised, so it starts at down, the enum's zero value.
        /// </summary>
        public enum BannerPos
        {
            down,
            up
        }
        public enum BannerWidth
        {
            wrap,
            fill
        }

        /// <summary>
        /// One slot per ad kind for storing the Action&lt;bool&gt; handed to the matching Show
        /// call; nothing in this class sets or calls them.
        /// </summary>
        protected Action<bool> splashCallBack;
        protected Action<bool> bannerCallBack;
        protected Action<bool> insertCallBack;
        protected Action<bool> incentInsertCallBack;
        protected Action<bool> incentCallBack;
        protected Action<bool> videoCallBack;
        protected Action<bool> nativeCallBack;
        protected AndroidJavaObject jo;
        /// <summary>
        /// Holds the keys for this provider; the Init signature takes them as a params array.
        /// </summary>
        protected string[] mKey;
        protected BannerPos bannerPos;
        protected BannerWidth bannerWidth = BannerWidth.fill;
        /// <summary>
        /// hasInit is the only state that a default method reads, through IsSplashReady.
        /// </summary>
        protected bool hasInit = false;
        protected bool hasSplash = false;

        public AdsBase()
        {

        }

        /// <summary>
        /// The default only logs an error; keys passed here are not stored.
        /// </summary>
        public virtual void Init(params string[] key)
        {
            TJLogError("请重载 Init 方法");
        }

        public virtual void InitSuccess()
        {
            TJLogError("请重载 InitSuccess 方法");
        }

        public virtual void InitFail()
        {
            TJLogError("请重载 InitFail 方法");
        }


        public virtual void ShowSplash(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowSplash 方法");
        }

        public virtual void ShowBanner(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowBanner 方法");
        }

        /// <summary>
        /// Only updates the position; the width keeps its last value, which is fill by default.
        /// </summary>
        public virtual void SetBannerPos(BannerPos pos)
        {
            bannerPos = pos;
        }

        public virtual void SetBannerPos(BannerPos pos, BannerWidth width)
        {
            bannerPos = pos;
            bannerWidth = width;
        }

        public virtual void CloseBanner()
        {
            TJLogError("请重载 CloseBanner 方法");
        }

        public virtual void ShowNative(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowNative 方法");
        }

        public virtual void CloseNative()
        {
            TJLogError("请重载 CloseNative 方法");
        }

        public virtual void ShowInsert(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowInsert 方法");
        }

        public virtual void ShowIncentInsert(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowIncentInsert 方法");
        }

        public virtual void ShowIncent(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowIncentVideo 方法");
        }

        public virtual void ShowInsertVideo(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowInsertVideo 方法");
        }

        public virtual void ShowAwake(Action<bool> ac = null)
        {
            TJLogError("请重载 ShowAwake 方法");
        }

        public virtual void LoadInsert()
        {
            TJLogError("请重载 LoadInsert 方法");
        }

        public virtual void LoadIncentInsert()
        {
            TJLogError("请重载 LoadIncentInsert 方法");
        }

        public virtual void LoadIncent()
        {
            TJLogError("请重载 LoadIncentVideo 方法");
        }

        /// <summary>
        /// The ready checks default to false after logging, so callers treat an unimplemented type
        /// as never ready.
        /// </summary>
        public virtual bool IsBannerReady()
        {
            TJLogError("请重载 IsBannerReady 方法");
            return false;
        }

        public virtual bool IsInsertReady()
        {
            TJLogError("请重载 IsInsertReady 方法");
            return false;
        }

        public virtual bool IsIncentInsertReady()
        {
            TJLogError("请重载 IsIncentInsertReady 方法");
            return false;
        }

        public virtual bool IsIncentReady()
        {
            TJLogError("请重载 IsIncentReady 方法");
            return false;
        }

        /// <summary>
        /// Unlike the other checks, this one returns hasInit rather than false, so it reports ready
        /// once hasInit is set.
        /// </summary>
        public virtual bool IsSplashReady()
        {
            TJLogError("请重载 IsSplashReady 方法");
            return hasInit;
        }


        /// <summary>
        /// Receives an event string, such as one of the AdsStates names, for the provider to
        /// handle.
        /// </summary>
        public virtual void OnADCallBack(string ev)
        {
            TJLogError("请重载 OnADCallBack 方法");
        }

        /// <summary>
        /// The default only logs; no ad state is changed.
        /// </summary>
        public virtual void RemoveAd()
        {
            TJLogError("请重载 RemoveAd 方法");
        }


    }
}
