/*
 * Shows a backed-up path with its leading volume key swapped for a drive letter, taken from a
 * static table that every converter instance shares and that is filled through
 * VolumeToDriveLetter. The conversion runs one way only, so ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace ObsaVio.BackupRestore.Converters
{
    /// <summary>
    /// Shows a backed-up path as this computer knows it: its volume replaced by the volume's
    /// drive letter here.
    /// </summary>
    public class SourcePathConverter : IValueConverter
    {
        private static readonly Dictionary<string, string> volumeToDriveLetter = new Dictionary<string, string>();

        public static Dictionary<string, string> VolumeToDriveLetter
        {
            get { return volumeToDriveLetter; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (path != null)
            {
                foreach (var volume in VolumeToDriveLetter)
                {
                    // The prefix test ignores case, and the first matching entry in the
                    // dictionary's enumeration order wins. For example, key "V1\" with value "D:\"
                    // turns "v1\docs\a.txt" into "D:\docs\a.txt".
                    if (path.StartsWith(volume.Key, StringComparison.OrdinalIgnoreCase))
                        return volume.Value + path.Substring(volume.Key.Length);
                }
            }
            // A null value, a value that is not a string, or a path that matches no key comes back
            // unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
