using Microsoft.Win32;

namespace cdscommon
{
    public abstract class RegistryHelper
    {
        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE when localMachine is true, else under
        /// HKEY_CURRENT_USER; a missing key or value, or one that is not a string, gives defaultValue.
        /// </summary>
        public static string GetString(bool localMachine, string keyName, string valueName, string defaultValue)
        {
            RegistryKey root = localMachine ? Registry.LocalMachine : Registry.CurrentUser;
            using (RegistryKey key = root.OpenSubKey(keyName))
            {
                string s = (key != null) ? key.GetValue(valueName) as string : null;
                return (s != null) ? s : defaultValue;
            }
        }
    }
}
