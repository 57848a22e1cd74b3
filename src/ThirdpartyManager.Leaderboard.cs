/*
 * Defines a static class that exposes one public leaderboard identifier string.
 */
using GooglePlayGames;

public static class ThirdpartyManager
{
    public const string leaderboard_ = "YOUR_LEADERBOARD_ID";
}
