using Microsoft.Win32;

namespace MapiCOM
{
    public abstract class Outlook
    {
        private const string MailClientKey = @"Software\Clients\Mail\Microsoft Outlook";
        private const string ProfilesKey = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";

        /// <summary>
        /// Returning false stops the enumeration.
        /// </summary>
        public delegate bool OnProfileDelegate(string profile);

        /// <summary>
        /// Whether Outlook is registered as a mail client on this machine.
        /// </summary>
        public static bool IsInstalled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MailClientKey))
                {
                    return key != null;
                }
            }
        }

        /// <summary>
        /// Calls onProfile for each MAPI profile of the current user until it returns false.
        /// </summary>
        public static void EnumProfiles(OnProfileDelegate onProfile)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfilesKey))
            {
                if (key == null) return;

                foreach (string profile in key.GetSubKeyNames())
                {
                    if (!onProfile(profile)) break;
                }
            }
        }
    }
}
