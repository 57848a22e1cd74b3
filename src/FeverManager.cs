/*
 * Runs the fever feature: a background coroutine grants a fever charge after random waits, the
 * charge count is kept in PlayerPrefs and mirrored on the floor's fever button, and EventStart
 * routes each fever stage to a handler. Fever mode ends the surrounding EventManager event, spends
 * one charge, switches music and eye animation, and spawns items over time through an iTween value
 * tween whose update and complete callbacks are found by method name. Review and share rewards add
 * a charge and offer to start the fever talk through EventManager.
 */
using UnityEngine;
using System.Collections;

namespace Solleren
{
	/// <summary>
	/// フィーバーマネージャー
	/// </summary>
	public class FeverManager : MonoBehaviour
	{
		/// <summary>インスタンス</summary>
		private static FeverManager _instance;

		/// <summary>キャンバス</summary>
		public Canvas FeverTapEventCanvas;


		/// <summary>
		/// イベントタイプ
		/// </summary>
		public enum EventTypeEnum
		{
			/// <summary>フィーバー会話</summary>
			TALK = 0,
			/// <summary>フィーバータップイベント</summary>
			TAP = 1,
			/// <summary>フィーバーモード</summary>
			FEVER_MODE = 2,
			/// <summary>フィーバー誘導</summary>
			FEVER_DIALOG_REVIEW = 3,
			/// <summary>フィーバー誘導成功</summary>
			FEVER_DIALOG_REVIEW_SUCCESS = 4,
			/// <summary>やる気シェアの成功</summary>
			FEVER_INCENTIVE_SHARE_SUCCESS = 5,
		};


		/// <summary>
		/// インスタンス
		/// </summary>
		public static FeverManager instance
		{
			get{
				// Looks up the component on the scene object named GameManager the first time it
				// is read; the result is cached in the static field, so later reads skip the
				// search.
				_instance = _instance ?? (_instance = GameObject.Find("GameManager").GetComponent<FeverManager>());
				return _instance;
			}
		}


		/// <summary>
		/// コルーチンを開始した時に実行
		/// </summary>
		private void Start()
		{
			// The coroutine reference is static, so only the first Start that finds it unset
			// launches the endless grant loop.
			if (createFeverButtonCoroutine == null) {
				createFeverButtonCoroutine = CreateFeverButtonCoroutine();
				StartCoroutine (createFeverButtonCoroutine);
			}
		}


		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update()
		{
		}


		/// <summary>イベントタイプ</summary>
		private static int eventTypeVal = -1;
		/// <summary>イベントタイプ</summary>
		public int EventTypeVal {//EventTypeEnum
			// Unlike EventManager.EventTypeVal, this setter keeps no history of earlier values.
			set{ FeverManager.eventTypeVal = value; }
			get{ return FeverManager.eventTypeVal; }
		}


		/// <summary>やる気フィーバー待機コルーチン</summary>
		private static IEnumerator createFeverButtonCoroutine;
		/// <summary>フィーバー回数</summary>
		private static int feverCount;
		/// <summary>フィーバー回数</summary>
		public int FeverCount {
			set {
				// Negative values are ignored, so decrementing from 0 leaves the count at 0 and
				// the badge unchanged.
				if (value > -1) {
					if (value <= 0) {
						// At zero the badge image is hidden and its text cleared; otherwise the
						// image is shown with the count as text.
						FloorManager.instance.FeverButtonTransform.GetChild (0).GetComponent<UnityEngine.UI.Image> ().enabled = false;
						FloorManager.instance.FeverButtonTransform.GetChild (0).GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = string.Empty;
					} else {
						FloorManager.instance.FeverButtonTransform.GetChild (0).GetComponent<UnityEngine.UI.Image> ().enabled = true;
						FloorManager.instance.FeverButtonTransform.GetChild (0).GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = value.ToString ();
					}

					// PlayerPrefs is written on every accepted change, so the count survives
					// restarts.
					PlayerPrefs.SetInt ("FeverCount", value);
					FeverManager.feverCount = value;
				}
			}
			get{ 
				// Reads PlayerPrefs on each get and overwrites the static field, so the stored
				// preference, not the field, decides the value. Example: FeverCount++ reads 0 from
				// PlayerPrefs, then the setter shows and stores 1.
				FeverManager.feverCount = PlayerPrefs.GetInt("FeverCount", 0);
				return FeverManager.feverCount; 
			}
		}


		/// <summary>
		/// イベント開始
		/// </summary>
		public void EventStart(FeverManager.EventTypeEnum type)
		{
			//正しいイベントの場合
			if((int)type > -1){
				// Stored before dispatch; FeverManager.EventEnd and the fever-mode completion
				// reset it to -1.
				EventTypeVal = (int)type;

				switch(type)
				{
					case EventTypeEnum.TALK: EventFeverTalk(); break;
					case EventTypeEnum.TAP: EventFeverTap(); break;
					case EventTypeEnum.FEVER_MODE: EventFeverModeStart(); break;
					case EventTypeEnum.FEVER_DIALOG_REVIEW: EventFeverDialogReviewStart(); break;
					case EventTypeEnum.FEVER_DIALOG_REVIEW_SUCCESS: EventFeverDialogReviewSuccess(); break;
					case EventTypeEnum.FEVER_INCENTIVE_SHARE_SUCCESS: EventFeverIncentiveShareSuccess(); break;
				}
			}
		}

		
		/// <summary>
		/// イベント終了
		/// </summary>
		public void EventEnd()
		{
			// Closes the shared EventManager event first, then clears this manager's own type.
			EventManager.instance.EventEnd();
			EventTypeVal = -1;
		}


		/// <summary>
		/// フィーバー出現
		/// </summary>
		private IEnumerator CreateFeverButtonCoroutine()
		{
			while (true) {
				// Float Random.Range can return either end of CURE_FEVER_SPAN_TIME.
				float wateTime = UnityEngine.Random.Range(Config.CURE_FEVER_SPAN_TIME[0], Config.CURE_FEVER_SPAN_TIME[1]);
				yield return new WaitForSeconds(wateTime);
				// A charge is granted only when none are left, so this loop alone never raises the
				// count above 1; review and share rewards can add more.
				if (FeverCount <= 0) {
					FeverCount++;
				}
			}
		}


		/// <summary>
		/// フィーバーモード
		/// </summary>
		private IEnumerator CreateFeverModeCoroutine()
		{
			// Integer Random.Range excludes the upper bound, so the item count runs from the first
			// INSTANTIATE_FEVER_ITEM_COUNT value up to one less than the second.
			int itemInsCount = UnityEngine.Random.Range(Config.INSTANTIATE_FEVER_ITEM_COUNT[0], Config.INSTANTIATE_FEVER_ITEM_COUNT[1]);
			for (int i = 0; i < itemInsCount; i++) {
				ItemManager.instance.InstantiateItem();
				yield return new WaitForSeconds(Config.INSTANTIATE_FEVER_ITEM_SPAN_TIME);
			}

			// Music and eye animation are restored only after every item has been spawned.
			SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
			PlayerManager.instance.PlayerController.EndEyeAnimation();

			//フィーバー終了が会話終了時の場合
			if (EventManager.instance.EventTypeVal < (int)EventManager.EventTypeEnum.LEVEL_UP && EventManager.instance.EventTypeVal > (int)EventManager.EventTypeEnum.LEVEL_UP_END) {
				EventManager.instance.EventEnd();
			}


			EventTypeVal = -1;
			yield break;
		}



		/// <summary>
		/// フィーバースタート会話
		/// </summary>
		private void EventFeverTalk()
		{
			// The talk list lives on EventManager, so it is replaced there before InitTalkList
			// fills it from a random FeverTalk variant.
			EventManager.instance.TalksClassList = new System.Collections.Generic.List<TalkClass> ();
			JsonNode jNodeTalkApply = LoadData.LoadJson ("FeverTalk");

			int random = UnityEngine.Random.Range (0, jNodeTalkApply.Count);
			JsonNode jNodeTalk = jNodeTalkApply [random] ["talk"];

			EventManager.instance.InitTalkList (jNodeTalk);
			EventManager.instance.InitTalkEvent(null);
		}


		/// <summary>
		/// フィーバータップ会話
		/// </summary>
		private void EventFeverTap()
		{
			// The tap canvas is not stored as EventManager's event canvas, so EventEnd and
			// DestroyEventCanvasInstance do not remove it.
			Instantiate(FeverTapEventCanvas, new Vector3 (0, 0, 0), Quaternion.identity);
		}


		/// <summary>
		/// フィーバー開始
		/// </summary>
		private void EventFeverModeStart()
		{
			//やる気ボタンを使用するとき、スクリプトから呼ばれるからMonovevehaviorを突破するのに必要
			EventManager.instance.EventEnd ();
			// The charge is spent after the event ends; the FeverCount setter updates the button
			// badge.
			FeverCount--;
			
			SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.FEVER);
			PlayerManager.instance.PlayerController.StartEyeAnimation();

			OnITweenFeverModeCorutine();
		}

		/// <summary>アイテム出現カウント</summary>
		private float updateTimeCountUp;


		/// <summary>
		/// フィーバーモード、開始
		/// </summary>
		private void OnITweenFeverModeCorutine(){
			// Resets the spawn counter so each fever run starts spawning from zero.
			updateTimeCountUp = 0f;
			int itemInsCount = UnityEngine.Random.Range(Config.INSTANTIATE_FEVER_ITEM_COUNT[0], Config.INSTANTIATE_FEVER_ITEM_COUNT[1]);
			Hashtable ht = new Hashtable ();
			ht.Add ("from", 0f);
			// The tween goes from 0 to count times span over the same number of seconds with
			// linear easing, so its value tracks elapsed seconds. Example: 5 items with a 0.5 s
			// span tween from 0 to 2.5 over 2.5 s.
			ht.Add ("to", itemInsCount * Config.INSTANTIATE_FEVER_ITEM_SPAN_TIME);
			ht.Add ("time", itemInsCount * Config.INSTANTIATE_FEVER_ITEM_SPAN_TIME);
			// iTween calls these callbacks by name on this GameObject, so renaming OnITweenUpdate
			// or OnITweenComplete stops the spawning or the ending.
			ht.Add ("onupdate", "OnITweenUpdate");
			ht.Add ("onupdatetarget", this.gameObject);
			ht.Add ("oncomplete", "OnITweenComplete");
			ht.Add ("oncompletetarget", this.gameObject);
			ht.Add ("easetype", iTween.EaseType.linear);
			iTween.ValueTo(this.gameObject, ht);
		}


		/// <summary>
		/// フィーバーモード、アイテム出現
		/// </summary>
		private void OnITweenUpdate(float value){
			// Spawns at most one item per update call whenever the counter lags the tween value,
			// then moves the counter one span ahead. Example: with a 0.5 s span, the first update
			// spawns at once and sets the counter to 0.5; the next item waits until the value
			// passes 0.5.
			if (updateTimeCountUp < value) {
				updateTimeCountUp += Config.INSTANTIATE_FEVER_ITEM_SPAN_TIME;
				ItemManager.instance.InstantiateItem();
			}
		}


		/// <summary>
		/// フィーバーモード、終了
		/// </summary>
		private void OnITweenComplete(){
			// Runs once the tween reaches its end, restoring the main music and stopping the eye
			// animation.
			SoundManager.instance.PlayMusic(SoundManager.MusicTypeEnum.MAIN);
			PlayerManager.instance.PlayerController.EndEyeAnimation();

			//フィーバー終了が会話終了時の場合
			if (EventManager.instance.EventTypeVal < (int)EventManager.EventTypeEnum.LEVEL_UP && EventManager.instance.EventTypeVal > (int)EventManager.EventTypeEnum.LEVEL_UP_END) {
				EventManager.instance.EventEnd();
			}
			EventTypeVal = -1;
		}


		/// <summary>
		/// フィーバー誘導スタート
		/// </summary>
		private void EventFeverDialogReviewStart()
		{
			// Sets the utility manager's review pause flag, then opens the store page given by
			// Config.
			UtilityManager.instance.IsReviewPause = true;
			Application.OpenURL(Config.ANDROID_PLAY_STOR_URL);
		}


		/// <summary>
		/// フィーバー誘導成功
		/// </summary>
		private void EventFeverDialogReviewSuccess()
		{
			//フィーバー回数を増やす
			FeverCount += 1;

			// One charge is added before asking; choosing the first option starts the fever talk
			// through EventManager, while cancelling ends the current event through EventEnd.
			DialogManager.Instance.SetLabel("使う", "キャンセル", "キャンセル");
			DialogManager.Instance.ShowSelectDialog("レビューありがとうございます！", "FEVERボタンがプレゼントされました。", (result)=>{
				if(result){
					EventManager.instance.EventStart(EventManager.EventTypeEnum.FEVER);
				}else{
					EventEnd();
				}
			});
		}


		/// <summary>
		/// やる気シェア成功
		/// </summary>
		private void EventFeverIncentiveShareSuccess()
		{
			//フィーバー回数を増やす
			FeverCount += 1;

			// Same flow as the review reward: one charge is added, then the player may use it at
			// once or cancel and end the event.
			DialogManager.Instance.SetLabel("使う", "キャンセル", "キャンセル");
			DialogManager.Instance.ShowSelectDialog("シェアありがとうございます！", "やる気ボタンがプレゼントされました。", (result)=>{
				if(result){
					EventManager.instance.EventStart(EventManager.EventTypeEnum.FEVER);
				}else{
					EventEnd();
				}
			});
		}
	}
}
