/*
 * Defines a restore entry that sorts against other entries and carries inclusion, check, selection
 * and snapshot-index state.
 */
namespace ObsaVio.BackupRestore.ViewModels
{
    public interface IRestoreItem : System.IComparable<IRestoreItem>
    {
        string Path { get; }
        string Name { get; }
        string FullPath { get; }
        bool Included { get; set; }
        bool? IsChecked { get; set; }
        bool IsSelected { get; set; }
        int SnapshotIndex { get; }
    }
}
