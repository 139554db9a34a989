/*
 * Checks small cdscommon helpers with fixed inputs: SHA-1 hex output, address validation and
 * parsing, and URL query building and parsing.
 */
using System.Collections.Specialized;
using System.Text;
using cdscommon;
using Xunit;

public class HelperTests
{
    [Fact]
    public void Sha1OfAbc()
    {
        // The digest is expected as 40 upper-case hex digits with no separators.
        Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", Sha1Helper.StringHash("abc", Encoding.ASCII));
    }

    [Fact]
    public void WhiteListAddressChecksAndParses()
    {
        Assert.True(WhiteListAddress.IsValid("joe@example.org"));
        // IsValidAddress accepts a bare domain, while a space makes both checks fail.
        Assert.True(WhiteListAddress.IsValidAddress("example.org"));
        Assert.False(WhiteListAddress.IsValid("joe doe@example.org"));
        Assert.False(WhiteListAddress.IsValidAddress("joe doe@example.org"));
        Assert.Equal("joe@example.org", WhiteListAddress.ParseEmail("Joe <joe@example.org>"));
        // Text without an address in angle brackets gives an empty string, not null.
        Assert.Equal("", WhiteListAddress.ParseEmail("Joe Doe"));
    }

    [Fact]
    public void BuildUrlAddsAndReplacesEscapedParameters()
    {
        NameValueCollection queryParams = new NameValueCollection();
        queryParams["b"] = "x y";
        queryParams["c d"] = "&";

        // Merging keeps a, replaces b and appends the new key c d. Everything is re-escaped: the
        // plus in a=1+2 comes out as %20, spaces become %20 and & becomes %26. The default port 80
        // is written out once parameters change.
        Assert.Equal("http://example.com:80/p?a=1%202&b=x%20y&c%20d=%26", cdsUrl.BuildUrl("http://example.com/p?a=1+2&b=2", queryParams));
        // With no parameters to merge, the URL comes back as given and without a port.
        Assert.Equal("http://example.com/p?a=1", cdsUrl.BuildUrl("http://example.com/p?a=1", new NameValueCollection()));
    }

    [Fact]
    public void ParseQueryParamsUnescapesAndDefaultsToEmpty()
    {
        NameValueCollection paramDict = new NameValueCollection();
        cdsUrl.ParseQueryParams("a+b=c+d%20e&flag", paramDict);

        Assert.Equal("c d e", paramDict["a b"]);
        // A key with no = maps to an empty string.
        Assert.Equal("", paramDict["flag"]);
    }
}
