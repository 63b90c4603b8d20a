using System.Collections.Generic;
using ObsaVio.Backup;

namespace ObsaVio.BackupConfig.Models.Customize.Interfaces
{
    /// <summary>
    /// An item of a source's tree: a folder's Path ends with a separator; a file's Path is its
    /// folder's.
    /// </summary>
    public interface IItem
    {
        string Name { get; }
        string Path { get; }
        IEnumerable<IItem> Items { get; }
    }

    public interface IFolder : IItem
    {
        IEnumerable<IFile> Files { get; }
    }

    public interface IFile : IItem
    {
    }

    public interface ILibrary : IItem
    {
    }

    /// <summary>
    /// The tree of a source, whose selection rules the tree's check boxes write.
    /// </summary>
    public interface INamespace : IItem
    {
        IBackupSource Source { get; }
    }
}
