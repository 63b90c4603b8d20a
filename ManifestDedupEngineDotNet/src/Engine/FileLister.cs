using System;
using System.Collections.Generic;
using System.Linq;

namespace ManifestDedupEngineDotNet
{
    /// <summary>
    /// Lists the folders and files of one snapshot.
    /// </summary>
    public class FileLister
    {
        private readonly List<string> files;

        internal FileLister(IEnumerable<string> files)
        {
            this.files = files.ToList();
        }

        /// <summary>
        /// The entries directly under path, a folder's path ending with a separator; "" gives the
        /// roots.
        /// </summary>
        public FolderContents GetFiles(string path)
        {
            var contents = new FolderContents();
            var seen = new HashSet<string>();
            foreach (var file in files.Where(x => x.StartsWith(path, StringComparison.Ordinal)))
            {
                var end = path.Length == 0 ? Engine.Root(file).Length - 1 : file.IndexOfAny(Engine.Separators, path.Length);
                var name = end < 0 ? file : file.Substring(0, end + 1);
                if (seen.Add(name))
                {
                    contents.Add(new FolderEntry(name, end >= 0));
                }
            }
            return contents;
        }
    }

    public class FolderContents : List<FolderEntry>
    {
    }

    public class FolderEntry
    {
        public FolderEntry(string name, bool isFolder)
        {
            Name = name;
            IsFolder = isFolder;
        }

        /// <summary>
        /// The full path; a folder's ends with a separator.
        /// </summary>
        public string Name { get; private set; }
        public bool IsFolder { get; private set; }
    }
}
