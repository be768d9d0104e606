/*
 * Shows a promo icon once config data has arrived and Manager.adReady allows it; otherwise the
 * object destroys itself. Start hides the object and waits on TJCfg. It then takes one icon promo
 * from Manager.GetIcon and loads that promo's image through FileCache. The image is shown as a GIF
 * or as a static texture, depending on the URL extension, and a show event is logged. The stored
 * d_promo links the image to OnClick. While the object is active, a loop pulses the image every
 * 1.5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELMENEX.DevKit;
using UnityEngine.UI;

namespace VELMENEX.SDK.PromoAds {
    public class IconPromo : MonoBehaviour {
        public GifImage gifImage;

        Manager.D_promo d_promo;
        void Start() {
            gameObject.SetActive(false);

            TJCfg.WaitForData(() => {
                // The callback can run after this component has been destroyed, and Unity's
                // overloaded == reports a destroyed object as null, so nothing is touched in that
                // case.
                if (this == null) {
                    return;
                }

                if (Manager.adReady) {
                    Manager.GetIcon((promo) => {
                        d_promo = promo;
                        gameObject.SetActive(true);
                        FileCache.Get(promo.iconPicUrl, (bytes) => {
                            string[] strs = promo.iconPicUrl.Split('.');
                            gifImage.Stop();
                            // Only the text after the last dot decides the format, compared
                            // case-insensitively, so "a.GIF" loads as a GIF and every other
                            // extension loads as a static image.
                            if (strs.Length > 0 && strs[strs.Length - 1].ToLower() == "gif") {
                                gifImage.SetGifFromBytes(bytes);
                            } else {
                                Texture2D texture = new Texture2D(0, 0);
                                texture.LoadImage(bytes);
                                gifImage.texture = texture;
                            }
                            Manager.Event($"icon-show-{d_promo.id}-{d_promo.title}");
                        });
                    });
                } else {
                    Destroy(this.gameObject);
                }
            });
        }

        public void OnClick() {
            // Clicks that arrive before a promo has been delivered are ignored.
            if (d_promo == null) {
                return;
            }
            Manager.Event($"icon-click-{d_promo.id}-{d_promo.title}");

            Manager.OpenUrl(d_promo);
            Manager.Event($"icon-open-{d_promo.id}-{d_promo.title}");
        }

        public void Close() {
            Destroy(this.gameObject);
        }

        void OnEnable() {
            // Deactivating the GameObject stops its coroutines, so each activation starts one
            // fresh loop.
            StartCoroutine(CycleAnim());
        }

        IEnumerator CycleAnim() {
            while (true) {
                StartCoroutine(ScaleAmin());
                yield return new WaitForSeconds(1.5f);
            }
        }

        IEnumerator ScaleAmin() {
            // Over 0.4 s the sine argument runs from −0.5π to 3.5π, which is two full cycles
            // starting at −1, so the scale starts at 1. f grows from 0.15 to about 0.17, so each
            // peak is about 1 + 2f ≈ 1.3.
            for (float t = 0; t <= 0.4f; t += Time.deltaTime) {
                float f = 0.15f * (1f + t / 3f);
                gifImage.transform.localScale = Vector3.one
                    * (1f
                    + Mathf.Sin(((t * (4f / 0.4f) - 0.5f) * Mathf.PI))
                    * f + f);
                yield return 1;
            }
            // The last frame usually stops short of 0.4 s, so the scale is reset to exactly 1.
            gifImage.transform.localScale = Vector3.one;
        }
    }
}
