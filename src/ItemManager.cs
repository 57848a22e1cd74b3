/*
 * Spawns collectible items on the floor and tracks how many exist. Item definitions and count
 * limits load from the Store JSON in Awake. Start then spawns items for the time away, restores
 * any pending movie-ad item, and starts a coroutine that adds one item at random intervals while
 * under the limit. Resuming from pause spawns items for the paused span the same way. The item
 * count and ownership flags persist in PlayerPrefs. The class also places number and balloon
 * labels above the player and shows or hides the item layer by event state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solleren;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using System.Globalization;

namespace Solleren
{
    public class ItemManager : MonoBehaviour
    {
        //アタッチ項目（ItemManager内に設置.FloorParentの外）
        private static ItemManager _instance;
        /// <summary>
        /// Item prefabs, indexed by each ItemClass Number rather than by dictionary order.
        /// </summary>
        public GameObject[] ItemObjs;

        //アタッチ項目（FloorParent）
        [SerializeField]
        private Transform BalloonTransform;
        [SerializeField]
        private Transform CountNumberTransform;
        [SerializeField]
        private Transform ItemsParent;
        [SerializeField]
        private GameObject MovieAdItemGO;

        //コールされて生成されるゲームオブジェクト
        [HideInInspector]
        public GameObject MovieAdItemGOIns = null;

        //アイテムに関している情報
        private static Dictionary<string, ItemClass> itemClassDictionary;
        /// <summary>
        /// Maps each itemcounts tag to the item limit that tag brings once owned.
        /// </summary>
        private static Dictionary<string, int> ItemCountDictionary;

        //アイテム生成周期の通信変数
        private IEnumerator createItemCoroutine;
        /// <summary>
        /// Starts at 1 before any item exists. The save-restore loop also starts at 1, so a saved
        /// count of n rebuilds n - 1 items and the count returns to n.
        /// </summary>
        private static int currentItemCount = 1; //生成されているアイテムの数
        /// <summary>
        /// Only raised, by owned itemcounts entries or SetItemCountHaveTag.
        /// </summary>
        private static int limitItemCount = 8;   //生成されるアイテムの数の上限

        //ItemManagerで管理しない動的情報
        private static GameObject hitItemGameObject = null;
        private static string hitItemTag = string.Empty;

        //ItemManager
        public static ItemManager instance
        {
            get
            {
                _instance = _instance ?? GameObject.Find("ItemManager").GetComponent<ItemManager>();
                return _instance;
            }
        }

        void Awake()
        {
            // These flags are written on every launch before loading, so an itemcounts entry
            // tagged itemcount1 is always treated as owned.
            PlayerPrefs.SetString("item1Have", "true");
            PlayerPrefs.SetString("itemcount1Have", "true");
            // Loaded in Awake so both dictionaries exist before Start spawns items.
            instance.InitItemData();
        }

        void Start()
        {
            //オフラインTimeを記述
            long spanSec = (GameManager.instance.OnAwakeTime - GameManager.instance.OnQuitTime) / System.TimeSpan.TicksPerSecond;
            InstantiateItemByTimeSpan(spanSec); //放置時間分のアイテムを生成する
            if (createItemCoroutine == null)
            {//2重でコールさせない
                createItemCoroutine = CreateItemCoroutine();
                StartCoroutine(createItemCoroutine);
            }

            if (ThirdPartyManager.instance.IsActiveMovieAdItem)
            {//動画ボーナスの結果が残っていた時
                InstantiateMovieAdItem();
            }
        }

        void Update()
        {
            // Same pattern as the floor's visibility, but during the tutorial items stay visible
            // for every tutorial event except the album.
            if (EventManager.instance.IsEvent)
            {
                if (TutorialManager.instance.IsTutorialEnded)
                {
                    if (EventManager.instance.EventTypeVal == (int)FloorManager.EventTypeEnum.ALBUM)
                    {
                        if (!ItemsParent.gameObject.activeSelf)
                        {
                            ItemsParent.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (ItemsParent.gameObject.activeSelf)
                        {
                            ItemsParent.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (TutorialManager.instance.EventTypeVal == (int)FloorManager.EventTypeEnum.ALBUM)
                    {
                        if (ItemsParent.gameObject.activeSelf)
                        {
                            ItemsParent.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (!ItemsParent.gameObject.activeSelf)
                        {
                            ItemsParent.gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                if (!ItemsParent.gameObject.activeSelf)
                {
                    ItemsParent.gameObject.SetActive(true);
                }
            }
        }

        void OnApplicationPause(bool isPause)
        {
            // IsAwake is true only during startup, when Start covers the offline span.
            if (!GameManager.instance.IsAwake)
            {//起動時は無視する
                if (!isPause)
                {//スリープから呼ばれた時    
                    // Seconds between the last pause and this resume.
                    long spanSec = (GameManager.instance.OnPauseAwakeTime - GameManager.instance.OnPauseTime) / System.TimeSpan.TicksPerSecond;
                    InstantiateItemByTimeSpan(spanSec); //放置時間分のアイテムを生成する
                }
            }
        }

        void OnApplicationQuit()
        {
            // Writes the count once more on exit, in addition to the save each setter call makes.
            PlayerPrefs.SetInt("CurrentItemCount", CurrentItemCount);
        }

        public int CurrentItemCount
        {
            get
            {
                return currentItemCount;
            }
            set
            {
                // Negative values are ignored. Each accepted value is written to PlayerPrefs and
                // saved at once.
                if (value > -1)
                {
                    currentItemCount = value;
                    PlayerPrefs.SetInt("CurrentItemCount", CurrentItemCount);
                    PlayerPrefs.Save();
                }
            }
        }

        public int LimitItemCount
        {
            get
            {
                return limitItemCount;
            }
            set
            {
                // Only larger values are taken, so the limit can rise but never fall.
                if (value > limitItemCount)
                {
                    limitItemCount = value;
                }
            }
        }

        public Dictionary<string, ItemClass> ItemClassDictionary
        {
            get
            {
                return itemClassDictionary;
            }
            set
            {
                if (value.GetType() == typeof(Dictionary<string, ItemClass>))
                {
                    itemClassDictionary = value;
                }
            }
        }

        public GameObject HitItemGameObject
        {
            get
            {
                return hitItemGameObject;
            }
            set
            {
                if (value.GetType() == typeof(GameObject))
                {//インスタンスの型が一致
                    // Setting the hit object also sets HitItemTag to its name, which for spawned
                    // items is the item tag.
                    HitItemTag = value.name;
                    hitItemGameObject = value;
                }
            }
        }

        public string HitItemTag
        {
            get
            {
                return hitItemTag;
            }
            set
            {
                if (value.GetType() == typeof(string))
                {//インスタンスの型が一致
                    hitItemTag = value;
                }
            }
        }

        ///ジョブデータからItemをセットアップする
        private void InitItemData()
        {
            //itemsのセットアップ
            ItemClassDictionary = new Dictionary<string, ItemClass>();
            // Each items entry becomes an ItemClass keyed by tag, and Add throws on a duplicate
            // tag. The ratio is stored as a string and parsed with the invariant culture, so a
            // decimal point reads the same under any device locale.
            JsonNode json = LoadData.LoadJson("Store");
            foreach (JsonNode jobData in json["items"])
            {
                string name = jobData["name"].Get<string>();
                int number = (int)jobData["number"].Get<long>();
                string tag = jobData["tag"].Get<string>();
                double ratio = double.Parse(jobData["ratio"].Get<string>(), CultureInfo.InvariantCulture);
                int price = (int)jobData["price"].Get<long>();
                int setback = (int)jobData["setback"].Get<long>();
                string reason = jobData["reason"].Get<string>();
                string message = jobData["message"].Get<string>();
                ItemClassDictionary.Add(tag, new ItemClass(name, number, tag, ratio, price, setback, reason, message));
            }

            //itemcountsのセットアップ
            ItemCountDictionary = new Dictionary<string, int>();
            // Each itemcounts entry records its limit. If the ownership flag for that tag is
            // already saved, the limit rises to that count.
            foreach (JsonNode jobData in json["itemcounts"])
            {
                string tag = jobData["tag"].Get<string>();
                int count = (int)jobData["count"].Get<long>();
                ItemCountDictionary.Add(tag, count);

                // Convert.ToBoolean reads the True or False text that bool.ToString writes; a
                // missing key reads as false.
                bool HaveTag = System.Convert.ToBoolean(PlayerPrefs.GetString(tag + "Have", "false"));

                if(HaveTag && count > LimitItemCount){
                    LimitItemCount = count;
                }

            }

        }

        //指定した座標にアイテムを配置する
        public void InstantiateItem(float[] xy = null)
        {
            // The count rises before the item is built; the callers' limit checks compare against
            // this count.
            CurrentItemCount++;

            //生成可能なアイテムリスト
            List<ItemClass> instantiateItemClasses = new List<ItemClass>();

            //すべてのアイテムクラスから生成可能なアイテムを選出
            foreach (string tag in ItemClassDictionary.Keys)
            {
                ItemClass itemClass = ItemClassDictionary[tag];
                if (itemClass.IsHaveTag)
                {
                    instantiateItemClasses.Add(itemClass);
                }
            }
            // num picks from the owned items, and ItemObjs is indexed by the picked item's number.
            // With no owned items num is 0 and the list index throws.
            int num = UnityEngine.Random.Range(0, instantiateItemClasses.Count);

            //生成するItemGameobjは座標を変えたいので、Clone前に実態を作る
            GameObject setItemGameObject = ItemObjs[instantiateItemClasses[num].Number];
            // Starts from the prefab's own position, which is replaced below.
            Vector2 positionXY = setItemGameObject.transform.position;
            if (xy == null)
            {//未指定時はランダムな座標を出す
                // A random spot inside the configured viewport rectangle, converted to world
                // space. For example, limits of 0.1 and 0.9 would keep items out of the outer
                // tenth of each edge.
                Vector2 DISPLAY_LIMIT_WorldMin = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MIN_X, Config.DISPLAY_LIMIT_MIN_Y));
                Vector2 DISPLAY_LIMIT_WoraldMax = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MAX_X, Config.DISPLAY_LIMIT_MAX_Y));
                positionXY.x = UnityEngine.Random.Range(DISPLAY_LIMIT_WorldMin.x, DISPLAY_LIMIT_WoraldMax.x);
                positionXY.y = UnityEngine.Random.Range(DISPLAY_LIMIT_WorldMin.y, DISPLAY_LIMIT_WoraldMax.y);
            }
            else
            {
                // The given coordinates are viewport fractions, xy[0] across and xy[1] up, not
                // world units.
                Vector2 DISPLAY_LIMIT_WorldMin = Camera.main.ViewportToWorldPoint(new Vector2(xy[0], xy[1]));
                positionXY = DISPLAY_LIMIT_WorldMin;
            }
            // The prefab itself is moved, so the clone spawns at that point.
            setItemGameObject.transform.position = positionXY;
            GameObject itemGameObject = Instantiate(setItemGameObject, setItemGameObject.transform.position, setItemGameObject.transform.rotation) as GameObject;

            //アイテムを小さくして生成
            itemGameObject.transform.SetParent(ItemsParent, false);
            // Named by tag, so a click handler can look the item up by name, as
            // ClickEventScreenShot does with the button name.
            itemGameObject.name = instantiateItemClasses[num].Tag;
            // iTween grows the item to 0.35 scale over 0.7 s with a bounce.
            Hashtable ht = new Hashtable();
            ht.Add("time", 0.7f);
            ht.Add("scale", (Vector3.one * 0.35f));
            ht.Add("easetype", iTween.EaseType.easeOutBounce);
            iTween.ScaleTo(itemGameObject, ht);
            

        }

        /// <summary>
        /// Uses the same random placement as a normal item, but with the single movie-ad prefab,
        /// ending at 0.25 scale. It also marks the ad item active in ThirdPartyManager.
        /// </summary>
        public void InstantiateMovieAdItem()
        {
            //アイテムは小さくしておく
            Vector2 positionXY = MovieAdItemGO.transform.position;
            Vector2 DISPLAY_LIMIT_WorldMin = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MIN_X, Config.DISPLAY_LIMIT_MIN_Y));
            Vector2 DISPLAY_LIMIT_WoraldMax = Camera.main.ViewportToWorldPoint(new Vector2(Config.DISPLAY_LIMIT_MAX_X, Config.DISPLAY_LIMIT_MAX_Y));
            positionXY.x = UnityEngine.Random.Range(DISPLAY_LIMIT_WorldMin.x, DISPLAY_LIMIT_WoraldMax.x);
            positionXY.y = UnityEngine.Random.Range(DISPLAY_LIMIT_WorldMin.y, DISPLAY_LIMIT_WoraldMax.y);
            MovieAdItemGO.transform.position = positionXY;
            GameObject itemGameObject = Instantiate(MovieAdItemGO, MovieAdItemGO.transform.position, MovieAdItemGO.transform.rotation) as GameObject;

            //アイテムを小さくして生成
            itemGameObject.transform.SetParent(ItemsParent, false);
            itemGameObject.name = "MovieAdItem";
            Hashtable ht = new Hashtable();
            ht.Add("time", 0.7f);
            ht.Add("scale", (Vector3.one * 0.25f));
            ht.Add("easetype", iTween.EaseType.easeOutBounce);
            iTween.ScaleTo(itemGameObject, ht);
            ThirdPartyManager.instance.IsActiveMovieAdItem = true;
        }

        ///アイテム生成
        private IEnumerator CreateItemCoroutine()
        {
            while (true)
            {
                // Waits a random time between the two INSTANTIATE_ITEM_TIME values. It then spawns
                // only after the tutorial and while the count is at or below the limit. With limit
                // 8 and count 8, one more spawns and the count becomes 9, which is 8 items since
                // the count starts at 1.
                yield return new WaitForSeconds(UnityEngine.Random.Range(Config.INSTANTIATE_ITEM_TIME[0], Config.INSTANTIATE_ITEM_TIME[1]));

                if (TutorialManager.instance.IsTutorialEnded && LimitItemCount >= CurrentItemCount)
                {
                    InstantiateItem(null);
                }
            }

        }

        /// <summary>
        /// Records ownership of an itemcounts tag. The limit rises to that tag's count whatever the
        /// flag value, and an unknown tag throws.
        /// </summary>
        public void SetItemCountHaveTag(string tag,bool flag){
            int LCount = ItemCountDictionary[tag];
            if(LCount > LimitItemCount){
                LimitItemCount = LCount;
            }

            PlayerPrefs.SetString(tag + "Have", flag.ToString());

        }

        /// <summary>
        /// True when the current limit already reaches that tag's count, whether or not the tag's
        /// flag is saved.
        /// </summary>
        public bool IsItemCountHaveTag(string tag){
            int LCount = ItemCountDictionary[tag];
            return LimitItemCount >= LCount;
        }

        private void InstantiateItemByTimeSpan(long spanTime)
        {
            // Only at launch are saved items rebuilt, before any offline items are added.
            if (GameManager.instance.IsAwake)
            {//起動時の場合はセーブデータからインスタンスを生成
                int saveCurrentItemCount = PlayerPrefs.GetInt("CurrentItemCount", 0);
                for (int i = 1; i < saveCurrentItemCount; i++)
                {
                    InstantiateItem();
                }
            }

            if (TutorialManager.instance.IsTutorialEnded)
            {
                // One item per shortest spawn interval of time away, less one because the loop
                // starts at 1. Example: 600 s with a 60 s minimum gives 10, so up to 9 items spawn
                // unless the limit stops them first. A span shorter than two intervals spawns
                // nothing.
                int calcCount = (int)spanTime / (int)Config.INSTANTIATE_ITEM_TIME[0];
                for (int i = 1; i < calcCount; i++)
                {
                    if (LimitItemCount >= CurrentItemCount)
                    {
                        InstantiateItem();
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Places a copy of the balloon or count label at a screen point just above the player. The
        /// coroutine finishes in a single step.
        /// </summary>
        public IEnumerator InstantiateTargetBalloon(string message, TargetTypeEnum type)
        {
            // Holds viewport coordinates from 0 to 1, despite the variable name; they are turned
            // into pixels below.
            Vector2 TargetWorldPoint = Camera.main.WorldToViewportPoint(PlayerManager.instance.PlayerInstance.transform.position);
            float LaddX = 0f;
            float LaddY = 0f;
            Transform LtargetTransform = null;

            if (type == TargetTypeEnum.BALLOON)
            {
                LaddX = 0.05f;
                LaddY = 0.12f;
                BalloonTransform.GetChild(0).GetComponent<Text>().text = "+" + message;
                LtargetTransform = BalloonTransform;
            }
            else if (type == TargetTypeEnum.COUNT_NUMBER)
            {
                LaddX = 0.0f;
                LaddY = 0.09f;

                LtargetTransform = CountNumberTransform;
                // A message of 0 plays the item sound and shows the image child instead of a
                // number.
                if (message.Equals("0"))
                {
                    SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.ITEM);
                    CountNumberTransform.GetChild(1).GetComponent<Image>().enabled = true;
                    //Flash
                    CountNumberTransform.GetChild(0).GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    CountNumberTransform.GetChild(1).GetComponent<Image>().enabled = false;
                    CountNumberTransform.GetChild(0).GetComponent<Text>().text = message;
                }
            }
            // Viewport fraction times screen size gives pixels, plus an offset given as a share of
            // the screen. Example: x 0.5 on a 1080-pixel-wide screen with offset 0.05 gives 540 +
            // 54 = 594.
            TargetWorldPoint.x = TargetWorldPoint.x * Screen.width + (Screen.width * LaddX);
            TargetWorldPoint.y = TargetWorldPoint.y * Screen.height + (Screen.height * LaddY);
            
            GameObject balloonObject = Instantiate(LtargetTransform.gameObject, LtargetTransform.position, LtargetTransform.rotation) as GameObject;
            balloonObject.transform.SetParent(FloorManager.instance.BalloonsParent.transform, false);
            balloonObject.transform.position = TargetWorldPoint;//Text
            yield break;
        }

        /// <summary>
        /// 表示モード（数値表示＆ふきだし）
        /// </summary>
		public enum TargetTypeEnum
        {
            ITEM = 0,
            BALLOON = 1,
            COUNT_NUMBER = 3,
        }

    }
}
