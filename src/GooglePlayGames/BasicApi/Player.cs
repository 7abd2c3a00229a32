/*
 * Declares the callback raised when a multiplayer invitation arrives, along with an auto-accept
 * flag.
 */
namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate (GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
