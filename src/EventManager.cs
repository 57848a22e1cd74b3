/*
 * Central event dispatcher: one scene-wide component records which game event is running, routes
 * each EventTypeEnum value to the manager or private handler that plays it, and tears the event
 * down again. Event state, the talk list and the current event canvas live in static fields behind
 * instance properties, so every caller shares one copy. Setting EventTypeVal shifts the old value
 * into PreEventTypeVal and that one into PrePreEventTypeVal, which EventEnd uses to return to the
 * event that opened a movie-ad dialog. Talk handlers follow one order: replace TalksClassList,
 * fill it through InitTalkList, then open a canvas through InitTalkEvent. The level-up and setback
 * flows are chains of stages, each a separate EventStart value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solleren
{
	/// <summary>
	/// イベントマネージャー
	/// </summary>
	public class EventManager : MonoBehaviour
	{
		/// <summary>インスタンス</summary>
		public static EventManager instance;
		/// <summary>キャンバス</summary>
		public Canvas TalkEventCanvas;
		/// <summary>登場キャラアセット</summary>
		public GameObject TalkThumbnailBigCharacterObject;
		/// <summary>モブキャラアセット</summary>
		public GameObject TalkThumbnailMiniCharacterObject;
		/// <summary>道具キャラアセット</summary>
		public GameObject TalkThumbnailItemObject;
		/// <summary>画面イベントアセット</summary>
		public GameObject TalkThumbnailScreenObject;

		/// <summary>キャンバス</summary>
		public Canvas SetbackItemResultCanvas;
		/// <summary>キャンバス</summary>
		public Canvas SetbackStatusCanvas;


		/// <summary>
		/// イベントタイプ
		/// </summary>
		public enum EventTypeEnum
		{
			/// <summary>チュートリアルイベント</summary>
			TUTORIAL = 0,
			/// <summary>ミニゲーム</summary>
			MINI_GAME = 1,
			/// <summary>試験に向けて購買イベント</summary>
			PREPARE_STORE = 2,
			/// <summary>日記イベント</summary>
			DIARY = 3,
			/// <summary>スクリーンショットイベント</summary>
			SCREEN_SHOT = 4,
			/// <summary>設定イベント</summary>
			SETTING = 5,
			/// <summary>FEVERイベント</summary>
			FEVER = 6,
			/// <summary>FEVERレビューお礼イベント</summary>
			FEVER_DIALOG_REVIEW = 7,


			/// <summary>レベルアップイベント</summary>
			LEVEL_UP = 8,
			/// <summary>レベルアップユーザートークイベント</summary>
			LEVEL_UP_TALK = 9,
			/// <summary>レベルアップユーザーフェードインイベント</summary>
			LEVEL_UP_FADE_IN = 10,
			/// <summary>レベルアップ会話イベント</summary>
			LEVEL_UP_DIALOG = 11,
			/// <summary>レベルアップ終了イベント</summary>
			LEVEL_UP_END = 12,


			/// <summary>初期化アイテムを使うイベント</summary>
			SETBACK_ITEM_TALK = 13,
			/// <summary>初期化アイテム結果イベント</summary>
			SETBACK_ITEM_RESULT = 14,
			/// <summary>初期化アイテムイベント</summary>
			SETBACK_ITEM_STATUS = 15,
			/// <summary>初期化アイテムプロローグイベント</summary>
			SETBACK_ITEM_PROLOGUE = 16,
			/// <summary>初期化ミニゲームプロローグイベント</summary>
			SETBACK_MINI_GAME_PROLOGUE = 17,
			/// <summary>偽初期化アイテムを使うイベント</summary>
			FAKE_SETBACK_ITEM_TALK = 18,


			/// <summary>UI制御、動画広告推奨の確認イベントトップ</summary>
			DIALOG_SELECT_MOVIE_AD_TOP = 19,
			/// <summary>UI制御、動画広告推奨の確認イベントFEVER</summary>
			DIALOG_SELECT_MOVIE_AD_FEVER = 20,
			/// <summary>UI制御、動画広告推奨の確認イベント試験</summary>
			DIALOG_SELECT_MOVIE_AD_EXAM = 21,
			/// <summary>UI制御、動画広告確認、リトライのイベントトップ</summary>
			DIALOG_CONFIRM_MOVIE_AD_TOP = 22,
			/// <summary>UI制御、動画広告確認、リトライのイベントFEVER</summary>
			DIALOG_CONFIRM_MOVIE_AD_FEVER = 23,
			/// <summary>UI制御、動画広告確認、リトライのイベント試験</summary>
			DIALOG_CONFIRM_MOVIE_AD_EXAM = 24,
		};

		
		/// <summary>
		/// コルーチンを開始する前の処理
		/// </summary>
		private void Awake(){
			// The first component to wake becomes the shared instance; any later copy destroys its
			// whole GameObject, not just this component.
			if (instance != null)
				Destroy (this.gameObject);
			else
				instance = this;
		}


		/// <summary>
		/// コルーチンを開始した時に実行
		/// </summary>
		private void Start()
		{
		}


		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update()
		{
		}


		/// <summary>イベントタイプ</summary>
		private static int eventTypeVal = -1;
		/// <summary>イベントフラグ</summary>
		private static bool isEvent;
		/// <summary>イベントフラグ</summary>
		public bool IsEvent {
			// Backed by a static field, so the flag is the same for every EventManager component.
			set{ EventManager.isEvent = value; }
			get{ return EventManager.isEvent; }
		}
		/// <summary>イベントタイプ</summary>
		public int EventTypeVal {//EventTypeEnum
			// Writing a value shifts the history: the old current value goes to PreEventTypeVal,
			// whose setter in turn moves its old value to PrePreEventTypeVal. Example: with FEVER
			// (6) running, starting DIALOG_SELECT_MOVIE_AD_FEVER (20) leaves current 20 and
			// previous 6. Every write shifts, including the -1 written by EventEnd.
			set{ PreEventTypeVal = EventManager.eventTypeVal; EventManager.eventTypeVal = value; }
			get{ return EventManager.eventTypeVal; }
		}
		/// <summary>イベントタイプ、前回値</summary>
		private static int preEventTypeVal = -1;
		/// <summary>
		/// A direct write here also pushes the old previous value one step back into
		/// PrePreEventTypeVal.
		/// </summary>
		public int PreEventTypeVal {//EventTypeEnum
			set{ PrePreEventTypeVal = EventManager.preEventTypeVal; EventManager.preEventTypeVal = value; }
			get{ return EventManager.preEventTypeVal; }
		}
		/// <summary>イベントタイプ、前々回値</summary>
		public int PrePreEventTypeVal { set; get; }


		/// <summary>会話クラスリスト</summary>
		private static List<TalkClass> talksClassList;
		/// <summary>会話クラスリスト</summary>
		public List<TalkClass> TalksClassList {
			// The list is not created here; each talk handler assigns a fresh list before
			// InitTalkList appends to it.
			set{ EventManager.talksClassList = value; }
			get{ return EventManager.talksClassList; }
		}
		/// <summary>イベント時のキャンバス</summary>
		private static Canvas eventCanvasInstance;
		/// <summary>イベント時のキャンバス</summary>
		public Canvas EventCanvasInstance {
			// Holds the one canvas that EventEnd and DestroyEventCanvasInstance remove; a canvas
			// instantiated without being stored here is left alone by them.
			set{ EventManager.eventCanvasInstance = value; }
			get{ return EventManager.eventCanvasInstance; }
		}
		/// <summary>
		/// イベント開始
		/// </summary>
		public void EventStart(EventManager.EventTypeEnum type)
		{
			//正しいイベントの場合
			if((int)type > -1){
				//イベント中にする。
				IsEvent = true;

				// Assigned before the ad calls and the dispatch so that both see the new type, and
				// the old type is kept in the history.
				EventTypeVal = (int)type;

				// The banner choice is passed the raw event number; icon ads stay hidden until
				// EventEnd shows them again.
				ThirdPartyManager.instance.SwitchBannerAd( EventTypeVal );
				ThirdPartyManager.instance.HideIconAd();

				switch(type)
				{
					//チュートリアルスタート
					case EventTypeEnum.TUTORIAL: TutorialManager.instance.EventStart(TutorialManager.EventTypeEnum.PROLOGUE); break;
					//部活スタート
					case EventTypeEnum.MINI_GAME: MiniGameManager.instance.EventStart(MiniGameManager.EventTypeEnum.TOP); break;
					//試験に向けて購買スタート
					case EventTypeEnum.PREPARE_STORE: StoreManager.instance.EventStart(StoreManager.EventTypeEnum.TOP); break;
					//日記スタート
					case EventTypeEnum.DIARY: DiaryManager.instance.EventStart(DiaryManager.EventTypeEnum.EXAM); break;
					//FEVERボタン関連
					case EventTypeEnum.FEVER: FeverManager.instance.EventStart(FeverManager.EventTypeEnum.TALK); break;
					case EventTypeEnum.FEVER_DIALOG_REVIEW: FeverManager.instance.EventStart(FeverManager.EventTypeEnum.FEVER_DIALOG_REVIEW); break;
					//スクリーンショットスタート
					case EventTypeEnum.SCREEN_SHOT: GameManager.instance.StartCoroutine(UtilityManager.instance.EventDialog(EventTypeEnum.SCREEN_SHOT)); break;
					//設定スタート
					case EventTypeEnum.SETTING: SettingManager.instance.EventStart(SettingManager.EventTypeEnum.INIT); break;


					//プレイヤーレベルアップ
					case EventTypeEnum.LEVEL_UP: 
						// While the tutorial is still running, the tutorial overlay is hidden and
						// the tutorial's own level-up stage is started before the regular level-up
						// logic runs.
						if(TutorialManager.instance.IsTutorialEnded == false){
							TutorialManager.instance.SwitchTutorialVisible(false);
							TutorialManager.instance.IsItemGetsEnded = true;
							TutorialManager.instance.EventStart(TutorialManager.EventTypeEnum.LEVEL_UP);
						}
						EventPlayerLevelUp(); 
						break;
					//プレイヤーレベルアップ会話
					case EventTypeEnum.LEVEL_UP_TALK: EventPlayerLevelUpTalk(); break;
					//プレイヤードーンアウトイン
					case EventTypeEnum.LEVEL_UP_FADE_IN: EventPlayerLevelUpFadeIn(); break;
					//プレイヤーレベルアップダイアログ
					case EventTypeEnum.LEVEL_UP_DIALOG: EventPlayerLevelUpDialog(); break;
					//プレイヤーレベルアップ終了
					case EventTypeEnum.LEVEL_UP_END: EventPlayerLevelUpEnd(); break;

					//初期化アイテムの会話スタート
					case EventTypeEnum.SETBACK_ITEM_TALK: EventSetbackItemTalk(); break;
					//初期化アイテムの結果表示
					case EventTypeEnum.SETBACK_ITEM_RESULT: EventSetbackItemResult(); break;
					//初期化アイテムのステータス表示
					case EventTypeEnum.SETBACK_ITEM_STATUS: EventSetbackItemStatus(); break;
					//初期化アイテムのプロローグ
					case EventTypeEnum.SETBACK_ITEM_PROLOGUE: 
					// Both prologue types share one handler, which uses the type to pick the item
					// or exam section of the prologue talk data.
					case EventTypeEnum.SETBACK_MINI_GAME_PROLOGUE: EventSetbackPrologue(type); break;
					//偽初期化アイテムの会話スタート
					case EventTypeEnum.FAKE_SETBACK_ITEM_TALK: EventFackSetbackItemTalk(); break;


					//UI制御、動画広告推奨を確認、リトライイベント
					case EventTypeEnum.DIALOG_SELECT_MOVIE_AD_TOP:
					case EventTypeEnum.DIALOG_SELECT_MOVIE_AD_FEVER:
					case EventTypeEnum.DIALOG_SELECT_MOVIE_AD_EXAM:
					case EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_TOP:
					case EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_FEVER:
					// All six movie-ad dialog types start the same dialog manager; the distinction
					// matters only when EventEnd decides which earlier event to restore.
					case EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_EXAM:	DialogMovieAdManager.instance.InitStart(); break;
				}
			}
		}


		/// <summary>
		/// イベント終了
		/// </summary>
		public void EventEnd()
		{
			//防波堤
			if (EventTypeVal > -1) {
				//キャンバスを削除
				if (EventCanvasInstance != null) {
					// Unlike DestroyEventCanvasInstance, ending an event also unloads assets no
					// longer referenced once the canvas is gone.
					Destroy (EventCanvasInstance.gameObject);
					EventCanvasInstance = null;
					Resources.UnloadUnusedAssets ();
				}

				//ホーム画面に戻す
				FloorManager.instance.FloorSetup (FloorManager.EventTypeEnum.HOME);

				//イベント
				IsEvent = false;

				//追加動画広告挿入用
				if (EventTypeVal == (int)EventTypeEnum.DIALOG_SELECT_MOVIE_AD_TOP ||
					EventTypeVal == (int)EventTypeEnum.DIALOG_SELECT_MOVIE_AD_FEVER ||
					EventTypeVal == (int)EventTypeEnum.DIALOG_SELECT_MOVIE_AD_EXAM) {

					// A select dialog was opened over another event, so the previous value is
					// restored. Example: FEVER (6) then DIALOG_SELECT_MOVIE_AD_FEVER (20) ends
					// with EventTypeVal back at 6. IsEvent stays false even though a type is
					// restored.
					EventTypeVal = PreEventTypeVal;

				} else if (EventTypeVal == (int)EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_TOP ||
					EventTypeVal == (int)EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_FEVER ||
					EventTypeVal == (int)EventTypeEnum.DIALOG_CONFIRM_MOVIE_AD_EXAM) {

					// A confirm dialog follows a select dialog, so the event two steps back is
					// restored. Example: FEVER (6), select (20), confirm (23) leave previous 20
					// and the one before it 6, so EventTypeVal becomes 6.
					EventTypeVal = PrePreEventTypeVal;

				} else {
					// Any other event clears the type to -1, which makes later EventEnd calls do
					// nothing until a new EventStart.
					EventTypeVal = -1;
				}

				// Runs after the restore so the banner matches the restored event or -1, and the
				// icon ad hidden by EventStart comes back.
				ThirdPartyManager.instance.SwitchBannerAd( EventTypeVal );
				ThirdPartyManager.instance.ShowIconAd();
			}
		}


		/// <summary>
		/// 会話リストを大量に生成
		/// </summary>
		public void InitTalkList(JsonNode jNode)
		{
			// Each element must have name, isShowImage and message entries; the node's own order
			// becomes the talk order.
			for(int i = 0; i < jNode.Count; i++)
			{
				string name = jNode[i]["name"].Get<string>();
				// isShowImage is stored as text and parsed, so it must read True or False in any
				// letter case or bool.Parse throws.
				bool isShowImage = bool.Parse(jNode[i]["isShowImage"].Get<string>());
				string message = jNode[i]["message"].Get<string>();

				// Appends rather than replaces, so callers reset TalksClassList first; a null list
				// fails here.
				TalksClassList.Add(new TalkClass(name, isShowImage, message));
			}
		}


		/// <summary>
		/// 台詞選択肢イベント初期化
		/// </summary>
		public void InitTalkEvent(Sprite thumbnail)
		{
			// Only one event canvas is kept, so any previous one is removed before the new talk
			// canvas is made at the origin.
			DestroyEventCanvasInstance();

			EventCanvasInstance = Instantiate(TalkEventCanvas, new Vector3 (0, 0, 0), Quaternion.identity) as Canvas;
			// Callers pass null when the talk needs no thumbnail, as the fever and prologue talks
			// do.
			EventCanvasInstance.GetComponent<TalkEventController>().SetThumbanil(thumbnail);
		}


		/// <summary>
		/// イベントキャンバス破棄
		/// </summary>
		public void DestroyEventCanvasInstance()
		{
			if (EventCanvasInstance != null) {
				Destroy (EventCanvasInstance.gameObject);
				EventCanvasInstance = null;
			}
		}


		/// <summary>
		/// プレイヤーレベルアップのイベント処理
		/// </summary>
		private void EventPlayerLevelUp()
		{
			// The talk is chosen before the level rises, so it is keyed by the level being left.
			// Example: at level 3 a random entry under "3" is used, the level becomes 4, and the
			// coin amount is read under "4".
			TalksClassList = new List<TalkClass>();
			JsonNode jNodeTalkApply = LoadData.LoadJson("LevelUpTalk");

			JsonNode jNodeLv = jNodeTalkApply[PlayerManager.instance.PlayerStatus.Level.ToString()];

			// Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can
			// be picked.
			int random = UnityEngine.Random.Range(0, jNodeLv.Count);
			JsonNode jNodeTalk = jNodeLv[random]["talk"];

			InitTalkList(jNodeTalk);

			PlayerManager.instance.PlayerStatus.Level += 1;
			//チュートリアルの時は固定値
			if(TutorialManager.instance.IsTutorialEnded == false){
				// During the tutorial the coin total is overwritten with the table value for the
				// new level instead of being added to it.
				PlayerManager.instance.PlayerStatus.Coin = (int)LoadData.LoadJson("CoinApply")["levelUp"][PlayerManager.instance.PlayerStatus.Level.ToString()].Get<long>();
			}else{
				PlayerManager.instance.PlayerStatus.Coin += (int)LoadData.LoadJson("CoinApply")["levelUp"][PlayerManager.instance.PlayerStatus.Level.ToString()].Get<long>();
			}

			// Keyed by the already increased level, so the character of the new level is the one
			// marked.
			PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level].IsHaveNumber = true;

			DestroyEventCanvasInstance();

			// The screen darkens over one second to the player fade alpha; the coroutine runs on
			// this component.
			StartCoroutine(FloorManager.instance.DisplayDark(1.0f, Config.PLAYER_FADE_ALPHA));
		}


		/// <summary>
		/// プレイヤーレベルアップ台詞
		/// </summary>
		private void EventPlayerLevelUpTalk()
		{
			//プレイヤーのレベルアップ前のタグをキャラ公開用を使用する
			string tag = PlayerManager.instance.CharacterDictionary[PlayerManager.instance.PlayerStatus.Level - 1].Tag;

			// Level was already raised in EventPlayerLevelUp, so Level - 1 picks the character of
			// the level just left, whose image becomes the talk thumbnail.
			InitTalkEvent(LoadData.LoadUniversityCharacter(tag));
		}


		/// <summary>
		/// プレイヤーレベルアップお披露目
		/// </summary>
		private void EventPlayerLevelUpFadeIn()
		{
			// Clears the talk canvas, redraws the home floor and rebuilds the player at the new
			// level, then lifts the darkness over one second.
			DestroyEventCanvasInstance();
			FloorManager.instance.FloorSetup(FloorManager.EventTypeEnum.HOME);
			PlayerManager.instance.InitPlayer();
			FloorManager.instance.RefreshFloorHeaderAll();

			StartCoroutine(FloorManager.instance.DisplayClear(1.0f));
		}


		/// <summary>
		/// プレイヤーレベルアップダイアログ
		/// </summary>
		private void EventPlayerLevelUpDialog()
		{
			//チュートリアル中は省略
			if(TutorialManager.instance.IsTutorialEnded == false){
				// Goes through EventStart rather than calling the end handler directly, so the
				// type history and banner are updated for LEVEL_UP_END as well.
				instance.EventStart(EventTypeEnum.LEVEL_UP_END);
			}else{
				// Outside the tutorial a dialog coroutine is started; this method does not move on
				// to LEVEL_UP_END itself.
				StartCoroutine(UtilityManager.instance.EventDialog(EventTypeEnum.LEVEL_UP_DIALOG));
			}
		}


		/// <summary>
		/// プレイヤーレベルアップ終了
		/// </summary>
		private void EventPlayerLevelUpEnd()
		{
			// EventEnd runs first and sets the type to -1, so the tutorial restart below begins
			// from a cleared event state.
			EventEnd();
			if(TutorialManager.instance.IsTutorialEnded == false){
				EventStart(EventTypeEnum.TUTORIAL);
			}
		}


		/// <summary>
		/// 初期化アイテムの部分ロジック
		/// </summary>
		private void EventSetbackItemTalk()
		{
			//ゲームストップ
			GameManager.instance.GameOver();

			// The setback bonus is keyed by PreLevel rather than Level and is added after the game
			// is stopped; the header is refreshed to show the new total.
			PlayerManager.instance.PlayerStatus.Coin += (int)LoadData.LoadJson("CoinApply")["setback"][PlayerManager.instance.PlayerStatus.PreLevel.ToString()].Get<long>();
			FloorManager.instance.RefreshFloorHeaderAll();

			TalksClassList = new List<TalkClass> ();
			JsonNode jNodeTalkApply = LoadData.LoadJson ("SetbackItemTalk");
			// The talk table is keyed by the hit item's GameObject name, while the item dictionary
			// and sprite lookup below use HitItemTag.
			string itemName = ItemManager.instance.HitItemGameObject.name;
			JsonNode jNodeItems = jNodeTalkApply [itemName];

			int random = UnityEngine.Random.Range (0, jNodeItems.Count);
			JsonNode jNodeTalk = jNodeItems [random] ["talk"];

			InitTalkList (jNodeTalk);

			// Recorded before the canvas opens; the fake setback handler never sets it.
			ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].IsSetbackExperienced = true;

			//初期化アイテムを取得
			Sprite[] itemSprite = LoadData.LoadMultiple("items_Dither");
			// The item's Number is used as an index into the items_Dither sprite array.
			InitTalkEvent(itemSprite[ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Number]);
		}


		/// <summary>
		/// 初期化アイテム結果
		/// </summary>
		private void EventSetbackItemResult()
		{
			DestroyEventCanvasInstance();

			Sprite[] itemSprite = LoadData.LoadMultiple("items_Dither");
			// The sprite is set on the referenced canvas before Instantiate, so the clone made
			// below carries it.
			SetbackItemResultCanvas.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = itemSprite[ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Number];

			EventCanvasInstance = Instantiate(SetbackItemResultCanvas, new Vector3 (0, 0, 0), Quaternion.identity) as Canvas;
		}


		/// <summary>
		/// 初期化アイテムステータス
		/// </summary>
		private void EventSetbackItemStatus()
		{
			DestroyEventCanvasInstance();

			// The status canvas needs no setup; it replaces whatever event canvas was open.
			EventCanvasInstance = Instantiate(SetbackStatusCanvas, new Vector3 (0, 0, 0), Quaternion.identity) as Canvas;
		}


		/// <summary>
		/// 初期化アイテムプロローグ
		/// </summary>
		private void EventSetbackPrologue(EventManager.EventTypeEnum type)
		{
			TalksClassList = new List<TalkClass>();
			JsonNode jNodeTalkApply = LoadData.LoadJson("SetbackPrologueTalk");

			JsonNode jNodeTalk = null;
			int random = 0;
			if(type == EventManager.EventTypeEnum.SETBACK_ITEM_PROLOGUE){
				// Item prologues are keyed by the hit item tag, exam prologues by the current mini
				// game's tag; both then pick one random variant.
				jNodeTalk = jNodeTalkApply ["item"][ItemManager.instance.HitItemTag];
				random = UnityEngine.Random.Range(0, jNodeTalk.Count);
			}else if(type == EventManager.EventTypeEnum.SETBACK_MINI_GAME_PROLOGUE){
				jNodeTalk = jNodeTalkApply ["exam"][MiniGameManager.instance.MiniGameClassInstance.Tag];
				random = UnityEngine.Random.Range(0, jNodeTalk.Count);
			}
			JsonNode jNodeTalks = jNodeTalk[random]["talk"];

			InitTalkList(jNodeTalks);


			InitTalkEvent(null);
		}



		/// <summary>
		/// 偽初期化アイテムの部分ロジック
		/// </summary>
		private void EventFackSetbackItemTalk()
		{
			// Follows the same steps as EventSetbackItemTalk but reads FackSetbackItemTalk and
			// leaves the game running, the coins and the item's setback flag unchanged.
			TalksClassList = new List<TalkClass> ();
			JsonNode jNodeTalkApply = LoadData.LoadJson ("FackSetbackItemTalk");
			string itemName = ItemManager.instance.HitItemGameObject.name;
			JsonNode jNodeItems = jNodeTalkApply [itemName];

			int random = UnityEngine.Random.Range (0, jNodeItems.Count);
			JsonNode jNodeTalk = jNodeItems [random] ["talk"];

			InitTalkList (jNodeTalk);

			//初期化アイテムを取得
			Sprite[] itemSprite = LoadData.LoadMultiple("items_Dither");
			InitTalkEvent(itemSprite[ItemManager.instance.ItemClassDictionary[ItemManager.instance.HitItemTag].Number]);
		}
	}
}
