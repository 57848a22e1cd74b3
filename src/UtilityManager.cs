/*
 * A Unity component, reached through a lazily cached singleton, that handles screenshot sharing
 * dialogs, share-reward cooldowns, the review-pause check, leaderboard reporting, connectivity and
 * region checks, and delayed callbacks. EventDialog first runs TakeScreenShot. That raises
 * ScreenShotCount, which deletes the previous file and picks a new file name, then waits until the
 * capture exists on disk. ScreenShotSprite then loads that file for the dialog image and for each
 * share click. Share buttons go through SocialPost with static callbacks that end the current
 * event and grant points. Reward flags are kept in PlayerPrefs per ShareTypeEnum as a bool string
 * plus a tick timestamp, and each expires after a Config duration. Backing fields are static, so
 * every instance shares the same values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
namespace Solleren
{
    public class UtilityManager : MonoBehaviour
    {

      /// <summary>
      /// PlayerPrefs key for the stored region result; once it holds "True", CheckJapanNetWork
      /// returns at once without any network access.
      /// </summary>
      private const string PPREFS_CHECK_JAPAN_NETWORK = "JapanNetWork";
        private static UtilityManager _instance;
        public static UtilityManager instance
        {
            get
            {
                // The first access looks up a scene object named "UtilityManager" and caches its
                // component; without that object, GetComponent is called on null and throws.
                _instance = _instance ?? GameObject.Find("UtilityManager").GetComponent<UtilityManager>();
                return _instance;
            }
        }
        /// <summary>
        /// Template canvas: EventDialog edits this template's children and then instantiates a
        /// copy, so those edits stay on the template between calls. Under child 1, child 0 holds
        /// the content panels (0 screenshot, 1 level-up) and child 1 holds the buttons (0 Facebook,
        /// 1 share, 2 OK).
        /// </summary>
        public Canvas DialogCanvas;
        /// <summary>
        /// Instantiated anew on every FadeSwitchScreen call; it must carry a
        /// UtilityFadeSwitchScreenController.
        /// </summary>
        public Canvas UtilityFadeSwitchScreenCanvas;
        public Sprite ShareSprite;
        /// <summary>
        /// Cached copy of the PlayerPrefs "ScreenShotCount" value; each read of ScreenShotCount
        /// overwrites it.
        /// </summary>
        private static int screenShotCount;
        /// <summary>
        /// Counts portrait polls in ResetOrientator; it resets only when the loop finishes.
        /// </summary>
        private int count;
        /// <summary>
        /// Only FEVER, JIDORI_EXAM_CURE and EXAM_TOP_EXAM_CURE have cases in the incentive get/set
        /// switches.
        /// </summary>
        public enum ShareTypeEnum
        {
            TWITTER,
            FACEBOOK,
            FEVER,
            JIDORI_EXAM_CURE,
            EXAM_TOP_EXAM_CURE
        }
        /// <summary>
        /// Relative file name handed to CaptureScreenshot; Start and the ScreenShotCount setter
        /// rebuild it from the count.
        /// </summary>
        private static string screenShotFileName = "screenshot.png";
        public string ScreenShotFileName
        {
            get { return screenShotFileName; }
            set { screenShotFileName = value; }
        }
        public int ScreenShotCount
        {
            get
            {
                screenShotCount = PlayerPrefs.GetInt("ScreenShotCount", 0);
                return screenShotCount;
            }
            set
            {
                string localFile = Application.persistentDataPath + "/" + ScreenShotFileName;
                System.IO.File.Delete(localFile);
                screenShotCount = value;
                ScreenShotFileName = "screenshot" + screenShotCount.ToString() + ".png";
                PlayerPrefs.SetInt("ScreenShotCount", screenShotCount);
            }
        }
        private static string screenShotFilePath = string.Empty;
        public string ScreenShotFilePath
        {
            get
            {
                // Each read rebuilds the path from persistentDataPath and the current file name,
                // replacing whatever the setter stored.
                screenShotFilePath = Application.persistentDataPath + "/" + ScreenShotFileName;
                return screenShotFilePath;
            }
            set { screenShotFilePath = value; }
        }
        /// <summary>
        /// Each access reads the file again and allocates a new texture and sprite;
        /// File.ReadAllBytes throws if the capture is not on disk yet.
        /// </summary>
        public Sprite ScreenShotSprite
        {
            get
            {
                // Builds a sprite from the file on disk; LoadImage resizes the texture to the
                // PNG's own size. The texture stays uncompressed, so the share buttons can
                // encode it to PNG.
                Texture2D texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                texture2D.LoadImage(System.IO.File.ReadAllBytes(ScreenShotFilePath));
                texture2D.Apply();
                // The sprite covers the whole loaded texture with a centred pivot.
                return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.one * 0.5f);
            }
        }
        private static bool isReviewEnded;
        public bool IsReviewEnded
        {
            get
            {
                // The flag is stored as "True"/"False" text and parsed again on every read;
                // bool.Parse throws on any other text.
                isReviewEnded = bool.Parse(PlayerPrefs.GetString("IsReviewEnded", false.ToString()));
                return isReviewEnded;
            }
            set
            {
                PlayerPrefs.SetString("IsReviewEnded", value.ToString());
                isReviewEnded = value;
            }
        }
        /// <summary>
        /// Kept in memory only. OnApplicationPause acts only while it is true and clears it as soon
        /// as it does.
        /// </summary>
        private static bool isReviewPause;
        public bool IsReviewPause
        {
            get { return isReviewPause; }
            set { isReviewPause = value; }
        }
        public bool IsIncentiveFeverShareEnded
        {
            get { return GetIsIncentiveEndedByType(ShareTypeEnum.FEVER); }
            set
            {
                // A bool value always passes this type check, so every assignment reaches
                // SetIsIncentiveEndedByType. That method records a timestamp only on a
                // false-to-true change and clears the flag only after the cooldown ends.
                if (value.GetType() == typeof(bool))
                {
                    SetIsIncentiveEndedByType(ShareTypeEnum.FEVER, value);
                }
            }
        }
        public bool IsIncentiveJidoriShareEnded
        {
            get { return GetIsIncentiveEndedByType(ShareTypeEnum.JIDORI_EXAM_CURE); }
            set
            {
                if (value.GetType() == typeof(bool))
                {
                    SetIsIncentiveEndedByType(ShareTypeEnum.JIDORI_EXAM_CURE, value);
                }
            }
        }
        public bool IsIncentiveExamShareEnded
        {
            get { return GetIsIncentiveEndedByType(ShareTypeEnum.EXAM_TOP_EXAM_CURE); }
            set
            {
                if (value.GetType() == typeof(bool))
                {
                    SetIsIncentiveEndedByType(ShareTypeEnum.EXAM_TOP_EXAM_CURE, value);
                }
            }
        }
        /// <summary>
        /// Set by StartLeaderBoard; ShowLeaderboard clears it, so one request opens the leaderboard
        /// UI at most once.
        /// </summary>
        private static bool isShowLeaderBoard;
        public bool IsShowLeaderBoard
        {
            get { return isShowLeaderBoard; }
            set { isShowLeaderBoard = value; }
        }
        public bool IsAppleReview
        {
            get
            {
                // The || short-circuits: inside the review window, IsJapanNetWork and its possible
                // network check are never evaluated.
                return IsAppliReviewSpan || !IsJapanNetWork;
            }
        }
        public bool IsAppliReviewSpan
        {
            get
            {
                // Compares the configured date with local device time, so changing the device
                // clock moves the window.
                return Config.APPLE_REVIEW_DAY > DateTime.Now;
            }
        }
        private static bool isJapanNetWork = false;
        /// <summary>
        /// Only a true result is cached. A false result triggers CheckJapanNetWork, and possibly
        /// its blocking download, on every read.
        /// </summary>
        public bool IsJapanNetWork
        {
            get
            {
                if (isJapanNetWork)
                {
                    return isJapanNetWork;
                }
                isJapanNetWork = CheckJapanNetWork();
                return isJapanNetWork;
            }
            set   // ＪＰステータスの書き込み
            {
                // Persisting "True" here lets later launches skip the network lookup.
                PlayerPrefs.SetString(PPREFS_CHECK_JAPAN_NETWORK, value.ToString());
                isJapanNetWork = value;
            }
        }
        private static SocialPost.Callback androidCallBack = null;
        /// <summary>
        /// One-shot callback slot that CallBackAndroid consumes.
        /// </summary>
        public SocialPost.Callback AndroidCallBack
        {
            get
            {
                return androidCallBack;
            }
            set
            {
                androidCallBack = value;
            }
        }
        // Use this for initialization
        void Start()
        {
            // Restores the file name from the persisted count, so the first TakeScreenShot deletes
            // the last file from the previous session.
            ScreenShotFileName = "screenshot" + ScreenShotCount.ToString() + ".png";
            Screen.orientation = ScreenOrientation.Portrait;
        }
        /// <summary>
        /// Unlocks rotation and then checks once a second until the screen has been taller than
        /// wide on four polls in total. The polls need not be in a row, because count is not reset
        /// on a landscape poll. The screen is then locked to portrait. The loop never ends if the
        /// screen never reaches portrait.
        /// </summary>
        public IEnumerator ResetOrientator()
        {
            count = 0;
            Screen.orientation = ScreenOrientation.AutoRotation;
            yield return new WaitForEndOfFrame();
            while (true)
            {
                if (Screen.height > Screen.width)
                {
                    count += 1;
                    if (count > 3)
                    {
                        Screen.orientation = ScreenOrientation.Portrait;
                        count = 0;
                        break;
                    }
                }
                yield return new WaitForSeconds(1.0f);
            }
            yield break;
        }
        /// <summary>
        /// Unity runs this pause message as a coroutine; it acts only on resume, outside
        /// GameManager's awake phase, while a review pause is pending and the review is not yet
        /// recorded as done.
        /// </summary>
        IEnumerator OnApplicationPause(bool isPause)
        {
            if (!GameManager.instance.IsAwake)
            {
                if (!isPause && IsReviewPause && !IsReviewEnded)
                {
                    // Cleared first, so a later resume cannot judge the same pause again.
                    IsReviewPause = false;
                    // Ticks are 100 ns, so dividing by TicksPerSecond gives seconds; e.g. 450,000,000
                    // ticks away is 45 seconds, checked against Config.REVIEW_TIME.
                    int pauseSpanTime = (int)((GameManager.instance.OnPauseAwakeTime - GameManager.instance.OnPauseTime) / TimeSpan.TicksPerSecond);
                    // The comparison is strict: a pause exactly equal to REVIEW_TIME counts as
                    // failure and ends the current event.
                    if (pauseSpanTime > Config.REVIEW_TIME)
                    {
                        // Success!
                        IsReviewEnded = true;
                        // A successful review is always persisted; the fever success event starts
                        // only when the active event is the review dialog.
                        if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.FEVER_DIALOG_REVIEW)
                        {
                            FeverManager.instance.EventStart(FeverManager.EventTypeEnum.FEVER_DIALOG_REVIEW_SUCCESS);
                        }
                    }
                    else{
                        // NG
                       EventManager.instance.EventEnd();
                    }
                }
            }
            yield break;
        }
        // クリックしたら呼ばれる
        public void ClickWebviewCallBack(string url)
        {
            // Only logs; the url argument is not used.
            UnityEngine.Debug.Log("UtilityManager ClickWebviewCallBack.");
        }
        // 試合ポイントの取得判定。
        bool GetIsIncentiveEndedByType(ShareTypeEnum type)
        {
            // The switch maps the type to a flag key, a timestamp key and a cooldown in seconds;
            // reading has a side effect, because an expired flag is cleared in PlayerPrefs.
            string particularPPrefsSharedString = string.Empty;
            string sharedTimeForPPrefs = string.Empty;
            int resetTime = 0;
            switch (type)
            {
                case ShareTypeEnum.FEVER:
                    particularPPrefsSharedString = "isIncFeverShareEnded";
                    sharedTimeForPPrefs = "incFeverSharedTime";
                    resetTime = Config.INCENTIVE_FEVER_SHARE_TIME;
                    break;
                case ShareTypeEnum.JIDORI_EXAM_CURE:
                    particularPPrefsSharedString = "isIncJidoriShareEnded";
                    sharedTimeForPPrefs = "incJidoriSharedTime";
                    resetTime = Config.INCENTIVE_JIDORI_EXAM_CURE_SHARE_TIME;
                    break;
                case ShareTypeEnum.EXAM_TOP_EXAM_CURE:
                    particularPPrefsSharedString = "isIncExamShareEnded";
                    sharedTimeForPPrefs = "incExamSharedTime";
                    resetTime = Config.INCENTIVE_EXAM_CURE_SHARE_TIME;
                    break;
            }
            bool isIncEnded = bool.Parse(PlayerPrefs.GetString(particularPPrefsSharedString, false.ToString()));
            if (isIncEnded) {
                // A missing timestamp defaults to now, so elapsed time is 0 and the flag stays
                // set.
                long sharedTimeTicks = long.Parse(PlayerPrefs.GetString(sharedTimeForPPrefs, DateTime.Now.Ticks.ToString()));
                int sharedTimeSpan = (int)((DateTime.Now.Ticks - sharedTimeTicks) / TimeSpan.TicksPerSecond);
                // Example: with a cooldown of 3600 and a share two hours ago, 7200 > 3600, so the
                // flag resets and false is returned.
                if(sharedTimeSpan > resetTime) {
                    PlayerPrefs.SetString(particularPPrefsSharedString, false.ToString());
                    return false;
                }
                return isIncEnded;
            }
            return isIncEnded;
        }
        // 試合ポイントの加算判定。
        void SetIsIncentiveEndedByType(ShareTypeEnum type, bool isEnded)
        {
            // Setting true over an unset flag stores the current ticks and the flag. Setting true
            // again keeps the original timestamp, so the cooldown does not restart. Setting false
            // clears the flag only once the cooldown has passed, so it cannot end a cooldown
            // early.
            string particularPPrefsSharedString = string.Empty;
            string sharedTimeForPPrefs = string.Empty;
            int resetTime = 0;
            switch (type)
            {
                case ShareTypeEnum.FEVER:
                    particularPPrefsSharedString = "isIncFeverShareEnded";
                    sharedTimeForPPrefs = "incFeverSharedTime";
                    resetTime = Config.INCENTIVE_FEVER_SHARE_TIME;
                    break;
                case ShareTypeEnum.JIDORI_EXAM_CURE:
                    particularPPrefsSharedString = "isIncJidoriShareEnded";
                    sharedTimeForPPrefs = "incJidoriSharedTime";
                    resetTime = Config.INCENTIVE_JIDORI_EXAM_CURE_SHARE_TIME;
                    break;
                case ShareTypeEnum.EXAM_TOP_EXAM_CURE:
                    particularPPrefsSharedString = "isIncExamShareEnded";
                    sharedTimeForPPrefs = "incExamSharedTime";
                    resetTime = Config.INCENTIVE_EXAM_CURE_SHARE_TIME;
                    break;
            }
            bool isIncEnded = bool.Parse(PlayerPrefs.GetString(particularPPrefsSharedString, false.ToString()));
            if (!isIncEnded && isEnded) {
                // 未シェアかつ、シェアした場合。
                long sharedTimeTicks = DateTime.Now.Ticks;
                PlayerPrefs.SetString(sharedTimeForPPrefs, sharedTimeTicks.ToString());
                PlayerPrefs.SetString(particularPPrefsSharedString, isEnded.ToString());
            }
            if (isIncEnded && !isEnded) {
                // シェア済みかつ、再度シェアを促した際の判定。
                long sharedTimeTicks = long.Parse(PlayerPrefs.GetString(sharedTimeForPPrefs, DateTime.Now.Ticks.ToString()));
                int sharedTimeSpan = (int)((DateTime.Now.Ticks - sharedTimeTicks) / TimeSpan.TicksPerSecond);
                if (sharedTimeSpan > resetTime) {
                    PlayerPrefs.SetString(particularPPrefsSharedString, false.ToString());
                }
            }
        }
        // WWW通信処理。
        public IEnumerator LoadWWW(string filename)
        {
            // The result is only logged; nothing is returned to the caller.
            WWW www = new WWW(Config.BASE_URL + filename);
            int connectCount = 0;
            while (!www.isDone)
            {
                // The limit is counted in frames, so it matches ten seconds only at the target
                // frame rate; at 60 it is 600 frames.
                if (connectCount < (Config.TARGET_FRAME_RATE * 10))
                { // 最長１０秒
                    UnityEngine.Debug.Log("Loading...");
                }
                else
                {
                    UnityEngine.Debug.LogError("www Error:" + www.error);
                    yield break;
                }
                connectCount++;
                yield return null;
            }
            // This runs after completion, so it catches transport errors that finish before the
            // frame limit.
            if (!string.IsNullOrEmpty(www.error))
            {
                // ネットワークエラー
                UnityEngine.Debug.LogError("www Error:" + www.error);
                yield break;
            }
            // 成功
            UnityEngine.Debug.Log(www.text);
            yield break;
        }
        // イベントダイアログ
        public IEnumerator EventDialog(EventManager.EventTypeEnum type)
        { // EventManagerが呼び出すダイアログ。
          // EventManager内のCanvasInstanceを削除。
            EventManager.instance.DestroyEventCanvasInstance();
            // The share texts are loaded once here and captured by every button closure below,
            // together with deviation.
            JsonNode shareTextsJson = LoadData.LoadJson("ShareTexts");
            string shareMessage = string.Empty;
            // screenshot
            if (type == EventManager.EventTypeEnum.SCREEN_SHOT)
            {
                // The screenshot panel is shown and the level-up panel hidden on the template,
                // before it is copied.
                DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(1).gameObject.SetActive(false);
                DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(true);
                yield return GameManager.instance.StartCoroutine(TakeScreenShot());
                // Looks up the character for the current level; a level missing from the
                // dictionary throws.
                CharacterClass characterClass = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level];
                // The reward prompt shows only while the selfie reward is unclaimed or expired and
                // review mode is off; otherwise the character name is shown.
                if(!instance.IsIncentiveJidoriShareEnded && !instance.IsAppleReview){
                    DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = "シェアで『試合ポイント』\n1回分回復だぜ！";
                }else{
                    DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = characterClass.Name;
                }
                DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite = ScreenShotSprite;
                // Listeners are attached to this copy, not to the template, so they do not pile up
                // on DialogCanvas across calls.
                EventManager.instance.EventCanvasInstance = Instantiate(DialogCanvas, new Vector3(0, 0, 0), Quaternion.identity) as Canvas;
                // OKボタン
                EventManager.instance.EventCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                    EventManager.instance.EventEnd();
                });
                // Captured when the dialog opens, so later score changes do not reach the share
                // text.
                string deviation = PlayerManager.instance.PlayerStatus.CurrentDeviation.ToString();
                // The score text is cut to its first 6 characters; shorter values are used whole.
                if (PlayerManager.instance.PlayerStatus.CurrentDeviation.ToString().Length > 6)
                {
                    // For example, "52.123456" becomes "52.123".
                    deviation = PlayerManager.instance.PlayerStatus.CurrentDeviation.ToString().Substring(0, 6);
                }
                // Tweetボタン
                EventManager.instance.EventCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                    // Each click rebuilds the sprite from the file on disk before encoding it.
                    byte[] texture2DEncodePNG = ScreenShotSprite.texture.EncodeToPNG();
                    string tweetMessage = shareTextsJson["screenshot"]["message"].Get<string>();
                    // Only the literal "{0}" token is replaced; other braces in the template are
                    // left as they are.
                    shareMessage = tweetMessage.Replace("{0}", deviation);
                    // Reward eligibility is checked again at click time. The non-reward path
                    // passes no callback, so the dialog stays open until OK is pressed.
                    if(!instance.IsIncentiveJidoriShareEnded && !instance.IsAppleReview){
                       SocialPost.twitter(shareMessage, texture2DEncodePNG, CallbackExamCountUpWithEventEnd);
                    }else{
                        SocialPost.twitter(shareMessage, texture2DEncodePNG, null);
                    }
                });
                // FaceBookボタン
                EventManager.instance.EventCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                    byte[] texture2DEncodePNG = ScreenShotSprite.texture.EncodeToPNG();
                    string facebookMessage = shareTextsJson["screenshot"]["message"].Get<string>();
                    shareMessage = facebookMessage.Replace("{0}", deviation);
                    if(!instance.IsIncentiveJidoriShareEnded && !instance.IsAppleReview){
                        SocialPost.facebook(texture2DEncodePNG, CallbackExamCountUpWithEventEnd);
                    }else{
                        SocialPost.facebook(texture2DEncodePNG, null);
                    }
                });
                // --- screenshot ---
            }
            // levelup dialog
            else if (type == EventManager.EventTypeEnum.LEVEL_UP_DIALOG)
            {
                // The mirror of the screenshot branch: the level-up panel is shown and the
                // screenshot panel hidden.
                Transform LCharacterContentTransform = DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(1);
                LCharacterContentTransform.gameObject.SetActive(true);
                DialogCanvas.transform.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(false);

                Sprite[] thumbnails = LoadData.LoadMultiple("characters_Dither");
                // Runs on this component's own coroutine, unlike the screenshot branch; the share
                // buttons below read the resulting file.
                yield return StartCoroutine(TakeScreenShot());

                CharacterClass characterClass = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level];
                LCharacterContentTransform.GetChild(0).GetChild(0).GetComponent<Text>().text = characterClass.Name;
                LCharacterContentTransform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = thumbnails[characterClass.Level];
                LCharacterContentTransform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = characterClass.Description;
                LCharacterContentTransform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = characterClass.Message;
                EventManager.instance.EventCanvasInstance = Instantiate(DialogCanvas, new Vector3(0, 0, 0), Quaternion.identity) as Canvas;
                // OKボタン
                EventManager.instance.EventCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The OK button here plays the coin effect, not the button effect.
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.COIN);
                    EventManager.instance.EventEnd();
                });
                // シェアする
                string deviation = PlayerManager.instance.PlayerStatus.CurrentDeviation.ToString();
                if (PlayerManager.instance.PlayerStatus.CurrentDeviation.ToString().Length > 6)
                {
                    deviation = PlayerManager.instance.PlayerStatus.CurrentDeviation.ToString().Substring(0, 6);
                }
                EventManager.instance.EventCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                    byte[] texture2DEncodePNG = ScreenShotSprite.texture.EncodeToPNG();
                    string tweetMessage = shareTextsJson["screenshot"]["message"].Get<string>();
                    shareMessage = tweetMessage.Replace("{0}", deviation);
                    // Level-up shares never grant points; the callback only ends the event.
                    SocialPost.twitter(shareMessage, texture2DEncodePNG, CallbackEventEnd);
                });
                EventManager.instance.EventCanvasInstance.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                    byte[] texture2DEncodePNG = ScreenShotSprite.texture.EncodeToPNG();
                    string facebookMessage = shareTextsJson["screenshot"]["message"].Get<string>();
                    shareMessage = facebookMessage.Replace("{0}", deviation);
                    SocialPost.facebook(texture2DEncodePNG, CallbackEventEnd);
                });
                // --- levelup dialog ---
            }
            // (default)
            else
            {
                // Any other event type closes at once without showing a dialog.
                UnityEngine.Debug.Log("EventDialog" + " NOTHING");
                EventManager.instance.EventEnd();
            }
        }
        // スクリーンショット撮影
        public IEnumerator TakeScreenShot(Action action = null)
        {
            // Must come before the capture: it deletes the old file and switches to the new name
            // that the capture and the wait loop both use.
            ScreenShotCount += 1;
            // Unity writes relative names under persistentDataPath on mobile, which is where
            // ScreenShotFilePath looks.
            Application.CaptureScreenshot(ScreenShotFileName);
            // Waits one frame at a time with no timeout; if the file never appears, this coroutine
            // and its caller never finish.
            while (!System.IO.File.Exists(ScreenShotFilePath))
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // Callback && EventEnd
        [AOT.MonoPInvokeCallback(typeof(SocialPost.Callback))]
        static void CallbackEventEnd()
        {
            // Static methods with MonoPInvokeCallback can be called from native share code on AOT
            // platforms; they reach state only through the singletons.
            EventManager.instance.EventEnd();
        }
        [AOT.MonoPInvokeCallback(typeof(SocialPost.Callback))]
        public static void CallbackTakeFever()
        {
            // Starts the fever success event, then records the fever share time, which begins its
            // cooldown.
            FeverManager.instance.EventStart(FeverManager.EventTypeEnum.FEVER_INCENTIVE_SHARE_SUCCESS);
            instance.IsIncentiveFeverShareEnded = true;
        }
        [AOT.MonoPInvokeCallback(typeof(SocialPost.Callback))]
        static void CallbackExamCountUpWithEventEnd()
        {
            // Ends the dialog before granting the selfie reward.
            EventManager.instance.EventEnd();
            CallbackJidoriExamCountUp();
        }
        [AOT.MonoPInvokeCallback(typeof(SocialPost.Callback))]
        public static void CallbackJidoriExamCountUp()
        {
            // Starts the selfie cooldown (a timestamp is stored only if the flag was unset) and
            // adds one exam run.
            instance.IsIncentiveJidoriShareEnded = true;
            // One share grants exactly one extra run; the confirmation dialog's result handler
            // does nothing.
            MiniGameManager.instance.ExamExcuteCount += 1;
            DialogManager.Instance.SetLabel("OK", "OK", "OK");
            DialogManager.Instance.ShowSubmitDialog("試合ポイントUP", "試合ポイントが付与されたぜ！", (bool result) =>
             {

             });
        }
        /// <summary>
        /// Same flow as the selfie reward, but it starts the exam-top cooldown instead.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(SocialPost.Callback))]
        public static void CallbackExamTopExamCountUp()
        {
            instance.IsIncentiveExamShareEnded = true;
            MiniGameManager.instance.ExamExcuteCount += 1;
            DialogManager.Instance.SetLabel("OK", "OK", "OK");
            DialogManager.Instance.ShowSubmitDialog("試合ポイントUP", "試合ポイントが付与されたぞい！", (bool result) =>
             {

             });
        }
        public void CallBackAndroid()
        {
            if (AndroidCallBack != null)
            {
                AndroidCallBack.Invoke();
                // Cleared after invoking, so a callback that stores a new AndroidCallBack during
                // Invoke has it wiped here. A later call does nothing until a new one is set.
                AndroidCallBack = null;
            }
        }
        public string GetShareMessage(object classObj, bool isUniversityGokaku = true)
        {
            // The JSON is loaded again on every call; an unknown or null classObj returns an empty
            // string, because the is checks fail.
            JsonNode shareTextsJson = LoadData.LoadJson("ShareTexts");
            string tweetMessage = string.Empty;
            // University
            if (classObj is UniversityClass)
            {
                UniversityClass universityClass = (UniversityClass)classObj;
                // isUniversityGokaku picks the pass template; false picks the ronin template, both
                // filled with the university name.
                if (universityClass != null && isUniversityGokaku)
                {
                    string gokakuMessage = shareTextsJson["university"]["gokaku"]["message"].Get<string>();
                    tweetMessage = gokakuMessage.Replace("{0}", universityClass.Name);
                }
                else if (universityClass != null) {
                    string roninMessage = shareTextsJson["university"]["ronin"]["message"].Get<string>();
                    tweetMessage = roninMessage.Replace("{0}", universityClass.Name);
                }
            }
            // Character
            else if (classObj is CharacterClass)
            {
                CharacterClass characterClass = (CharacterClass)classObj;
                if (characterClass != null)
                {
                    string characterMessage = shareTextsJson["character"]["message"].Get<string>();
                    tweetMessage = characterMessage.Replace("{0}", characterClass.Name);
                }
            }
            // Setback
            else if (classObj is ItemClass)
            {
                ItemClass itemClass = (ItemClass)classObj;
                if (itemClass != null)
                {
                    string setbackMessage = shareTextsJson["setback"]["message"].Get<string>();
                    tweetMessage = setbackMessage.Replace("{0}", itemClass.Reason);
                }
            }
            return tweetMessage;
        }
        // 開始
        public void StartLeaderBoard(bool isShowLeaderBoard = false)
        {
            // Activate runs on every call and sets Play Games as the active Social platform before
            // any Social calls below.
            GooglePlayGames.PlayGamesPlatform.Activate();
            // Stored before the asynchronous steps, because the ReportScore callback reads it.
            IsShowLeaderBoard = isShowLeaderBoard;
            if (Social.localUser.authenticated)
            {
                LeaderBoardReportScore();
            }
            else
            {
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        // 認証成功
                        LeaderBoardReportScore();
                    }
                    else
                    {
                        // 認証失敗
                        DialogManager.Instance.SetLabel("Lavel", "Cancel", "OK");
                        // The close handler reports the score no matter which button was pressed,
                        // even though sign-in failed.
                        DialogManager.Instance.ShowSubmitDialog("GameCenter", "認証に失敗しました。キャリアまたは回線状況をご確認下さい。", (bool result) =>
                        {
                            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                            LeaderBoardReportScore();
                        });
                    }
                });
            }
        }
        // Score記録
        private void LeaderBoardReportScore()
        {
            // The setter keeps the higher of the best and the current score, and the best is
            // reported.
            PlayerManager.instance.PlayerStatus.MaxDeviation = PlayerManager.instance.PlayerStatus.CurrentDeviation;
            // The same Android leaderboard ID is used on every platform.
            string leaderBoardId = Config.ANDROID_LEADER_BOARD_ID;
            // The cast truncates the fraction: a best score of 63.8 is reported as 63.
            long scoreLong = (long)PlayerManager.instance.PlayerStatus.MaxDeviation;
            Social.ReportScore(scoreLong, leaderBoardId, (bool success) =>
            {
                // When no display was requested, the report's success or failure is ignored.
                if (IsShowLeaderBoard)
                {
                    if (success)
                    {
                        // スコア保存が成功の場合
                        ShowLeaderboard();
                    }
                    else
                    {
                        // スコア保存に失敗した場合
                        DialogManager.Instance.SetLabel("Lavel", "Cancel", "OK");
                        DialogManager.Instance.ShowSubmitDialog("LeaderBoard", "レベル反映に失敗しました。キャリアまたは回線状況をご確認下さい。", (bool result) =>
                        {
                            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                        });
                    }
                }
            });
        }
        private void ShowLeaderboard()
        {
            if (IsShowLeaderBoard)
            {
                // Cleared before opening, so a second callback cannot open the UI again.
                IsShowLeaderBoard = false;
                Social.ShowLeaderboardUI();
            }
        }
        /// Fade切り替え
        public delegate void OnCallback();
        public void FadeSwitchScreen(float interval, float maxAlpha, OnCallback onCallback = null)
        {
            Canvas UtilityFadeSwitchScreenCanvasInstance = Instantiate(UtilityFadeSwitchScreenCanvas, new Vector3(0, 0, 0), Quaternion.identity) as Canvas;
            UtilityFadeSwitchScreenController fadeController = UtilityFadeSwitchScreenCanvasInstance.GetComponent<UtilityFadeSwitchScreenController>();
            // The fade coroutine is hosted by this component, so it stops if this object is
            // disabled or destroyed.
            StartCoroutine(fadeController.DisplayDark(interval, maxAlpha, onCallback));
        }
        /// インターネット接続判定
        public IEnumerator CheckInternetConnection(Action successAction, Action errorAction)
        {
            // Exactly one of the two actions runs, and both must be non-null. Reachability is
            // checked first, then a real request with a timeout.
            UnityEngine.Debug.Log("--- Connectrion Check Start. ---");
            if (IsInternetUseable())
            {
                UnityEngine.Debug.Log("Connectrion Check OK!");
                WWW www = new WWW("https://google.com");
                float time = 0;
                while (!www.isDone)
                {
                    // Time.deltaTime is scaled time, so with timeScale at 0 the 5-second timeout
                    // never fires.
                    time += Time.deltaTime;
                    // タイムアウト //
                    if (time >= 5)
                    {
                        errorAction();
                        yield break;
                    }
                    yield return 0; //待機
                }
                if (www.error == null)
                {
                    UnityEngine.Debug.Log("Connectrion Google Success!");
                    successAction();
                    // This return and the timeout return skip the final "End" log.
                    yield break;
                }
                else
                {
                    UnityEngine.Debug.Log("Connectrion Google NG!");
                    errorAction();
                }
            }
            else
            {
                UnityEngine.Debug.Log("Connectrion Check NG!");
                errorAction();
            }
            UnityEngine.Debug.Log("Connectrion Check End.");
        }
        private bool IsInternetUseable()
        {
            // Reachability only reports that a route exists, which is why CheckInternetConnection
            // still makes a real request after this returns true.
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return true;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return true;
                default:
                    return false;
            }
        }
        // システム文化判定メソッド
        public bool CheckJapanNetWork()
        {
            // A stored "True" short-circuits everything. Negative results are never stored, so
            // they are checked again on each call.
            if (bool.Parse(PlayerPrefs.GetString(PPREFS_CHECK_JAPAN_NETWORK, false.ToString())))
            {
                // ストレージにJPθと書き込まれている場合。
                return true;
            }
            string ipInfo = string.Empty;
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    isJapanNetWork = false;
                    break;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    try
                    {
                        // WebClient.DownloadString blocks the calling thread until the response
                        // arrives; only WebException is caught here.
                        ipInfo = new System.Net.WebClient().DownloadString("http://ipinfo.io/");
                    }
                    catch (System.Net.WebException webEx)
                    {
                        UnityEngine.Debug.Log(webEx.Message);
                        isJapanNetWork = false;
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(ipInfo))
            {
                try
                {
                    // Any parse failure, or a missing "country" field, lands in the catch and
                    // counts as not Japan.
                    JsonNode ipInfoJson = JsonNode.Parse(ipInfo);
                    string location = ipInfoJson["country"].Get<string>();
                    if (location.Equals("JP"))
                    {
                        // Goes through the property setter so that the positive result is
                        // persisted to PlayerPrefs.
                        IsJapanNetWork = true;
                    }
                }
                catch (Exception ex)
                { // ipinfoが意図しない返却をした場合に使われます
                    UnityEngine.Debug.Log(ex.Message);
                    isJapanNetWork = false;
                }
            }
            else
            {
                isJapanNetWork = false;
            }
            // Returns the static field, which the steps above have set or left as it was.
            return isJapanNetWork;
        }
        /// インボーク
        public delegate void OnInvokeCallBack();
        public void CustomInvoke(OnInvokeCallBack onInvokeCallBack, float delayTime, bool isShowIndicator = false)
        {
            // Hosted on GameManager, so the delay keeps running if this component is disabled, but
            // not if GameManager's object is.
            GameManager.instance.StartCoroutine(_CustomTimeWateInvoke(onInvokeCallBack, delayTime, isShowIndicator));
        }
        /// CustomTimeWaitInvoke（UnityEngine.Invokeはヒープ数が増加するので用意。）
        private IEnumerator _CustomTimeWateInvoke(OnInvokeCallBack onInvokeCallBack, float delayTime, bool isShowIndicator)
        {
            if (isShowIndicator)
            {
                StartIndicator();
            }
            // WaitForSeconds uses scaled time, so the delay stretches with the time scale.
            yield return new WaitForSeconds(delayTime);
            if (isShowIndicator)
            {
                StopIndicator();
            }
            // Runs after the indicator stops; a null callback throws only at this point, after the
            // delay.
            onInvokeCallBack();
        }
        /// インジケーター開始
        public void StartIndicator()
        {

        }
        /// インジケーター停止
        public void StopIndicator()
        {

        }
    }
}
