namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Interface for the instance that will be called back with incoming messages. This interface is
    /// passed to the INearbyConnectionClient.AcceptConnectionRequest() call for handling inbound connections.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Called when a message is received from a remote endpoint.
        /// </summary>
        /// <param name="remoteEndpointId">The remote endpoint id.</param>
        /// <param name="data">The data received.</param>
        /// <param name="isReliableMessage">
        /// If set to <c>true</c> it is a reliable message it not, delivery is also best effort as something needed for Real-Time
        /// data.
        /// </param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Called when the connection to a remote endpoint is disconnected.
        /// </summary>
        /// <param name="remoteEndpointId">The remote endpoint identifier.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
