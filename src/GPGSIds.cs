/// <summary>
/// Exposes one public string constant, leaderboard_, for shared lookup.
/// </summary>
public static class GPGSIDs {
    public const string leaderboard_ = "YOUR_LEADERBOARD_ID";
}
