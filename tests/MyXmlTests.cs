extern alias US;

using System;
using System.IO;
using DeviceUILibrary;
using Xunit;
using MyXml = US::DeviceUI.Function.MyXml;

// 005's MyXml reads the firmware table of the keyboard's product from the per-user config copy.
[Collection("XmlConfigInfo")]
public class MyXmlTests
{
    [Fact]
    public void ReadsTheNodeOfThePid()
    {
        // On Linux the Windows path MyXml builds is one file name in the common data folder.
        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Contoso\\GamingUtility\\" + Environment.UserName + "\\Temp\\DeviceUI\\Configs_temp.xml";
        File.WriteAllText(path, "<root>"
            + "<vid_3367-pid_5036><fw><support_ver>0005</support_ver><version>0107</version><elapsed_time>3</elapsed_time></fw></vid_3367-pid_5036>"
            + "<vid_3367-pid_5026><fw><support_ver>0227</support_ver><version>0230</version><elapsed_time>4</elapsed_time></fw></vid_3367-pid_5026>"
            + "</root>");
        try
        {
            XmlConfigInfo.ProductNode = "vid_3367-pid_5036";
            MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5036&mi_02");
            Assert.Equal((5, 0x107, 3), (MyXml.int_support_ver, MyXml.int_version, MyXml.int_elapsed_time));
            MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5026&mi_02");
            Assert.Equal((0x227, 0x230, 4), (MyXml.int_support_ver, MyXml.int_version, MyXml.int_elapsed_time));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
