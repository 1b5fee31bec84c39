namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Callback code for when an endpoint is found that we can connect to.  It's the client's
    /// responsibility to implement this method and pass an implementation of this interface in to
    /// INearbyConnectionClient.StartDiscovery().
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when a remote endpoint is discovered.
        /// </summary>
        /// <param name="discoveredEndpoint">An identifier for the discovered endpoint.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when a remote endpoint is no longer available for connections. This can happen when
        /// someone has stopped advertising or if they are no longer in range of our discovery.
        /// </summary>
        /// <param name="lostEndpointId">The identifier for the endpoint that is no longer available.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
