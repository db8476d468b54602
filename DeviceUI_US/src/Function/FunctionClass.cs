using System.Collections.Generic;

namespace DeviceUI.Function
{
    /// <summary>
    /// Tables for the function codes a key can be given: media 0xE0-0xE6, mouse 0xF0-0xF4 and
    /// lighting control 0xC0-0xC5 (keyboard keys are HID usage codes).
    /// </summary>
    public static class FunctionClass
    {
        /// <summary>
        /// Name of each media, mouse and lighting function code.
        /// </summary>
        public static Dictionary<int, string> FunctionNames = new Dictionary<int, string>
        {
            { 0xE0, Internationalization.FindString("Utility.Main.MediaPlayer") },
            { 0xE1, Internationalization.FindString("Utility.Main.PlayPause") },
            { 0xE2, Internationalization.FindString("Utility.Main.Previous") },
            { 0xE3, Internationalization.FindString("Utility.Main.Next") },
            { 0xE4, Internationalization.FindString("Utility.Main.VolUp") },
            { 0xE5, Internationalization.FindString("Utility.Main.VolDown") },
            { 0xE6, Internationalization.FindString("Utility.Main.Mute") },
            { 0xF0, Internationalization.FindString("Utility.Main.LeftButton") },
            { 0xF1, Internationalization.FindString("Utility.Main.MidButton") },
            { 0xF2, Internationalization.FindString("Utility.Main.RightButton") },
            { 0xF3, Internationalization.FindString("Utility.Main.Forward") },
            { 0xF4, Internationalization.FindString("Utility.Main.Backward") },
            { 0xC0, Internationalization.FindString("Utility.Main.BrigInc") },
            { 0xC1, Internationalization.FindString("Utility.Main.BrigDec") },
            { 0xC2, Internationalization.FindString("Utility.Main.SpeedInc") },
            { 0xC3, Internationalization.FindString("Utility.Main.SpeedDec") },
            { 0xC4, Internationalization.FindString("Utility.Main.Lampeffect") },
            { 0xC5, Internationalization.FindString("Utility.Main.LightColor") },
        };

        /// <summary>
        /// Page of list_Functon that holds each function code: 0 multimedia, 3 mouse, 6 lighting.
        /// </summary>
        public static Dictionary<int, int> FunctionPage = new Dictionary<int, int>
        {
            { 0xE0, 0 }, { 0xE1, 0 }, { 0xE2, 0 }, { 0xE3, 0 }, { 0xE4, 0 }, { 0xE5, 0 }, { 0xE6, 0 },
            { 0xF0, 3 }, { 0xF1, 3 }, { 0xF2, 3 }, { 0xF3, 3 }, { 0xF4, 3 },
            { 0xC0, 6 }, { 0xC1, 6 }, { 0xC2, 6 }, { 0xC3, 6 }, { 0xC4, 6 }, { 0xC5, 6 },
        };

        /// <summary>
        /// Caption of a DKS stage's key by its HID code; 0 is a stage with no key.
        /// </summary>
        public static Dictionary<int, string> KeyCaptions = new Dictionary<int, string>
        {
            { 0x00, "" },
            { 0x04, "A" }, { 0x05, "B" }, { 0x06, "C" }, { 0x07, "D" }, { 0x08, "E" }, { 0x09, "F" },
            { 0x0A, "G" }, { 0x0B, "H" }, { 0x0C, "I" }, { 0x0D, "J" }, { 0x0E, "K" }, { 0x0F, "L" },
            { 0x10, "M" }, { 0x11, "N" }, { 0x12, "O" }, { 0x13, "P" }, { 0x14, "Q" }, { 0x15, "R" },
            { 0x16, "S" }, { 0x17, "T" }, { 0x18, "U" }, { 0x19, "V" }, { 0x1A, "W" }, { 0x1B, "X" },
            { 0x1C, "Y" }, { 0x1D, "Z" },
            { 0x1E, "1" }, { 0x1F, "2" }, { 0x20, "3" }, { 0x21, "4" }, { 0x22, "5" }, { 0x23, "6" },
            { 0x24, "7" }, { 0x25, "8" }, { 0x26, "9" }, { 0x27, "0" },
            { 0x28, "Enter" }, { 0x29, "Esc" }, { 0x2A, "Backspace" }, { 0x2B, "Tab" }, { 0x2C, "Space" },
            { 0x2D, "-" }, { 0x2E, "=" }, { 0x2F, "[" }, { 0x30, "]" }, { 0x31, "\\" }, { 0x32, "#" },
            { 0x33, ";" }, { 0x34, "'" }, { 0x35, "`" }, { 0x36, "," }, { 0x37, "." }, { 0x38, "/" },
            { 0x39, "Caps" },
            { 0x3A, "F1" }, { 0x3B, "F2" }, { 0x3C, "F3" }, { 0x3D, "F4" }, { 0x3E, "F5" }, { 0x3F, "F6" },
            { 0x40, "F7" }, { 0x41, "F8" }, { 0x42, "F9" }, { 0x43, "F10" }, { 0x44, "F11" }, { 0x45, "F12" },
            { 0x46, "PrtSc" }, { 0x47, "ScrLk" }, { 0x48, "Pause" }, { 0x49, "Ins" }, { 0x4A, "Home" },
            { 0x4B, "PgUp" }, { 0x4C, "Del" }, { 0x4D, "End" }, { 0x4E, "PgDn" },
            { 0x4F, "→" }, { 0x50, "←" }, { 0x51, "↓" }, { 0x52, "↑" },
            { 0x64, "\\" }, { 0x65, "Menu" },
            { 0xE0, "LCtrl" }, { 0xE1, "LShift" }, { 0xE2, "LAlt" }, { 0xE3, "LWin" },
            { 0xE4, "RCtrl" }, { 0xE5, "RShift" }, { 0xE6, "RAlt" }, { 0xE7, "RWin" },
        };
    }
}
