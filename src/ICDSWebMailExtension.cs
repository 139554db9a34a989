namespace cdscommon
{
	using System;
	using System.Drawing;
    using System.Collections.Generic;
    using System.Windows.Forms;
	using System.Security.Cryptography.X509Certificates;

  /// <summary>
  /// For hiding en existing account
  /// </summary>
  public enum HideReason
  {
    HiddenByUserAction = 0,	// casual user hide, maybe transient, should not terminate active connections maintained by the plugin
    Shutdown,						    // the user is modifying, starting, or stopping the windows service, command may come through even on mail viewing
    ProcessShutdown,				// we're shutting down because the host process is shutting down
    Other
  };

  public enum ServerType
  {
    /// <summary>
    /// Explicit values keep the numbers stable if this enum is stored or passed across the plugin
    /// boundary. Reordering the members would change a stored account's type.
    /// </summary>
    IMAP = 0,
    POP3 = 1,
    STORAGE = 2,
  }

  /// <summary>
  /// ICDSWebMailExtension is a dll interface to plugins that manage mail fetching from Internet. The adapter will create an
  /// instance of the dll and call it's CreateInstance function to create an implementer. </summary>
  public interface ICDSWebMailExtension
  {
    ServerType ServerType
    {
      get;
    }

    /// <summary>To configure a new account, an object of this class is created first and any necessary configuration
    /// dialogs (if displaying in UI) are implemented by the object. Once these are done, the system will create
    /// and call CreateConfigString to generate an identifier that will be associated with account forever after.
    /// The CDSLocalComRelay will have to be able to Initialize a plugin using this string, while outlookaddin, via
    /// oregistry, will need to display the profile string in its list box. So the Outcall class -produced string
    /// should not be too long - 256 chars should be safe.</summary>
    string CreateConfigString(string email, string password);

		/// <summary>
		/// @return true if the test migth have modified the config string
		/// </summary>
		bool TestConfiguration(ref string configString, ICDSTestConsole console, ICDSPluginSite site, UserControl parent);
		/// <summary>
		/// The flags state whether the new plugin object is created for first-time setup of an
		/// account and whether it starts enabled.
		/// </summary>
		ICDSPlugin CreateInstance(CreateInstanceFlags flags);
  }

  public enum ActivationResult
  {
    Success = 0,
    CodeAlreadyInUse,
    InvalidCode,
    ConnectFailed,
    NoMoreLicenses,
    LicenseDisabledByOwner,
    /// <summary>
    /// The explicit 8 leaves values 6 and 7 unassigned, so SubscriptionExpired is 9. Values cross
    /// the plugin boundary as numbers; add new members only after the last one so existing values
    /// keep their meaning.
    /// </summary>
    UnknownError = 8,
    SubscriptionExpired,
  }

  public enum LicenseStatus
  {
    /// <summary>
    /// Unknown is 0 so that an unset LicenseStatus, or an out value left unassigned after a failed
    /// query, never reads as Trial or Paid.
    /// </summary>
    Unknown = 0,
    Disabled,
    Trial,
    Paid
  }

	public interface ICdsAccountItem
	{
    string Name { get; }
		string Id { get; }
    bool Selected { get; set; }
    bool IsDefault { get; }
  }

	public interface ICdsProfileItem
	{
		string Name { get; }
		string Id { get; }
    bool IsDefault { get; }
		bool AccountsSelected { get; }
		IEnumerable<ICdsAccountItem> AccountItems { get; }
	}

  public interface ICdsProfileAccountInfo : IDisposable
  {
		IEnumerable<ICdsProfileItem> Profiles { get; }
    /// <summary>
    /// Writes the account selections made through Selected back to the source. Call it before
    /// Dispose.
    /// </summary>
    void Apply();
  }

  public interface ICDSPluginEUI
  {
    string LinkText
    {
      get;
    }

    void OnLinkClicked();

    /// <summary>
    /// Tells the plugin it should save anmy outstanding changes and clean up. the control has already been disposed prior to call
    /// </summary>
    void Hide(HideReason reason);
  }

  public interface ICDSPluginEUI2
  {
		/// <summary>
		/// windowHandle is used as the owner window for any UI shown. When singleOnly is true, the
		/// call is restricted to a single selection.
		/// </summary>
		ICdsProfileAccountInfo GetProfileAccountInfo(IntPtr windowHandle, bool singleOnly);
	}

  public interface ICDSMessageCheckCallback
  {
    void MessageCheckCallback(string callbackData, string rfc822, MessageDisposition verdict);
  }

  /// <summary>
  /// Support for ongoing stat tracking
  /// </summary>
  public enum StatType
  {
    /// <summary>
    /// The numeric value identifies the counter in TickStat and GetStatValue, so keep the existing
    /// values when adding new counters.
    /// </summary>
    Checked = 0,
    Caught,
    Blocked,
    Unblocked,
  }

  /// <summary>
  /// Err reporting here provides a way to record a single message for status page diagnosis.
  /// Some hooking  mechanisms, such as COM, deliberately do not log failures if they're transient
  /// so instead they may consider reporting them here.</summary>
  public enum ErrorReportFacility
  {
    None = 0,
    /// <summary>
    /// Facilities are spaced by 100, which leaves room to insert related facilities without
    /// renumbering values that callers may already store.
    /// </summary>
    Spamnet = 100,
    Imap = 200,
    Pop = 300,
    Mapi = 400,
    Other = 1000,
  }

  /// <summary>
  /// Implementations marshal callbacks onto the main UI thread. InvokeOnMainThread blocks and
  /// returns the result of the delegate, while BeginInvokeOnMainThread returns without waiting.
  /// </summary>
  public interface IThreadInvoker
  {
    bool InvokeRequired { get; }
    object InvokeOnMainThread(Delegate callback, params object[] parameters);
    void BeginInvokeOnMainThread(Delegate callback, params object[] parameters);
  }

	/// <summary>This interface does not need to be thread safe. The PluginManager defines a library-wide static
	/// MainThreadSynchronizationContext object that is accessable to be able to marshal themselves back onto the main thread.</summary>
	public interface ICDSPluginSite : IThreadInvoker
	{
		MessageDisposition CheckMessage(string accountID, string rfc822, bool isRecheck);
    /// <summary>
    /// callbackData is not read here. It is handed back unchanged in MessageCheckCallback so the
    /// caller can match each verdict to its request.
    /// </summary>
    void QueueCheckMessage(string accountID, string rfc822, ICDSMessageCheckCallback callback, string callbackData, bool isRecheck);
    bool QueueAssertMessage(string accountID, string rfc822, MessageDisposition disposition);

    /// <summary>
    /// Send a plugin-scope command to the control panel plugin.
    /// Note if this fails it may throw a COMException.
    /// </summary>
    bool PluginCommand(string plugin, string cmd, out string info);

		void NotifyUserWithMessage(string title, string message, UserMessageType type);
		void UpdateMenu(ICDSPlugin plugin, string sXML);
		void GotoURL(string sURL);
		bool QueryUserRating(out int Rating);
    /// <summary>
    /// The out values are meaningful only when the call returns true.
    /// </summary>
    bool QueryLicenseState(out LicenseStatus LicenseStatus, out int TrialDaysLeft, out int MessageId);
    bool QueryLegacyLicenseState(out LicenseStatus LicenseStatus);
    LicenseStatus LastLicenseStatus { get; }
    ActivationResult ActivateLicense(string machineName, string activationCode);
    string QueryProperty(string Property);
    void TickStat(string accountID, StatType type, long delta);
    long GetStatValue(string accountID, StatType type);
    void ReportError(string accountID, string error, ErrorReportFacility facility);
    bool GetLastReportedError(string accountID, out string error, out ErrorReportFacility facility);

    /// <summary>
    /// Start an account that does periodic mail checking, such as a pop mail account. </summary>
    void StartAccount(string accountID);

    /// <summary>
    /// Stop an account</summary>
    void StopAccount(string accountID);

		void SaveAccountConfiguration(string accountID);
			
    event EventHandler OnInternetAvailable;
    event EventHandler OnInternetNotAvailable;

    bool NotifyIconVisible
    {
      get;
      set;
    }
	}

	public interface ICDSTestConsole
	{
		void OutputMessage(string sMessage, bool bClearScreen);
		void OutputFailureMessage(string sMessage);
	}

	public enum UserMessageType
	{
		ActiveNotification = 0,
    PassiveNotification = 1,
    ClearNotification = 2,
    ActiveWarningNotification = 3,
    ActiveErrorNotification = 4,
    DebugNotification = 5,
	}

  /// x create instance flags for creating a new plugin object supporting an account
  [Flags]
	public enum CreateInstanceFlags
	{
    /// <summary>
    /// These are bit values combined with |. Test them with HasFlag or a mask, never with ==,
    /// because InitialSetup | Enabled equals 3.
    /// </summary>
    None = 0,
    InitialSetup = 0x01,
    Enabled = 0x02,
  }


	/// <summary>
	/// Implemented by each plugin to interface with spam modules. Adapters and plugins are no threaded.
	/// A plugin has acces to the ICDSPluginSite interface of the ICdsPluginSite object passed to the Initialize function.
	/// </summary>
	public interface ICDSPlugin
	{
    /// <summary>
    /// This is the plugin's chance to do whatever is neccessary to start
    /// functioning. after initialization, the plugin may be can be paused or
    /// resumed any number of times.</summary>
		bool Initialize(ICDSPluginSite site, string accountID, string configPath);
    void Shutdown();

		ICDSPluginSite Site { get; set; }

		/// <summary>
		/// The path on disk where the plugin module lived.
		/// </summary>
    string PluginPath
    {
      set;
    }

		/// <summary>
		/// The string that identifies this server. This string is passed from the wizard to this object's CreateConfigString
		/// </summary>
		string ConfigString { get; set; }
	
		/// <summary>
		/// Configuration ui implemented here
		/// </summary>
		IControlPanel ControlPanel { get; }

    bool DoCommand(string command, out string info);

		/// <summary>
		/// This is provided if one plugin displays information about another one in a listbox. 
		/// Note the client is responsible for calling properties that start with Account.. first.
		/// </summary>
		bool IsKnownString(string plugin);

    string AccountName { get; }
    string AccountDescription { get; }

    /// <summary>
    /// The display id of the server providing mail, ie POP: myaccount | IMAP: gmail | EWS: exchange
    /// </summary>
    string DisplayName { get; }

		string EmailAddress { get; }

		/// <summary>
		/// Return an image component representing the plugin's branding
		/// </summary>
		Image Icon { get; }
	}

	public enum ProfileImportOrigin
	{
		/// <summary>
		/// The Description text is used as the display name of the mail program, so keep it
		/// readable. The numeric order of the members is separate from that text.
		/// </summary>
		[System.ComponentModel.Description("Unknown")]
		None = 0,

		[System.ComponentModel.Description("Microsoft Outlook")]
		Outlook,

		[System.ComponentModel.Description("Outlook Express")]
		OutlookExpress,

		[System.ComponentModel.Description("Windows Mail")]
		WinMail,

		[System.ComponentModel.Description("Windows Live Mail")]
		WinLiveMail,

		[System.ComponentModel.Description("Mozilla Thunderbird")]
		Thunderbird,

		[System.ComponentModel.Description("Other e-mail application")]
		Other
	}

  public interface IControlPanel
  {
		event EventHandler SettingsChanged;
    bool SettingsValid { get; }

    void ApplyChanges();
    Control Control { get; }
    void Cleanup();
    string HelpUrl { get; }
  }

	public interface IBasicProfileData
	{
		string EmailAddress { get; set; }
		string ServerName { get; set; }
		int ServerPort { get; set; }
		bool ServerRequireSSL { get; set; }
		bool ServerPrefersTLS { get; set; }
		string UserName { get; set; }
		string UserPassword { get; set; }
    bool UseSPA { get; set; }
	}


	public interface IProfileData: IBasicProfileData
	{
		ServerType ServerType { get; set; }
    string ServerRoot { get; set; }
		IBasicProfileData SmtpProfile { get; set; }

		string ConfigString { get; }
	}

  public interface ListBoxOwnerDrawItem
  {
    string Text { get; }
    Image Icon { get; }
    bool Disabled { get; }
  }

  public enum WhiteListAddressType
  {
    /// <summary>
    /// IsNotInWhiteList is 0, so the default value of the enum means the address is not
    /// whitelisted.
    /// </summary>
    IsNotInWhiteList = 0,
    IsInWhiteList,
    IsAutoUnblocked,
  }

  public enum MessageDisposition
  {
    /// <summary>
    /// Unknown is -1 so that the default value of the enum, 0, reads as Legit. A verdict of Unknown
    /// means no decision was made, which is not the same as clean mail.
    /// </summary>
    Unknown = -1,
    Legit = 0,
    Spam,
		AutoUnblock,	// Automatic unblock (reply to a blocked message etc)
		ManualUnblock	// The message has been manually unblocked from account item selected in folder view
  }

  // for WindowProc param processing
  public struct MEASUREITEMSTRUCT
  {
      public Int32 CtlType;
      public Int32 CtlID;
      public Int32 itemID;
      public Int32 itemWidth;
      public Int32 itemHeight;
      public IntPtr itemData;
  }

  /// <summary>
  /// Header shared by notification messages. code tells the receiver how to read the rest of the
  /// structure that lParam points to.
  /// </summary>
  public struct NMHDR
  {
      public IntPtr hwndFrom;
      public Int32 idFrom;
      public Int32 code;
  }

  /// <summary>
  /// The layout must follow the native message structure field for field. x and y stand in for the
  /// embedded point, so reordering or merging them would shift every later field.
  /// </summary>
  public struct MSG
  {
      public IntPtr hwnd;
      public UInt32 Msg;
      public IntPtr wParam;
      public IntPtr lParam;
      public Int32 time;
      public Int32 x;
      public Int32 y;
  }
}
