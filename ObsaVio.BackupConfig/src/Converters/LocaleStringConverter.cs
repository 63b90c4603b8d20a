using System;
using System.Globalization;
using System.Windows.Data;
using WDLocale;

namespace ObsaVio.BackupConfig.Converters
{
    /// <summary>
    /// Shows a locale key, such as a source's or a trigger's Name, as its text.
    /// </summary>
    public class LocaleStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            return key == null ? value : LocaleMgr.Instance.LookupString(key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
