/*
 * Rebuilds the shared CompleteHubs list from the subfolders of the complete-hubs directory that
 * pass the data-file check, in name order. CustomHub is true once that scan has found at least one
 * hub, so FindCompleteHubs must run before it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WALauncher
{
    public static class CustomHubs
    {
        public class CompleteHub
        {
            public string Name;
            public string Dir;
        }

        /// <summary>
        /// Relative path, so it resolves against the process's current directory.
        /// </summary>
        public const string CompleteHubsDirectory = "UserData/Custom/CompleteHubs";

        public static List<CompleteHub> CompleteHubs = new List<CompleteHub>();
        public static int CustomHubID = -1;

        public static bool CustomHub
        {
            get { return CompleteHubs.Count > 0; }
        }

        // complete hubs are the folders that hold hardcodeddata.dat (the game refuses a hub without it)
        public static void FindCompleteHubs()
        {
            // Clearing first lets a rescan replace the list instead of appending duplicates; when
            // the folder is missing the list stays empty.
            CompleteHubs.Clear();
            if (!Directory.Exists(CompleteHubsDirectory))
            {
                return;
            }
            string[] dirs = Directory.GetDirectories(CompleteHubsDirectory);
            // Ordinal sorting makes the list order independent of the file system's listing order
            // and of the culture, e.g. "B" sorts before "a".
            Array.Sort(dirs, StringComparer.Ordinal);
            foreach (string dir in dirs)
            {
                string name = Path.GetFileName(dir);
                // Dir is rebuilt from the base constant and the folder name, so stored paths use
                // '/', e.g. UserData/Custom/CompleteHubs/Alpha.
                if (File.Exists(CompleteHubsDirectory + "/" + name + "/hardcodeddata.dat"))
                {
                    CompleteHubs.Add(new CompleteHub { Name = name, Dir = CompleteHubsDirectory + "/" + name });
                }
            }
        }
    }
}
