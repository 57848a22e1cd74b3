/*
 * Holds the game's tuning values as static fields that other code reads directly: production flag,
 * version, timings, frame rate, fever and item spawn settings, exam limits, ad intervals, event
 * percentages, store and social URLs and leaderboard IDs. Almost every field is a mutable static
 * rather than const, so any caller can change a value at runtime and every later reader sees the
 * new one. NODE_SIZE is computed from Screen.height once, when the type's static fields are
 * initialized, and START_POSITION is derived from it. With a screen height of 1000 pixels,
 * NODE_SIZE is 122.5 and START_POSITION is -612.5.
 */
using UnityEngine;

namespace Solleren
{
	/// <summary>
	/// Static field initializers run in textual order, so START_POSITION must stay below NODE_SIZE
	/// or it would read 0. The three MOVIE_AD_*_SHOW_SPAN values are const, unlike the other
	/// fields, so they are fixed at build time and cannot be reassigned.
	/// </summary>
	public static class Config
	{

		/* マスタフラグ **************************************************/

		/* 本番フラグ */
		public static		bool	IS_PRODUCTION					= true;

		/* 本番バージョン */
		public static		string	APP_VERSION						= "1.0.0";

		/* Unityロゴのスキップ時間 */
		public static		float	UNITY_SPLASH_TIME				= 1.0f;

		/* セーブ時間 */
		public static		float	SAVE_QUIT_TIME					= 30.0f;

		/* ターゲットフレームレート */
		public static		int		TARGET_FRAME_RATE				= 30;

		/* 合格した時のコインの単位 */
		public static		int		RATIO_BONUS						= 15;

		/* ノードサイズ */
		public static       float	NODE_SIZE						= Screen.height * 0.1225f;

		/* 基準位置 */
		public static		float	START_POSITION					= -NODE_SIZE * 5.0f;

		/* 画面外になる床の数 */
		public static		int		MORE_NODE_COUNT					= 2;

		/* 表示制限最小値X */
		public static		float	DISPLAY_LIMIT_MIN_X				= 0.1f;

		/* 表示制限最小値Y */
		public static		float	DISPLAY_LIMIT_MIN_Y				= 0.43f;

		/* 表示制限最大値X */
		public static		float	DISPLAY_LIMIT_MAX_X				= 0.9f;

		/* 表示制限最大値Y */
		public static		float	DISPLAY_LIMIT_MAX_Y				= 0.67f;

		/* プレイヤーのフェードアウト位置 */
		public static		float	PLAYER_FADE_OUT_X				= 1.2f;

		/* プレイヤーのフェードアウトアルファ */
		public static		float	PLAYER_FADE_ALPHA				= 0.25f;

		/* フィーバー回復間隔時間 */
		public static float[] CURE_FEVER_SPAN_TIME				= new float[] { 240.0f, 360.0f };

		/* フィーバー回復アイテム生成数 */
		public static int[] INSTANTIATE_FEVER_ITEM_COUNT		= new int[] { 24, 32 };

		/* フィーバー回復アイテム生成間隔 */
		public static	float	INSTANTIATE_FEVER_ITEM_SPAN_TIME= 0.8f;
		
		/* 偏差値成長限界値 */
		public static		double	DEVIATION_LIMIT					= 99999999.0;

		/* 入試道中の回数制限 */
		public static		int		EXAM_EXCUTE_COUNT_LIMIT			= 3;

		/* 入試道中の回復時間 */
		public static		int		EXAM_EXCUTE_CURE_TIME			= 2700;

		/* 基本のURLパス */
		public static string BASE_URL							= "https://app.example/app/json/";

		/********************************/

		//Costomize
		/* App Store連携URL */
		public static string IOS_APP_STOR_URL					= "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_STORE_ID";

		/* Paly Store連携URL */
		public static string ANDROID_PLAY_STOR_URL				= "market://details?id=YOUR_PACKAGE_NAME";

		/* 公式TwitterURL */
		public static string OFFICIAL_TWITTER_ACCOUNT			= "twitter://user?screen_name=example_account";

		/* App Store連携の間隔日数 */
		public static		int		REVIEW_TIME						= 10;

		/* ビデオ広告再生間隔 */
		public static		int		MOVIEW_AD_TIME					= 20;

		/* フィーバー待機時間 */
		public static		int		INCENTIVE_FEVER_SHARE_TIME		= 28800;

		/* 寺生まれネタでの入試回復待機時間 */
		public static		int		INCENTIVE_JIDORI_EXAM_CURE_SHARE_TIME = 28800;

		/* 入試回復待機時間 */
		public static		int		INCENTIVE_EXAM_CURE_SHARE_TIME	= 28800;

		/* アイテム広告再生間隔 */
		public const		int		MOVIE_AD_ITEM_SHOW_SPAN			= 28800;

		/* フィーバー広告再生間隔 */
		public const		int		MOVIE_AD_FEVER_SHOW_SPAN		= 28800;

		/* 入試広告再生間隔 */
		public const		int		MOVIE_AD_EXAM_SHOW_SPAN			= 28800;

		/* アイテム生成頻度 */
		public static float[] INSTANTIATE_ITEM_TIME				= new float[] { 5.0f, 9.0f };

		/* アイテム獲得イベント発生％ */
		public static		int		ITEM_EVENT_ACTIONE_PERCENT		= 1;

		/* プレイヤータップイベント発生％ */
		public static		float	PLAYER_TAP_EVENT_ACTIONE_PERCENT= 0.05f;

		/* 画面タップイベント発生％ */
		public static		int		CAMERA_TAP_EVENT_ACTIONE_PERCENT= 1;

		/* プレイヤータップ時のアイテム生成数 */
		public static		int		PLAYER_TAP_INSTANTIATE_ITEM_COUNT = 30;

		/* インタースティシャル広告 */
		public static		float	INTERSTITIAL_EVENT_PERCENT		= 0.5f;

		/* インタースティシャル広告再生間隔 */
		public static		float	INTERSTITIAL_SPAN_TIME			= 0.5f;

		/********************************/

		/* LeaderBoard ID */
		public static string IOS_LEADER_BOARD_ID				= "YOUR_IOS_LEADERBOARD_ID";

		/// <summary>
		/// Android counterpart of IOS_LEADER_BOARD_ID; the two are kept in separate fields and
		/// nothing here selects between them.
		/// </summary>
		public static string ANDROID_LEADER_BOARD_ID			= "YOUR_ANDROID_LEADERBOARD_ID";

		/// <summary>
		/// Created with DateTimeKind.Unspecified, so comparing it with DateTime.Now or
		/// DateTime.UtcNow compares raw ticks with no time-zone conversion.
		/// </summary>
		public static System.DateTime APPLE_REVIEW_DAY			= new System.DateTime(2100, 1, 1, 0, 0, 0);
	}
}	
