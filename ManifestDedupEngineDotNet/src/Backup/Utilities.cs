using System.IO;

namespace ObsaVio.Backup
{
    public static class Utilities
    {
        /// <summary>
        /// The path ending in exactly one directory separator; a path that ends in one already,
        /// such as the abstract root "MyCloud:SN/", stays as it is.
        /// </summary>
        public static string GetAbstractPathWithTrailingDirectorySeparatorChar(string path)
        {
            var trimmed = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return trimmed.Length == path.Length - 1 ? path : trimmed + Path.DirectorySeparatorChar;
        }
    }
}
