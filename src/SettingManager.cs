/*
 * Runs the settings screen. EventStart(INIT) sets up the SettingEventCanvas prefab, setting the
 * sound button's sprite and label from SoundManager.IsMute and showing the secret banner until it
 * is claimed, then instantiates a copy. The button handlers toggle mute, open URLs from Config,
 * erase all PlayerPrefs, grant the one-time banner coins, or close. EventEnd tells EventManager
 * the event is over and destroys the canvas. UI elements are found by child index, so the canvas
 * hierarchy order must not change.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

namespace Solleren
{
    public class SettingManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake by the first instance; there is no lazy lookup, so it stays null until that
        /// Awake has run.
        /// </summary>
        public static SettingManager instance;

        public enum EventTypeEnum
        {
            INIT,
            REVIEW,
            CONTACT,
        }

        public Canvas SettingEventCanvas;
        private static Canvas SettingCanvasInstance;

        public Sprite[] SoundBottonSprites;

        /// <summary>
        /// -1 means no settings event is active; EventStart sets it and EventEnd resets it.
        /// </summary>
        private static int eventTypeVal = -1;
        public int EventTypeVal
        {
            get { return eventTypeVal; }
            set { eventTypeVal = value; }
        }

        // Use this for initialization
        void Awake()
        {
            // A second SettingManager destroys its own GameObject and leaves the static instance
            // to the first.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private bool IsSecretBannerEnded
        {
            // Stored as the text of a bool; the setter writes only true, so the banner stays
            // claimed until PlayerPrefs is erased.
            get { return bool.Parse(PlayerPrefs.GetString("IsSecretBannerEnded", "false")); }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetString("IsSecretBannerEnded", value.ToString());
                }
            }
        }

        /// <summary>
        /// ボタンイベント：音ON/OFF変更ボタン
        /// </summary>
        public void ClickEventSound()
        {
            if (SoundManager.instance.IsMute)
            {
                SoundManager.instance.IsMute = false;
                // This edits the live copy, so the settings canvas must already exist from
                // EventStart(INIT); child 2/0 is the sound button and its first child is the
                // label.
                SettingCanvasInstance.transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = instance.SoundBottonSprites[0];
                SettingCanvasInstance.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = "音:ＯN";
            }
            else
            {
                SoundManager.instance.IsMute = true;
                SettingCanvasInstance.transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = instance.SoundBottonSprites[1];
                SettingCanvasInstance.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = "音:ＯＦＦ";
            }
            //素材のタップボタンの効果音を読み込みキャンセル効果音読み込み
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
        }

        /// <summary>
        /// ボタンイベント：レビューボタン
        /// </summary>
        public void ClickEventReview()
        {
            //素材のタップボタンの効果音を読み込みキャンセル効果音読み込み
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            Application.OpenURL(Config.ANDROID_PLAY_STOR_URL);
        }

        /// <summary>
        /// ボタンイベント：お問い合わせボタン
        /// </summary>
        public void ClickEventContact()
        {
            //素材のタップボタンの効果音を読み込みキャンセル効果音読み込み
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            Application.OpenURL(Config.OFFICIAL_TWITTER_ACCOUNT);
        }
        public void ClickEventDeleteData()
        {
            // Erases every key, including mute, attempt count, exam completion and the banner
            // flag; static values already in memory keep their current values.
            PlayerPrefs.DeleteAll();
        }
        /// <summary>
        /// ボタンイベント：CLOSEボタン
        /// </summary>
        public void ClickEventClose()
        {
            //素材のタップボタンの効果音を読み込みキャンセル効果音読み込み
            SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.BUTTON);
            EventEnd();


        }

        /// <summary>
        /// ボタンイベント：GM作成・シークレットバナーをタップしてゲーム内通貨をプレゼントするボタン
        /// </summary>
        public void ClickEventSecretBanner(Transform buttonTrans)
        {
            //クリック不可にする
            buttonTrans.GetComponent<Button>().interactable = false;
            // The button is disabled and hidden before the dialog opens, so it can't be tapped a
            // second time.
            buttonTrans.GetComponent<Image>().enabled = false;
            buttonTrans.gameObject.SetActive(false);

            //確認ウィンドウを表示
            DialogManager.Instance.SetLabel("OK", "Cancel", "OK");
            DialogManager.Instance.ShowSubmitDialog("220Ｇプレゼント", "アプリ内で使える220Ｇプレゼント", (result) =>
            {
                SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.COIN);
                //アプリ内で利用できるゲーム内通貨をプレゼントする
                PlayerManager.instance.PlayerStatus.Coin += (int)LoadData.LoadJson("CoinApply")["SecretBanner"].Get<long>();
                // Persists the claim so that CreateSettingCanvasUI hides the banner on every later
                // opening.
                instance.IsSecretBannerEnded = true;

                FloorManager.instance.RefreshFloorHeaderAll();
            });
        }

        public void EventStart(EventTypeEnum type)
        {
            // Every enum member is 0 or more, so only negative integers cast to the enum are
            // rejected.
            if ((int)type > -1)// 設定パラメーターが範囲内の値だったら
            {
                //settingManagerのevent_Type値代入
                EventTypeVal = (int)type;

                switch (type)
                {
                    case EventTypeEnum.INIT:


                        CreateSettingCanvasUI();



                        break;
                    case EventTypeEnum.REVIEW:
                        break;
                    case EventTypeEnum.CONTACT:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// イベント終了時に呼ばれる関数
        /// </summary>
        public void EventEnd()
        {
            if (EventTypeVal > -1)
            {
                // EventManager is notified before the canvas is destroyed; when no event is active
                // the whole teardown is skipped.
                EventManager.instance.EventEnd();
                EventTypeVal = -1;
                if (SettingCanvasInstance != null)
                {
                    Destroy(SettingCanvasInstance.gameObject);
                }
            }
        }

        /// <summary>
        /// キャンバスを生成する
        /// </summary>
        private void CreateSettingCanvasUI()
        {

            if (SettingCanvasInstance != null)
            {
                // Removes any earlier copy, so only one settings canvas exists.
                Destroy(SettingCanvasInstance.gameObject);
            }

            if (SoundManager.instance.IsMute)
            {
                // These edits change the prefab referenced by SettingEventCanvas before it is
                // instantiated, so the new copy takes on the mute state.
                SettingEventCanvas.transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = SoundBottonSprites[1];
                SettingEventCanvas.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = "音:ＯＦＦ";
            }
            else
            {
                SettingEventCanvas.transform.GetChild(2).GetChild(0).GetComponent<Image>().sprite = SoundBottonSprites[0];
                SettingEventCanvas.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = "音:ＯN";
            }

            if (!instance.IsSecretBannerEnded)
            {
                // Child 4 is the secret banner, shown only while it hasn't been claimed.
                SettingEventCanvas.transform.GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                SettingEventCanvas.transform.GetChild(4).gameObject.SetActive(false);
            }

            SettingCanvasInstance = Instantiate(SettingEventCanvas, new Vector3(0, 0, 0), Quaternion.identity) as Canvas;

        }



    }
}
