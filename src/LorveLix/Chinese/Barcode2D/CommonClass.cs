/*
 * Plays a beep sound file from a fixed device path and reads the device product type from the
 * registry. The product type is kept in a shared static field so other code can read it later.
 */
using System;
using Microsoft.Win32;
using System.Media;
using System.IO;
using System.Reflection;
namespace LorveLix.Chinese.Barcode2D
{
    public class CommonClass
    {
        public enum SystemVersion
        {
            C5000,
            C3000,
            C2000
        };

        private static string rootPath = Path.GetDirectoryName(
            System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
        ///
        /// 读卡的声音
        ///
        private static string filePath = "\\windows\\Barcodebeep.wav";
        /// <summary>
        /// Set only by GetSystemVersion; until that runs it holds the default C5000.
        /// </summary>
        public static SystemVersion systemVersion;
        public static bool PlaySound()
        {
            try
            {
                // A missing sound file is not treated as an error: nothing plays and true is still
                // returned.
                if (File.Exists(filePath))
                {
                    SoundPlayer sp = new SoundPlayer(filePath);
                    sp.Play();
                }
                return true;
            }
            catch (Exception)
            {
                // Only an exception while loading or playing the file gives false.
                return false;
            }
        }
        public static SystemVersion GetSystemVersion()
        {
            // If the value is absent, the default "C5" is used; this and any value other than "C3"
            // or "C2" map to C5000.
            string version = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\ControlPanel\\SystemVersion", "ProductType", "C5");
            if (version == "C3") systemVersion = SystemVersion.C3000;
            else if (version == "C2") systemVersion = SystemVersion.C2000;
            else systemVersion = SystemVersion.C5000;
            return systemVersion;
        }

    }
}
