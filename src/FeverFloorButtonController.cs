/*
 * Opens the fever feature from the floor screen's fever button, or points the player to a review,
 * a movie ad or a wait message when the fever is not yet ready. Start copies the saved fever count
 * from PlayerPrefs into FeverManager, and the click handler then branches on that count. The
 * handler also branches on review status and on whether a movie-ad fever is enabled, and hands the
 * chosen path to EventManager. Share is a separate coroutine that screenshots the screen, encodes
 * it as PNG and posts it through SocialPost.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

namespace Solleren
{

    /// <summary>
    /// フィーバーボタンを押したときの処理をするスクリプト
    /// </summary>
    public class FeverFloorButtonController : MonoBehaviour
    {
        private void Awake()
        {

        }

        private void Start()
        {
            // A missing "FeverCount" key yields 0, so a first launch starts with no stored fever.
            FeverManager.instance.FeverCount = PlayerPrefs.GetInt("FeverCount", 0);
        }

        private void Update()
        {

        }


        /// <summary>
        /// The click sound always plays, but everything else happens only when the gate below
        /// passes.
        /// </summary>
        public void ClickEventFeverButton()
        { 
            //クリック音
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

            // All three conditions must hold: the tutorial is finished, no event is running, and
            // the splash is over. Otherwise the tap only makes a sound.
            if (TutorialManager.instance.IsTutorialEnded && EventManager.instance.IsEvent == false && GameManager.instance.IsSplashEnded)
            {
                //レビュー前
                if ((UtilityManager.instance.IsReviewEnded == false) && (UtilityManager.instance.IsAppleReview == false))
                {
                    //ファンが溜まっている場合
                    if (FeverManager.instance.FeverCount > 0)
                    {
                        string message = "星5ﾚﾋﾞｭｰでｹﾞｯﾄ!";
                        // A three-way dialog with a title, a body, the review message and two
                        // button labels. Its callback receives a string result key rather than a
                        // bool.
                        DialogManager.Instance.ShowCustomDialog(
                        "FEVERボタン",
                        "FEVERボタンを使うと、フィーバーが発生！",
                        message,
                        "使う",
                        "やめとく",
                        result =>
                        {
                            // "decide1" starts the review-then-fever event, "decide2" starts the
                            // fever directly, and "decide3" (or any other key) does nothing.
                            if (result.Equals("decide1"))
                            {
                                EventManager.instance.EventStart(EventManager.EventTypeEnum.FEVER_DIALOG_REVIEW);
                            }
                            else if (result.Equals("decide2"))
                            {
                                EventManager.instance.EventStart(EventManager.EventTypeEnum.FEVER);
                            }
                            else if (result.Equals("decide3"))
                            {
                                //何もしない
                            }
                        }
                        );
                    }
                    else
                    {
                        // The labels are set before ShowSelectDialog so that the dialog opens with
                        // this review text.
                        DialogManager.Instance.SetLabel("星5でレビューをしてゲット！", "やめとく", "やめとく");
                        DialogManager.Instance.ShowSelectDialog(
                        "FEVERボタン",
                        "FEVERボタンを使うと、フィーバーが発生！",
                        result =>
                        {
                            // With no stored fever, the only offer is the review route. Declining
                            // (false) closes the dialog with no event.
                            switch (result)
                            {
                                case true:
                                    EventManager.instance.EventStart(EventManager.EventTypeEnum.FEVER_DIALOG_REVIEW);
                                    break;
                                case false:
                                    break;
                            }
                        }
                        );
                    }
                }
                else
                {
                    // This branch runs when the review is already done or the Apple review flag is
                    // set. A positive count starts the fever with no dialog.
                    if (FeverManager.instance.FeverCount > 0)
                    {
                        //　金メダルが存在している場合はフィーバー
                        EventManager.instance.EventStart(EventManager.EventTypeEnum.FEVER);
                    }
                    else
                    {
                        // With no stored fever, a movie-ad fever dialog is offered when
                        // ThirdPartyManager allows it.
                        if (ThirdPartyManager.instance.IsEnableMovieAdFever)
                        {
                            EventManager.instance.EventStart(EventManager.EventTypeEnum.DIALOG_SELECT_MOVIE_AD_FEVER);
                        }
                        else
                        {
                            // Otherwise an info-only dialog is shown. Its callback just plays the
                            // button sound, whatever the result is.
                            DialogManager.Instance.SetLabel("Lavel", "Cancel", "OK");
                            DialogManager.Instance.ShowSubmitDialog(
                            "フィーバーモード",
                            "10分ぐらいでたまるぜ！もう少し待ってくれ！",
                            result =>
                            {
                                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                            }
                            );
                        }
                    }
                }
            }


        }

        /// <summary>スクショボタンクリック時の処理</summary>
        public IEnumerator Share(UtilityManager.ShareTypeEnum type)
        {
            // The share texts are loaded before the screenshot so that the message lookup after
            // the yields needs no further I/O.
            JsonNode shareTextsJson = LoadData.LoadJson("ShareTexts");
            string shareMessage = string.Empty;

            // The screenshot coroutine runs on GameManager and is awaited, so ScreenShotSprite is
            // read only after it finishes.
            yield return GameManager.instance.StartCoroutine(UtilityManager.instance.TakeScreenShot(null));
            byte[] imageByte = UtilityManager.instance.ScreenShotSprite.texture.EncodeToPNG();

            yield return new WaitForEndOfFrame();
            // Only Twitter receives the message text. Facebook gets the image bytes and the
            // callback. Other enum values post nothing.
            switch (type)
            {
                case UtilityManager.ShareTypeEnum.TWITTER:
                    shareMessage = shareTextsJson["screenshot"]["message"].Get<string>();
                    SocialPost.twitter(shareMessage, imageByte, UtilityManager.CallbackTakeFever);
                    break;
                case UtilityManager.ShareTypeEnum.FACEBOOK:
                    shareMessage = shareTextsJson["screenshot"]["message"].Get<string>();
                    SocialPost.facebook(imageByte, UtilityManager.CallbackTakeFever);
                    break;
            }
        }

    }
}
