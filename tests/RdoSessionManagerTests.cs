/*
 * Exercises RdoSessionManager against MAPI profile keys created in HKEY_CURRENT_USER. WithProfiles
 * adds Home and Work, runs a test and then removes them. The tests show that sessions are shared
 * per profile name and counted, and that they are logged off when their count reaches zero or on
 * Shutdown.
 */
using System.Linq;
using cdscommon;
using Microsoft.Win32;
using Redemption;
using Xunit;

public class RdoSessionManagerTests
{
    private const string ProfilesKey = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";

    private static void WithProfiles(System.Action test)
    {
        Registry.CurrentUser.CreateSubKey(ProfilesKey + @"\Home").Close();
        Registry.CurrentUser.CreateSubKey(ProfilesKey + @"\Work").Close();
        try
        {
            test();
        }
        finally
        {
            // The false argument ignores keys that are already gone, so cleanup does not throw
            // over a missing key.
            Registry.CurrentUser.DeleteSubKeyTree(ProfilesKey + @"\Home", false);
            Registry.CurrentUser.DeleteSubKeyTree(ProfilesKey + @"\Work", false);
        }
    }

    [Fact]
    public void ProfileNamesFromTheRegistry()
    {
        // Mono's registry keeps key names in lower case and in no set order.
        WithProfiles(() => Assert.Equal(new[] { "home", "work" }, new RdoSessionManager().ProfileNames.Select(p => p.ToLower()).OrderBy(p => p)));
    }

    [Fact]
    public void SessionsAreCountedPerProfile()
    {
        WithProfiles(() =>
        {
            RdoSessionManager manager = new RdoSessionManager();
            // Without Outlook there is no default profile, so there is no default session.
            Assert.Null(manager.ObtainDefaultProfileSession(true));
            RDOSession session = manager.ObtainSession("Work", true);
            // Profile names match without regard to case, so the second request returns the same
            // session object.
            Assert.Same(session, manager.ObtainSession("work", true));
            Assert.True(session.LoggedOn);
            Assert.True(manager.SessionExists("WORK"));

            // Two obtains need two releases. After the first release the session still exists;
            // after the second it is removed and logged off.
            manager.ReleaseSession("Work");
            Assert.True(manager.SessionExists("work"));
            manager.ReleaseSession("Work");
            Assert.False(manager.SessionExists("Work"));
            Assert.False(session.LoggedOn);

            session = manager.ObtainSession("Home", true);
            manager.ObtainSession("Home", true);
            // Releasing by session object counts down in the same way as releasing by profile
            // name.
            manager.ReleaseSession(session);
            Assert.True(session.LoggedOn);
            manager.ReleaseSession(session);
            Assert.False(manager.SessionExists("Home"));
            Assert.False(session.LoggedOn);
        });
    }

    [Fact]
    public void ShutdownLogsEverySessionOff()
    {
        WithProfiles(() =>
        {
            RdoSessionManager manager = new RdoSessionManager();
            RDOSession home = manager.ObtainSession("Home", true);
            RDOSession work = manager.ObtainSession("Work", true);
            // Work is obtained twice, yet a single Shutdown logs it off without any matching
            // releases.
            manager.ObtainSession("Work", true);

            manager.Shutdown();

            Assert.False(home.LoggedOn);
            Assert.False(work.LoggedOn);
        });
    }
}
