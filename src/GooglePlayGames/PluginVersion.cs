namespace GooglePlayGames
{
    /// <summary>
    /// VersionKey packs VersionString as one digit for major, then two each for minor and patch.
    /// For example, 0.9.20 gives 0, 09, 20, hence "00920". Keep both in step.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Version constant.
        /// </summary>
        public const int VersionInt = 2336;
        /// <summary>
        /// Version string.
        /// </summary>
        public const string VersionString = "0.9.20";
        /// <summary>
        /// Version constant string, used to be sent to the game service when making request so we
        /// can know which device is using which version.
        /// </summary>
        public const string VersionKey = "00920";
        
        /// <summary>
        /// The version key C++. Bumped to make sure version is updated.
        /// </summary>
        public const string VersionKeyCPP = "00911";
        
        /// <summary>
        /// The version key u. Bumped to make sure version is updated.
        /// </summary>
        public const string VersionKeyU5 = "00915";

        /// <summary>
        /// The minimum gms core version code required for the plugin.
        /// </summary>
        public const int MinGmsCoreVersionCode = 0;

    }
}
