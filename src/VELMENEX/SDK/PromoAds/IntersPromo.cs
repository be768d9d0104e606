/*
 * Shows one interstitial promo image from Manager.GetInters, resized to its texture, and opens the
 * promo URL only when a click lands on a non-transparent pixel. The IPointer's onClick is wired
 * only after the image has loaded, so earlier clicks do nothing here.
 */
using System;
using UnityEngine;
using VELMENEX.DevKit;
using UnityEngine.UI;

namespace VELMENEX.SDK.PromoAds {
    public class IntersPromo : MonoBehaviour {
        public IPointer pointer;
        public GifImage gifImage;

        Manager.D_promo promo;
        void Start() {
            gameObject.SetActive(false);
            Manager.GetInters((p) => {
                promo = p;
                gameObject.SetActive(true);
                FileCache.Get(promo.portraitPicUrl, (bytes) => {
                    string[] strs = promo.portraitPicUrl.Split('.');
                    if (strs.Length > 0 && strs[strs.Length - 1].ToLower() == "gif") {
                        gifImage.SetGifFromBytes(bytes);
                    } else {
                        Texture2D texture = new Texture2D(0, 0);
                        texture.LoadImage(bytes);
                        gifImage.texture = texture;
                    }
                    // Matching sizeDelta to the texture makes one rect unit equal one texel, and
                    // OnClick's coordinate conversion relies on that.
                    gifImage.rectTransform.sizeDelta = new Vector2(gifImage.texture.width, gifImage.texture.height);
                    pointer.onClick = OnClick;
                });
            });
        }

        public void OnClick() {
            // Divides out the image scale, then adds half the size, which treats the pointer's
            // origin as the image centre and moves it to the bottom-left texel. E.g. offset (−50,
            // 20) at scale 0.5 on a 400×600 image gives (100, 340).
            Vector2 pos = pointer.position;
            pos.x = pos.x / gifImage.rectTransform.localScale.x;
            pos.y = pos.y / gifImage.rectTransform.localScale.y;
            pos += gifImage.rectTransform.sizeDelta / 2;

            Texture2D t = (gifImage.texture as Texture2D);
            if (t.GetPixel((int)pos.x, (int)pos.y).a > 0) {
                Debug.Log($"IntersPromo OnClick");
                Manager.OpenUrl(promo);
            }
        }

        public void Close() {
            Destroy(this.gameObject);
        }
    }
}
