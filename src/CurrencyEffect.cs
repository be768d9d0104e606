/*
 * Plays a flying-coin animation. The static PlayEffect forwards coin requests to the instance held
 * by MainGamePanel. That instance spawns copies of coinPrefab that burst out from a fixed screen
 * point, fly to targetPos and destroy themselves on arrival. A counter shared by all the copies'
 * callbacks calls SyncCoin when the last one lands. The NumToString overloads format amounts with
 * k, m, b and t suffixes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CurrencyEffect : MonoBehaviour
{
    public enum CurrencyType
    {
        coin,
        diamond,
    }

    public Text coinText;
    public GameObject coinPrefab;
    public  CurrencyType currencyType;

    public Transform targetPos;
    public Transform EffectRoot;

    public static void PlayEffect(CurrencyType _currencyType, int _coinCount,Vector3 startPos,float delayTime = 0f)
    {
        // Only coin is routed; a diamond request does nothing here.
        if (_currencyType == CurrencyType.coin)
        {
            UIManager.ins.GetPanel<MainGamePanel>().coinCurrencyEffect._PlayEffect(_currencyType, _coinCount, startPos, delayTime);
        }
    }

    void SyncCoin()
    {

    }

    public void _PlayEffect(CurrencyType _currencyType, int _coinCount, Vector3 startPos, float delayTime)
    {
        // The passed start position is replaced, so every burst starts at (540, 200).
        startPos = new Vector3(540, 200, 0);
        currencyType = _currencyType;
        int count = 0;
        if (_currencyType == CurrencyType.coin)
        {
            // One copy per three coins, truncated and capped at 10. E.g. 100 gives 33 and then 10,
            // 20 gives 6, and anything below 3 spawns none.
            count = (int)(_coinCount / 3f);
        }
        else
        {
            count = _coinCount;
        }

        if (count > 10)
        {
            count = 10;
        }
        
        int tempCount = 0;

        for (int i = 0; i < count; i++)
        {
            GameObject currencyItem = GameObject.Instantiate(coinPrefab);
            currencyItem.gameObject.SetActive(true);
            // Parented without keeping its world position, then placed at startPos in world space.
            currencyItem.transform.SetParent(EffectRoot,false);
            currencyItem.transform.position = startPos;

            // Each copy scatters to a random point within 200 units over 0.3 s, then flies to
            // targetPos in a random 0.5–1 s, so copies arrive in varying order.
            Vector2 currencyMovePos = UnityEngine.Random.insideUnitCircle * 200;
            
            Vector3 endPos = new Vector3(startPos.x+currencyMovePos.x, startPos.y + currencyMovePos.y, startPos.z);
            
            currencyItem.transform.GetComponent<RectTransform>().DOMove(endPos,0.3f).SetUpdate(true).SetEase(Ease.OutCubic).OnComplete(()=>
            {
                currencyItem.GetComponent<RectTransform>().DOMove(targetPos.position, UnityEngine.Random.Range(0.5f, 1f)).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(() =>
                {
                    Destroy(currencyItem);
                    // Every copy's callback captures the same tempCount, so it counts arrivals
                    // across the whole burst. When it reaches count, SyncCoin runs once.
                    tempCount++;
                    if (tempCount == count)
                    {
                        SyncCoin();
                    }
                });
            });
        }
    }
    
    private string NumToString(decimal num)
    {
        string s = string.Empty;
        // Amounts below 1000 print as whole numbers. Larger amounts get two decimals and a suffix,
        // e.g. 2500 gives 2.50k and 1234567 gives 1.23m. From 10^15 up the text stays at 999.00t.
        if (num < 1000)
        {
            s = num.ToString("f0");
        }
        else if (num < 1000 * 1000)
        {
            var n = num / 1000;
            s = n.ToString("f2")+"k";
        }
        else if (num < 1000 * 1000 * 1000)
        {
            var n = num / (1000 * 1000);
            s = n.ToString("f2") + "m";
        }
        else if (num < 1000L * 1000 * 1000 * 1000)
        {
            var n = num / (1000 * 1000 * 1000);
            s = n.ToString("f2") + "b";
        }
        else if (num < 1000L * 1000 * 1000 * 1000 * 1000)
        {
            var n = num / (1000L * 1000 * 1000 * 1000);
            s = n.ToString("f2") + "t";
        }
        else
        {
            s = 999.ToString("f2") + "t";
        }

        return s;
    }

    /// <summary>
    /// Same thresholds and output as the decimal overload, for double values.
    /// </summary>
    private string NumToString(double num)
    {
        string s = string.Empty;
        if (num < 1000)
        {
            s = num.ToString("f0");
        }
        else if (num < 1000 * 1000)
        {
            var n = num / 1000;
            s = n.ToString("f2") + "k";
        }
        else if (num < 1000 * 1000 * 1000)
        {
            var n = num / (1000 * 1000);
            s = n.ToString("f2") + "m";
        }
        else if (num < 1000L * 1000 * 1000 * 1000)
        {
            var n = num / (1000 * 1000 * 1000);
            s = n.ToString("f2") + "b";
        }
        else if (num < 1000L * 1000 * 1000 * 1000 * 1000)
        {
            var n = num / (1000L * 1000 * 1000 * 1000);
            s = n.ToString("f2") + "t";
        }
        else
        {
            s = 999.ToString("f2") + "t";
        }

        return s;
    }
}
