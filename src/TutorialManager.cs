/*
 * Runs a first-launch tutorial as a chain of sections (prologue, item how-to-get, item spawning,
 * item gets, exam and store), each driven by an array of steps in the Tutorial JSON and advanced
 * by ClickEventTap. EventStart resets the step counter, records the current section and calls its
 * Start method. That method marks the previous section done, then either jumps to the next section
 * if its own flag is already set or shows the overlay and plays the first step. Every done flag,
 * including the overall one, is saved to PlayerPrefs as soon as it is set, so a later run skips
 * sections already finished. All state sits in static fields behind the single instance kept by
 * Awake, and the store and ad managers read IsTutorialEnded to choose what to show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// チュートリアルマネージャークラス
/// </summary>
namespace Solleren
{
	public class TutorialManager : MonoBehaviour {
		/// <summary>
		/// TutorialManagerインスタンス
		/// </summary>
		public static TutorialManager instance;
		/// <summary>
		/// tapCount
		/// </summary>
		private static int tapCount = 0;
		/// <summary>
		/// EventTypeVal
		/// </summary>
		private static int eventTypeVal = -1;
		/// <summary>
		/// チュートリアルCanvas
		/// </summary>
		public Canvas TutorialCanvas;
		/// <summary>
		/// チュートリアルTransformインスタンス
		/// </summary>
		private static Transform TutorialTransformInstance;
		/// <summary>
		/// タッチコンテンツ
		/// </summary>
		private static Transform TouchContent;
		/// <summary>
		/// 吹き出しテキスト
		/// </summary>
		private static Text BalloonText;
		/// <summary>
		/// タッチ部位三角
		/// </summary>
		private static Transform TouchTriangle;
		/// <summary>
		/// タッチ認識ボタン
		/// </summary>
		private static Button TouchButton;
		/// <summary>
		/// ミニゲームフィルター
		/// </summary>
		private static GameObject MiniGameFilter;
		/// <summary>
		/// ストアフィルター
		/// </summary>
		private static GameObject StoreFilter;
		/// <summary>
		/// チュートリアルが終わったか
		/// </summary>
		private static bool isEnded = false;
		/// <summary>
		/// プロローグが終わったか
		/// </summary>
		private static bool isPrologueEnded = false;
		/// <summary>
		/// アイテム取得法設明が終わったか
		/// </summary>
		private static bool isItemHowToGetEnded = false;
		/// <summary>
		/// アイテム出現設明が終わったか
		/// </summary>
		private static bool isItemInstantiateEnded = false;
		/// <summary>
		/// アイテム取得設明が終わったか
		/// </summary>
		private static bool isItemGetsEnded = false;
		/// <summary>
		/// 試験が終わったか
		/// </summary>
		private static bool isExamEnded = false;
		/// <summary>
		/// ストアが終わったか
		/// </summary>
		private static bool isStoreEnded = false;
		/// <summary>
		/// チュートリアルJSONオブジェクト
		/// </summary>
		private static JsonNode tutorialJson;
		/// <summary>
		/// EventTypeEnumクラス
		/// </summary>
		public enum EventTypeEnum {
			/// <summary>
			/// プロローグ
			/// </summary>
			PROLOGUE,
			/// <summary>
			/// アイテノテム取得法
			/// </summary>
			ITEM_HOW_TO_GET,
			/// <summary>
			/// アイテム出現
			/// </summary>
			ITEM_INSTANTIATE,
			/// <summary>
			/// アイテム取得
			/// </summary>
			ITEM_GETS,
			/// <summary>
			/// レベルアップ
			/// </summary>
			LEVEL_UP,
			/// <summary>
			/// テスト
			/// </summary>
			EXAM,
			/// <summary>
			/// ミニゲーム
			/// </summary>
			MINI_GAME,
			/// <summary>
			/// ストア
			/// </summary>
			STORE,
		};

		// Use this for initialization
		void Awake () {
			// As in StoreManager, a duplicate destroys its own GameObject and does not become
			// instance.
			if (instance != null) {
				Destroy(this.gameObject);
				return;
			}
			instance = this;
			// Loaded in Awake so the flag is ready before Start methods run; the setter writes the
			// same value back and saves it.
			IsTutorialEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsTutorialEnded", "false"));
		}
		void Start () {
			// Only an unfinished tutorial builds the overlay and loads the JSON, so with the
			// tutorial done the cached UI fields and TutorialJson stay null.
			if (!IsTutorialEnded) {
				InitTutorial();
				EventManager.instance.EventStart(EventManager.EventTypeEnum.TUTORIAL);
			}
		}
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// EventTypeVal
		/// </summary>
		public int EventTypeVal
		{
			get
			{
				return eventTypeVal;
			}
			set
			{
				eventTypeVal = value;
			}
		}
		/// <summary>
		/// tapCount
		/// </summary>
		public int TapCount
		{
			get
			{
				return tapCount;
			}
			set
			{
				tapCount = value;
			}
		}
		/// <summary>
		/// チュートリアルが終わったかSTATUS
		/// </summary>
		public bool IsTutorialEnded
		{
			get
			{
				return isEnded;
			}
			set
			{
				// Each setter in this class writes to PlayerPrefs and saves at once. bool.ToString
				// stores True or False, which Convert.ToBoolean reads back without regard to case.
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsTutorialEnded", value.ToString());
					isEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// プロローグが終わったかSTATUS
		/// </summary>
		public bool IsPrologueEnded
		{
			get
			{
				return isPrologueEnded;
			}
			set
			{
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsPrologueEnded", value.ToString());
					isPrologueEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// アイテム取得法劉使オブジェクトが終わったかSTATUS
		/// </summary>
		public bool IsItemHowToGetEnded
		{
			get
			{
				return isItemHowToGetEnded;
			}
			set
			{
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsItemHowToGetEnded", value.ToString());
					isItemHowToGetEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// アイテム出現劉使オブジェクトが終わったかSTATUS
		/// </summary>
		public bool IsItemInstantiateEnded
		{
			get
			{
				return isItemInstantiateEnded;
			}
			set
			{
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsItemInstantiateEnded", value.ToString());
					isItemInstantiateEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// アイテム取得劉使オブジェクトが終わったかSTATUS
		/// </summary>
		public bool IsItemGetsEnded
		{
			get
			{
				return isItemGetsEnded;
			}
			set
			{
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsItemGetsEnded", value.ToString());
					isItemGetsEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// テスト劉使オブジェクトが終わったかSTATUS
		/// </summary>
		public bool IsExamEnded
		{
			get
			{
				return isExamEnded;
			}
			set
			{
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsExamEnded", value.ToString());
					isExamEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// ストアが終わったかSTATUS
		/// </summary>
		public bool IsStoreEnded
		{
			get
			{
				return isStoreEnded;
			}
			set
			{
				if(value.GetType() == typeof(bool)) {
					PlayerPrefs.SetString("IsStoreEnded", value.ToString());
					isStoreEnded = value;
					PlayerPrefs.Save();
				}
			}
		}
		/// <summary>
		/// チュートリアルJSONオブジェクト
		/// </summary>
		public JsonNode TutorialJson
		{
			get
			{
				return tutorialJson;
			}
			set
			{
				if(value.GetType() == typeof(JsonNode)) {
					tutorialJson = value;
				}
			}
		}
		/// <summary>
		/// イベントTapをクリック
		/// </summary>
		public void ClickEventTap (bool isTapSound = false)
		{
			if (isTapSound) {
				SoundManager.instance.PlayEfect(SoundManager.EfectTypeEnum.TUTORIAL_TAP);
			}
			// EventTypeVal selects the JSON array and TapCount is the index of the next step.
			// PROLOGUE, LEVEL_UP and MINI_GAME have no case, so taps in those sections do nothing.
			switch (EventTypeVal) {
			case (int)EventTypeEnum.ITEM_HOW_TO_GET:
				if (TutorialJson["itemHowToGet"].Count > TapCount)
				{
					JsonNode json = TutorialJson["itemHowToGet"][TapCount];
					// x and y are strings holding fractions of the screen: for example "0.5" and
					// "0.25" on a 1080x1920 screen place the triangle at (540, 480).
					float x = Screen.width * float.Parse(json["x"].Get<string>(), CultureInfo.InvariantCulture);
					float y = Screen.height * float.Parse(json["y"].Get<string>(), CultureInfo.InvariantCulture);
					TouchTriangle.position = new Vector3(x, y, 0);
					// A step with tap false disables the button and spawns an item at the raw
					// fractional coordinates, not the pixel position used for the triangle.
					if(!bool.Parse(json["tap"].Get<string>())) {
						TouchButton.interactable = false;
						float[] point = {float.Parse(json["x"].Get<string>(), CultureInfo.InvariantCulture), float.Parse(json["y"].Get<string>(), CultureInfo.InvariantCulture)};
						ItemManager.instance.InstantiateItem(point);
					} else {
						TouchButton.interactable = true;
					}
					BalloonText.text = json["message"].Get<string>();
					TapCount++;
				} else {
					// Once every step has been shown, the next tap moves on to the spawning
					// section.
					EventStart(EventTypeEnum.ITEM_INSTANTIATE);
				}
				break;
			case (int)EventTypeEnum.ITEM_INSTANTIATE:
				// StartItemInstantiate calls this directly, so nine items are spawned with a null
				// point and ITEM_GETS starts without waiting for a tap.
				for (int i = 0; i < 9; i++) {
					ItemManager.instance.InstantiateItem(null);
				}
				EventStart(EventTypeEnum.ITEM_GETS);
				break;
			case (int)EventTypeEnum.ITEM_GETS:
				// When the itemGets steps run out, further taps do nothing, because this case
				// never starts the next section.
				if (TutorialJson["itemGets"].Count > TapCount)
				{
					JsonNode json = TutorialJson["itemGets"][TapCount];
					BalloonText.text = json["message"].Get<string>();
					// The triangle stays hidden through this section; the exam steps show it
					// again.
					TouchTriangle.gameObject.SetActive(false);
					TouchButton.interactable = false;
					TapCount++;
				}
				break;
			case (int)EventTypeEnum.EXAM:
				if (TutorialJson["exam"].Count > TapCount)
				{
					JsonNode json = TutorialJson["exam"][TapCount];
					float x = Screen.width * float.Parse(json["x"].Get<string>(), CultureInfo.InvariantCulture);
					float y = Screen.height * float.Parse(json["y"].Get<string>(), CultureInfo.InvariantCulture);
					TouchTriangle.position = new Vector3(x, y, 0);
					TouchTriangle.gameObject.SetActive(true);
					TouchButton.interactable = bool.Parse(json["tap"].Get<string>());
					BalloonText.text = json["message"].Get<string>();
					// Checked before the increment, so the filter is hidden while the last step
					// shows: with 3 steps, TapCount 2 gives 2 <= 2.
					if(TutorialJson["exam"].Count - 1 <= TapCount) {
						MiniGameFilter.SetActive(false);
					}
					TapCount++;
				}
				break;
			case (int)EventTypeEnum.STORE:
				if (TutorialJson["store"].Count > TapCount)
				{
					JsonNode json = TutorialJson["store"][TapCount];
					float x = Screen.width * float.Parse(json["x"].Get<string>(), CultureInfo.InvariantCulture);
					float y = Screen.height * float.Parse(json["y"].Get<string>(), CultureInfo.InvariantCulture);
					TouchTriangle.position = new Vector3(x, y, 0);
					TouchButton.interactable = bool.Parse(json["tap"].Get<string>());
					BalloonText.text = json["message"].Get<string>();
					TapCount++;
					// Here the increment comes first, so the filter is hidden and IsStoreEnded
					// saved one step earlier than in the exam case: with 3 steps, showing index 1
					// makes TapCount 2 and 2 <= 2.
					if(TutorialJson["store"].Count - 1 <= TapCount) {
						StoreFilter.SetActive(false);
						IsStoreEnded = true;
					}
				}
				break;
			}
		}
		/// <summary>
		/// イベント開始
		/// </summary>
		/// <param name="type">EventTypeEnum type.</param>
		public void EventStart(EventTypeEnum type) {
			// Reset first, so every section reads its array from index 0, even when Start methods
			// chain through several sections in one call.
			TapCount = 0;
			// PROLOGUE - 1 is -1, so only non-negative values pass; a negative value leaves the
			// section unchanged, though TapCount has already been reset.
			if (type > EventTypeEnum.PROLOGUE - 1)
			{
				// Set before the Start method because those methods call ClickEventTap, which
				// switches on this value.
				EventTypeVal = (int)type;
				
				switch (type)
				{
				case EventTypeEnum.PROLOGUE:
					StartPrologue();
					break;
				case EventTypeEnum.ITEM_HOW_TO_GET:
					StartItemHowToGet();
					break;
				case EventTypeEnum.ITEM_INSTANTIATE:
					StartItemInstantiate();
					break;
				case EventTypeEnum.ITEM_GETS:
					StartItemGets();
					break;
				// LEVEL_UP and MINI_GAME only record the section.
				case EventTypeEnum.LEVEL_UP:
					break;
				case EventTypeEnum.EXAM:
					StartExam();
					break;
				case EventTypeEnum.MINI_GAME:
					break;
				case EventTypeEnum.STORE:
					StartStore();
					break;
				}
			}
		}
		/// <summary>
		/// イベント終了
		/// </summary>
		public void EventEnd()
		{
			// Reached from StartStore and from StoreManager when its top event opens before the
			// tutorial is done. After this the cached overlay children belong to a destroyed
			// object.
			if (TutorialTransformInstance != null)
			{
				Destroy(TutorialTransformInstance.gameObject);
			}
			IsTutorialEnded = true;
			EventManager.instance.EventEnd();
			// With -1, ClickEventTap matches no case, so later taps are ignored.
			EventTypeVal = -1;
		}

		/// <summary>
		/// チュートリアルを初期化
		/// </summary>
		private void InitTutorial()
		{
			// Each assignment goes through a setter, so the value just read is saved again. A
			// stored string other than True or False makes Convert.ToBoolean throw.
			IsPrologueEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsPrologueEnded", "false"));
			IsItemHowToGetEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsItemHowToGetEnded", "false"));
			IsItemInstantiateEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsItemInstantiateEnded", "false"));
			IsItemGetsEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsItemGetsEnded", "false"));
			IsExamEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsExamEnded", "false"));
			IsStoreEnded = System.Convert.ToBoolean(PlayerPrefs.GetString("IsStoreEnded", "false"));
			TutorialJson = LoadData.LoadJson("Tutorial");
			Canvas canvasInstance = Instantiate(TutorialCanvas, new Vector3(0f, 0f, 0f), Quaternion.identity) as Canvas;
			TutorialTransformInstance = canvasInstance.transform;
			// Child indexes follow the tutorial canvas prefab: child 1 holds the two filters at 2
			// and 3, and child 2 is the touch area with the button at 0 (its first child carries
			// the balloon text) and the triangle at 1. Reordering the prefab breaks these lookups.
			MiniGameFilter = TutorialTransformInstance.GetChild(1).GetChild (2).gameObject;
			StoreFilter = TutorialTransformInstance.GetChild(1).GetChild (3).gameObject;
			TouchContent = TutorialTransformInstance.GetChild(2);
			TouchButton = TouchContent.GetChild(0).GetComponent<Button>();
			TouchTriangle = TouchContent.GetChild(1);
			BalloonText = TouchContent.GetChild(0).GetChild(0).GetComponent<Text>();
		}

		/// <summary>
		/// チュートリアルを表示・非表示
		/// </summary>
		/// <param name="isVisible">チュートリアルを表示・非表示</param>
		public void SwitchTutorialVisible (bool isVisible) {
			// Needs InitTutorial to have run and EventEnd not yet to have destroyed the overlay.
			TutorialTransformInstance.gameObject.SetActive(isVisible);
		}

		/// <summary>
		/// プロローグをスタート
		/// </summary>
		private void StartPrologue ()
		{
			// A prologue finished in an earlier run is skipped straight to the item section.
			if (IsPrologueEnded) {
				EventStart(EventTypeEnum.ITEM_HOW_TO_GET);
			} else {
				SwitchTutorialVisible (false);
				// A fresh talk list is built from prologue.talk, and the speaker sprite comes from
				// the character entry for the player's current level.
				EventManager.instance.TalksClassList = new System.Collections.Generic.List<TalkClass>();
				JsonNode talkJsonNode = TutorialJson["prologue"]["talk"];
				EventManager.instance.InitTalkList(talkJsonNode);
				string characterTag = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level].Tag;
				Sprite characterSprite = LoadData.LoadUniversityCharacter(characterTag);
				EventManager.instance.InitTalkEvent(characterSprite);
			}
		}
		/// <summary>
		/// アイテム取得法設明をスタート
		/// </summary>
		private void StartItemHowToGet () {
			// Runs on both paths, including when this section is skipped.
			EventManager.instance.EventEnd();
			IsPrologueEnded = true;
			if (IsItemHowToGetEnded) {
				EventStart(EventTypeEnum.ITEM_INSTANTIATE);
			} else {
				EventManager.instance.DestroyEventCanvasInstance();
				SwitchTutorialVisible (true);
				ClickEventTap ();
			}
		}

		/// <summary>
		/// アイテム出現設明をスタート
		/// </summary>
		private void StartItemInstantiate () {
			// Reaching a section counts as finishing the one before it, so the previous flag is
			// saved here and not when its last step is shown; the other Start methods follow the
			// same rule.
			IsItemHowToGetEnded = true;
			if (IsItemInstantiateEnded) {
				EventStart(EventTypeEnum.ITEM_GETS);
			} else {
				SwitchTutorialVisible (true);
				ClickEventTap ();
			}
		}

		/// <summary>
		/// アイテム取得設明をスタート
		/// </summary>
		private void StartItemGets () {
			IsItemInstantiateEnded = true;
			if (IsItemGetsEnded) {
				EventStart(EventTypeEnum.EXAM);
			} else {
				SwitchTutorialVisible (true);
				ClickEventTap ();
			}
		}

		/// <summary>
		/// 試験をスタート
		/// </summary>
		private void StartExam () {
			IsItemGetsEnded = true;
			TouchContent.gameObject.SetActive(true);
			if (IsExamEnded) {
				EventStart(EventTypeEnum.STORE);
			} else {
				SwitchTutorialVisible (true);
				ClickEventTap ();
			}
		}

		/// <summary>
		/// ストアをスタート
		/// </summary>
		private void StartStore () {
			IsExamEnded = true;
			if (IsStoreEnded) {
				// With the store already done, the whole tutorial closes through EventEnd.
				EventEnd();
			} else {
				// The exam steps hid MiniGameFilter on their last step, so it is shown again for
				// the store steps.
				MiniGameFilter.SetActive(true);
				SwitchTutorialVisible (true);
				ClickEventTap ();
			}
		}
	}
}
