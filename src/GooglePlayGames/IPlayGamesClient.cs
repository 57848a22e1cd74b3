/*
 * Declares an internal delegate type for reporting progress on an identified item, with a success
 * callback.
 */
namespace GooglePlayGames
{
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
