extern alias US;
extern alias UK;

using System;
using System.IO;
using DeviceUILibrary;
using Xunit;

// Each plug-in's MyXml reads the firmware table of the keyboard's product from the per-user
// config copy: the node of the device's pid, or the other board's node for any other id.
// XmlConfigInfo.ProductNode is static, so these run in one collection with the host's test.
[Collection("XmlConfigInfo")]
public class MyXmlTests
{
    // On Linux the Windows path MyXml builds is one file name in the common data folder.
    private static void WithConfig(string vendor, string xml, Action read)
    {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + vendor + "\\GamingUtility\\" + Environment.UserName + "\\Temp\\DeviceUI\\Configs_temp.xml";
        File.WriteAllText(path, "<root>" + xml + "</root>");
        try
        {
            read();
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void UsReadsTheNodeOfThePid()
    {
        WithConfig("Contoso",
            "<vid_3367-pid_5036><fw><support_ver>0005</support_ver><version>0107</version><elapsed_time>3</elapsed_time></fw></vid_3367-pid_5036>"
            + "<vid_3367-pid_5026><fw><support_ver>0227</support_ver><version>0230</version><elapsed_time>4</elapsed_time></fw></vid_3367-pid_5026>", () =>
        {
            XmlConfigInfo.ProductNode = "vid_3367-pid_5036";
            US::DeviceUI.Function.MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5036&mi_02");
            Assert.Equal((5, 0x107, 3), (US::DeviceUI.Function.MyXml.int_support_ver, US::DeviceUI.Function.MyXml.int_version, US::DeviceUI.Function.MyXml.int_elapsed_time));
            US::DeviceUI.Function.MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5026&mi_02");
            Assert.Equal((0x227, 0x230, 4), (US::DeviceUI.Function.MyXml.int_support_ver, US::DeviceUI.Function.MyXml.int_version, US::DeviceUI.Function.MyXml.int_elapsed_time));
        });
    }

    [Fact]
    public void UkReadsTheNodeOfThePid()
    {
        WithConfig("Public Game",
            "<vid_3367-pid_5025><fw><support_ver>0100</support_ver><version>0226</version><elapsed_time>30</elapsed_time></fw></vid_3367-pid_5025>"
            + "<vid_3367-pid_5035><fw><support_ver>0002</support_ver><version>0005</version><elapsed_time>16</elapsed_time></fw></vid_3367-pid_5035>", () =>
        {
            XmlConfigInfo.ProductNode = "vid_3367-pid_5025";
            UK::DeviceUI.Function.MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5035&mi_02");
            Assert.Equal((2, 5, 16), (UK::DeviceUI.Function.MyXml.int_support_ver, UK::DeviceUI.Function.MyXml.int_version, UK::DeviceUI.Function.MyXml.int_elapsed_time));
            UK::DeviceUI.Function.MyXml.ReadXml(@"\\?\hid#vid_3367&pid_5025&mi_02");
            Assert.Equal((0x100, 0x226, 30), (UK::DeviceUI.Function.MyXml.int_support_ver, UK::DeviceUI.Function.MyXml.int_version, UK::DeviceUI.Function.MyXml.int_elapsed_time));
        });
    }
}
