namespace GooglePlayGames
{
    /// <summary>
    /// These are const, so assemblies compiled against them keep the old values until rebuilt.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// The integer version.
        /// </summary>
        public const int VersionInt = 2320;
        /// <summary>
        /// The human-readable version string.
        /// </summary>
        public const string VersionString = "0.9.10";

        /// <summary>
        /// The minimum supported version of GMS Core.
        /// </summary>
        public const long MinGmsCoreVersionCode = 6111000L;
    }
}
