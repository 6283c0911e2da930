/*
 * Builds a short name of the running OS from Environment.OSVersion. The NT family yields "Windows
 * NT/" with the major and minor version, and the 9x family yields a product name. Anything else
 * yields "Unknown".
 */
using System;
using System.Xml.Serialization;

namespace NordaLio.MusicServer.Service.MimeLia
{
    public class SystemInfo
    {
        public SystemInfo()
        {

        }

        public static string GetOSVersionName()
        {
            string version = "Unknown";

            // OS
            OperatingSystem os = Environment.OSVersion;
            switch (Environment.OSVersion.Platform)
            {
                // Windows NT 4.0 (Service Pack 6aを除く)
                // Windows Server 2003
                // Windows XP
                case PlatformID.Win32NT:
                    // Version 6.1 gives "Windows NT/6.1". Build and service pack are dropped.
                    version = "Windows NT/" + os.Version.Major.ToString() + "." + os.Version.Minor.ToString();
                    break;
                // Windows 95
                // Windows 98
                // Windows Me
                case PlatformID.Win32Windows:
                    // Minor versions 0, 10 and 90 give Windows 95, 98 and Me. A major version
                    // below 4, or any other minor version, stays "Unknown".
                    if (os.Version.Major >= 4)
                    {
                        switch (os.Version.Minor)
                        {
                            case 0:     // Windows 95
                                version = "Windows 95";
                                break;
                            case 10:    // Windows 98
                                version = "Windows 98";
                                break;
                            case 90:    // Windows Me
                                version = "Windows Me";
                                break;
                        }
                    }
                    break;
                // Windows CE
                case PlatformID.WinCE:
                    // WinCE, Win32S and platforms with no case, such as Unix, return "Unknown".
                    break;
                // Windows NT 4.0 に対する Service Pack 6a 以前のバージョン
                // Windows NT 3.51 以前すべて
                // Windows 3.1
                case PlatformID.Win32S:
                    break;
            }
            return version;
        }
    }
}
