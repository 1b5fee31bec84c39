namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Whether or not an event should be visible in a services UI.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Hidden events should not be shown in the game's UI
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Revealed events should be shown in the game's UI
        /// </summary>
        Revealed = 2
    }
}
