/*
 * Reads firmware settings for one of two product ids from a per-user temp copy of Configs.xml.
 * ReadXml stores them in static fields that other code reads after it runs.
 */
using System;
using System.Xml;
using UNI.AppCommon5;

namespace DeviceUI.Function
{
    public class MyXml
    {
        public static int int_support_ver;
        public static int int_version;
        public static int int_elapsed_time;

        public static void ReadXml(string DEVICE_ID)
        {
            // Any failure, such as a missing file, a missing node or a bad number, is swallowed.
            // Fields set before the failure keep their new values, and the rest keep their
            // previous ones (zero if never set).
            try
            {
                var user = Environment.UserName;
                // Any id without pid_5035 selects the 5025 node.
                var pid = DEVICE_ID.Contains("pid_5035") ? "vid_3367-pid_5035" : "vid_3367-pid_5025";
                var filepath = File_Common.Get_StartPathDirectory().Replace(@"\Program Files\", @"\ProgramData\") + @"\Configs.xml";
                // The Split keeps only "Configs", giving ...\Temp\DeviceUI\Configs_temp.xml.
                var tmpPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                              "\\Public Game\\GamingUtility\\" + user + "\\Temp\\DeviceUI\\" + "Configs.xml".Split('.')[0] +
                              "_temp.xml";

                var xmlDoc = new XmlDocument();
                xmlDoc.Load(tmpPath);
                var xmlNode = xmlDoc.DocumentElement;

                // Presence is checked under ProductNode, but the values are then read under the
                // pid node.
                if (xmlNode.SelectSingleNode(DeviceUILibrary.XmlConfigInfo.ProductNode + "/fw/version") != null)
                {
                    var support_ver = xmlNode.SelectSingleNode(pid + "/fw/support_ver").InnerText;
                    var version = xmlNode.SelectSingleNode(pid + "/fw/version").InnerText;
                    int_elapsed_time = Convert.ToInt16(xmlNode.SelectSingleNode(pid + "/fw/elapsed_time").InnerText);
                    
                    // Version strings are parsed as hex, so "0105" becomes 261. The elapsed_time
                    // value is parsed as decimal.
                    int_support_ver = Convert.ToInt16(support_ver, 16);
                    int_version = Convert.ToInt16(version, 16);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
