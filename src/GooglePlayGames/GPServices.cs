/*
 * Declares an internal callback type that reports a progress value for an id and takes a bool
 * result callback.
 */
namespace GooglePlayGames {
    internal delegate void ReportProgress (string id, double progress, System.Action<bool> callback);
}
