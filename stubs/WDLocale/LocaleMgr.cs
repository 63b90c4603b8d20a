// Stand-in for the WDLocale library: looks the program's strings up in a TMX file that it reads
// from the application folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace WDLocale
{
    public class LocaleMgr
    {
        private static readonly LocaleMgr instance = new LocaleMgr();

        /// <summary>
        /// The texts, keyed by the string's key and the language of its text ("KEY|en").
        /// </summary>
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LocaleMgr Instance
        {
            get { return instance; }
        }

        public static string AppName { get; set; }

        /// <summary>
        /// The user's culture; the invariant culture counts as English.
        /// </summary>
        public string CultureName
        {
            get
            {
                var name = CultureInfo.CurrentUICulture.Name;
                return string.IsNullOrEmpty(name) ? "en-US" : name;
            }
        }

        /// <summary>
        /// Reads the translation units of a TMX file in the application folder.
        /// </summary>
        public static void LoadLocale(string bizName, string appName, string file)
        {
            var tmx = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            lock (instance.texts)
            {
                foreach (var unit in tmx.Descendants("tu"))
                {
                    foreach (var variant in unit.Elements("tuv"))
                    {
                        var language = (string)variant.Attribute(XNamespace.Xml + "lang");
                        instance.texts[(string)unit.Attribute("tuid") + "|" + language.ToLowerInvariant()] = (string)variant.Element("seg");
                    }
                }
            }
        }

        /// <summary>
        /// The text for the user's culture or its language, else the key itself.
        /// </summary>
        public string LookupString(string key, string app = null)
        {
            var culture = new CultureInfo(CultureName);
            string text;
            lock (texts)
            {
                if (texts.TryGetValue(key + "|" + culture.Name.ToLowerInvariant(), out text) ||
                    texts.TryGetValue(key + "|" + culture.TwoLetterISOLanguageName, out text))
                {
                    return text;
                }
            }
            return key;
        }
    }
}
