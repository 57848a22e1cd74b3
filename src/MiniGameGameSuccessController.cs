/// -------------------------------------------------
/// <summary>
/// Mini game success controller. 
/// </summary>
/// -------------------------------------------------
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Solleren
{
    /// -------------------------------------------------
    /// <summary>
    /// Mini game success controller. 
    /// </summary>
    /// -------------------------------------------------
    public class MiniGameGameSuccessController : MonoBehaviour
    {

        #region UnityInspectorField

        /// <summary>
        /// The hide content trs.
        /// </summary>
        [SerializeField]
        private Transform HideContentTrs;

        /// <summary>
        /// The show switch button trs.
        /// </summary>
        [SerializeField]
        private Transform ShowSwitchButtonTrs;

        /// <summary>
        /// The stage number text.
        /// </summary>
        [SerializeField]
        private Text StageNumberText;

        /// <summary>
        /// The stage name text.
        /// </summary>
        [SerializeField]
        private Text StageNameText;

        /// <summary>
        /// The message text.
        /// </summary>
        [SerializeField]
        private Text MessageText;

        /// <summary>
        /// The bg thumbanil.
        /// </summary>
        [SerializeField]
        private Image BgThumbanil;

        /// <summary>
        /// The batch thumbanil.
        /// </summary>
        [SerializeField]
        private Image BatchThumbanil;

        /// <summary>
        /// The w i n image.
        /// </summary>
        [SerializeField]
        private Image[] WIN_Images;

        #endregion UnityInspectorField




        #region Field

        /// <summary>
        /// The image count.
        /// </summary>
        private int imageCount;

        #endregion Field




        #region UnityMethod

        /// -------------------------------------------------
        /// <summary>
        /// Awake this instance.
        /// </summary>
        /// -------------------------------------------------
        private void Awake()
        {
            // 初期表示状態にする
            HideContentTrs.gameObject.SetActive(false);
            // The switch button stays locked and hidden until the last WIN image effect finishes,
            // when OnITweenImpactScaleToText enables it.
            ShowSwitchButtonTrs.GetComponent<Button>().interactable = false;
            ShowSwitchButtonTrs.gameObject.SetActive(false);

            // Sprite Set
            BatchThumbanil.sprite = (LoadData.LoadMultiple("universities_Dither"))[StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Number];

            // TextSet
            StageNumberText.text = "STAGE" + (StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Number + 1).ToString();
            // The name and success message come from the same university entry as the badge
            // sprite, keyed by the mini game's Tag.
            StageNameText.text = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Name;
            MessageText.text = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].SuccessMessage;

            // BgmStop
            SoundManager.instance.musicSource.mute = true;

            // WINImage初期化
            imageCount = 0;
            // Every WIN image starts hidden and imageCount starts at 0, so the impact chain begun
            // in Start reveals them one at a time in array order.
            foreach (var item in WIN_Images)
            {
                item.enabled = false;
            }
        }

        /// -------------------------------------------------
        /// <summary>
        /// Start this instance.
        /// </summary>
        /// -------------------------------------------------
        void Start()
        {
            // 背景回転エフェクト
            Hashtable args = new Hashtable();
            // iTween RotateBy treats amount as full turns, so Vector3.forward spins the background
            // once around z every 5 seconds, at constant speed and repeating without end.
            args.Add("amount", Vector3.forward);
            args.Add("time", 5f);
            args.Add("easetype", iTween.EaseType.linear);
            args.Add("looptype", iTween.LoopType.loop);
            iTween.RotateBy(BgThumbanil.gameObject, args);

            // 文字エフェクト
            OnITweenImpactScaleToText();
        }

        #endregion UnityMethod




        #region DelegateMethod

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event face book share.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventFaceBookShare()
        {
            // 決定音SE
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

            // The coroutine runs on GameManager instead of this object, so deactivating or
            // destroying this object does not stop it partway through a post.
            GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.FACEBOOK));
        }

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event twitter share.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventTwitterShare()
        {
            // 決定音SE
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

            // The same as the Facebook handler, but it posts to Twitter, where the share message
            // is included.
            GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.TWITTER));
        }

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event show hide content.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventShowHideContent()
        {
            // 決定音SE
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.CHREE);

            // One-way switch: the button goes away and the content is shown. After this, Share
            // hides the content only briefly for its screenshot.
            ShowSwitchButtonTrs.GetComponent<Button>().interactable = false;
            ShowSwitchButtonTrs.gameObject.SetActive(false);
            HideContentTrs.gameObject.SetActive(true);
        }

        /// -------------------------------------------------
        /// <summary>
        /// Clicks the event close.
        /// </summary>
        /// -------------------------------------------------
        public void ClickEventClose()
        {
            // 決定音SE
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

            // 東大クリア時は、全クリ以後は試験を受けさせない
            if (MiniGameManager.instance.MiniGameClassInstance.Tag == "Tokyo" && !MiniGameManager.instance.IsCompletedExam)
            {
                // 全クリ遷移フラグを立てておく
                MiniGameManager.instance.IsCompletedExam = true;
                // 全クリアしたので、全クリ処理メソッド呼ぶ
                MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_ALL_COMPLETE);
            }
            else
            {
                // ミニゲームシーン終了
                MiniGameManager.instance.EventEnd();

                // BGM再生
                SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
                // Restarts the main track and unmutes the music, reversing the mute set in Awake.
                SoundManager.instance.musicSource.mute = false;

                // Adds the exam's total deviation to the player's current deviation. The header
                // refresh waits 0.5 s, and a balloon shows the gain with three decimals, e.g. 2.5
                // becomes "2.500".
                PlayerManager.instance.PlayerStatus.CurrentDeviation += MiniGameManager.instance.ExaminationDeviation;
                GameManager.instance.StartCoroutine(WaitPostExamDevietion());
                GameManager.instance.StartCoroutine(ItemManager.instance.InstantiateTargetBalloon(MiniGameManager.instance.ExaminationDeviation.ToString("#0.000"), ItemManager.TargetTypeEnum.BALLOON));
            }
        }

        /// -------------------------------------------------
        /// <summary>
        /// Waits the post exam devietion.
        /// </summary>
        /// <returns>The post exam devietion.</returns>
        /// -------------------------------------------------
        private IEnumerator WaitPostExamDevietion()
        {
            // Called only from ClickEventClose after the deviation has been added, so the
            // refreshed header shows the new total.
            yield return new WaitForSeconds(0.5f);
            FloorManager.instance.RefreshFloorHeaderPlayerStatus();
        }

        /// -------------------------------------------------
        /// <summary>
        /// Share the specified type.
        /// </summary>
        /// <returns>The share.</returns>
        /// <param name="type">Type.</param>
        /// -------------------------------------------------
        public IEnumerator Share(UtilityManager.ShareTypeEnum type)
        {
            // コンテンツを非表示にしてスクリーンショットを撮る
            HideContentTrs.gameObject.SetActive(false);

            // The content is hidden first so the screenshot leaves it out. The yield waits for
            // TakeScreenShot to finish before ScreenShotSprite is read.
            yield return GameManager.instance.StartCoroutine(UtilityManager.instance.TakeScreenShot());

            // write png imagebyte.
            byte[] imageByte = UtilityManager.instance.ScreenShotSprite.texture.EncodeToPNG();

            yield return new WaitForEndOfFrame();

            // The message is built from the current university entry. A null or empty message
            // skips posting entirely, but the content is still shown again afterwards.
            string shareMessage = UtilityManager.instance.GetShareMessage(StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag], true);

            if (!string.IsNullOrEmpty(shareMessage))
            {
                // 投稿処理
                switch (type)
                {
                    case UtilityManager.ShareTypeEnum.TWITTER:
                        SocialPost.twitter(shareMessage, imageByte);
                        break;
                    case UtilityManager.ShareTypeEnum.FACEBOOK:
                        // Facebook gets only the image; the message is not passed.
                        SocialPost.facebook(imageByte);
                        break;
                    default:
                        break;
                }
            }

            // Restores the content hidden for the screenshot, whether or not a post was made.
            HideContentTrs.gameObject.SetActive(true);
        }

        #endregion DelegateMethod




        #region OnITweenMethod

        /// -------------------------------------------------
        /// <summary>
        /// テキストの拡大処理
        /// </summary>
        /// -------------------------------------------------
        private void OnITweenImpactScaleToText()
        {
            // 最後のイメージエフェクトが終わったら終了
            if (imageCount >= WIN_Images.Length)
            {
                // When imageCount reaches the array length, every image has scaled and shaken, so
                // the switch button appears. With an empty WIN_Images it appears at once from
                // Start.
                ShowSwitchButtonTrs.GetComponent<Button>().interactable = true;
                ShowSwitchButtonTrs.gameObject.SetActive(true);
                return;
            }

            // Each image starts at six times its size and shrinks to normal size in 0.2 s, and on
            // completion control passes by name to OnITweenImpactShakeToText.
            WIN_Images[imageCount].transform.localScale = Vector3.one * 6f;
            WIN_Images[imageCount].enabled = true;
            Hashtable args = new Hashtable();
            args.Add("scale", Vector3.one);
            args.Add("time", 0.2f);
            args.Add("easetype", iTween.EaseType.linear);
            args.Add("oncomplete", "OnITweenImpactShakeToText");
            args.Add("oncompletetarget", gameObject);
            iTween.ScaleTo(WIN_Images[imageCount].gameObject, args);
        }

        /// -------------------------------------------------
        /// <summary>
        /// テキストの揺れ処理
        /// </summary>
        /// -------------------------------------------------
        private void OnITweenImpactShakeToText()
        {
            // Plays the impact sound, shakes the current image for 0.2 s, then chains back to
            // OnITweenImpactScaleToText. With three images, the scale and shake pair runs three
            // times before the button shows.
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.IMPACT);

            Hashtable args = new Hashtable();
            args.Add("amount", (Vector3.right + Vector3.up) * 30);
            args.Add("time", 0.2f);
            args.Add("islocal", false);
            args.Add("oncomplete", "OnITweenImpactScaleToText");
            args.Add("oncompletetarget", gameObject);
            iTween.ShakePosition(WIN_Images[imageCount].gameObject, args);

            // Incremented after the shake starts, so the shake targets the current image while the
            // next scale step moves on to the following one.
            imageCount++;
        }

        #endregion OnITweenMethod
    }
}
