/*
 * Drives the home floor. It keeps one shared background sprite object sized to the camera, and
 * each frame it shows or hides the floor UI according to the event and tutorial state. It also
 * draws the exam-count badge and the header's deviation, retake count and coins. Button handlers
 * start events through EventManager once GameManager reports the splash as ended. Background fades
 * run as coroutines that set IsDisplayLight and the static fadeAlpha, which Update copies onto the
 * sprite renderer each frame. FloorSetup must run before any fade, because it creates that
 * renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System;

namespace Solleren
{
    public class FloorManager : MonoBehaviour
    {
        //アタッチ項目
        public GameObject FloorParent;//親オブジェクト
        public GameObject BalloonsParent;//風船が持つ親オブジェクト

        //FloorHeader高さ400のパーツ
        [SerializeField]
        private Text FloorHeaderDeviationIntegerText;
        [SerializeField]
        private Text FloorHeaderDeviationDecimalText;
        [SerializeField]
        private Text FloorHeaderRetakeCountText;
        [SerializeField]
        private Text FloorHeaderCoinText;
        [SerializeField]
        private BarController BarController;

        //FloorFooter高さ400のパーツ
        private static FloorManager _instance;

        public Transform FeverButtonTransform;
        public Transform ExamCountBatchTransform;

        public GameObject FloorSpriteGameObject;//FloorBGと同じ役割
        public Sprite[] HomeFloorSprites;//ホーム時のbg
        public Sprite PrepareStoreFloorSprite;//準備時のbg
        /// <summary>
        /// Static, so the background object and its renderer outlive any one FloorManager, and
        /// FloorSetup creates them only while they are null.
        /// </summary>
        private static GameObject FloorSpriteGameObjectInstance;
        private static SpriteRenderer FloorSpGameObjInsSpRenderer;

        /// <summary>
        /// Current background alpha, written by DisplayDark and DisplayClear. It is static so both
        /// coroutines share it, and Update applies it only while IsDisplayLight is true.
        /// </summary>
        private static float fadeAlpha;

        //FloorManager
        public static FloorManager instance
        {
            get
            {
                // Needs a scene object named FloorManager that carries this component when first
                // accessed; the result is cached after that.
                _instance = _instance ?? GameObject.Find("FloorManager").GetComponent<FloorManager>();
                return _instance;
            }
        }

        /// <summary>
        /// True only while a fade coroutine runs; it tells Update to copy fadeAlpha onto the
        /// background.
        /// </summary>
        public bool IsDisplayLight { get; set; }

        /// <summary>
        /// The home background is set first, which also creates the shared sprite object and
        /// renderer; then the header is filled.
        /// </summary>
        void Start()
        {
            FloorSetup(EventTypeEnum.HOME);
            RefreshFloorHeaderAll();
        }

        /// <summary>
        /// Last exam count drawn on the badge. Starting at -1 makes the first Update draw the badge
        /// for any real count, including 0.
        /// </summary>
        private static int floorExamExcuteCount = -1;

        void Update()
        {
            // During an event the floor shows only for the album event; during the tutorial it
            // shows for any tutorial event except the prologue, ranking and album. Outside events it
            // is always shown.
            if (EventManager.instance.IsEvent)
            {
                if (TutorialManager.instance.IsTutorialEnded)
                {//チュートリアル終了
                    if (EventManager.instance.EventTypeVal == (int)FloorManager.EventTypeEnum.ALBUM)
                    {
                        if (!FloorParent.activeSelf)
                        {
                            FloorParent.SetActive(true);
                        }
                    }
                    else
                    {
                        if (FloorParent.activeSelf)
                        {
                            FloorParent.SetActive(false);
                        }
                    }
                }
                else
                {//チュートリアル中
                    if (TutorialManager.instance.EventTypeVal != (int)TutorialManager.EventTypeEnum.PROLOGUE
                        && TutorialManager.instance.EventTypeVal != (int)FloorManager.EventTypeEnum.RANKING
                        && TutorialManager.instance.EventTypeVal != (int)FloorManager.EventTypeEnum.ALBUM)
                    {
                        if (!FloorParent.activeSelf)
                        {
                            FloorParent.SetActive(true);
                        }
                    }
                    else
                    {
                        if (FloorParent.activeSelf)
                        {
                            FloorParent.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                if (!FloorParent.activeSelf)
                {
                    FloorParent.SetActive(true);
                }
            }



            // The badge is touched only when the count changes. A count of 0 or less hides the
            // image and blanks the text; a count of 3 shows the image with the text 3.
            if (floorExamExcuteCount != MiniGameManager.instance.ExamExcuteCount)
            {
                floorExamExcuteCount = MiniGameManager.instance.ExamExcuteCount;
                if (floorExamExcuteCount <= 0)
                {
                    ExamCountBatchTransform.GetComponent<Image>().enabled = false;
                    ExamCountBatchTransform.GetChild(0).GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    ExamCountBatchTransform.GetComponent<Image>().enabled = true;
                    ExamCountBatchTransform.GetChild(0).GetComponent<Text>().text = floorExamExcuteCount.ToString();
                }
            }


            // Reapplies the alpha every frame during a fade. Outside fades the renderer keeps the
            // last colour that was set.
            if (IsDisplayLight)
            {
                FloorSpGameObjInsSpRenderer.color = new Color(1f, 1f, 1f, fadeAlpha);
            }

        }

        // Public 

        public void FloorSetup(EventTypeEnum type)
        {
            //FloorSpriteGameObjectが無い時は作る。
            if (FloorSpriteGameObjectInstance == null)
            {
                // Created once and kept in a static field. Later calls only swap the sprite and
                // rescale it.
                FloorSpriteGameObjectInstance = Instantiate(FloorSpriteGameObject, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
                FloorSpriteGameObjectInstance.name = "FloorSpriteGameObject";
                // Cached renderer shared with Update and both fade coroutines.
                FloorSpGameObjInsSpRenderer = FloorSpriteGameObjectInstance.GetComponent<SpriteRenderer>();
            }

            //セットするスプライトの決定
            Sprite setSpirite = null;
            if (type == EventTypeEnum.HOME)
            {
                // The home sprite is indexed by player level, so HomeFloorSprites needs an entry
                // for every level value the player can reach.
                setSpirite = HomeFloorSprites[PlayerManager.instance.PlayerStatus.Level];
            }
            else if (type == EventTypeEnum.MINI_GAME)
            {
                // Mini-game backgrounds are loaded by the current mini-game's tag instead of
                // coming from the inspector fields.
                setSpirite = LoadData.LoadUniversityBg(MiniGameManager.instance.MiniGameClassInstance.Tag);
            }
            else if (type == EventTypeEnum.PREPARE_STORE)
            {
                setSpirite = PrepareStoreFloorSprite;
            }
            else
            {
                // Any other type, such as ALBUM or SETTING, falls back to the home sprite for the
                // level.
                setSpirite = HomeFloorSprites[PlayerManager.instance.PlayerStatus.Level];
            }

            //スプライトをセット
            FloorSpriteGameObjectInstance.GetComponent<SpriteRenderer>().sprite = setSpirite;

            //端末に適したバックグランドのサイズに調整
            Bounds bounds = FloorSpriteGameObjectInstance.GetComponent<SpriteRenderer>().bounds;
            // Fills the orthographic view. The visible height is twice orthographicSize, and the
            // width is that height times the aspect. Bounds already include the current scale, so
            // the ratio is multiplied by localScale to get the absolute scale. Example: view
            // height 10 with bounds height 5 at scale 1 gives scale 2; a later call at scale 2
            // sees bounds 10 and keeps 2.
            float oldCameraheight = Camera.main.orthographicSize * 2f;
            float oldCamerawidth = Camera.main.aspect * oldCameraheight;
            float scaleY = oldCameraheight / bounds.size.y * FloorSpriteGameObjectInstance.transform.localScale.y;
            float scaleX = oldCamerawidth / bounds.size.x * FloorSpriteGameObjectInstance.transform.localScale.x;
            // Width and height are scaled separately, so the image stretches to the screen aspect
            // instead of keeping its own.
            FloorSpriteGameObjectInstance.transform.localScale = new Vector3(scaleX, scaleY, 0);
        }


        /// <summary>
        /// Chooses between the setback-item talk and a plain screenshot event. The button's name is
        /// the key into ItemClassDictionary, so it must match an item tag.
        /// </summary>
        public void ClickEventScreenShot(Button button)
        {
            if (EventManager.instance.EventTypeVal == (int)FloorManager.EventTypeEnum.ALBUM)
            {//結果画面の誤タップを防ぐ
                return;
            }

            if (GameManager.instance.IsSplashEnded)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.CAMERA);

                // Range with integer arguments excludes the maximum, so num is 1 to 100 inclusive;
                // a percent of 0 never fires.
                int num = UnityEngine.Random.Range(1, 101);
                // With a percent of 30, rolls 1 to 30 pass, about three taps in ten. The talk also
                // needs an item whose setback is not yet experienced and a finished tutorial;
                // otherwise the same screenshot event runs as in the miss branch.
                if (num <= Config.CAMERA_TAP_EVENT_ACTIONE_PERCENT)
                {
                    ItemClass itemClass = ItemManager.instance.ItemClassDictionary[button.name];
                    if (!itemClass.IsSetbackExperienced&&TutorialManager.instance.IsTutorialEnded)
                    {//理不尽アイテム＆チュートリアル終了
                        // Stored before the event starts; setting it also copies the button name
                        // into HitItemTag.
                        ItemManager.instance.HitItemGameObject = button.gameObject;
                        EventManager.instance.EventStart(EventManager.EventTypeEnum.SETBACK_ITEM_TALK);
                    }
                    else
                    {
                        EventManager.instance.EventStart(EventManager.EventTypeEnum.SCREEN_SHOT);
                    }
                }
                else
                {
                    EventManager.instance.EventStart(EventManager.EventTypeEnum.SCREEN_SHOT);
                }
            }

        }
        /// <summary>
        /// This handler and the ones below ignore taps until the splash wait ends, then play a
        /// sound and start their event.
        /// </summary>
        public void ClickEventDiary()
        {
            if (GameManager.instance.IsSplashEnded)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                EventManager.instance.EventStart(EventManager.EventTypeEnum.DIARY);
            }
        }
        public void ClickEventMiniGame()
        {
            if (GameManager.instance.IsSplashEnded)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                EventManager.instance.EventStart(EventManager.EventTypeEnum.MINI_GAME);
            }
        }
        public void ClickEventPrepareStore()
        {
            if (GameManager.instance.IsSplashEnded)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                EventManager.instance.EventStart(EventManager.EventTypeEnum.PREPARE_STORE);
            }
        }
        /// <summary>
        /// Ranking opens the leaderboard through UtilityManager instead of starting an EventManager
        /// event.
        /// </summary>
        public void ClickEventRanking()
        {
            if (GameManager.instance.IsSplashEnded)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);

                //Leader Ward予約
                UtilityManager.instance.StartLeaderBoard(true);
            }
        }
        public void ClickEventSetting()
        {
            if (GameManager.instance.IsSplashEnded)
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
                EventManager.instance.EventStart(EventManager.EventTypeEnum.SETTING);
            }
        }
      
        /// <summary>
        /// GameManager.GameOver calls this after resetting the player, so both header parts show
        /// the fresh state.
        /// </summary>
        public void RefreshFloorHeaderAll()
        {
            RefreshFloorHeaderPlayerStatus();
            RefreshFloorHeaderPlayerCoin();
        }
        public void RefreshFloorHeaderPlayerStatus()
        {
            // The retake count is DeadCount with a fixed suffix appended.
            FloorHeaderRetakeCountText.text = PlayerManager.instance.PlayerStatus.DeadCount.ToString()+"代目";

            // The bar gets the starting Deviation and the DeviationLimit of the current level's
            // character entry, then the current deviation.
            BarController.DeviationPreviousLimit = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level].Deviation;
            BarController.DeviationLimit = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level].DeviationLimit;
            BarController.Deviation = PlayerManager.instance.PlayerStatus.CurrentDeviation;

            // Each refresh stops the earlier count-up coroutine before starting a new one, so
            // only one writes the text.
            if (deviationTextCoroutine != null)
            {
                StopCoroutine(deviationTextCoroutine);
            }
            deviationTextCoroutine = DeviationTextCoroutine();
            StartCoroutine(deviationTextCoroutine);
        }
        public void RefreshFloorHeaderPlayerCoin()
        {
            FloorHeaderCoinText.text = PlayerManager.instance.PlayerStatus.Coin.ToString();
        }
        /// <summary>
        /// Handle of the running count-up, kept so the next refresh can stop it.
        /// </summary>
        private IEnumerator deviationTextCoroutine;
        private IEnumerator DeviationTextCoroutine()
        {
            double preDev = PlayerManager.instance.PlayerStatus.PreviousDeviation;
            double currentDev = PlayerManager.instance.PlayerStatus.CurrentDeviation;
            // Each step adds a tenth of the difference and waits 0.1 s, so a rise takes about one
            // second whatever its size. Example: 50.0 to 52.0 steps by 0.2.
            float waite = 0.1f;
            float plusVal = (float)((currentDev - preDev) * waite);

            if (preDev != currentDev)
            {
                // Only counts upward; when the current value is below the previous one the loop
                // body never runs. Either way the text ends on the current value below.
                for (var i = preDev; i <= currentDev; i = i + plusVal)
                {
                    FloorHeaderDeviationIntegerText.text = (int)i + ".";
                    // The fraction is formatted to three places, then the leading zero and point
                    // are cut off. Example: 52.345 gives 0.345, then 345, so the two Text fields
                    // read 52. and 345.
                    FloorHeaderDeviationDecimalText.text = (i % 1).ToString("#0.000").Substring(2);

                    yield return new WaitForSeconds(waite);
                }
            }
            FloorHeaderDeviationIntegerText.text = (int)currentDev + ".";
            FloorHeaderDeviationDecimalText.text = (currentDev % 1).ToString("#0.000").Substring(2);
        }

		/// <summary>
		/// Fades the background alpha from 1 toward maxAlpha over interval seconds.
		/// </summary>
		public IEnumerator DisplayDark(float interval, float maxAlpha, OnComplete onCompleate = null)
        {
            // Raising the flag hands per-frame colour writes to Update while this loop changes
            // fadeAlpha.
            IsDisplayLight = true;
            float time = 0f;
            while (time <= interval)
            {
                // time/interval runs from 0 toward 1. Example: interval 2 and maxAlpha 0.4 give
                // Lerp(1, 0.4, 0.5) = 0.7 at one second.
                fadeAlpha = Mathf.Lerp(1f, maxAlpha, time / interval);
                time += Time.deltaTime;
                // Yielding 0 waits one frame, so the fade advances by Time.deltaTime per frame.
                yield return 0;
            }
            fadeAlpha = maxAlpha;
            // Update stops writing once IsDisplayLight is false, so the final alpha is applied here.
            FloorSpGameObjInsSpRenderer.color = new Color(1f, 1f, 1f, fadeAlpha);
            if (onCompleate != null)
            {
                // The callback runs after the final alpha is drawn but while IsDisplayLight is
                // still true.
                onCompleate();
            }
            IsDisplayLight = false;
        }
        /// <summary>
        /// Fades from whatever alpha is current, such as the one DisplayDark left, back to fully
        /// opaque.
        /// </summary>
        public IEnumerator DisplayClear(float interval)
        {
            IsDisplayLight = true;
            // The start value is captured once, because fadeAlpha itself is rewritten every frame.
            float LfadeAlpha = fadeAlpha;
            float time = 0f;
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(LfadeAlpha, 1f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }
            fadeAlpha = 1f;
            FloorSpGameObjInsSpRenderer.color = new Color(1f, 1f, 1f, fadeAlpha);
            IsDisplayLight = false;
        }

		public delegate void OnComplete();

        /// <summary>
        /// FloorSetup takes these values directly. Update and ClickEventScreenShot compare them
        /// with integer event values from EventManager and TutorialManager, so the numbers have to
        /// line up with those codes.
        /// </summary>
        public enum EventTypeEnum
        {
            HOME = 1,
            MINI_GAME = 2,
            PREPARE_STORE = 3,
            ALBUM = 4,
            CAMERA = 5,
            RANKING = 6,
            SETTING = 7,
        }

    }
}
