// Stand-in for the WDTransport library's session factory: instead of opening remote storage, an
// abstract root "Name:Id/" resolves to the folder Name/Id under the folder that the environment
// variable WDTRANSPORT_ROOT names.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace WDTransport.Factories
{
    public static class SessionFactory
    {
        private static readonly Regex AbstractRoot = new Regex(@"^([^:\\/]{2,}):([^\\/]*)[\\/]?");

        /// <summary>
        /// The folder that stands for the transport's storage: WDTRANSPORT_ROOT, else the temp
        /// folder's WDTransport.
        /// </summary>
        internal static string Root
        {
            get { return Environment.GetEnvironmentVariable("WDTRANSPORT_ROOT") ?? Path.Combine(Path.GetTempPath(), "WDTransport"); }
        }

        /// <summary>
        /// A regular expression that matches the root of path: its abstract root, else its
        /// local root ("/", "C:\").
        /// </summary>
        public static string GetAbstractRootExpression(string path)
        {
            var match = AbstractRoot.Match(path);
            return "^" + Regex.Escape(match.Success ? match.Value : Path.GetPathRoot(path));
        }

        /// <summary>
        /// The local path where the transport keeps path; a path with no abstract root is local
        /// already.
        /// </summary>
        public static string GetLocalPath(string path)
        {
            var match = AbstractRoot.Match(path);
            if (!match.Success)
            {
                return path;
            }
            return Path.Combine(Root, match.Groups[1].Value, match.Groups[2].Value, path.Substring(match.Length));
        }
    }
}
