/*
 * Reads installer-written settings from a machine-wide registry key and keeps a per-user UI
 * culture under the current user's key. From these it derives culture objects, the thread UI
 * culture, a year-less date-time format and the assembly version. Registry reads fall back to
 * fixed defaults when a value is missing or empty, and most culture helpers signal failure with an
 * empty string or null instead of throwing.
 */
using System;
using Microsoft.Win32;
using System.Globalization;
using cdslog;
using System.Threading;

namespace cdscommon
{
    public class cdsInstallerSettings
    {
        private const string RegKey = @"HKEY_LOCAL_MACHINE\Software\Jalvatro\Desktop";
        private const string RegKeyUser = @"HKEY_CURRENT_USER\Software\Jalvatro\Desktop";
        private const string RegValCulture = "Culture";
        private const string RegValVendorName = "VendorName";
        private const string RegValLocale = "InstallerLocale";
        private const string RegValVendorNameDefault = "Jalvatro;Jalvatro";
        private const string RegLocaleDefault = "1033";

        /// <summary>
        /// The stored value is a decimal LCID: "1033" parses to 1033, whose culture name "en-US"
        /// becomes "en_US". A non-numeric value makes int.Parse throw, and nothing here catches it.
        /// </summary>
        public static string GetLocalePosix()
        {
            string s = Registry.GetValue(RegKey, RegValLocale, RegLocaleDefault) as string;
            // GetValue returns null when the key is absent, and the as-cast gives null for
            // non-string values; both cases, like an empty string, fall back to the default.
            if (string.IsNullOrEmpty(s))
            {
                s = RegLocaleDefault;
            }
            int lcid = int.Parse(s);
            CultureInfo ci = new CultureInfo(lcid);
            return ci.ToString().Replace('-', '_');
        }

        public static string GetVN()
        {
            string s = Registry.GetValue(RegKey, RegValVendorName, RegValVendorNameDefault) as string;
            if (string.IsNullOrEmpty(s))
            {
                s = RegValVendorNameDefault;
            }
            return s;
        }

        public static string Culture
        {
            get
            {
                try
                {
                    // Can return null rather than an empty string when the key itself does not
                    // exist, so callers test the result with IsNullOrEmpty.
                    return Registry.GetValue(RegKeyUser, RegValCulture, String.Empty) as string;
                }
                catch
                { 
                }
                return String.Empty;
            }
            set
            {
                try
                {
                    Registry.SetValue(RegKeyUser, RegValCulture, value, RegistryValueKind.String);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns null with an empty name when the culture string is not recognized. The name is
        /// the requested culture's native name with its first letter uppercased under that
        /// culture's casing rules, and it is taken before any neutral-to-specific conversion.
        /// </summary>
        public static CultureInfo GetCultureInfo(string culture, out string name)
        {
            name = String.Empty;

            try
            {
                CultureInfo ci = new CultureInfo(culture);
                name = ci.NativeName;
                try
                {
                    if (name.Length > 0) name = Char.ToUpper(name[0], ci) + name.Substring(1);
                }
                catch
                { 
                }
                //Correct neutral culture to specific: e.g. fr to fr-FR, will not work without it
                try
                {
                    if (ci.IsNeutralCulture) ci = new CultureInfo(ci.KeyboardLayoutId);
                }
                catch
                { 
                }
                return ci;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Follows the same steps as the string overload, keyed by a culture identifier.
        /// </summary>
        public static CultureInfo GetCultureInfo(int culture, out string name)
        {
            name = String.Empty;
            try
            {
                CultureInfo ci = new CultureInfo(culture);
                name = ci.NativeName;
                try
                {
                    if (name.Length > 0) name = Char.ToUpper(name[0], ci) + name.Substring(1);
                }
                catch
                {
                }
                //Correct neutral culture to specific: e.g. fr to fr-FR, will not work without it
                try
                {
                    if (ci.IsNeutralCulture) ci = new CultureInfo(ci.KeyboardLayoutId);
                }
                catch
                {
                }
                return ci;
            }
            catch
            { 
            }
            return null;
        }


        /// <summary>
        /// An unrecognized stored culture makes this property null rather than falling back to the
        /// current culture, which is why ApplyUICulture checks for null.
        /// </summary>
        public static CultureInfo CultureInfo
        { 
            get 
            {
                string name = Culture;
                if (!string.IsNullOrEmpty(name))
                {
                    return GetCultureInfo(name, out name);
                }

                return System.Globalization.CultureInfo.CurrentCulture;
            }
        }

        public static void ApplyUICulture()
        { 
            using (cdsLogScope ls = cdsLogScope.CurrentLogScope)
            {
                CultureInfo ci = CultureInfo;
                if (ci != null)
                {
                    // Only the calling thread's UI culture changes. The log line records whichever
                    // culture is in effect afterwards, whether or not it changed.
                    Thread.CurrentThread.CurrentUICulture = ci;
                }
                cdsout.LogInfo(Thread.CurrentThread.CurrentUICulture.EnglishName + " : " + Thread.CurrentThread.CurrentUICulture.LCID);
            }
        }

        public static string CustomShortDateTimeFormat
        {
            get
            {

                try
                {
                    CultureInfo ci = System.Globalization.CultureInfo.CurrentUICulture;

                    System.Globalization.DateTimeFormatInfo dtfi = ci.DateTimeFormat;
                    if (dtfi != null)
                    {
                        string date = dtfi.ShortDatePattern;
                        string dateSeparator = dtfi.DateSeparator;
                        
                        // Removing the year together with an adjacent separator first avoids
                        // leaving a dangling separator. For example, en-US "M/d/yyyy" loses
                        // "/yyyy" to give "M/d", and with "h:mm tt" the result is "M/d h:mm tt".
                        // Patterns with only a two-digit year keep it.
                        string yyyy = "yyyy";

                        //replace /yyyy
                        date = date.Replace(dateSeparator + yyyy, string.Empty);
                        //replace yyyy/
                        date = date.Replace(yyyy + dateSeparator, string.Empty);
                        //replace yyyy
                        date = date.Replace(yyyy, string.Empty);

                        return string.Format("{0} {1}", date, dtfi.ShortTimePattern);
                    }
                }
                catch
                {
                }

                // On any failure, the standard general date/time format specifier is used instead.
                return "g";
            }
        }

        /// <summary>
        /// This is the version of the assembly containing this code, not necessarily that of the
        /// process entry assembly.
        /// </summary>
        public static Version InternalVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
        }
    }
}
