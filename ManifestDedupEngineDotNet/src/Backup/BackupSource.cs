using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObsaVio.Backup
{
    /// <summary>
    /// A selection rule: the folder or file at Path is included or excluded, and so is what lies
    /// beneath a folder unless a rule of its own says otherwise.
    /// </summary>
    [Serializable]
    public class BackupItem
    {
        /// <summary>
        /// A folder's path, ending with one directory separator.
        /// </summary>
        public string Path { get; set; }
        public bool Included { get; set; }
    }

    [Serializable]
    public class BackupFolder : BackupItem
    {
    }

    /// <summary>
    /// A file: Path is its folder's path, so that the file is Path plus Name.
    /// </summary>
    [Serializable]
    public class BackupFile : BackupItem
    {
        public string Name { get; set; }
    }

    public interface IBackupSource
    {
        string ID { get; }
        bool IsEnabled { get; }
        Regex TransportRootExpression { get; }
        void Set(BackupItem item);
        void ClearSelection();
        bool? IsIncluded(string path, string name);
        IEnumerable<string> IncludedPaths { get; }
    }

    /// <summary>
    /// Where files are backed up from (a computer, a cloud account), and which of them: the
    /// selection rules.
    /// </summary>
    [Serializable]
    public class BackupSource : IBackupSource
    {
        private readonly List<BackupItem> rules = new List<BackupItem>();

        public string ID { get; set; }
        public bool IsEnabled { get; set; }
        public Regex TransportRootExpression { get; set; }

        /// <summary>
        /// Replaces the rule for the item; a folder's rule also replaces the rules beneath it.
        /// </summary>
        public void Set(BackupItem item)
        {
            var file = item as BackupFile;
            rules.RemoveAll(x => file == null
                ? x.Path.StartsWith(item.Path, StringComparison.Ordinal)
                : x is BackupFile && x.Path == file.Path && ((BackupFile)x).Name == file.Name);
            rules.Add(item);
        }

        public void ClearSelection()
        {
            rules.Clear();
        }

        /// <summary>
        /// The rule that decides a file (name set) or a folder (name null): a file's own rule,
        /// else the nearest folder rule at or above the path; null when there is none.
        /// </summary>
        internal BackupItem RuleFor(string path, string name)
        {
            var own = name == null ? null : rules.OfType<BackupFile>().FirstOrDefault(x => x.Path == path && x.Name == name);
            return own ?? rules.Where(x => !(x is BackupFile) && path.StartsWith(x.Path, StringComparison.Ordinal))
                               .OrderByDescending(x => x.Path.Length)
                               .FirstOrDefault();
        }

        /// <summary>
        /// Whether the file (name set) or folder (name null) is included. A folder is null, partly
        /// included, when a rule beneath it says otherwise than the rule that decides it.
        /// </summary>
        public bool? IsIncluded(string path, string name)
        {
            var rule = RuleFor(path, name);
            var included = rule != null && rule.Included;
            if (name == null && rules.Any(x => x.Included != included && x.Path.StartsWith(path, StringComparison.Ordinal) &&
                                               (x is BackupFile || x.Path.Length > path.Length)))
            {
                return null;
            }
            return included;
        }

        /// <summary>
        /// The paths of the rules that include: a folder's path, a file's path plus its name.
        /// </summary>
        public IEnumerable<string> IncludedPaths
        {
            get { return rules.Where(x => x.Included).Select(x => x.Path + ((x as BackupFile)?.Name)).ToList(); }
        }
    }
}
