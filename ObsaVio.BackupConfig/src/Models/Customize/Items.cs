using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ManifestDedupEngineDotNet;
using ObsaVio.Backup;
using ObsaVio.BackupConfig.Models.Customize.Interfaces;
using WDTransport.Factories;
using IOPath = System.IO.Path;

namespace ObsaVio.BackupConfig.Models.Customize
{
    /// <summary>
    /// A folder of this computer, or of a cloud account through the transport.
    /// </summary>
    public class FolderItem : IFolder
    {
        public FolderItem(string path, string name = null)
        {
            Path = Utilities.GetAbstractPathWithTrailingDirectorySeparatorChar(path);
            Name = name ?? IOPath.GetFileName(Path.TrimEnd(IOPath.DirectorySeparatorChar, IOPath.AltDirectorySeparatorChar));
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public IEnumerable<IItem> Items
        {
            get { return Local(Directory.GetDirectories).Select(x => new FolderItem(Path + IOPath.GetFileName(x))).ToList(); }
        }

        public IEnumerable<IFile> Files
        {
            get { return Local(Directory.GetFiles).Select(x => new FileItem(Path, IOPath.GetFileName(x))).ToList(); }
        }

        /// <summary>
        /// What list finds in the folder's local path, in name order; nothing while it is missing.
        /// </summary>
        private IEnumerable<string> Local(Func<string, string[]> list)
        {
            var local = SessionFactory.GetLocalPath(Path);
            return Directory.Exists(local) ? list(local).OrderBy(x => x, StringComparer.OrdinalIgnoreCase) : Enumerable.Empty<string>();
        }
    }

    public class FileItem : IFile
    {
        public FileItem(string path, string name)
        {
            Path = path;
            Name = name;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public IEnumerable<IItem> Items
        {
            get { return Enumerable.Empty<IItem>(); }
        }
    }

    /// <summary>
    /// A library, shown as the folder that it holds.
    /// </summary>
    public class LibraryItem : FolderItem, ILibrary
    {
        public LibraryItem(string name, string path)
            : base(path, name)
        {
        }
    }

    /// <summary>
    /// This computer: its libraries, then its fixed drives but the one that holds the target.
    /// </summary>
    public class MyComputerNamespace : INamespace
    {
        private static readonly string[] Libraries = { "Documents", "Music", "Pictures", "Videos" };
        private readonly string targetRoot;

        public MyComputerNamespace(IBackupSource source, string targetId)
        {
            Source = source;
            targetRoot = targetId == null ? null : Engine.Root(targetId);
        }

        public IBackupSource Source { get; private set; }

        public string Name
        {
            get { return Source.ID; }
        }

        public string Path
        {
            get { return string.Empty; }
        }

        public IEnumerable<IItem> Items
        {
            get
            {
                var libraries = Libraries.SelectMany(x => new BackupLibrary { Name = x }.TryGetIncludedPathsForUI.Take(1).Select(y => new LibraryItem(x, y)));
                var drives = DriveInfo.GetDrives()
                    .Where(x => x.DriveType == DriveType.Fixed && !string.Equals(x.RootDirectory.FullName, targetRoot, StringComparison.OrdinalIgnoreCase))
                    .Select(x => new FolderItem(x.RootDirectory.FullName, x.Name));
                return libraries.Concat<IItem>(drives).ToList();
            }
        }
    }

    /// <summary>
    /// A cloud account: the folders at the root of the source's ID.
    /// </summary>
    public class CloudServiceNamespace : FolderItem, INamespace
    {
        public CloudServiceNamespace(IBackupSource source, string name)
            : base(source.ID, name)
        {
            Source = source;
        }

        public IBackupSource Source { get; private set; }
    }
}
