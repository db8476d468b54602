/*
 * Drives the keyboard SDK the way the plug-in's pages do: each test instance opens a device under
 * a fresh path and records byte 1 of every report the progress callback receives, so a test can
 * check the notices a call sends. Most tests write through one call and read the value back
 * through another. The last test checks the text, function and key-name tables the Device page
 * reads.
 */
extern alias US;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using MacroUI;
using US::DeviceUI.SDK;
using Xunit;
using static US::DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;
using FunctionClass = US::DeviceUI.Function.FunctionClass;
using Internationalization = US::DeviceUI.Internationalization;

// Device_SDK driven as the pages drive it, against the keyboard's stand-in (stubs/DeviceApi).
public class DeviceSdkTests
{
    /// <summary>
    /// A new Guid per test instance gives each test a device path that no other test has opened.
    /// </summary>
    private readonly string id = @"\\?\hid#vid_3367&pid_5036&mi_02#" + Guid.NewGuid();
    /// <summary>
    /// Byte 1 of each callback report, in arrival order, such as 0x9E after a profile switch.
    /// </summary>
    private readonly List<byte> notices = new List<byte>();
    /// <summary>
    /// Kept in a field so the delegate lives as long as the test object.
    /// </summary>
    private readonly Device_SDK.LPFN_FW_UPDATE_PROGRESS proc;

    public DeviceSdkTests()
    {
        proc = (path, code, data, bytes) =>
        {
            byte[] report = new byte[bytes];
            Marshal.Copy(data, report, 0, (int)bytes);
            notices.Add(report[1]);
        };
        Assert.True(Device_SDK.DeviceApi_OpenDevice(new StringBuilder(id), proc));
    }

    private string Current => Device_SDK.GetCurrentProfile(id);

    [Fact]
    public void ProfilesAddSwitchRenameDelete()
    {
        // A new device starts on its onboard profile, reported under its stored name rather than
        // the localised caption.
        Assert.Equal("板载配置", Current);
        Assert.True(Device_SDK.AddProfile(id, "Profile 1"));
        Assert.True(Device_SDK.SetCurrentProfile(id, "Profile 1"));
        // Adding a profile sends no notice, and switching to it sends exactly one, 0x9E.
        Assert.Equal(new byte[] { 0x9E }, notices);
        Assert.True(Device_SDK.RenameProfile(id, "Profile 1", "Game"));
        Assert.Equal("Game", Current);
        // The list shows the onboard profile localised; switching back by that name works.
        Assert.True(Device_SDK.SetCurrentProfile(id, Internationalization.FindString("Utility.Profile.Onboard")));
        Assert.Equal("板载配置", Current);
        Assert.True(Device_SDK.DeleteProfile(id, "Game"));
        Assert.False(Device_SDK.SetCurrentProfile(id, "Game"));
        // The list's "+" row has no name; a name longer than the keyboard holds is refused.
        Assert.False(Device_SDK.SetCurrentProfile(id, null));
        Assert.False(Device_SDK.AddProfile(id, new string('x', 64)));
    }

    [Fact]
    public void KeyRemapReadsBackInProfile()
    {
        // The arguments are layer, key and function code, so 0xE4 goes to
        // KeyTableFN[1].KeyTable[5].
        Assert.True(Device_SDK.SetKeyFunction(id, 1, 5, 0xE4));
        var profile = Device_SDK.GetProfile(id, Current);
        Assert.Equal(0xE4, profile.KeyTableFN[1].KeyTable[5].cbFunctionIndex);
        // The same key on layer 0 keeps 34 and key 6 on layer 1 keeps 63, so only one cell
        // changed.
        Assert.Equal(34, profile.KeyTableFN[0].KeyTable[5].cbFunctionIndex);
        Assert.Equal(63, profile.KeyTableFN[1].KeyTable[6].cbFunctionIndex);
    }

    [Fact]
    public void MacroBindsAndReadsBack()
    {
        var macro = new MacroAPI.MACRO_DATA_EX();
        // Each embedded array gets its field's SizeConst length (16, 32 and 64), since the
        // marshaller rejects an embedded array of another length.
        macro.Head.szMacroID = new byte[16];
        macro.MacroData.Head.chName = new byte[32];
        Encoding.UTF8.GetBytes("Jump").CopyTo(macro.MacroData.Head.chName, 0);
        macro.MacroData.Data.cbFlag = 254;
        macro.MacroData.Data.KeyTable = new MacroAPI.KEY[64];
        // 0x8014 sets bit 15, which means key down, and its low 15 bits, 0x14 = 20, give 20 × 5 ms
        // = 100 ms of delay.
        macro.MacroData.Data.KeyTable[0] = new MacroAPI.KEY { cbVkCode = 0x41, wHeigSpanTime_LowKeyState = 0x8014 };
        // Binds the macro to key 3 on layer 0 under code 152, which GetKeyFunction then needs to
        // read it back.
        Assert.True(Device_SDK.SetMacro(id, 0, 3, 152, macro));
        Assert.Equal(152, Device_SDK.GetProfile(id, Current).KeyTableFN[0].KeyTable[3].cbFunctionIndex);
        var read = Device_SDK.GetKeyFunction(id, 0, 3, 152);
        Assert.Equal(254, read.MacroData.Data.cbFlag);
        // The key shows the macro's name as the page reads it.
        Assert.Equal("Jump", BitCalc.GetStrID(read.MacroData.Head.chName));
        Assert.Equal(macro.MacroData.Data.KeyTable, read.MacroData.Data.KeyTable);
    }

    [Fact]
    public void DksBindsAndReadsBack()
    {
        var dks = new Device_SDK.KEY_MAGNETISM_INFO { cbDKSMode = 3 };
        dks.Full.cbTriggerPosition = new byte[] { 20, 36, 36, 20 };
        dks.Full.Key = new Device_SDK.KEY_BUTTON_FUNCTION_INFO[4];
        dks.Full.Key[2].wStatus = 0x1F;
        dks.Full.Key[2].FunData.cbFunctionIndex = 0x1A;
        // SetDKS takes the data first, then layer 0, the device, key 10 and the code the key gets.
        Assert.True(Device_SDK.SetDKS(dks, 0, id, 10, 0xDA));
        Assert.Equal(0xDA, Device_SDK.GetProfileSOCD(id, Current).KeyTableFN[0].KeyTable[10].cbFunctionIndex);
        var read = Device_SDK.GetKeyDKSFunction(id, 0, 10);
        Assert.Equal(dks.Full.cbTriggerPosition, read.Full.cbTriggerPosition);
        Assert.Equal(dks.Full.Key, read.Full.Key);
        // An unassigned stage reads code 0, which the DKS buttons must be able to caption.
        Assert.Equal("", FunctionClass.KeyCaptions[read.Full.Key[0].FunData.cbFunctionIndex]);
    }

    [Fact]
    public void DistancesPerKeyAllKeysAndLowLatencyLayer()
    {
        var keys = new Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[68];
        keys[0].cbIndex = 2;
        keys[1].cbIndex = 7;
        keys[0].Data.cbMakeDistance = keys[1].Data.cbMakeDistance = 25;
        keys[0].Data.cbBreakDistance = keys[1].Data.cbBreakDistance = 30;
        // With a count of 2, only keys 2 and 7 get make 25 and break 30, and key 0 keeps its
        // factory make distance of 10. The last argument picks the table: false for the normal one
        // and true for the low-latency one, so the 4 and 8 written below leave key 7 alone.
        Assert.True(Device_SDK.SetTRIGGER_TRANSLATE(id, keys, 2, false));
        Assert.True(Device_SDK.SetAllRapidTriggle(id, 4, 8, true));
        var seven = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(id, 7, false);
        Assert.Equal("7 25 30", $"{seven.cbIndex} {seven.Data.cbMakeDistance} {seven.Data.cbBreakDistance}");
        Assert.Equal(10, Device_SDK.GetKEY_RAPID_TRIGGER_INFO(id, 0, false).Data.cbMakeDistance);
        Assert.True(Device_SDK.SetLowLatency(id, 1));
        var profile = Device_SDK.GetProfile(id, Current);
        Assert.Equal(1, Device_SDK.GetLowLatency(id));
        Assert.Equal(1, profile.cbCurrentTriggerLayer);
        Assert.All(profile.RapidTriggerTable[1].RapidTriggerTable, v => Assert.Equal("4 8", $"{v.cbMakeDistance} {v.cbBreakDistance}"));
    }

    [Fact]
    public void RapidTriggerRecordReadsBack()
    {
        var record = new RapidTriggersStruct { cbIndex = 9 };
        record.Data = new KEY_MAGNETISM_RT4_INFO { cbFlag = 2, cbMakePos = 22, cbBreakPos = 22, cbMakeDistance = 5, cbBreakDistance = 6 };
        byte[] packet = kmp_SDK.StructToBytes(record);
        Assert.True(Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(id), packet, packet.Length, false));
        // Struct equality compares field by field, so the index and all five data fields must come
        // back unchanged.
        Assert.Equal(record, Device_SDK.GetRapidTriggersStruct(id, 9, false));
        var rt = Device_SDK.GetProfileSOCD(id, Current)._RapidTriggersTableData[0].KEY_MAGNETISMs;
        Assert.Equal(record.Data, rt[9]);
        // The pages read bit 0 of the flag as "rapid trigger on": off here, on at factory values.
        Assert.Equal(0, kmp_SDK.getIntegerSomeBit(rt[9].cbFlag, 0));
        // cbFlag 2 is binary 10, so bit 0 is 0; key 8 was not written and keeps a factory flag
        // with bit 0 set.
        Assert.Equal(1, kmp_SDK.getIntegerSomeBit(rt[8].cbFlag, 0));
    }

    [Fact]
    public void SocdPairReadsBackAsThePageReadsIt()
    {
        var socd = new GAMING_SOCD_XUN_JIE_MODE_DATA();
        socd.SocdXunJieMode.cbCheckFlag = 1;
        socd.SocdXunJieMode.cbMode = 1;
        socd.SocdXunJieMode.cbKeyIndex = new byte[] { 3, 5 };
        byte[] data = kmp_SDK.StructToBytes(socd);
        Assert.True(Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(id), data, data.Length));
        // An empty struct is marshalled only to get a buffer of the right size; its length goes in
        // as one byte, which holds it only while the struct is under 256 bytes.
        byte[] buffer = kmp_SDK.StructToBytes(new GAMING_SOCD_XUN_JIE_MODE_DATA());
        Device_SDK.DeviceApi_GetKeyCollaboration(new StringBuilder(id), buffer, new[] { (byte)buffer.Length });
        var read = (GAMING_SOCD_XUN_JIE_MODE_DATA)kmp_SDK.ByteToStruct(buffer, typeof(GAMING_SOCD_XUN_JIE_MODE_DATA));
        Assert.Equal(new byte[] { 3, 5 }, read.SocdXunJieMode.cbKeyIndex);
        Assert.Equal(1, Device_SDK.GetProfileSOCD(id, Current).cbSocdMode.SocdXunJieMode.cbCheckFlag);
    }

    [Fact]
    public void LightingWrittenReadsBack()
    {
        var profile = Device_SDK.GetProfileSOCD(id, Current);
        profile.LightInfo.cbLightEffect = 7;
        profile.LightInfo.LedColor[6].cbGreen = 99;
        // SettingLight takes the whole profile read above, so only the effect and LED 6's green
        // differ from what the device holds.
        Device_SDK.SettingLight(id, profile);
        var read = Device_SDK.GetProfile(id, Current).LightInfo;
        Assert.Equal("7 99", $"{read.cbLightEffect} {read.LedColor[6].cbGreen}");
    }

    // One value of each area the pages restore: key 10's function and its DKS (area 1), the light
    // effect (2), key 1's make distance (3), SOCD on (4).
    private int[] Areas()
    {
        var profile = Device_SDK.GetProfileSOCD(id, Current);
        // Indexes 0 and 1 both belong to area 1: index 0 is key 10's code, and index 1 is stage
        // 0's trigger position from that key's DKS data.
        return new int[] { profile.KeyTableFN[0].KeyTable[10].cbFunctionIndex, Device_SDK.GetKeyDKSFunction(id, 0, 10).Full.cbTriggerPosition[0],
            profile.LightInfo.cbLightEffect, profile._RapidTriggersTableData[0].KEY_MAGNETISMs[1].cbMakeDistance, profile.cbSocdMode.SocdXunJieMode.cbCheckFlag };
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void RestoreOfOneAreaLeavesTheOthers(byte area)
    {
        int[] factory = Areas();
        var dks = new Device_SDK.KEY_MAGNETISM_INFO { cbDKSMode = 3 };
        dks.Full.cbTriggerPosition = new byte[] { 20, 36, 36, 20 };
        dks.Full.Key = new Device_SDK.KEY_BUTTON_FUNCTION_INFO[4];
        Assert.True(Device_SDK.SetDKS(dks, 0, id, 10, 0xDA));
        var profile = Device_SDK.GetProfileSOCD(id, Current);
        profile.LightInfo.cbLightEffect = 7;
        Assert.True(Device_SDK.SettingLight(id, profile));
        Assert.True(Device_SDK.SetAllRapidTriggle(id, 30, 30, false));
        var socd = new GAMING_SOCD_XUN_JIE_MODE_DATA();
        socd.SocdXunJieMode.cbCheckFlag = 1;
        socd.SocdXunJieMode.cbKeyIndex = new byte[2];
        byte[] data = kmp_SDK.StructToBytes(socd);
        Assert.True(Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(id), data, data.Length));
        // What each area now holds, in the order Areas returns: 0xDA and 20 for key 10, effect 7,
        // make distance 30 and SOCD flag 1.
        int[] written = { 0xDA, 20, 7, 30, 1 };
        Assert.Equal(written, Areas());

        Assert.True(Device_SDK.All_RestoreFactory(id, area));
        // Math.Max maps indexes 0 and 1 to area 1 and each later index i to area i. Those values
        // must be back at factory while the rest keep what was written, so area 3, for example,
        // expects 0xDA, 20, 7, factory[3], 1.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => Math.Max(i, 1) == area ? factory[i] : written[i]), Areas());
        // Only the reset of the trigger settings tells the page to reload them.
        Assert.Equal(area == 3 ? new byte[] { 0x9F } : new byte[0], notices);
    }

    [Fact]
    public void ExportThenImportUnderAnotherName()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".profile");
        Device_SDK.SetKeyFunction(id, 0, 4, 0xC2);
        Assert.True(Device_SDK.ExportProfile(id, file, Internationalization.FindString("Utility.Profile.Onboard")));
        // Restoring area 1 puts the onboard key functions back, so a later 0xC2 can only come from
        // the imported file.
        Device_SDK.All_RestoreFactory(id, 1);
        Assert.True(Device_SDK.ImportProfile(id, file, "Copy"));
        Assert.True(Device_SDK.SetCurrentProfile(id, "Copy"));
        Assert.Equal(0xC2, Device_SDK.GetProfile(id, Current).KeyTableFN[0].KeyTable[4].cbFunctionIndex);
        Assert.Equal(33, Device_SDK.GetProfile(id, "板载配置").KeyTableFN[0].KeyTable[4].cbFunctionIndex);
        File.Delete(file);
    }

    [Fact]
    public void TablesTheDevicePageRelyOn()
    {
        Assert.Equal("Low", Internationalization.FindString("Utility.Main.Low"));
        // A key without text comes back as the key itself rather than throwing.
        Assert.Equal("No.Such.Key", Internationalization.FindString("No.Such.Key"));
        // Every function radio of the Device page has a name and a function page.
        string root = AppContext.BaseDirectory;
        // Climbs to the first ancestor folder that holds DeviceUI_US; trimming '/' lets
        // GetDirectoryName climb from a path that ends in it. With no such ancestor, root turns
        // null and Path.Combine throws.
        while (!Directory.Exists(Path.Combine(root, "DeviceUI_US")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        string xaml = File.ReadAllText(Path.Combine(root, "DeviceUI_US", "src", "deviceui.xaml"));
        // Each Tag made of C, E or F plus one hex digit is parsed as hex, so Tag="E4" gives 228;
        // the page is expected to hold 18 of them.
        var codes = Regex.Matches(xaml, "Tag=\"([CEF][0-9A-F])\"").Select(m => Convert.ToInt32(m.Groups[1].Value, 16)).ToList();
        Assert.Equal(18, codes.Count);
        Assert.All(codes, c => Assert.True(FunctionClass.FunctionNames.ContainsKey(c) && FunctionClass.FunctionPage.ContainsKey(c)));
        // Macro steps are captioned from the key-name table by their CODE_xx column.
        WinSDK.ConvertXMLToDataSet();
        Assert.Equal("A", WinSDK.DataTable.Rows[0]["CODE_41"]);
        // X2 gives two uppercase hex digits, so codes 0 to 255 need columns CODE_00 to CODE_FF;
        // code 10, for example, needs CODE_0A.
        Assert.All(Enumerable.Range(0, 256), c => Assert.True(WinSDK.DataTable.Columns.Contains("CODE_" + c.ToString("X2"))));
    }
}
