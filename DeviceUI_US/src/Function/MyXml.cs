/*
 * Reads firmware details for the connected device from a per-user temporary copy of the configs
 * XML into three static fields. support_ver and version are parsed as hexadecimal, and
 * elapsed_time as decimal. Any failure is swallowed, so the fields keep their previous values.
 */
using DeviceUILibrary;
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
            try
            {
                string userName = System.Environment.UserName;
                string pidNode = string.Empty;
                // Device IDs containing pid_5036 use that product's node, and every other ID falls
                // back to the pid_5026 node.
                if (DEVICE_ID.Contains("pid_5036"))
                {
                    pidNode = "vid_3367-pid_5036";
                }
                else
                {
                    pidNode = "vid_3367-pid_5026";
                }

                string _GetXmlPath = File_Common.Get_StartPathDirectory().Replace("\\Program Files\\", "\\ProgramData\\") + "\\Configs.xml";
                string configName = "Configs.xml".Split('.')[0];

                string _GetXmlTempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Contoso\\GamingUtility\\" + userName + "\\Temp\\DeviceUI\\" + configName + "_temp.xml";
                XmlDocument xmldoc = new XmlDocument();

                xmldoc.Load(_GetXmlTempPath);

                XmlNode rootNode = xmldoc.DocumentElement;
                string _support_ver = string.Empty;
                string _version = string.Empty;
                if (rootNode.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/version") != null)
                {
                    _support_ver = rootNode.SelectSingleNode(pidNode + "/fw/support_ver").InnerText;//取Xml 值  
                    _version = rootNode.SelectSingleNode(pidNode + "/fw/version").InnerText;//取Xml 值  
                    int_elapsed_time = Convert.ToInt16(rootNode.SelectSingleNode(pidNode + "/fw/elapsed_time").InnerText);
                    // Convert.ToInt16 with base 16 reads 8000 through FFFF as negative numbers. A
                    // missing node anywhere in this block throws into the empty catch.
                    int_support_ver = Convert.ToInt16(_support_ver, 16);
                    int_version = Convert.ToInt16(_version, 16);
                }    
            }
            catch (Exception)
            {

            }
        }
    }
}
