/*
 * Wires the fever start button at child index 1 in Awake. A tap starts FeverManager's fever mode,
 * hides the icon and banner ads, swaps in the pressed sprite and plays the "Inspiration"
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

namespace Solleren
{
    /// <summary>
    /// フィーバーを開始するボタンの処理をするスクリプト
    /// </summary>
    public class FeverTapButtonController : MonoBehaviour
    {
        public Sprite PressedButtonSprite;
        public Animation FeverAnimation;

        private void Awake()
        {
            // Clearing the listeners first drops any listeners already on that child's onClick, so
            // the fever start runs once per tap.
            transform.GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
             {
                 //フィーバー開始
                 FeverManager.instance.EventStart(FeverManager.EventTypeEnum.FEVER_MODE);
                 //広告を非表示
                 ThirdPartyManager.instance.HideIconAd();
                 ThirdPartyManager.instance.HideBannerAd();
                 // The child's Image is swapped rather than the Button's transition, so the
                 // pressed look stays after release.
                 transform.GetChild(1).GetComponent<Image>().sprite = PressedButtonSprite;
                 FeverAnimation.Play("Inspiration");
             });

        }

        private void Start()
        {

        }

        private void Update()
        {

        }

    }
}
