// Stand-in for the host's common library UNI.AppCommon5: the host's feature switches and its
// start folder. The switches (FWProgram, Macro_Flag, LowTime_Flag, DKS_Flag) are read from a
// "key=value" settings file, Config.ini, in the start folder; a missing key reads as "".
using System;
using System.IO;

namespace UNI.AppCommon5
{
    public static class Config_Common
    {
        public static string Get_KeyValue(string key)
        {
            string path = Path.Combine(File_Common.Get_StartPathDirectory(), "Config.ini");
            if (!File.Exists(path))
                return "";
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim() == key)
                    return line.Substring(eq + 1).Trim();
            }
            return "";
        }
    }

    public static class File_Common
    {
        public static string Get_StartPathDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }
    }
}
