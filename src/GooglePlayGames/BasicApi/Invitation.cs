namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Type of function called when we receive an invitation.
    /// </summary>
    public delegate void InvitationReceivedDelegate(
        GooglePlayGames.BasicApi.Multiplayer.Invitation invitation,
        bool shouldAutoAccept);
}
