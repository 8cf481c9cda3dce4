using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// This class can be queried for ints, strings, and static methods regarding the current
    /// plugin release at runtime
    /// NOTE: This will not hold true for historic releases.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// Current Version expressed as an integer.  
        /// </summary>
        public const int VersionInt = 2306;

        /// <summary>
        /// Current Version expressed as a string.  
        /// </summary>
        public const string VersionString = "0.9.02";

        /// <summary>
        /// The minimum required version of Google Play Services on the device that the plugin will
        /// work with.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000;
    }
}
