namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Callback for notifying a match state change.
    /// </summary>
    public delegate void MatchDelegate (TurnBasedMatch match, bool shouldAutoLaunch);
}
