/*
 * Drives cdsInstallerSettings through the registry and the thread's UI culture. The tests set
 * values under one product key in HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER and restore them in
 * finally blocks. Asserts made after cleanup check the defaults used when the values are absent.
 */
using System.Globalization;
using System.Threading;
using cdscommon;
using Microsoft.Win32;
using Xunit;

public class InstallerSettingsTests
{
    private const string Key = @"Software\Jalvatro\Desktop";

    private static void SetValue(RegistryKey root, string name, string value)
    {
        using (RegistryKey key = root.CreateSubKey(Key))
        {
            // Null deletes the value. The false argument stops a missing value from throwing, so
            // cleanup still works when a test failed before setting it.
            if (value == null) key.DeleteValue(name, false);
            else key.SetValue(name, value);
        }
    }

    [Fact]
    public void LocaleAndVendorNameFromRegistryOrDefaults()
    {
        try
        {
            SetValue(Registry.LocalMachine, "InstallerLocale", "1031");
            SetValue(Registry.LocalMachine, "VendorName", "Acme;Filter");
            // The stored locale is expected back in POSIX form with an underscore, and the vendor
            // value comes back unchanged, semicolon included.
            Assert.Equal("de_DE", cdsInstallerSettings.GetLocalePosix());
            Assert.Equal("Acme;Filter", cdsInstallerSettings.GetVN());
        }
        finally
        {
            SetValue(Registry.LocalMachine, "InstallerLocale", null);
            SetValue(Registry.LocalMachine, "VendorName", null);
        }
        // With both values deleted the defaults apply: en_US, and a vendor string made of the same
        // name twice joined by a semicolon.
        Assert.Equal("en_US", cdsInstallerSettings.GetLocalePosix());
        Assert.Equal("Jalvatro;Jalvatro", cdsInstallerSettings.GetVN());
    }

    [Fact]
    public void StoredCultureDecidesTheUICulture()
    {
        CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
        try
        {
            // The finally block deletes a Culture value under HKEY_CURRENT_USER, so setting
            // Culture is expected to persist there.
            cdsInstallerSettings.Culture = "fr";
            cdsInstallerSettings.ApplyUICulture();
            // The neutral name fr is expected to become the specific culture fr-FR on the current
            // thread.
            Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);

            string name;
            cdsInstallerSettings.GetCultureInfo("fr", out name);
            // The out parameter is expected to carry the culture's display name in its own
            // language.
            Assert.Equal("Français", name);

            cdsInstallerSettings.Culture = "no-such-culture";
            // An unknown culture name gives null rather than throwing.
            Assert.Null(cdsInstallerSettings.CultureInfo);
        }
        finally
        {
            SetValue(Registry.CurrentUser, "Culture", null);
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }
        // Once the stored value is gone, CultureInfo falls back to the current culture.
        Assert.Equal(CultureInfo.CurrentCulture, cdsInstallerSettings.CultureInfo);
    }

    [Theory]
    [InlineData("M/d/yyyy")]
    [InlineData("yyyy/M/d")]
    public void ShortDateTimeFormatDropsTheYear(string shortDate)
    {
        CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
        // A writable clone is needed because cultures returned by GetCultureInfo are read-only.
        CultureInfo ci = (CultureInfo)CultureInfo.GetCultureInfo("en-US").Clone();
        ci.DateTimeFormat.ShortDatePattern = shortDate;
        ci.DateTimeFormat.ShortTimePattern = "h:mm tt";
        try
        {
            Thread.CurrentThread.CurrentUICulture = ci;
            // Both date orders must reduce to month/day followed by the short time pattern, so the
            // year is removed whatever its position.
            Assert.Equal("M/d h:mm tt", cdsInstallerSettings.CustomShortDateTimeFormat);
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }
    }
}
