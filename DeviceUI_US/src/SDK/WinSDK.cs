using System.Data;
using System.IO;

namespace DeviceUI.SDK
{
    /// <summary>
    /// The key-name table: DeviceUI.KeyNames.xml next to the plug-in, one row whose columns
    /// CODE_00 to CODE_FF hold the name of each virtual-key code.
    /// </summary>
    public static class WinSDK
    {
        public static DataTable DataTable;

        public static void ConvertXMLToDataSet()
        {
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(Path.Combine(Path.GetDirectoryName(typeof(WinSDK).Assembly.Location), "DeviceUI.KeyNames.xml"));
            DataTable = dataSet.Tables[0];
        }
    }
}
