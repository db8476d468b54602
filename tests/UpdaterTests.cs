using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DevicesUpdate.SDK;
using Xunit;

// The updater's jobs that touch no WPF type: the flash (CheckVersion.Fw_Update with the DevUpdate
// stand-in built next to the tests), the texts of the shipped strings file and the start window's resource.
public class UpdaterTests
{
    // The build leaves the flasher as DevUpdate.exe on Windows and as DevUpdate elsewhere.
    private static readonly string Flasher = OperatingSystem.IsWindows() ? "DevUpdate.exe" : "DevUpdate";

    private static (int seconds, int flag) Flash(string app, string arguments)
    {
        CheckVersion.fw_update_app = app;
        CheckVersion.fw_update_elapsed_time = "16";
        CheckVersion chk = new CheckVersion();
        int seconds = 0;
        TaskCompletionSource<int> done = new TaskCompletionSource<int>();
        chk.ActionUpdate_Event += s => seconds = s;
        chk.Update_Event += f => done.TrySetResult(f);
        chk.Fw_Update(arguments);
        Assert.True(done.Task.Wait(30000));
        return (seconds, done.Task.Result);
    }

    [Fact]
    public void FlashOfADeviceSucceeds()
    {
        // The argument string MainWindow.Upgrade builds for a name with a space.
        Assert.Equal((16, 1), Flash(Flasher, "device_name=\"My Pad\" device_path=vid_3367&pid_5026&mi_02  "));
        Assert.False(CheckVersion.action);
    }

    [Fact]
    public void FlasherExitCodeFailureGivesMinusOne()
    {
        Assert.Equal((16, -1), Flash(Flasher, "device_name=Pad device_path=  "));
    }

    [Fact]
    public void MissingFlasherGivesMinusOneWithoutStart()
    {
        Assert.Equal((0, -1), Flash("NoSuchFlasher.exe", "device_name=Pad device_path=p  "));
    }

    [Theory]
    [InlineData("zh-CN", "zh-Hans")]
    [InlineData("de-DE", "en")]
    public void StringsFollowTheUiCulture(string ui, string chosen)
    {
        CultureInfo before = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo(ui);
            Internationalization.Instance.Initialize();
            Assert.Equal(chosen, Internationalization.FindString("CultureName"));
            // Every key UpFirmwareUI fills its labels from.
            foreach (string key in new[] { "Utility.FwUpdate.ClickUpdate", "Utility.FwUpdate.Take", "Utility.FwUpdate.success",
                "Utility.FwUpdate.Tips", "Utility.FwUpdate.UpdateBtn", "Utility.FwUpdate.Warning", "Utility.FwUpdate.OK",
                "Utility.FwUpdate.Fail", "Utility.FwUpdate.Retry", "Utility.FwUpdate.Exit", "Utility.FW.UpResetTips", "Utility.Main.WarningStr" })
                Assert.NotEqual("", Internationalization.FindString(key));
        }
        finally
        {
            CultureInfo.CurrentUICulture = before;
        }
    }

    [Fact]
    public void StartupUriNamesTheCompiledStartWindow()
    {
        // App.xaml compiles to no BAML, so WPF resolves its StartupUri from the root of the assembly's resources.
        string app = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../DevicesUpdate/src/App.xaml"));
        string baml = Path.ChangeExtension(Regex.Match(app, "StartupUri=\"([^\"]+)\"").Groups[1].Value.ToLowerInvariant(), ".baml");
        using (ResourceReader reader = new ResourceReader(typeof(CheckVersion).Assembly.GetManifestResourceStream("DeviceUpdate.g.resources")))
            Assert.Contains(baml, reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
    }
}
