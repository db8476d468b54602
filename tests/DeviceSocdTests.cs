extern alias US;

using System;
using System.Text;
using US::DeviceUI.SDK;
using Xunit;

// What the DeviceSOCD page reads back through Device_SDK from the keyboard's stand-in.
public class DeviceSocdTests
{
    private readonly string id = @"\\?\hid#vid_3367&pid_5036&mi_02#" + Guid.NewGuid();

    [Fact]
    public void PresetDistancesShowInTheRapidTriggerRecords()
    {
        Assert.True(Device_SDK.DeviceApi_OpenDevice(new StringBuilder(id), null));
        // The Game preset (btnKeyGame_Click) sets every key's press and release distance to 4;
        // the page reloads them from the rapid-trigger records of the current layer.
        Assert.True(Device_SDK.SetAllRapidTriggle(id, 4, 4, false));
        var profile = Device_SDK.GetProfileSOCD(id, Device_SDK.GetCurrentProfile(id));
        var keys = profile._RapidTriggersTableData[profile.cbCurrentTriggerLayer].KEY_MAGNETISMs;
        Assert.All(keys, k => Assert.Equal("3 15 4 4", $"{k.cbFlag} {k.cbMakePos} {k.cbMakeDistance} {k.cbBreakDistance}"));
        Assert.Equal(10, profile._RapidTriggersTableData[1].KEY_MAGNETISMs[0].cbMakeDistance);
    }
}
