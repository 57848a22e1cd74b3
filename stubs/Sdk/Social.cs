// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser).
// This is a stand-in: until GooglePlayGames.PlayGamesPlatform.Activate() the platform signs no
// one in and reports nothing; after it, sign-in succeeds and the leaderboards keep the best score
// per board and print what they report and show.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ILocalUser user = new LocalUser(false);
		private static bool playGamesActive;
		private static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		public static ILocalUser localUser
		{
			get { return user; }
		}

		/// <summary>
		/// Answers true when the Play Games stand-in is active and the user signed in; the board
		/// then keeps the higher of its best and the score.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool success = playGamesActive && user.authenticated;
			if (success)
			{
				long best;
				if (!bestScores.TryGetValue(board, out best) || score > best)
				{
					bestScores[board] = score;
				}
				Console.WriteLine("[leaderboard] score " + score + " reported to " + board);
			}
			if (callback != null)
			{
				callback(success);
			}
		}

		/// <summary>
		/// Prints every board with its best score (only with the Play Games stand-in active).
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			if (!playGamesActive)
			{
				return;
			}
			if (bestScores.Count == 0)
			{
				Console.WriteLine("[leaderboard] no scores");
			}
			foreach (KeyValuePair<string, long> board in bestScores)
			{
				Console.WriteLine("[leaderboard] " + board.Key + ": best " + board.Value);
			}
		}

		// Called by GooglePlayGames.PlayGamesPlatform.Activate; a second call keeps the signed-in user.
		internal static void UsePlayGames()
		{
			if (!playGamesActive)
			{
				playGamesActive = true;
				user = new LocalUser(true);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// The signed-in player. Authenticate succeeds only when the platform can sign in.
	/// </summary>
	public class LocalUser : ILocalUser
	{
		private readonly bool canSignIn;
		private bool signedIn;

		public LocalUser(bool canSignIn)
		{
			this.canSignIn = canSignIn;
		}

		public bool authenticated
		{
			get { return signedIn; }
		}

		public void Authenticate(Action<bool> callback)
		{
			if (canSignIn)
			{
				signedIn = true;
			}
			if (callback != null)
			{
				callback(signedIn);
			}
		}
	}
}
