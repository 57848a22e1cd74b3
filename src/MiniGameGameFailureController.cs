/*
 * Plays the exam-failure screen. It fills in the stage number, name and failure message for the
 * current university, then slides a backing image in a loop. It then stamps each LOSE image in
 * turn: each one scales down from 6x, then shakes, then moves on to the next. After the last image
 * the reveal button appears, and pressing it shows the hidden content. The content holds share
 * buttons that screenshot the screen and post it, and a close button that moves on to
 * GAME_STATUS_RESULT.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

namespace Solleren
{

    /// <summary>
    /// テスト失敗時の結果を表示するスクリプト
    /// </summary>
    public class MiniGameGameFailureController : MonoBehaviour
    {
        [SerializeField] Transform HideContentTrs;
        [SerializeField] Transform ShowSwitchButtonTrs;
        [SerializeField] Text StageNumberText;
        [SerializeField] Text StageNameText;
        [SerializeField] Text MessageText;
        [SerializeField] Image ImpactBgImage;
        [SerializeField] Image[] LOSE_Images;

        /// <summary>
        /// This is an index into LOSE_Images that the scale and shake callbacks share. It moves
        /// forward by one image per shake.
        /// </summary>
        private int imageCount = 0;
        private void Awake()
        {
            HideContentTrs.gameObject.SetActive(false);
            ShowSwitchButtonTrs.gameObject.SetActive(false);
            ShowSwitchButtonTrs.GetComponent<Button>().interactable = false;
            // Number is shown plus one. A Number of 0 displays as "STAGE1".
            StageNumberText.text = "STAGE" + (StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Number + 1).ToString();
            StageNameText.text = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].Name;
            MessageText.text = StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag].FailureMessage;

            SoundManager.instance.musicSource.mute = true;


            // The index and every LOSE image are reset here, so the stamp sequence always starts
            // from the first image, with all images hidden.
            imageCount = 0;

            foreach (Image _img in LOSE_Images)
            {
                _img.enabled = false;
            }

        }

        private void Start()
        {
            //LOSEの下敷き生成
            ImpactBgImage.transform.localPosition = Vector3.up * 300f;
            // The path runs from 300 units up, down to the start height and back up over 3 s.
            // LoopType.loop then restarts it from the first point.
            var _pos = ImpactBgImage.transform.localPosition;
            Vector3[] positions = { _pos, _pos + Vector3.down * 300f, _pos };
            Hashtable table = new Hashtable();
            table.Add("path", positions);
            table.Add("time", 3f);
            table.Add("islocal", true);
            table.Add("movetopath", false);
            table.Add("easetype", iTween.EaseType.linear);
            table.Add("looptype", iTween.LoopType.loop);
            iTween.MoveTo(ImpactBgImage.gameObject, table);


            //textの表示
            OnITweenImpactScaleToText();

        }

        /// <summary>
        /// Each stamp scales the current image from 6x to 1x in 0.15 s and then hands off to the
        /// shake. Once the index passes the last image, the reveal button is enabled instead. With
        /// an empty array, the button appears at once.
        /// </summary>
        private void OnITweenImpactScaleToText()
        {
            if (imageCount < LOSE_Images.Length)
            {
                //LOSEの文字を表示する
                LOSE_Images[imageCount].transform.localScale = Vector3.one * 6;
                LOSE_Images[imageCount].enabled = true;
                Hashtable table = new Hashtable();
                table.Add("scale", Vector3.one);
                table.Add("time", 0.15f);
                table.Add("easetype", iTween.EaseType.linear);
                table.Add("oncomplete", "OnITweenImpactShakeToText");
                table.Add("oncompletetarget", this.gameObject);
                iTween.ScaleTo(LOSE_Images[imageCount].gameObject, table);
            }
            else
            {
                ShowSwitchButtonTrs.GetComponent<Button>().interactable = true;
                ShowSwitchButtonTrs.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Plays the impact sound and shakes the current image by 30 on x and y in world space for
        /// 0.15 s. When the shake completes, the next stamp starts.
        /// </summary>
        private void OnITweenImpactShakeToText()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.IMPACT);

            //テキストを左右にブルブル振動させる
            Hashtable table = new Hashtable();
            table.Add("amount", (Vector3.right + Vector3.up) * 30f);
            table.Add("time", 0.15f);
            table.Add("islocal", false);
            table.Add("oncomplete", "OnITweenImpactScaleToText");
            table.Add("oncompletetarget", this.gameObject);
            iTween.ShakePosition(LOSE_Images[imageCount].gameObject, table);
            // The increment comes after the shake has started on the current image, so the next
            // scale callback picks the following image.
            imageCount++;
        }

        public void ClickEventFaceBookShare()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            // The share coroutine runs on GameManager rather than on this object.
            GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.FACEBOOK));
        }

        public void ClickEventTwitterShare()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            GameManager.instance.StartCoroutine(Share(UtilityManager.ShareTypeEnum.TWITTER));
        }

        /// <summary>
        /// Swaps the reveal button for the hidden content, with a laugh sound.
        /// </summary>
        public void ClickEventShowHideContent()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.LAUGH);
            ShowSwitchButtonTrs.GetComponent<Button>().interactable = false;
            ShowSwitchButtonTrs.gameObject.SetActive(false);
            HideContentTrs.gameObject.SetActive(true);
        }

        public void ClickEventClose()
        {
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.GAME_STATUS_RESULT);
        }

        /// <summary>
        /// Hides the content before the screenshot and shows it again at the end, so the capture
        /// leaves out the share and close UI. If the message comes back null or empty, nothing is
        /// posted but the content is still restored. Facebook gets only the image.
        /// </summary>
        public IEnumerator Share(UtilityManager.ShareTypeEnum type)
        {
            HideContentTrs.gameObject.SetActive(false);
            yield return GameManager.instance.StartCoroutine(UtilityManager.instance.TakeScreenShot(null));

            byte[] imageByte = UtilityManager.instance.ScreenShotSprite.texture.EncodeToPNG();
            yield return new WaitForEndOfFrame();

            // The message is built from the current university with false as the second argument.
            var message = UtilityManager.instance.GetShareMessage(StoreManager.instance.UniversityDictionary[MiniGameManager.instance.MiniGameClassInstance.Tag], false);

            if (!string.IsNullOrEmpty(message))
            {
                switch (type)
                {
                    case UtilityManager.ShareTypeEnum.TWITTER:
                        SocialPost.twitter(message, imageByte, null);
                        break;

                    case UtilityManager.ShareTypeEnum.FACEBOOK:
                        SocialPost.facebook(imageByte, null);
                        break;


                }
            }

            HideContentTrs.gameObject.SetActive(true);
        }

    }

}
