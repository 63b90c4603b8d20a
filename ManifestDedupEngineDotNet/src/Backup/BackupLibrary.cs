using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ObsaVio.Backup
{
    /// <summary>
    /// A library: a named group of the user's folders (Documents, Music, Pictures, Videos).
    /// </summary>
    public class BackupLibrary
    {
        private static readonly Dictionary<string, Environment.SpecialFolder> Folders = new Dictionary<string, Environment.SpecialFolder>
        {
            { "Documents", Environment.SpecialFolder.MyDocuments },
            { "Music", Environment.SpecialFolder.MyMusic },
            { "Pictures", Environment.SpecialFolder.MyPictures },
            { "Videos", Environment.SpecialFolder.MyVideos }
        };

        public string Name { get; set; }

        /// <summary>
        /// The existing folders that the library holds; none for a name that is no library.
        /// </summary>
        public IEnumerable<string> TryGetIncludedPathsForUI
        {
            get
            {
                Environment.SpecialFolder folder;
                if (Name == null || !Folders.TryGetValue(Name, out folder))
                {
                    return Enumerable.Empty<string>();
                }
                return new[] { Environment.GetFolderPath(folder) }.Where(Directory.Exists).ToList();
            }
        }
    }
}
