/*
 * Keeps one shared Redemption RDOSession per MAPI profile, keyed by the upper-cased profile name
 * and reference counted, so callers asking for the same profile get the same session.
 * ObtainSession creates and logs on a session on first request, or adds a reference to the stored
 * one. Each ReleaseSession call drops one reference, and the last release logs off, releases the
 * COM object and removes the entry. A separate utility session, created only when Outlook is
 * installed, is used just to read the profile list and the default profile, with registry
 * enumeration as the fallback. Shutdown disposes every stored session whatever its count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Redemption;

namespace cdscommon
{
    /// <summary>
    /// The process-wide instance is exposed through Default; other instances can be built with the
    /// public constructor, and each keeps its own sessions and utility session.
    /// </summary>
    public class RdoSessionManager : IDisposable
    {
        public RdoSessionManager()
        {
            try
            {
                // we're fault tolerant
                if (MapiCOM.Outlook.IsInstalled)
                {
                    // The utility session is never logged on in this class; it is only used to
                    // read Profiles.
                    m_utilitySession = new RDOSessionClass();
                }
            }
            catch (Exception ex)
            {
                // Construction does not throw from this block: m_utilitySession stays null, which
                // makes DefaultProfileName return null and ProfileNames fall back to the registry.
                cdslog.cdsout.LogError(ex);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified profile name has an existing session.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        /// <returns>
        /// 	<c>true</c> if a session exists; otherwise, <c>false</c>.
        /// </returns>
        public bool SessionExists(string profileName)
        {
            // Names are matched by upper-casing, so "Outlook" and "OUTLOOK" find the same entry; a
            // null name throws NullReferenceException.
            return m_sessions.ContainsKey(profileName.ToUpper());
        }

        /// <summary>
        /// Gets the default profile name from the registry.
        /// </summary>
        private string RegistryBasedDefaultProfileName
        {
            get
            {
                return RegistryHelper.GetString(false,
                    @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles",
                    "DefaultProfile",
                    null);
            }
        }

        /// <summary>
        /// Gets the name of the default profile.
        /// </summary>
        /// <value>The name of the default profile.</value>
        public string DefaultProfileName
        {
            get
            {
                RDOProfiles profiles = null;
                // Returns null when there is no utility session, when Profiles is null, or when
                // any exception is thrown; the Profiles object is released in finally on every
                // path so no reference outlives the getter.
                try
                {
                    if (m_utilitySession != null)
                        profiles = m_utilitySession.Profiles;

                    return (profiles != null ? profiles.DefaultProfileName : null);
                }
                catch (COMException ex)
                {
                    cdslog.cdsout.LogError(ex);
                    return null;
                }
                catch (Exception ex)
                {
                    cdslog.cdsout.LogError(ex);
                    return null;
                }
                finally
                {
                    if (profiles != null)
                        Marshal.ReleaseComObject(profiles);
                }
            }
        }

        /// <summary>
        /// Returns a list of profile names in the registry.
        /// </summary>
        private string[] RegistryBasedProfileNames
        {
            get
            {
                List<string> profiles = new List<string>();

                // Each name the enumerator passes to the callback is appended in the order given;
                // the callback returns true every time.
                MapiCOM.Outlook.OnProfileDelegate OnEnumProfile = delegate(string profile)
                {
                    profiles.Add(profile);
                    return true;
                };

                MapiCOM.Outlook.EnumProfiles(OnEnumProfile);

                return profiles.ToArray();
            }
        }

        /// <summary>
        /// Gets the list of profile names.
        /// </summary>
        /// <value>The profile names.</value>
        public string[] ProfileNames
        {
            get
            {
                RDOProfiles profiles = null;

                // Profiles read from the utility session take precedence; the registry list is
                // used when there is no utility session or when reading them throws.
                try
                {
                    if (m_utilitySession != null)
                        profiles = m_utilitySession.Profiles;

                    // Read through DefaultProfileName, which fetches and releases its own Profiles
                    // object, separate from the one iterated below.
                    string defaultProfile = DefaultProfileName;
                    List<string> result = new List<string>();

                    if (profiles == null)
                        return RegistryBasedProfileNames;

                    foreach (string profile in profiles)
                    {
                        // The default profile moves to the front and the rest keep their order,
                        // e.g. A, B, C with default B gives B, A, C; the comparison is
                        // case-sensitive, and with a null default nothing moves.
                        if (defaultProfile == profile)
                        {
                            result.Insert(0, profile);
                        }
                        else
                        {
                            result.Add(profile);
                        }
                    }

                    return result.ToArray();
                }
                catch (COMException ex)
                {
                    cdslog.cdsout.LogError(ex);
                    return RegistryBasedProfileNames;
                }
                catch (Exception ex)
                {
                    cdslog.cdsout.LogError(ex);
                    return RegistryBasedProfileNames;
                }
                finally
                {
                    if (profiles != null)
                        Marshal.ReleaseComObject(profiles);
                }
            }
        }

        /// <summary>
        /// Obtains the default profile session.
        /// </summary>
        /// <param name="ensureLoggedOn">if set to <c>true</c> [ensure logged on].</param>
        public RDOSession ObtainDefaultProfileSession(bool ensureLoggedOn)
        {
            // DefaultProfileName may be null here; ObtainSession then reads it once more and
            // returns null if it is still missing.
            return ObtainSession(DefaultProfileName, ensureLoggedOn);
        }

        /// <summary>
        /// Obtains the specified profile session.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        /// <param name="ensureLoggedOn">if set to <c>true</c> [ensure logged on].</param>
        public RDOSession ObtainSession(string profileName, bool ensureLoggedOn)
        {
            // Missing.Value fills the optional COM parameters of Logon that are not supplied.
            Object missing = System.Reflection.Missing.Value;

            // The lock serialises lookup, creation and logon, so two threads asking for the same
            // profile end up sharing one entry.
            lock (m_sessions)
            {
                // With no default profile found there is no session to obtain, so null is returned
                // as for a failed logon.
                if (profileName == null)
                    profileName = DefaultProfileName;
                if (profileName == null)
                    return null;

                string profileKeyName = profileName.ToUpper();

                if (!m_sessions.ContainsKey(profileKeyName))
                {
                    RDOSession session = null;

                    try
                    {
                        // The return value is ignored; the apartment state cannot change once it
                        // is set, so a thread already in STA goes on in STA. Mono refuses the call
                        // on any started thread with ThreadStateException; the thread goes on as it is.
                        try { System.Threading.Thread.CurrentThread.TrySetApartmentState(System.Threading.ApartmentState.MTA); }
                        catch (System.Threading.ThreadStateException) { }
                        // A new session is logged on whatever ensureLoggedOn says, and its entry
                        // starts with one reference held by this caller.
                        session = new RDOSessionClass();
                        session.Logon(profileName, missing, missing, true, missing, missing);
                        m_sessions[profileKeyName] = new RdoSessionEntry(profileName, session);

                        return session;
                    }
                    catch (COMException ex)
                    {
                        // Only COMException is handled here. Nothing is stored, so the next call
                        // for this profile tries a fresh session; the half-made session is logged
                        // off if possible and its COM object released.
                        cdslog.cdsout.LogError(ex);

                        if (session != null)
                        {
                            try { session.Logoff(); }
                            catch { }
                            Marshal.ReleaseComObject(session);
                            GC.Collect();
                        }

                        return null;
                    }
                }
                else
                {
                    RdoSessionEntry entry = m_sessions[profileKeyName];

                    try
                    {
                        // A stored session is logged on again only when asked and it reports being
                        // logged off; a failure is logged and the session is still returned with
                        // its reference added.
                        if (ensureLoggedOn && !entry.Session.LoggedOn)
                        {
                            entry.Session.Logon(profileName, missing, missing, true, missing, missing);
                        }
                    }
                    catch (COMException ex)
                    {
                        cdslog.cdsout.LogError(ex);
                    }

                    // Each return of a stored session adds one reference that the caller must
                    // match with a ReleaseSession call.
                    entry.AddReference();
                    return entry.Session;
                }
            }
        }

        /// <summary>
        /// Releases the specified profile session if there are no other references to it.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        public void ReleaseSession(string profileName)
        {
            string profileKeyName;
            bool lastReferenceReleased;

            lock (m_sessions)
            {
                // Set before being passed by ref; ReleaseReference sets it true only when the
                // count reaches zero.
                lastReferenceReleased = false;

                profileKeyName = profileName.ToUpper();

                // An unknown name is ignored. Example: after two ObtainSession calls the count is
                // 2; the first release leaves 1 and keeps the session, the second reaches 0 and
                // logs it off.
                if (m_sessions.ContainsKey(profileKeyName))
                {
                    m_sessions[profileKeyName].ReleaseReference(ref lastReferenceReleased);

                    if (lastReferenceReleased)
                    {
                        // The entry is disposed before removal, so logoff and COM release happen
                        // while the lock is still held.
                        m_sessions[profileKeyName].Dispose();
                        m_sessions.Remove(profileKeyName);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the specified session.
        /// </summary>
        /// <param name="session">The session.</param>
        public void ReleaseSession(RDOSession session)
        {
            try
            {
                // A null session, or a manager whose m_sessions was cleared by Shutdown, does
                // nothing; any exception from lookup or release is swallowed.
                if (session != null && m_sessions != null)
                {
                    string keyFound = null;

                    lock (m_sessions)
                    {
                        foreach (string key in m_sessions.Keys)
                        {
                            // Matched by object reference, so only a session object handed out by
                            // this manager is found.
                            if (m_sessions[key].Session == session)
                            {
                                keyFound = key;
                                break;
                            }
                        }
                    }

                    // Goes through the name overload, which takes the lock again and does the
                    // reference counting.
                    if (keyFound != null)
                        ReleaseSession(keyFound);
                }
            }
            catch { }
        }

        /// <summary>
        /// Shutdowns and releases all sessions. No further calls should be made to other methods.
        /// </summary>
        public void Shutdown()
        {
            Dictionary<string, RdoSessionEntry> sessionsCopy = m_sessions;
            m_sessions = null;

            // A second call finds the field already null and has nothing left to dispose.
            if (sessionsCopy == null)
                return;

            // Entries are disposed whatever their reference count, so callers still holding one
            // keep a logged-off, released session.
            foreach (RdoSessionEntry session in sessionsCopy.Values)
            {
                session.Dispose();
            }
        }

        public void Dispose()
        {
            this.Shutdown();

            // The utility session is only released, not logged off, as it is never logged on in
            // this class.
            if (m_utilitySession != null)
                Marshal.ReleaseComObject(m_utilitySession);
        }

        /// <summary>
        /// Built when the type is first used, which also creates the utility session if Outlook is
        /// installed.
        /// </summary>
        public static RdoSessionManager Default
        {
            get { return s_defaultInstance; }
        }

        #region RdoSessionEntry

        /// <summary>
        /// Pairs one profile's session with its reference count; the count starts at 1 for the
        /// caller that created it.
        /// </summary>
        private class RdoSessionEntry : IDisposable
        {
            public RdoSessionEntry(string profileName, RDOSession session)
            {
                m_profileName = profileName;
                m_session = session;
                m_refCount = 1;
            }

            public void AddReference()
            {
                System.Threading.Interlocked.Add(ref m_refCount, 1);
            }

            /// <summary>
            /// Decrements by one and reports whether the count reached zero; disposing is left to
            /// the caller.
            /// </summary>
            public void ReleaseReference(ref bool lastReferenceReleased)
            {
                System.Threading.Interlocked.Decrement(ref m_refCount);
                lastReferenceReleased = (m_refCount == 0);
            }

            public RDOSession Session
            {
                get { return m_session; }
            }

            public void Dispose()
            {
                if (m_session != null)
                {
                    RDOSession session = m_session;
                    // The field is cleared first, so a second Dispose finds it null and does
                    // nothing.
                    m_session = null;

                    try
                    {
                        cdslog.cdsout.LogInfo("logoff session");
                        session.Logoff();
                        cdslog.cdsout.LogInfo("logoff session complete");
                    }
                    catch (Exception ex)
                    {
                        // A logoff failure is logged and the COM release below is still attempted;
                        // release failures are ignored.
                        cdslog.cdsout.LogError(ex);
                    }

                    try
                    {
                        cdslog.cdsout.LogInfo("releasing session ptr");
                        Marshal.ReleaseComObject(session);
                        cdslog.cdsout.LogInfo("releasing session ptr complete");
                    }
                    catch
                    {
                    }
                    

                    GC.Collect();
                }
            }

            private int m_refCount;
            private RDOSession m_session;
            private string m_profileName;
        }
        #endregion

        private Dictionary<string, RdoSessionEntry> m_sessions = new Dictionary<string, RdoSessionEntry>();
        private RDOSession m_utilitySession = null;

        private static RdoSessionManager s_defaultInstance = new RdoSessionManager();
    }
}
