/*
 * Sets CDS_WINDOWS_VERSION to a version string and checks the WindowsVersion flags and address
 * book name against it. In these cases 6.0 sets only the Vista flag, 6.1 sets both Vista and 7,
 * and 5.1 sets XP. A fourth field of 3, or no value at all, clears every flag. Windows Contacts is
 * expected only where the Vista flag holds.
 */
using System;
using cdscommon;
using Xunit;

public class WindowsVersionTests
{
    [Theory]
    [InlineData("6.1.7601.1", true, true, false, "Windows Contacts")]
    [InlineData("6.0.6000.1", true, false, false, "Windows Contacts")]
    [InlineData("6.1.7601.3", false, false, false, "Microsoft Outlook Express")]
    [InlineData("5.1.2600.1", false, false, true, "Microsoft Outlook Express")]
    [InlineData("5.2.3790.3", false, false, false, "Microsoft Outlook Express")]
    [InlineData(null, false, false, false, "Microsoft Outlook Express")]
    public void VersionChecks(string version, bool vista, bool seven, bool xp, string addressBook)
    {
        Environment.SetEnvironmentVariable("CDS_WINDOWS_VERSION", version);
        try
        {
            Assert.Equal(vista, WindowsVersion.IsWindowsVistaAndUp);
            Assert.Equal(seven, WindowsVersion.IsWindows7AndUp);
            Assert.Equal(xp, WindowsVersion.IsWindowsXP);
            Assert.Equal(addressBook, WindowsVersion.AddressBookName);
        }
        finally
        {
            // Clearing the variable keeps later cases from seeing this case's version.
            Environment.SetEnvironmentVariable("CDS_WINDOWS_VERSION", null);
        }
    }
}
