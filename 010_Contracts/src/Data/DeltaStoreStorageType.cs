namespace Contracts.Data
{
    /// <summary>
    /// the type of data stored inside a delta folder
    /// </summary>
    public enum DeltaStoreStorageType
    {
        /// <summary>
        /// a patch that can be used to construct another full version (zipped)
        /// </summary>
        Patch = 0,
        /// <summary>
        /// a full version that can be used to extract patches (zipped)
        /// </summary>
        FullVersion = 1,
        /// <summary>
        /// a full version that just got loaded and can be used to extract patches
        /// </summary>
        FullVersionCache = 2,
        /// <summary>
        /// a full version loaded for which patches are expected to come
        /// </summary>
        FullVersionWaitingForPatch = 3,
        /// <summary>
        /// a full version that is also available in a zip file
        /// </summary>
        FullVersionLatest = 4
    }
}
