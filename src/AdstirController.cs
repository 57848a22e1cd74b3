/*
 * Runs rewarded video ads through AdstirVideoReward and turns their callbacks into game rewards.
 * Awake copies the inspector settings into static fields, and Start initializes the SDK with them,
 * binds each callback to Instance and starts the InitLoad polling coroutine on GameManager. Four
 * flags track the ad: InitLoad sets IsLoading and OnLoaded sets IsLoaded. Show plays only when an
 * ad is loaded, OnPlay sets IsShowed, and OnCompleted grants the reward for CurrentAdstirMovieType
 * and sets IsCompleted. OnClose opens the matching confirm event and loads again, and failures are
 * reported through the AdStirExceptionError dialog.
 */
using UnityEngine;
using System.Collections;

namespace Solleren
{
    public class AdstirController : MonoBehaviour {
        // Android Config
        [SerializeField]
        string Android_AdstirMedia = "MEDIA-73d4bfd7";
        [SerializeField]
        int Android_ADSTIR_SPOT = 2;

        // 初期登録
        static string m_AdstirMedia;
        /// <summary>
        /// Static copies of the inspector values, filled in Awake and read by Start, Show and Load;
        /// being static, the last Awake to run sets them for every instance.
        /// </summary>
        static int m_ADSTIR_SPOT = 2;


        protected static AdstirController instance;
        /// <summary>
        /// Lazily searches the objects tagged GameController and keeps the first one that has this
        /// component; when none has it, a warning is logged and null is returned.
        /// </summary>
        public static AdstirController Instance {
            get {
                if (instance == null) {
                    var type = typeof(AdstirController);
                    var obj = GameObject.FindGameObjectsWithTag("GameController");

                    for (int i = 0; i < obj.Length; i++) {
                        instance = obj[i].GetComponent(type) as AdstirController;
                        if (instance != null) {
                            return instance;
                        }
                    }

                    Debug.LogWarning(type.Name + " is not found");
                }
                return instance;
            }
        }

        void Awake () {
            // The first instance to wake keeps the Instance slot; later ones leave it, though they
            // still overwrite the static settings below.
            if (instance == null)
            {
                instance = this;
            }

            // Android用のパラメータを設定する
            m_AdstirMedia = Android_AdstirMedia;
            m_ADSTIR_SPOT = Android_ADSTIR_SPOT;
        }

        void Start () {
            // Init has to run before any Load or Show; the callbacks are bound to Instance, which
            // may be a different object than this one.
            AdstirVideoReward.Init (m_AdstirMedia, new int[] { m_ADSTIR_SPOT });

            AdstirVideoReward.OnLoad = Instance.OnLoaded;
            AdstirVideoReward.OnPlay = Instance.OnPlay;
            AdstirVideoReward.OnFailToPlayback = Instance.OnFailToPlayback;
            AdstirVideoReward.OnFailToLoad = Instance.OnFailToLoad;
            AdstirVideoReward.OnComplete = Instance.OnCompleted;
            AdstirVideoReward.OnCancel = Instance.OnCancel;
            AdstirVideoReward.OnClose = Instance.OnClose;

            // The loading coroutine is hosted on GameManager, so its life follows that object
            // rather than this one.
            GameManager.instance.StopCoroutine(Instance.InitLoad());
            GameManager.instance.StartCoroutine(Instance.InitLoad());
        }

        IEnumerator OnApplicationPause(bool isPause)
        {
            // Acts only while IsEnable is set: a resume restarts loading and screen orientation,
            // then clears IsEnable one frame later, so later pauses are ignored until it is set
            // again.
            if (AdstirVideoReward.IsEnable){
                if (isPause) {
                    AdstirVideoReward.AndroidPause();
                } else {
                    AdstirVideoReward.AndroidResume();

                    GameManager.instance.StopCoroutine(Instance.InitLoad());
                    GameManager.instance.StartCoroutine(Instance.InitLoad());

                    GameManager.instance.StartCoroutine(UtilityManager.instance.ResetOrientator());

                    yield return new WaitForEndOfFrame();
                    AdstirVideoReward.IsEnable = false;
                }
            }
        }

        #region ゲームメソッド
        public bool IsLoading { get; set; }
        public bool IsLoaded { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsShowed { get; set; }
        public AdstirMovieType CurrentAdstirMovieType { get; set; }
        public enum AdstirMovieType
        {
            COIN,
            EXAM,
            FEVER
        }

        /// <summary>
        /// Polls until IsLoaded: waits 1 s while a load is pending, otherwise checks the network,
        /// starts a load and waits 10 s before checking again. A failed network check ends the
        /// polling, so the next Show starts it anew.
        /// </summary>
        IEnumerator InitLoad()
        {
            // Starting over drops any earlier loaded state. On the first pass IsLoading is false,
            // so it becomes true and the network check runs. On success Load requests the spot and
            // the coroutine waits 10 s. Later passes wait 1 s each while IsLoading stays true,
            // until OnLoaded's delayed callback sets IsLoaded and the loop breaks.
            Instance.IsLoaded = false;
            while (true)
            {
                if (Instance.IsLoaded)
                {
                    break;
                } else if (Instance.IsLoading)
                {
                    yield return new WaitForSeconds(1);
                } else if (!Instance.IsLoaded)
                {
                    Instance.IsLoading = true;
                    yield return GameManager.instance.StartCoroutine(UtilityManager.instance.CheckInternetConnection(() =>
                    {
                        Instance.Load();
                    }, () =>
                    {
                        Instance.IsLoading = false;
                        Instance.AdStirExceptionError("ネットワークに接続出来ません。\nもしくは回線が貧弱です。\nネットワーク環境の良い場所で遊んで下さい。");
                    }));
                    if (!Instance.IsLoading)
                    {
                        yield break;
                    }
                    // This longer wait gives the requested load time to report before the 1 s
                    // polling takes over.
                    yield return new WaitForSeconds(10);
                }
            }
        }

        public void Show(AdstirMovieType type){
            // Recording the type before playing lets OnPlay, OnCompleted, OnClose and the error
            // dialog pick the right reward and event.
            if (Instance.IsLoaded) {
                Instance.CurrentAdstirMovieType = type;
                AdstirVideoReward.Show(m_ADSTIR_SPOT);
            } else {
                // A new InitLoad is started only when no load is in progress; either way the
                // player is told to try again later.
                if (!Instance.IsLoading)
                {
                    GameManager.instance.StopCoroutine(Instance.InitLoad());
                    GameManager.instance.StartCoroutine(Instance.InitLoad());
                }
                Instance.AdStirExceptionError("動画ロード中です。\nしばらく時間をおいてから、\n試してください。");
            }
        }

        void Load () {
            // Requests the ad only while InitLoad has marked a load as pending and nothing is
            // loaded yet, so a stray call does nothing.
            if(!Instance.IsLoaded && Instance.IsLoading) {
                AdstirVideoReward.Load(m_ADSTIR_SPOT);
            }
        }

        void OnLoaded(int spot) {
            // The flags flip only after the delay of 5 passed to CustomInvoke; until then
            // IsLoading stays true and InitLoad keeps waiting in 1 s steps.
            UtilityManager.instance.CustomInvoke (() => {
                Instance.IsLoading = false;
                Instance.IsLoaded = true;
            }, 5, false);
        }

        void OnPlay(int spot){
            Debug.Log ("Movie Playing...");

            if (Instance.CurrentAdstirMovieType != AdstirMovieType.EXAM)
            {
                EventManager.instance.EventEnd();
            }
            Instance.IsShowed = true;
            // Clearing IsLoaded means a second Show before the next load only gets the loading
            // message.
            Instance.IsLoaded = false;
        }

        void OnFailToLoad(int spot) {
            // With both flags cleared, a running InitLoad starts a new network check and load
            // after its current wait.
            Instance.IsLoading = false;
            Instance.IsLoaded = false;
        }

        void OnFailToPlayback(int spot){
            Instance.AdStirExceptionError("予期せぬ動作によって動画が途中で停止しました");
        }

        void OnCompleted(int spot){
            Instance.IsLoaded = false;
            // A completion without a preceding OnPlay grants nothing; it restarts loading and
            // shows the error dialog instead.
            if (Instance.IsShowed)
            {
                // Each play grants one reward: a later completion needs a play of its own.
                Instance.IsShowed = false;
                Instance.IsCompleted = true;
                if (Instance.CurrentAdstirMovieType == AdstirMovieType.COIN)
                {
                    // 動画報酬100コイン
                    PlayerManager.instance.PlayerStatus.Coin += 100;

                    // 動画広告アイコンを削除する
                    GameObject.Destroy(ItemManager.instance.MovieAdItemGOIns);
                    ThirdPartyManager.instance.IsActiveMovieAdItem = false;

                    GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder().SetEventCategory("動画広告視聴率").SetEventAction("コインGet!"));
                }
                else if (Instance.CurrentAdstirMovieType == AdstirMovieType.EXAM)
                {
                    // 視聴時刻(Ticks)を保存しておく
                    ThirdPartyManager.instance.MovieAdExamShowLastTime = System.DateTime.Now.Ticks;

                    // 試験受けられる回数を付与する
                    MiniGameManager.instance.ExamExcuteCount++;

                    GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder().SetEventCategory("動画広告視聴率").SetEventAction("試合数回復"));
                }
                else if (Instance.CurrentAdstirMovieType == AdstirMovieType.FEVER)
                {
                    // 視聴時刻(Ticks)を保存しておく
                    ThirdPartyManager.instance.MovieAdFeverShowLastTime = System.DateTime.Now.Ticks;

                    // フィーバー回数を付与する
                    FeverManager.instance.FeverCount++;

                    GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder().SetEventCategory("動画広告視聴率").SetEventAction("Fever回復"));
                }
            }
            else
            {
                GameManager.instance.StopCoroutine(Instance.InitLoad());
                GameManager.instance.StartCoroutine(Instance.InitLoad());

                // 特例対応
                Instance.AdStirExceptionError("予期せぬエラーが起きました。\nアプリの再起動をオススメします。");
            }
        }

        void OnCancel(int spot){
            // Cancelling drops both the loaded ad and the pending state, so a running InitLoad
            // requests a fresh ad on its next pass; no reward is granted.
            Instance.IsLoaded = false;
            Instance.IsLoading = false;
            Instance.AdStirExceptionError("動画がキャンセルされました。\n成果は発生しません。");
        }

        void OnClose(int spot) {
            // IsCompleted is set only by a rewarded OnCompleted and is cleared here, so each
            // reward opens its confirm event once.
            if (Instance.IsCompleted)
            {
                Instance.IsCompleted = false;
                if (Instance.CurrentAdstirMovieType == AdstirMovieType.COIN)
                {
                    EventManager.instance.EventStart(EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_TOP);
                }
                else if (Instance.CurrentAdstirMovieType == AdstirMovieType.EXAM)
                {
                    EventManager.instance.EventStart(EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_EXAM);
                }
                else if (Instance.CurrentAdstirMovieType == AdstirMovieType.FEVER)
                {
                    EventManager.instance.EventStart(EventManager.EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_FEVER);
                }
            }
            else
            {
                Instance.AdStirExceptionError("予期せぬ動作によって成果が取得できませんでした。");
            }
            // Every close, rewarded or not, starts loading the next ad and resets the screen
            // orientation.
            GameManager.instance.StopCoroutine(Instance.InitLoad());
            GameManager.instance.StartCoroutine(Instance.InitLoad());

            GameManager.instance.StartCoroutine(UtilityManager.instance.ResetOrientator());
        }

        /// <summary>
        /// Shows the message in a dialog whose three labels all get the same close text; dismissing
        /// it ends the current event, except for EXAM ads.
        /// </summary>
        void AdStirExceptionError(string message){
            DialogManager.Instance.SetLabel("閉じる", "閉じる", "閉じる");
            DialogManager.Instance.ShowSubmitDialog(message, (result) =>
            {
                if (Instance.CurrentAdstirMovieType != AdstirMovieType.EXAM)
                {
                    EventManager.instance.EventEnd();
                }
            });
        }
        #endregion
    }
}
