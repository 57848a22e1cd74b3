using UnityEngine;
using System.Collections;
using System;
using NendUnityPlugin.AD;
using System.IO;

/// <summary>
/// サードパーティーマネージャークラス
/// </summary>
namespace Solleren
{
	/// <summary>
	/// Sets up Growth Push, the nend banners, the interstitial, and a WebView-hosted native ad. It
	/// also stores the reward-video cooldowns in PlayerPrefs.
	/// </summary>
	public class ThirdPartyManager : MonoBehaviour {
		/// <summary>
		/// Growthpushアプリケーションアイディー設定
		/// </summary>
		public int GrowthPushApplicationId = 0;
		/// <summary>
		/// Growthpushシークレットキー設定
		/// </summary>
		public string GrowthPushSecret = "YOUR_GROWTHPUSH_SECRET";
		/// <summary>
		/// Growthpush環境設定
		/// </summary>
		public GrowthPush.Environment GrowthPushEnvironment = GrowthPush.Environment.Production;
		/// <summary>
		/// Growthpush開発モード
		/// </summary>
		public bool GrowthPushDebug = false;
		/// <summary>
		/// Growthpushセンダーアイディー設定
		/// </summary>
		public string GrowthPushSenderId = "YOUR_GROWTHPUSH_SENDER_ID";
		/// <summary>
		/// トップネンドバナー
		/// </summary>
		public NendAdBanner TopNendAdBanner;
		/// <summary>
		/// ミニゲームネンドバナー
		/// </summary>
		public NendAdBanner MiniGameNendAdBanner;
		/// <summary>
		/// ダイアリーネンドバナー
		/// </summary>
		public NendAdBanner DiaryNendAdBanner;
		/// <summary>
		/// ストアネンドバナー
		/// </summary>
		public NendAdBanner StoreNendAdBanner;
		/// <summary>
		/// バナー広告幅
		/// </summary>
		public int BANNER_AD_WIDTH = 320;
		/// <summary>
		/// バナー広告高さ
		/// </summary>
		public int BANNER_AD_HIEGHT = 50;
		/// <summary>
		/// バナー広告を表示しているか
		/// </summary>
		private static bool IsShowBannerAd = false;
		/// <summary>
		/// Nendサイトアイディー
		/// </summary>
		public string Android_NendSiteID = "YOUR_NEND_SITE_ID";
		/// <summary>
		/// Nendスポットアイディー
		/// </summary>
		public string Android_NendSpotID = "YOUR_NEND_SPOT_ID";
		/// <summary>
		/// Nendインタースティシャル利用キー
		/// </summary>
		public string Android_NendAdInstApiKey = "YOUR_NEND_INTERSTITIAL_API_KEY";
		/// <summary>
		/// Nendインタースティシャルスポットアイディー
		/// </summary>
		public string Android_NendAdInstSpotId = "YOUR_NEND_INTERSTITIAL_SPOT_ID";
		/// <summary>
		/// インスタンス
		/// </summary>
		private static ThirdPartyManager _instance;
		public static ThirdPartyManager instance
		{
			get{
				// Lazy lookup by GameObject name. Renaming the scene object to anything other than
				// "ThirdPartyManager" makes the first access throw.
				_instance = _instance ?? (_instance = GameObject.Find("ThirdPartyManager").GetComponent<ThirdPartyManager>());
				return _instance;
			}
		}
		/// <summary>
		/// NativeAdオブジェクト
		/// </summary>
		public GameObject NativeAdGameObj;
		/// <summary>
		/// NendサイトアイディープライベートSTRING
		/// </summary>
		private string m_NendSiteID;
		/// <summary>
		/// Nendスポットアイディープライベートステイトメント
		/// </summary>
		private string m_NendSpotID;
		/// <summary>
		/// Nendインタースティシャル利用キープライベートステイトメント
		/// </summary>
		private string m_NendAdInstApiKey;
		/// <summary>
		/// Nendインタースティシャルスポットアイディープライベートステイトメント
		/// </summary>
		private string m_NendAdInstSpotId;
		/// <summary>
		/// Webviewインラインエドファイルパス
		/// </summary>
		private static string WebViewNativeAdFilePath;
		/// <summary>
		/// WebviewインラインエドオブジェクトService
		/// </summary>
		private static WebViewObject WebViewNativeAdObj;
		/// <summary>
		/// DEFOULT_TYPE
		/// </summary>
		private const int DEFOULT_TYPE = -1;
		/// <summary>
		/// MINI_GAME_TYPE
		/// </summary>
		private const int MINI_GAME_TYPE = 1;
		/// <summary>
		/// STORE_TYPE
		/// </summary>
		private const int STORE_TYPE = 2;
		/// <summary>
		/// DIARY_TYPE
		/// </summary>
		private const int DIARY_TYPE = 3;
		/// <summary>
		/// MOVIE_AD_FEVER_SHOW_TIME_PREFS
		/// </summary>
		private const string MOVIE_AD_FEVER_SHOW_TIME_PREFS = "MvAdFeverSwTmPrf"; // プレフス保存項目
		/// <summary>
		/// MOVIE_AD_EXAM_SHOW_TIME_PREFS
		/// </summary>
		private const string MOVIE_AD_EXAM_SHOW_TIME_PREFS = "MvAdExmSwTmPrf"; // プレフス保存項目
		/// <summary>
		/// IS_ACTIVE_MOVIE_AD_ITEM_PREFS
		/// </summary>
		private const string IS_ACTIVE_MOVIE_AD_ITEM_PREFS = "IsActMvAdItmPrf"; // プレフス保存項目
		/// <summary>
		/// MOVIE_AD_ITEM_SHOW_TIME_PREFS
		/// </summary>
		private const string MOVIE_AD_ITEM_SHOW_TIME_PREFS = "MvAdItmSwTmPrf"; // プレフス保存項目
		/// <summary>
		/// BannerType
		/// </summary>
		private static int BannerType = DEFOULT_TYPE;

		// Use this for initialization
		void Awake () {
			// The inspector values are copied here because Start embeds m_NendSiteID and
			// m_NendSpotID into the HTML file. These copies must be set before that happens.
			m_NendSiteID = Android_NendSiteID;
			m_NendSpotID = Android_NendSpotID;
			m_NendAdInstApiKey = Android_NendAdInstApiKey;
			m_NendAdInstSpotId = Android_NendAdInstSpotId;
			// Initialize must come before the tracking, tag and badge calls that follow.
			GrowthPush.Initialize(GrowthPushApplicationId, GrowthPushSecret, GrowthPushEnvironment, GrowthPushDebug, GrowthPushSenderId);
			GrowthPush.TrackEvent("Launch");
			GrowthPush.SetDeviceTags();
			GrowthPush.ClearBadge();
		}
		IEnumerator Start () {
			// バナー広告を非表示に
			HideBannerAd();

			// The file is written only when it does not already exist. After the site or spot IDs
			// change, a device keeps its old file until that file is deleted.
			WebViewNativeAdFilePath = Path.Combine (Application.persistentDataPath, "nativeAd.html");
			if (!File.Exists(WebViewNativeAdFilePath)) {
				using (StreamWriter writer = new StreamWriter (WebViewNativeAdFilePath, false)) {
					writer.Write(
						@"<!doctype html>
					<html>
					<head>
					<base target=""_top"">
					<style type=""text/css"">
						body, iframe {
						display: block !important;
						margin: 0 !important;
						padding: 0 !important;
						overflow:hidden !important;
						allowtransparency:true !important;
						background-color:transparent !important;} !important;
					</style>
					<meta name=""viewport"" content=""width=device-width, initial-scale=1, minimum-scale=1, maximum-scale=1, user-scalable=no"">
					</head>
					<body scrolling=""no"">
					<!-- Nend for SmartPhone client script -->
					<script type=""text/javascript"">
						var nend_params = {""media"":YOUR_NEND_MEDIA_ID,""site"":" + m_NendSiteID + @",""spot"":" + m_NendSpotID + @",""type"":10,""oriented"":2};
					</script>
					<script type=""text/javascript"" src=""https://js1.nend.net/js/nendAdLoader.js""></script>
					</body>
					</html>");
					writer.Close ();
				}
			}
			// Waits a frame at a time until the file is visible, then builds the WebView that
			// loads it.
			while(!File.Exists(WebViewNativeAdFilePath)){
				yield return new WaitForEndOfFrame();
			}
			InitNativeAd ();
			// インタースティシャル広告を初期化
			NendAdInterstitial.Instance.Load (m_NendAdInstApiKey, m_NendAdInstSpotId);

			// Banners and icon ads wait for the splash time. The interstitial then waits
			// INTERSTITIAL_SPAN_TIME here and again inside WaiteShowInterstitial, so the first
			// interstitial appears after splash plus twice the span.
			yield return new WaitForSeconds(Config.UNITY_SPLASH_TIME);

			// バナー広告を表示
			SwitchBannerAd();
			// アイコン広告を表示
			ShowIconAd();
			// インタースティシャル広告処理を開始
			yield return new WaitForSeconds(Config.INTERSTITIAL_SPAN_TIME);
			WaiteShowInterstitial();
		}
		
		// Update is called once per frame
		void Update () {

		}
		/// <summary>
		/// アプリが常態変更したとき
		/// </summary>
		/// <returns>The application pause.</returns>
		/// <param name="isPause">If set to <c>true</c> is pause.</param>
		IEnumerator OnApplicationPause(bool isPause)
		{
			// Does nothing while GameManager reports IsAwake. On resume it schedules an
			// interstitial unless a reward video is enabled. On pause it records the time in
			// ticks.
			if(!GameManager.instance.IsAwake) {
				if (!isPause) {
					if (!AdstirVideoReward.IsEnable) {
						WaiteShowInterstitial();
					}
					// 常態が再開の時
					GrowthPush.ClearBadge();
				}
				else
				{
					GameManager.instance.OnPauseTime = System.DateTime.Now.Ticks;
				}
			}
			yield break;
		}
		
		/// <summary>
		/// バナー更新
		/// </summary>
		public void SwitchBannerAd (int eventType = DEFOULT_TYPE) {
			// Skips the work when the requested banner is already showing. HideBannerAd resets
			// both fields, so the next call always re-applies.
			if (BannerType == eventType && IsShowBannerAd) {
				return;
			}

			switch (eventType) {
			case DEFOULT_TYPE:
			case MINI_GAME_TYPE:
			case STORE_TYPE:
			case DIARY_TYPE:
				// No banner is shown until the tutorial has ended, whatever type is requested.
				if (TutorialManager.instance.IsTutorialEnded) {
					if(eventType == MINI_GAME_TYPE) {
						MiniGameNendAdBanner.Show ();
						TopNendAdBanner.Hide ();
						DiaryNendAdBanner.Hide ();
						StoreNendAdBanner.Hide ();
					} else if (eventType == DIARY_TYPE) {
						DiaryNendAdBanner.Show ();
						TopNendAdBanner.Hide ();
						MiniGameNendAdBanner.Hide ();
						StoreNendAdBanner.Hide ();
					} else if (eventType == STORE_TYPE) {
						StoreNendAdBanner.Show ();
						TopNendAdBanner.Hide ();
						MiniGameNendAdBanner.Hide ();
						DiaryNendAdBanner.Hide ();
					} else {
						TopNendAdBanner.Show ();
						MiniGameNendAdBanner.Hide ();
						DiaryNendAdBanner.Hide ();
						StoreNendAdBanner.Hide ();
					}
					IsShowBannerAd = true;
					BannerType = eventType;
				} else {
					HideBannerAd();
				}
				break;
			// An unknown type hides every banner and resets the state.
			default:
				// バナー広告を非表示に
				HideBannerAd();
				break;
			}
		}

		/// <summary>
		/// バナー広告を非表示
		/// </summary>
		public void HideBannerAd()
		{
			BannerType = DEFOULT_TYPE;
			IsShowBannerAd = false;
			TopNendAdBanner.Hide ();
			MiniGameNendAdBanner.Hide ();
			DiaryNendAdBanner.Hide ();
			StoreNendAdBanner.Hide ();
		}
		/// <summary>
		/// ネイティブ広告を初期化
		/// </summary>
		public void InitNativeAd ()
		{
			RectTransform componentsRect = (RectTransform)NativeAdGameObj.transform;
			// Turns the placeholder's anchors into pixel margins for the WebView. For example,
			// with anchorMax.y 0.9 on a 1920-pixel-high screen, top is (int)(1920 × 0.1) = 192.
			// Screen size is read once, so later size changes are not applied.
			int top = (int)(Screen.height * (1 - (componentsRect.anchorMax.y)));
			int right = (int)(Screen.width * (1 - (componentsRect.anchorMax.x)));
			int bottom = (int)(Screen.height * (componentsRect.anchorMin.y));
			int left = (int)(Screen.width * (componentsRect.anchorMin.x));
			WebViewNativeAdObj = NativeAdGameObj.AddComponent<WebViewObject>();
			WebViewNativeAdObj.Init((msg) =>{
			});
			WebViewNativeAdObj.SetMargins(left, top, right, bottom);
			// Created hidden with a transparent background. ShowIconAd makes it visible.
			WebViewNativeAdObj.SetBackgroundColor (0);
			WebViewNativeAdObj.SetVisibility(false);
			WebViewNativeAdObj.LoadURL("file://" + WebViewNativeAdFilePath);
		}

		/// <summary>
		/// アイコン広告を表示
		/// </summary>
		public void ShowIconAd ()
		{
			// Shown only after the tutorial and when no EventManager event is running, that is,
			// when EventTypeVal is below 0.
			if (TutorialManager.instance.IsTutorialEnded && EventManager.instance.EventTypeVal < 0) {
				WebViewNativeAdObj.SetVisibility(true);
			}
		}
		
		/// <summary>
		/// アイコン広告を非表示
		/// </summary>
		public void HideIconAd ()
		{
			// Reloads the page while hiding it, so the next show starts from a fresh ad load.
			WebViewNativeAdObj.LoadURL("file://" + WebViewNativeAdFilePath);
			WebViewNativeAdObj.SetVisibility(false);
		}

		/// <summary>
		/// インタースティシャル広告を待って表示
		/// </summary>
		public void WaiteShowInterstitial (string spotId = "")
		{
			// Nothing is scheduled during the tutorial, and ShowInterstitial checks again after
			// the wait. A call during the tutorial therefore never shows an ad.
			if (TutorialManager.instance.IsTutorialEnded) {
				StartCoroutine(WaiteShowInterstitialCorutine(spotId));
			}
		}

		private IEnumerator WaiteShowInterstitialCorutine(string spotId = "") {
			yield return new WaitForSeconds(Config.INTERSTITIAL_SPAN_TIME);
			ShowInterstitial(spotId);
		}

		/// <summary>
		/// インタースティシャル広告を表示
		/// </summary>
		public void ShowInterstitial (string spotId = "")
		{
			if (TutorialManager.instance.IsTutorialEnded) {
				// An empty or null spot ID falls back to the spot that was passed to Load.
				if (string.IsNullOrEmpty(spotId)) {
					NendAdInterstitial.Instance.Show();
				} else {
					NendAdInterstitial.Instance.Show(spotId);
				}
			}
		}

		/// <summary>
		/// 成績上昇用MovieAdの表示可否判定
		/// </summary>
		/// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
		public bool IsEnableMovieAdFever {
			get {
				// MOVIE_AD_FEVER_SHOW_SPAN is 28,800 s, 8 hours. An unset preference reads as 0, so
				// the ad is available the first time.
				return ((DateTime.Now.Ticks - MovieAdFeverShowLastTime) / TimeSpan.TicksPerSecond > Config.MOVIE_AD_FEVER_SHOW_SPAN);
			}
		}
		
		/// <summary>
		/// 成績上昇用MovieAdの最終表示時
		/// </summary>
		/// <value>The movie ad show last time.</value>
		public long MovieAdFeverShowLastTime {
			get {
				// Stored as a string because PlayerPrefs has no long type. A non-numeric stored
				// value makes long.Parse throw.
				return long.Parse(PlayerPrefs.GetString(MOVIE_AD_FEVER_SHOW_TIME_PREFS, "0"));
			}
			set {
				PlayerPrefs.SetString(MOVIE_AD_FEVER_SHOW_TIME_PREFS, value.ToString());
			}
		}

		/// <summary>
		/// 成績上昇用MovieAdの表示可否判定
		/// </summary>
		/// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
		public bool IsEnableMovieAdExam {
			get {
				return ((DateTime.Now.Ticks - MovieAdExamShowLastTime) / TimeSpan.TicksPerSecond > Config.MOVIE_AD_EXAM_SHOW_SPAN);
			}
		}
		
		/// <summary>
		/// 成績上昇用MovieAdの最終表示時
		/// </summary>
		/// <value>The movie ad show last time.</value>
		public long MovieAdExamShowLastTime {
			get {
				return long.Parse(PlayerPrefs.GetString(MOVIE_AD_EXAM_SHOW_TIME_PREFS, "0"));
			}
			set {
				PlayerPrefs.SetString(MOVIE_AD_EXAM_SHOW_TIME_PREFS, value.ToString());
			}
		}

		/// <summary>
		/// ミニゲームアイテム増加用のMovieAdの表示可否判定
		/// </summary>
		/// <value><c>true</c> if this instance is enable; otherwise, <c>false</c>.</value>
		public bool IsEnableMovieAdItem {
			get {
				// Blocked while the item bonus is active and for 8 hours after it was switched on.
				// The start time is recorded when IsActiveMovieAdItem is set to true.
				return !IsActiveMovieAdItem && ((DateTime.Now.Ticks - MovieAdItemShowLastTime) / TimeSpan.TicksPerSecond > Config.MOVIE_AD_ITEM_SHOW_SPAN);
			}
		}

		/// <summary>
		/// ミニゲームアイテム増加用のMovieAdの有効判定
		/// </summary>
		/// <value><c>true</c> if this instance is active movie ad item; otherwise, <c>false</c>.</value>
		public bool IsActiveMovieAdItem {
			get {
				return bool.Parse(PlayerPrefs.GetString(IS_ACTIVE_MOVIE_AD_ITEM_PREFS, false.ToString()));
			}
			set {
				if (value) {
					// Setting the flag to true restarts the cooldown. Setting it to false leaves
					// the last start time as it is.
					MovieAdItemShowLastTime = DateTime.Now.Ticks;
				}
				PlayerPrefs.SetString(IS_ACTIVE_MOVIE_AD_ITEM_PREFS, value.ToString());
			}
		}
		
		/// <summary>
		/// ミニゲームアイテム増加用のMovieAdの最終表示時
		/// </summary>
		/// <value>The movie ad show last time.</value>
		private long MovieAdItemShowLastTime {
			get {
				return long.Parse(PlayerPrefs.GetString(MOVIE_AD_ITEM_SHOW_TIME_PREFS, "0"));
			}
			set {
				PlayerPrefs.SetString(MOVIE_AD_ITEM_SHOW_TIME_PREFS, value.ToString());
			}
		}


	}
}
