namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Informs an application of the status of the Initialization request. The application may
    /// proceed to other actions depending on the status of the initialization.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Initialization successful.
        /// </summary>
        Success,

        /// <summary>
        /// The current client version is incompatible and was unable to communicate with the Nearby
        /// services API. A newer version of the application is required to communicate with the
        /// Nearby services API.
        /// </summary>
        VersionUpdateRequired,

        /// <summary>
        /// Initialization failed due to an internal error.
        /// </summary>
        InternalError,
    }
}
