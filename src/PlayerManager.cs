/*
 * Holds the player's status, a table that maps each level to its character (loaded from the
 * "Characters" JSON), and the spawned player object. Awake builds the table and a fresh
 * PlayerStatusClass; InitPlayer replaces the player object with the prefab for the current level.
 * Update hides or shows the player's Renderer depending on which EventManager event is active.
 * PlayerTapCount counts taps on the player and spawns an item each time the configured count is
 * reached. The fields are static, so all access through the lazily found instance shares them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace Solleren
{

    public class PlayerManager : MonoBehaviour
    {
        private static PlayerManager _instance = null;

        public static PlayerManager instance
        {
            get
            {
                // Finds the GameObject named "PlayerManager" on first use and caches its
                // component; if that object doesn't exist, this throws.
                _instance = _instance ?? (_instance = GameObject.Find("PlayerManager").GetComponent<PlayerManager>());
                return _instance;
            }
        }
        private static PlayerStatusClass playerStatus;
        public PlayerStatusClass PlayerStatus
        {
            get { return playerStatus; }
            set
            {
                // Accepts only an object whose runtime type is exactly PlayerStatusClass: a
                // subclass is ignored, and null throws at GetType.
                if (value.GetType() == typeof(PlayerStatusClass))
                {
                    playerStatus = value;
                }
            }
        }

        private static PlayerController playerController;
        public PlayerController PlayerController
        {
            get { return playerController; }
            set
            {
                if (value.GetType() == typeof(PlayerController))
                {
                    playerController = value;
                }
            }
        }
        /// <summary>
        /// Filled by InitCharacterDictionary and keyed by each character's level, so a duplicate
        /// level in the JSON makes Add throw.
        /// </summary>
        private static Dictionary<int, CharacterClass> characterDictionary;

        public Dictionary<int, CharacterClass> CharacterDictionary
        {
            get { return characterDictionary; }
            set { characterDictionary = value; }
        }
        //該当イベント用のプレイヤー
        public GameObject[] Player;
        //爆食いイベントのプレイヤー
        private static GameObject playerInstance;
        public GameObject PlayerInstance
        {
            get { return playerInstance; }
            set { playerInstance = value; }
        }

        //プレイヤーをタップした回数
        private static int playerTapCount;
        public int PlayerTapCount
        {
            get { return playerTapCount; }
            set
            {
                if (value.GetType() == typeof(int))
                {
                    playerTapCount = value;
                    // Computed before any reset, so with a configured count of 10, tap 7 shows "3"
                    // and tap 10 shows "0", spawns the item and resets the count to 0.
                    string balloonNumber = (Config.PLAYER_TAP_INSTANTIATE_ITEM_COUNT - playerTapCount).ToString();
                    if (Config.PLAYER_TAP_INSTANTIATE_ITEM_COUNT <= playerTapCount)
                    {
                        // A movie ad item replaces the normal item when ThirdPartyManager reports
                        // one is available.
                        if (ThirdPartyManager.instance.IsEnableMovieAdItem)
                        {
                            ItemManager.instance.InstantiateMovieAdItem();

                        }
                        else
                        {
                            ItemManager.instance.InstantiateItem(null);

                        }
                        playerTapCount = 0;
                    }

                    // Runs on GameManager's MonoBehaviour, so the balloon coroutine depends on
                    // GameManager rather than on this component.
                    GameManager.instance.StartCoroutine(ItemManager.instance.InstantiateTargetBalloon(balloonNumber, ItemManager.TargetTypeEnum.COUNT_NUMBER));
                }
            }
        }

        void Awake()
        {
            PlayerPrefs.SetString("1Number", "true");

            // The character table is built before the status object is created.
            InitCharacterDictionary();

            PlayerStatus = new PlayerStatusClass();
        }

        void Start()
        {
            
        }

        void Update()
        {
            if (PlayerInstance != null)
            {
                if (EventManager.instance.IsEvent)//イベントに居る時は非表示にする
                {
                    // In these events the renderer is toggled, not the GameObject, so the player
                    // object stays active and GameObject.Find can still reach it.
                    if (PlayerInstance.GetComponent<Renderer>().enabled)
                    {
                        // The player is hidden only in the mini game, store and setback item events
                        // and shown again only in the level-up walks; other events leave it as it is.
                        if (
                            EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.MINI_GAME ||
                            EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.PREPARE_STORE ||
                            EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.SETBACK_ITEM_RESULT ||
                            EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.SETBACK_ITEM_TALK
                            )
                        {
                            PlayerInstance.GetComponent<Renderer>().enabled = false;

                        }
                    }
                    else
                    {
                        if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP_FADE_IN ||
                            EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP)
                        {
                            PlayerInstance.GetComponent<Renderer>().enabled = true;
                        }
                    }
                }
                else
                {
                    // Outside any event the player is always shown again.
                    if (!PlayerInstance.GetComponent<Renderer>().enabled)
                    {
                        PlayerInstance.GetComponent<Renderer>().enabled = true;

                    }
                }
            }
        }

        private void InitCharacterDictionary()
        {
            CharacterDictionary = new Dictionary<int, CharacterClass>();

            var json = LoadData.LoadJson("Characters");

            // The JSON is read in file order, and each character's next-level deviation comes from
            // the following entry.
            for (int i = 0; i < json.Count; i++)
            {
                string name = json[i]["name"].Get<string>();                                                                        //キャラ名
                int number = (int)json[i]["number"].Get<long>();                                                                    //キャラ番号
                string tag = json[i]["tag"].Get<string>();                                                                          //キャラ進化Tag
                int level = (int)json[i]["level"].Get<long>();                                                                      //キャラレベル
                double deviation = Double.Parse(json[i]["deviation"].Get<string>(), CultureInfo.InvariantCulture);                                                //死亡しない偏差値
                //最後のキャラクターが生まれたら、強制的に少女の死亡しない偏差値を超えるように作っておく
                double maxDeviation = (json.Count <= i + 1) ? Config.DEVIATION_LIMIT : Double.Parse(json[i + 1]["deviation"].Get<string>(), CultureInfo.InvariantCulture);//キャラ進化の死亡しない偏差値
                string description = json[i]["description"].Get<string>();                                                          //キャラ紹介
                string message = json[i]["message"].Get<string>();                                                                  //キャラメッセージ
                
                //侍モードだったら、目の位置を調整する
                EyeClass eyeClass = new EyeClass(Double.Parse(json[i]["ronin"]["eye"]["x"].Get<string>(), CultureInfo.InvariantCulture), 1 - Double.Parse(json[i]["ronin"]["eye"]["y"].Get<string>(), CultureInfo.InvariantCulture));
                //ronin　侍モード
                RoninUIClass roninClass = new RoninUIClass(Double.Parse(json[i]["ronin"]["scale"].Get<string>(), CultureInfo.InvariantCulture),
                        Double.Parse(json[i]["ronin"]["topmargin"].Get<string>(), CultureInfo.InvariantCulture),
                        Double.Parse(json[i]["ronin"]["rightmargin"].Get<string>(), CultureInfo.InvariantCulture),
                        eyeClass,
                        bool.Parse(json[i]["ronin"]["isAnger"].Get<string>()));
                var chara = new CharacterClass(name, number, tag, level, deviation, maxDeviation, description, message, roninClass);

                CharacterDictionary.Add(level, chara);
            }
        }

        public void InitPlayer()
        {
            if (PlayerInstance != null)
            {
                // GameObject.Find returns only active objects, so the old player is reactivated
                // first to make sure the lookup by "Player" finds it.
                PlayerInstance.SetActive(true);
                PlayerInstance = GameObject.Find("Player");
                Destroy(PlayerInstance);
            }

            // Any Instantiate failure, such as a Level outside the Player array, is logged and
            // leaves PlayerInstance null and PlayerController unchanged.
            try
            {

                //フェードイベントの時のプレイヤー
                if (EventManager.instance.EventTypeVal == (int)EventManager.EventTypeEnum.LEVEL_UP_FADE_IN)
                {
                    // For the fade-in, the player starts at the viewport x given by Config,
                    // converted to world space; y and z are fixed at 0.
                    var position = Camera.main.ViewportToWorldPoint(new Vector2(Config.PLAYER_FADE_OUT_X, Config.DISPLAY_LIMIT_MAX_Y));
                    PlayerInstance = Instantiate(Player[PlayerStatus.Level], new Vector3(position.x, 0, 0), Quaternion.identity) as GameObject;
                }
                else
                {
                    PlayerInstance = Instantiate(Player[PlayerStatus.Level], new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
                PlayerInstance = null;
                return;
            }

            // Named "Player" so that the next InitPlayer call can find it and destroy it.
            PlayerInstance.name = "Player";

            instance.PlayerController = PlayerInstance.GetComponent<PlayerController>();
        }

    }
}
