/*
 * Round-trips SharedConfiguration and cdsMenuItem through their XML string forms and checks how
 * bad or empty input is handled. The menu tests share one tree with three children: a command, a
 * separator and a submenu that holds one more command.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using cdscommon;
using Xunit;

public class XmlTests
{
    [Fact]
    public void SharedConfigurationRoundTrip()
    {
        SharedConfiguration sc = new SharedConfiguration();
        sc.TrustAddressBook = true;
        sc.WhiteList.Add(new WhiteListAddress("joe@example.org", 1));
        sc.WhiteList.Add(new WhiteListAddress("example.com", 2));

        string xml = sc.ToXmlString();
        // Each whitelist entry is written as an email element, with its flags as an attribute and
        // the address as text.
        Assert.Contains("<email flags=\"2\">example.com</email>", xml);

        SharedConfiguration back = SharedConfiguration.FromXmlString(xml);
        Assert.True(back.TrustAddressBook);
        Assert.Equal(2, back.WhiteList.Count);
        Assert.Equal("joe@example.org", back.WhiteList[0].Email);
        // Entries come back in the order they were added, with their flags kept.
        Assert.Equal(1, back.WhiteList[0].Flags);
    }

    [Theory]
    [InlineData("<configuration><trustAddressBook>true")]
    [InlineData("")]
    public void BadConfigurationGivesDefault(string xml)
    {
        // Truncated or empty XML gives a default configuration, not null or an exception.
        SharedConfiguration sc = SharedConfiguration.FromXmlString(xml);
        Assert.False(sc.TrustAddressBook);
        Assert.Empty(sc.WhiteList);
    }

    private const string Menu =
        "<MenuItem id=\"1\" name=\"Spam\"><MenuItems>" +
        "<MenuItem id=\"2\" name=\"Block\" command=\"block\" />" +
        "<MenuItem id=\"3\" separator=\"1\" />" +
        "<MenuItem id=\"4\" name=\"More\"><MenuItems><MenuItem id=\"5\" name=\"Unblock\" command=\"unblock\" /></MenuItems></MenuItem>" +
        "</MenuItems></MenuItem>";

    [Fact]
    public void MenuRoundTripKeepsTheTree()
    {
        // Parsing, printing with ToString and parsing again must keep names, commands, separators
        // and nesting.
        cdsMenuItem menu = cdsMenuItem.FromXmlString(cdsMenuItem.FromXmlString(Menu).ToString());

        Assert.Equal("Spam", menu.sName);
        Assert.Equal(3, menu.Items.Count);
        Assert.Equal("block", menu.Items[0].sCommand);
        // An item with separator set and no name counts as a separator; the submenu does not.
        Assert.True(menu.Items[1].IsSeparator);
        Assert.False(menu.Items[2].IsSeparator);
        Assert.Equal("5", menu.Items[2].Items[0].sID);
        Assert.Equal("unblock", menu.Items[2].Items[0].sCommand);
    }

    [Theory]
    [InlineData("<MenuItem id=\"1\"><MenuItems>")]
    [InlineData("")]
    public void BadMenuGivesNull(string xml)
    {
        // A bad menu gives null, unlike SharedConfiguration, which falls back to defaults.
        Assert.Null(cdsMenuItem.FromXmlString(xml));
    }

    /// <summary>
    /// The transparent proxy supplies an ICDSPlugin without implementing it, and any call on it
    /// throws. A passing test therefore shows that SetCDSPlugin calls nothing on the plugin.
    /// </summary>
    private class PluginProxy : RealProxy
    {
        public PluginProxy() : base(typeof(ICDSPlugin)) { }
        public override IMessage Invoke(IMessage msg) { throw new NotSupportedException(); }
    }

    [Fact]
    public void SetCDSPluginReachesEveryDescendant()
    {
        ICDSPlugin plugin = (ICDSPlugin)new PluginProxy().GetTransparentProxy();
        cdsMenuItem menu = cdsMenuItem.FromXmlString(Menu);

        menu.SetCDSPlugin(plugin);

        Assert.Same(plugin, menu.Plugin);
        // The separator and the grandchild inside the submenu get the same plugin, so the call
        // reaches the whole tree.
        Assert.Same(plugin, menu.Items[1].Plugin);
        Assert.Same(plugin, menu.Items[2].Items[0].Plugin);
    }
}
