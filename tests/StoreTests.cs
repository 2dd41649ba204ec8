/*
 * Checks that Store.Thaw turns property-list XML into ArrayList and Hashtable trees whose leaves
 * are string, int, float and bool, and that text that is not XML, a dict value with no key before
 * it, or an unknown tag each throws FormatException.
 */
using System;
using System.Collections;
using Xunit;

public class StoreTests
{
	[Fact]
	public void ThawReadsEachPlistTagAsItsValue()
	{
		ArrayList list = (ArrayList)Store.Thaw("<plist version=\"1.0\"><array><dict><key>name</key><string>Haifa</string><key>n</key><integer>3</integer>" +
			"<key>r</key><real>0.5</real><key>yes</key><true/><key>no</key><false/><key>cities</key><array><string>Acre</string></array></dict></array></plist>");
		Hashtable d = (Hashtable)list[0];
		Assert.Equal("Haifa", d["name"]);
		Assert.Equal(3, (int)d["n"]);
		// A real tag is read as a float, so this unboxing cast would throw if a double came back.
		Assert.Equal(0.5f, (float)d["r"]);
		Assert.True((bool)d["yes"]);
		Assert.False((bool)d["no"]);
		Assert.Equal("Acre", ((ArrayList)d["cities"])[0]);
	}

	[Fact]
	public void ThawRefusesWhatIsNotAPropertyList()
	{
		Assert.Throws<FormatException>(() => Store.Thaw("this is not xml"));
		Assert.Throws<FormatException>(() => Store.Thaw("<plist><dict><string>no key</string></dict></plist>"));
		Assert.Throws<FormatException>(() => Store.Thaw("<plist><blob/></plist>"));
	}
}
