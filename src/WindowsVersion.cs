/*
 * Answers operating-system version questions by filling an OSVERSIONINFO structure through the
 * GetVersionEx API, then testing the major and minor version and the product type. Each property
 * makes its own call, so nothing is cached. A failed call always answers false. AddressBookName
 * builds on IsWindowsVistaAndUp to choose between two resource strings.
 */
namespace cdscommon
{
	public class WindowsVersion
	{
        /// <summary>
        /// Field order and types follow the native extended version-info layout. The marshaller
        /// copies the struct in and out by position, so its fields must not be reordered.
        /// </summary>
        public struct OSVERSIONINFO
        {
            public uint dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr,SizeConst=128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        public static extern bool GetVersionEx(ref OSVERSIONINFO ver);

        public const int VER_NT_WORKSTATION = 1;

        public static bool IsWindowsVistaAndUp
        {
            get
            {
                OSVERSIONINFO ver = new OSVERSIONINFO();
                // The API reads this size to learn which structure layout it was given, so the
                // size must be set before the call.
                ver.dwOSVersionInfoSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(ver);
                if (GetVersionEx(ref ver))
                {
                    // Requires major version 6 or later and a workstation product type, so server
                    // editions answer false even on newer versions.
                    if (ver.dwMajorVersion < 6)
                    {
                        return false;
                    }

                    if (ver.wProductType != VER_NT_WORKSTATION)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        public static bool IsWindows7AndUp
        {
            get
            {
                OSVERSIONINFO ver = new OSVERSIONINFO();
                ver.dwOSVersionInfoSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(ver);
                if (GetVersionEx(ref ver))
                {
                    // Traced cases: 5.1 gives false; 6.0 workstation gives false; 6.1 workstation
                    // gives true; 6.1 server gives false. Any major version above 6 skips the
                    // switch and gives true whatever the product type.
                    switch(ver.dwMajorVersion)
                    {
                        case 0: //Platform is Windows 95.
                        case 1: //Platform is Windows 98.
                        case 2: //Platform is Windows Millennium.
                        case 3: //Platform is Windows NT4.0
                        case 4: //Platform is Windows 2000.
                        case 5: //Platform is Windows XP
                            return false;
                        case 6:
                            //Vista and Windows Server 2008
                            if (ver.wProductType != VER_NT_WORKSTATION)
                            {
                                return false;
                            }

                            if (ver.dwMinorVersion == 0)
                            {
                                return false;
                            }
                            break;
                    }
                                           

                    return true;
                }

                return false;
            }
        }

        public static bool IsWindowsXP
        {
            get
            {
                OSVERSIONINFO ver = new OSVERSIONINFO();
                ver.dwOSVersionInfoSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(ver);
                if (GetVersionEx(ref ver))
                {
                    // Returns true for 5.1 of any product type, and for 5.2 only on a workstation.
                    // Every other version, including 5.0, gives false.
                    switch (ver.dwMajorVersion)
                    { 
                        case 5:
                            //Platform is Windows XP
                            switch (ver.dwMinorVersion)
                            { 
                                case 1:
                                    return true;
                                case 2:
                                    //Windows Server 2003 (clients)
                                    if (ver.wProductType == VER_NT_WORKSTATION)
                                    {
                                        return true;
                                    }
                                    break;
                            }
                            break;
                    }
                }

                return false;
            }
        }

        public static string AddressBookName
        {
            get
            {
                // Falls back to the first resource whenever IsWindowsVistaAndUp is false, which
                // also covers server editions and a failed version call.
                if (IsWindowsVistaAndUp == false)
                {
                    //Microsoft Outlook Express
                    return Properties.Resources.OEAddressBookName;
                }
                else
                {
                    //Windows Contacts
                    return Properties.Resources.WMAddressBookName;
                }
            }
        }
	}
}
