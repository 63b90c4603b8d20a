using System.Collections.Generic;

namespace ObsaVio.Backup
{
    public interface IRestorePlan
    {
        string BackupStorePath { get; set; }
        string RestoreTo { get; set; }
        string DeviceFriendlyName { get; set; }
        int BackupDateIndex { get; set; }
        BackupSource Source { get; }
        bool? IsIncludedForUI(string path, string name);
        IEnumerable<string> IncludedPaths { get; }
    }

    /// <summary>
    /// What to restore: the files of snapshot BackupDateIndex in the store at BackupStorePath
    /// that Source includes, to RestoreTo, or to where they were when RestoreTo is null.
    /// </summary>
    public class RestorePlan : IRestorePlan
    {
        public RestorePlan()
        {
            Source = new BackupSource { IsEnabled = true };
        }

        public string BackupStorePath { get; set; }
        public string RestoreTo { get; set; }
        public string DeviceFriendlyName { get; set; }
        public int BackupDateIndex { get; set; }
        public bool IsPreview { get; set; }
        public BackupSource Source { get; private set; }

        public bool? IsIncludedForUI(string path, string name)
        {
            return Source.IsIncluded(path, name);
        }

        public IEnumerable<string> IncludedPaths
        {
            get { return Source.IncludedPaths; }
        }
    }
}
