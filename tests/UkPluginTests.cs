extern alias UK;
using System;
using System.IO;
using DeviceUILibrary;
using Xunit;
using MyXml = UK::DeviceUI.Function.MyXml;

// XmlConfigInfo.ProductNode is static and shared by both plug-ins' MyXml tests.
[Collection("XmlConfigInfo")]
public class UkPluginTests
{
    // 001's MyXml reads the per-user temp copy of Configs.xml and takes the firmware values from
    // the node of the device's pid: pid_5035 has its own node, any other id reads pid_5025's.
    [Fact]
    public void ReadXml_TakesTheNodeOfTheDevicesPid()
    {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                      "\\Public Game\\GamingUtility\\" + Environment.UserName + "\\Temp\\DeviceUI\\Configs_temp.xml";
        File.WriteAllText(path,
            "<Configs>" +
            "<vid_3367-pid_5025><fw><support_ver>0100</support_ver><version>0226</version><elapsed_time>30</elapsed_time></fw></vid_3367-pid_5025>" +
            "<vid_3367-pid_5035><fw><support_ver>0002</support_ver><version>0005</version><elapsed_time>16</elapsed_time></fw></vid_3367-pid_5035>" +
            "</Configs>");
        try
        {
            XmlConfigInfo.ProductNode = "vid_3367-pid_5025";

            MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5035&mi_02#7&1&0&0000");
            Assert.Equal((2, 5, 16), (MyXml.int_support_ver, MyXml.int_version, MyXml.int_elapsed_time));

            MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5025&mi_02#7&1&0&0000");
            Assert.Equal((0x100, 0x226, 30), (MyXml.int_support_ver, MyXml.int_version, MyXml.int_elapsed_time));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
