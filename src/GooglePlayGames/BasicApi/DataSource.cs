namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Provides a way for the client to indicate which source to get data from.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Defines the preferred data source - cache or network. Fetches the most recent
        /// snapshot that was written to the cache. If there isn't anything in the
        /// cache, will go out to the network to get the most recently available data.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Defines a way to only get data from the network. It is not recommended to
        /// use this unless you really need to.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
