using System.Windows.Forms;

namespace DevicesUpdate.SDK
{
    /// <summary>
    /// The system's power status. A machine without a battery reports mains power, and an
    /// unknown charge (255) is above any minimum.
    /// </summary>
    public static class PowerStatusHelper
    {
        /// <summary>True when the machine runs on mains power.</summary>
        public static bool CheckIfACOn()
        {
            return SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Online;
        }

        /// <summary>Battery charge in percent.</summary>
        public static int GetBatteryLevel()
        {
            return (int)(SystemInformation.PowerStatus.BatteryLifePercent * 100);
        }
    }
}
