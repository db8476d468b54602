using System.Collections.Generic;
using System.IO;

namespace DeviceUI
{
    /// <summary>
    /// The pages' texts, read once from DeviceUI.Strings.txt next to the plug-in ("key=value"
    /// lines). A key the file does not hold reads as the key itself.
    /// </summary>
    public static class Internationalization
    {
        private static Dictionary<string, string> strings;

        public static string FindString(string key)
        {
            if (strings == null)
            {
                var table = new Dictionary<string, string>();
                string path = Path.Combine(Path.GetDirectoryName(typeof(Internationalization).Assembly.Location), "DeviceUI.Strings.txt");
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.StartsWith("#"))
                        table[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
                strings = table;
            }
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
