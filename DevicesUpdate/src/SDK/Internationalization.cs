using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DevicesUpdate.SDK
{
    /// <summary>
    /// The updater's texts, read from DeviceUpdate.Strings.ini in the app folder. Each "[culture]"
    /// section holds "key=value" lines. Initialize takes the section of the current UI culture or
    /// of its nearest parent (zh-CN gives zh-Hans), and "en" when none matches.
    /// </summary>
    public class Internationalization
    {
        public static Internationalization Instance { get; } = new Internationalization();

        private static Dictionary<string, string> strings;

        public void Initialize()
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> section = null;
            foreach (string line in File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "DeviceUpdate.Strings.ini"))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = new Dictionary<string, string>();
                    sections[line.Substring(1, line.Length - 2)] = section;
                }
                else if (section != null && line.Contains("="))
                {
                    int eq = line.IndexOf('=');
                    section[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            CultureInfo culture = CultureInfo.CurrentUICulture;
            while (culture.Name != "" && !sections.ContainsKey(culture.Name))
            {
                culture = culture.Parent;
            }
            strings = sections.ContainsKey(culture.Name) ? sections[culture.Name] : sections["en"];
        }

        /// <summary>
        /// The text for key in the language Initialize chose; "CultureName" gives that language.
        /// A key the file lacks throws.
        /// </summary>
        public static string FindString(string key)
        {
            return strings[key];
        }
    }
}
