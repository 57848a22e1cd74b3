// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform).
// This is a stand-in: Activate makes UnityEngine.Social use the sign-in and leaderboard stand-in
// (see Social.cs). src/GooglePlayGames declares ReportProgress and BasicApi.DataSource itself.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
			{
				instance = new PlayGamesPlatform();
			}
			Social.UsePlayGames();
			return instance;
		}
	}
}
