using System;
using System.IO;

namespace FishingBot
{
    /// <summary>The program's shared paths.</summary>
    internal static class FishingBot2
    {
        /// <summary>The program's folder under the user's local application data.</summary>
        public static readonly string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FishingBot");

        /// <summary>Written by the stop argument; the running main window closes when it appears.</summary>
        public static readonly string stopFlagPath = Path.Combine(dataFolder, "stop.flag");
    }
}
