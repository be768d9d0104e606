/*
 * Rotates a set of channel promos through one ChannelPromoItem, each time picking the promo with
 * the lowest accumulated score. Awake installs ChannelPromoData and tags the item CP1. Start hides
 * the object, waits for config, then either destroys the object or builds the shared score table
 * and shows the first pick. Each showing adds 1/promoValue to that promo's score, and each click
 * on the item shows the next pick, so a larger promoValue means more showings. While the object is
 * active, it shakes every 2.5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using VELMENEX.DevKit;
using UnityEngine.UI;

namespace VELMENEX.SDK.redsystem {
    public class ChannelPromo : MonoBehaviour {
    }
    public class ChannelPromo1 : ChannelPromo {
        public ChannelPromoItem promoItem;

        /// <summary>
        /// Static, so the scores are shared by every instance. Keys are id, or promoPackageName
        /// when id is empty.
        /// </summary>
        static Dictionary<string, float> showDic;

        void Awake() {
            ChannelPromoData.Install();
            ChannelPromoData.Event($"{eventTag}-Awake");
            promoItem.SetTag(eventTag);
        }

        const string eventTag = "CP1";
        List<ChannelPromoData> channelPromoList;
        void Start() {
            gameObject.SetActive(false);
            TJCfg.WaitForData(() => {
                if (this == null) {
                    return;
                }
                channelPromoList = ChannelPromoData.GetList();
                if (TJCfg.adOpen && TJCfg.GetModuleState(eventTag.ToLower()) && channelPromoList.Count > 0) {
                    // Built only once; later instances reuse these scores, and only promos present
                    // at that first build can be picked.
                    if (null == showDic) {
                        showDic = new Dictionary<string, float>();
                        foreach (ChannelPromoData promo in channelPromoList) {
                            var id = promo.id;
                            if (string.IsNullOrEmpty(id)) {
                                id = promo.promoPackageName;
                            }
                            // Promos with the same key share one score.
                            showDic[id] = 0;
                        }
                    }

                    ChannelPromoData.Event($"{eventTag}-Start");
                    gameObject.SetActive(true);
                    ShowIcon();
                } else {
                    Destroy(gameObject);
                }
            });
        }

        static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        void ShowIcon() {
            List<KeyValuePair<string, float>> list = new List<KeyValuePair<string, float>>();
            foreach (KeyValuePair<string, float> pair in showDic) {
                list.Add(pair);
            }
            //按曝光比例排序
            list.Sort((a, b) => {
                return a.Value > b.Value ? 1 : (a.Value < b.Value ? -1 : 0);
            });

            foreach (ChannelPromoData data in channelPromoList) {
                var id = data.id;
                if (string.IsNullOrEmpty(id)) {
                    id = data.promoPackageName;
                }
                // Only the first entry whose key matches the lowest score is shown.
                if (id == list[0].Key) {
                    promoItem.Show(data);
                    promoItem.onClick = (item) => {
                        ShowIcon();
                    };

                    // E.g. promoValue "4" adds 0.25 per showing and "1" adds 1, so over time the
                    // first promo shows about four times as often.
                    showDic[id] += 1f / float.Parse(data.promoValue, CultureInfo.InvariantCulture);
                    break;
                }
            }
        }

        IEnumerator GetSprite(string url, Action<Sprite> action) {
            if (sprites.ContainsKey(url)) {
                yield return 1;
                action(sprites[url]);
            } else {
                WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error) && www.texture != null) {
                    sprites[url] = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    action(sprites[url]);
                } else {
                    action(null);
                }
            }
        }

        void OnEnable() {
            StartCoroutine(CycleAnim());
        }

        IEnumerator CycleAnim() {
            while (true) {
                StartCoroutine(ShakeAmin());
                yield return new WaitForSeconds(2.5f);
            }
        }

        IEnumerator ShakeAmin() {
            for (float t = 0; t <= 0.75f; t += Time.deltaTime) {
                // Rotates about z with a 3 Hz sine of 25° amplitude that fades linearly to 0 over
                // 0.75 s.
                transform.localEulerAngles = Vector3.forward * Mathf.Sin(t * 6f * Mathf.PI) * 25f * (1f - t / 0.75f);
                yield return 1;
            }
            // The last frame stops short of the end of the fade, so the angle is reset to zero.
            transform.localEulerAngles = Vector3.zero;
        }
    }
}
