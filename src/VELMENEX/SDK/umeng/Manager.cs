/*
 * Forwards analytics calls from the shared interface to static methods on Analytics and GA, with
 * one method per event kind. Each method reads only the Param fields it needs. Start hands off to
 * the base class's DoInit, and OnInit starts Analytics.
 */
namespace VELMENEX.SDK.umeng
{
    using UnityEngine;

    using TJGsa;
    using Umeng;

    public class Manager : Api
    {
        public override void OnInit()
        {
            Analytics.Start();
        }

        void Start()
        {
            this.DoInit();
        }

        public override void Event(Param param)
        {
            // Events with attributes use the dictionary overload, and an empty dic sends only the
            // id. A null dic would throw on Count.
            if (param.dic.Count > 0)
                Analytics.Event(param.id, param.dic);
            else
                Analytics.Event(param.id);
        }

        public override void EventBegin(Param param)
        {
            Analytics.EventBegin(param.id);
        }

        public override void EventEnd(Param param)
        {
            Analytics.EventEnd(param.id);
        }

        public override void PageBegin(Param param)
        {
            Analytics.PageBegin(param.id);
        }

        public override void PageEnd(Param param)
        {
            Analytics.PageEnd(param.id);
        }

        public override void LevelStart(Param param)
        {
            GA.StartLevel(param.id);
        }

        public override void LevelFinish(Param param)
        {
            GA.FinishLevel(param.id);
        }

        public override void LevelFail(Param param)
        {
            GA.FailLevel(param.id);
        }

        public override void Pay(Param param)
        {
            // Without an item id, only cash and coin are sent; with one, the item's id, amount and
            // price are sent too. The pay source is always 支付宝.
            if (string.IsNullOrEmpty(param.id))
            {
                GA.Pay(param.cash, GA.PaySource.支付宝, param.coin);
            }
            else
            {
                GA.Pay(param.cash, GA.PaySource.支付宝, param.id, param.amount, param.price);
            }
        }

        public override void Buy(Param param)
        {
            GA.Buy(param.id, param.amount, param.price);
        }

        public override void Use(Param param)
        {
            GA.Use(param.id, param.amount, param.price);
        }

        public override void Bonus(Param param)
        {
            // Same split as Pay: no id sends coin, and an id sends the item's details. In both
            // cases param.source is cast to GA.BonusSource.
            if (string.IsNullOrEmpty(param.id))
            {
                GA.Bonus(param.coin, (GA.BonusSource)param.source);
            }
            else
            {
                GA.Bonus(param.id, param.amount, param.price, (GA.BonusSource)param.source);
            }
        }
    }
}
