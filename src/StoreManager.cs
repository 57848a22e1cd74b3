using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// ストアマネージャークラス
/// </summary>
namespace Solleren
{
	/// <summary>
	/// Scene singleton for the store. It tracks which store screen is open, owns the one store
	/// canvas instance, and holds the university catalogue keyed by tag.
	/// </summary>
	public class StoreManager : MonoBehaviour {
		/// <summary>
		/// StoreManagerインスタンス
		/// </summary>
		public static StoreManager instance;
		/// <summary>
		/// ストアトップCanvas
		/// </summary>
		public Canvas StoreTopCanvas;
		/// <summary>
		/// ストア入場料Canvas
		/// </summary>
		public Canvas StoreContentsCanvas;
		/// <summary>
		/// ストアCanvasインスタンス
		/// </summary>
		private static Canvas StoreCanvasInstance;
		/// <summary>
		/// EventTypeVal
		/// </summary>
		private static int eventTypeVal = -1;
		/// <summary>
		/// EventTypeEnumクラス
		/// </summary>
		public enum EventTypeEnum {
			/// <summary>
			/// トップ
			/// </summary>
			TOP,
			/// <summary>
			/// 大学情報
			/// </summary>
			UNIVERSITY,
			/// <summary>
			/// アイテム情報
			/// </summary>
			ITEM,
			/// <summary>
			/// アイテム数
			/// </summary>
			ITEM_COUNT,
		};
		/// <summary>
		/// 大学ディクショナリ
		/// </summary>
		private static Dictionary<string, UniversityClass> universityDictionary;

		// Use this for initialization
		void Awake () {
			// A second copy destroys its own GameObject and leaves instance pointing at the first.
			if (instance != null) {
				Destroy(this.gameObject);
				return;
			}
			instance = this;
		}
		void Start () {
			// This runs on every Start, so the "AsiaHave" preference is always "true" once the
			// store has started.
			PlayerPrefs.SetString("AsiaHave", "true");
			// Builds the catalogue in Start rather than Awake, so the catalogue is null until the
			// first frame's Start has run.
			InitUniversityDictionary();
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
		/// 大学ディクショナリ
		/// </summary>
		public Dictionary<string, UniversityClass> UniversityDictionary
		{
			get
			{
				return universityDictionary;
			}
			set
			{
				universityDictionary = value;
			}
		}

		/// <summary>
		/// イベント開始
		/// </summary>
		/// <param name="type">EventTypeEnum .</param>
		public void EventStart(EventTypeEnum type) {
			// EventTypeEnum.TOP - 1 is -1, so this accepts any non-negative value, including casts
			// past ITEM_COUNT. Those set EventTypeVal but match no case.
			if (type > EventTypeEnum.TOP - 1)
			{
				// Store this before the switch, because SetHaveTag and IsHaveTag read it to pick
				// which collection a tag belongs to.
				EventTypeVal = (int)type;

				switch (type)
				{
				case EventTypeEnum.TOP:
					// While the tutorial is running, opening the store hands control back to
					// EventManager instead of building the store canvas. The tutorial's own store
					// step then drives the UI.
					if (!TutorialManager.instance.IsTutorialEnded) {
						TutorialManager.instance.EventEnd();
						EventManager.instance.EventStart(EventManager.EventTypeEnum.PREPARE_STORE);
					} else {
						FloorManager.instance.FloorSetup(FloorManager.EventTypeEnum.PREPARE_STORE);
						CreateStoreCanvasUI(type);
					}
					// 2 matches ThirdPartyManager's STORE_TYPE. Only the top screen shows a
					// banner; the sub-screens below hide it.
					ThirdPartyManager.instance.SwitchBannerAd(2);
					break;
				case EventTypeEnum.UNIVERSITY: // 情報
					CreateStoreCanvasUI(type);
					ThirdPartyManager.instance.HideBannerAd();
					break;
				case EventTypeEnum.ITEM: // アイテム
					CreateStoreCanvasUI(type);
					ThirdPartyManager.instance.HideBannerAd();
					break;
				case EventTypeEnum.ITEM_COUNT: // アイテム数
					CreateStoreCanvasUI(type);
					ThirdPartyManager.instance.HideBannerAd();
					break;
				}
			}
		}
		/// <summary>
		/// イベント終了
		/// </summary>
		public void EventEnd()
		{
			// EventTypeVal is -1 when nothing is open, so a repeated EventEnd call does nothing.
			if (EventTypeVal > (int)EventTypeEnum.TOP - 1)
			{
				switch (EventTypeVal)
				{
				case (int)EventTypeEnum.TOP:
					RemoveStoreCanvasUI();
					// Only closing the top screen ends the EventManager event. Closing a
					// sub-screen leaves the store event running.
					EventManager.instance.EventEnd();
					break;
				case (int)EventTypeEnum.UNIVERSITY:
					RemoveStoreCanvasUI();
					break;
				case (int)EventTypeEnum.ITEM:
					RemoveStoreCanvasUI();
					break;
				case (int)EventTypeEnum.ITEM_COUNT:
					RemoveStoreCanvasUI();
					break;
				}
				// Reset so the next EventEnd is ignored and the tag lookups fall back to
				// universities.
				EventTypeVal = -1;
			}
		}
		/// <summary>
		/// UniversityDictionaryを初期化
		/// </summary>
		private void InitUniversityDictionary()
		{
			// Replaces any earlier catalogue outright. Add below throws on a duplicate tag, so
			// every "tag" in the Universities data must be unique.
			UniversityDictionary = new Dictionary<string, UniversityClass>();
			JsonNode dataJsonObj = LoadData.LoadJson("Universities");

			foreach (JsonNode universitieObj in dataJsonObj["universities"])
			{
				string name = universitieObj["name"].Get<string>();
				int number = (int)universitieObj["number"].Get<System.Int64>();
				string tag = universitieObj["tag"].Get<string>();
				// upDeviation is stored as a string in the JSON and parsed in the invariant
				// culture. A malformed value throws here and stops the load.
				double upDeviation = double.Parse(universitieObj["upDeviation"].Get<string>(), CultureInfo.InvariantCulture);
				int price = (int)universitieObj["price"].Get<System.Int64>();
				string successMessage = universitieObj["successMessage"].Get<string>();
				string failureMessaeg = universitieObj["failureMessage"].Get<string>();

				UniversityClass universityClass = new UniversityClass(name, number, tag, upDeviation, price, successMessage, failureMessaeg);
				UniversityDictionary.Add(tag, universityClass);
			}
		}
		/// <summary>
		/// ストアCanvasUIを作成
		/// </summary>
		private void CreateStoreCanvasUI(EventTypeEnum type)
		{
			// Clears the previous canvas first, so only one store canvas exists at a time.
			RemoveStoreCanvasUI();
			if (type == EventTypeEnum.TOP)
			{
				StoreCanvasInstance = Instantiate(StoreTopCanvas, new Vector3(0f, 0f, 0f), Quaternion.identity) as Canvas;
			} else {
				StoreCanvasInstance = Instantiate(StoreContentsCanvas, new Vector3(0f, 0f, 0f), Quaternion.identity) as Canvas;
			}
		}
		/// <summary>
		/// ストアCanvasUIを削除
		/// </summary>
		private void RemoveStoreCanvasUI()
		{
			// After Destroy the static field still holds the object. Unity's null check treats a
			// destroyed object as null, so a second call is harmless.
			if (StoreCanvasInstance != null)
			{
				Destroy(StoreCanvasInstance.gameObject);
			}
		}
		/// <summary>
		/// フラグを設定
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetHaveTag(string tag, bool flag)
		{
			// Any state other than ITEM and ITEM_COUNT, including -1, routes to the university
			// catalogue, and an unknown tag throws KeyNotFoundException.
			if (EventTypeVal == (int)EventTypeEnum.ITEM)
			{
				ItemManager.instance.ItemClassDictionary[tag].IsHaveTag = flag;
			} else if (EventTypeVal == (int)EventTypeEnum.ITEM_COUNT) {
				ItemManager.instance.SetItemCountHaveTag(tag, flag);
			} else {
				UniversityDictionary[tag].IsHaveTag = flag;
			}
		}

		/// <summary>
		/// フラグを取得
		/// </summary>
		/// <returns><c>true</c>, if have tag was ised, <c>false</c> otherwise.</returns>
		/// <param name="tag">Tag.</param>
		public bool IsHaveTag(string tag)
		{
			// Uses the same routing as SetHaveTag, so reads and writes must happen while the same
			// store screen is open.
			if (EventTypeVal == (int)EventTypeEnum.ITEM)
			{
				return ItemManager.instance.ItemClassDictionary[tag].IsHaveTag;
			} else if (EventTypeVal == (int)EventTypeEnum.ITEM_COUNT) {
				return ItemManager.instance.IsItemCountHaveTag(tag);
			}
			return UniversityDictionary[tag].IsHaveTag;
		}
	}
}
