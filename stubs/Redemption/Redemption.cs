// Stand-in for the Redemption RDO COM library (Outlook's MAPI sessions), which needs Windows,
// COM and Outlook. It holds only the members cdscommon calls: a session is marked logged on to a
// profile, and the profiles are read from the registry, where MAPI keeps them.
using System.Collections;
using Microsoft.Win32;

namespace Redemption
{
    public interface RDOSession
    {
        void Logon(object ProfileName, object Password, object ShowDialog, object NewSession, object ParentWindowHandle, object NoMailbox);
        void Logoff();
        bool LoggedOn { get; }
        RDOProfiles Profiles { get; }
    }

    public interface RDOProfiles : IEnumerable
    {
        string DefaultProfileName { get; }
    }

    public class RDOSessionClass : RDOSession
    {
        private string m_profileName;

        public void Logon(object ProfileName, object Password, object ShowDialog, object NewSession, object ParentWindowHandle, object NoMailbox)
        {
            m_profileName = (string)ProfileName;
        }

        public void Logoff()
        {
            m_profileName = null;
        }

        public bool LoggedOn
        {
            get { return m_profileName != null; }
        }

        public RDOProfiles Profiles
        {
            get { return new RDOProfilesClass(); }
        }
    }

    /// <summary>
    /// The MAPI profiles: the subkeys of the Profiles key, whose DefaultProfile value names the
    /// default one.
    /// </summary>
    internal class RDOProfilesClass : RDOProfiles
    {
        private const string ProfilesKey = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";

        public string DefaultProfileName
        {
            get { return Registry.GetValue(@"HKEY_CURRENT_USER\" + ProfilesKey, "DefaultProfile", null) as string; }
        }

        public IEnumerator GetEnumerator()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfilesKey))
            {
                return (key != null ? key.GetSubKeyNames() : new string[0]).GetEnumerator();
            }
        }
    }
}
