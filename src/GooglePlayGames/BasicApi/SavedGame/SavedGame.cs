namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Chooses which of two conflicting saved-game versions is kept automatically.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime, UseOriginal, UseUnmerged
    }

    /// <summary>
    /// Which physical data source to retrieve from.
    /// Network only has to fetch from the network which is slower but guaranteed
    /// to be most recent.
    /// ReadCacheOrNetwork will first check the local cache and in the case of a miss
    /// will hit the network to produce results.  Avoiding unnecessary network traffic.
    /// 
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork, ReadNetworkOnly
    }

    /// <summary>
    /// Receives both conflicting versions with their metadata and data. The handler picks one
    /// through the resolver.
    /// </summary>
    public delegate void ConflictCallback (IConflictResolver resolver, ISavedGameMetadata original,
                                           byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface IConflictResolver
    {
        /// <summary>
        /// Takes the metadata of the version to keep.
        /// </summary>
        void ChooseMetadata (ISavedGameMetadata chosenMetadata);
    }
}
