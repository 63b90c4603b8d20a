using System;

namespace ObsaVio.MyBooks
{
    internal static class UriExtension
    {
        /// <summary>
        /// Builds an absolute WPF pack URI to a picture embedded under Resources in the PelvaRen
        /// assembly. The name is inserted unescaped and unchecked.
        /// </summary>
        public static Uri ImageResource(this string ImageName)
        {
	    // ",,," is the pack scheme's escaped "///" for the application authority. A null ImageName
	    // formats as nothing, leaving the URI ending at Resources/.
	    return new Uri(String.Format("pack://application:,,,/PelvaRen;component/Resources/{0}",ImageName),UriKind.Absolute);
        }
    }
}
