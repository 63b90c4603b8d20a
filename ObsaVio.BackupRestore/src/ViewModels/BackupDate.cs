using System;

namespace ObsaVio.BackupRestore.ViewModels
{
    /// <summary>
    /// A snapshot of the backup: when it was taken, and its index in the engine's list.
    /// </summary>
    public class BackupDate
    {
        public DateTime Date { get; set; }
        public int Index { get; set; }
    }
}
