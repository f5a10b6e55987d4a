/*
 * Tests, in xUnit, for the core helpers. They copy DNS record objects to and from an EDictionary,
 * read and write a dictionary through a typed mapper, and round-trip dictionaries and exception
 * details through the formatter. They also check that password encryption can be reversed, and
 * they test the Validator rules. Each test builds its own inputs, and the class keeps no fields.
 * Validator calls that should pass are made bare, so any exception fails the test; rejected inputs
 * must raise one specific exception type.
 */
using System;
using System.Collections;
using System.Xml;
using LanmeFen;
using LanmeFen.Backend;
using LanmeFen.WVH;
using Minonex.WVH;
using Networkconfiguration;
using Xunit;

namespace Minonex.Tests
{
	// A config interface declared like the plug-ins' (015 MSFTPVSCUserConfig and the
	// like; none of those compiles yet: their attributes are missing).
	public interface TestSiteConfig
	{
		int FtpPort { get; set; }
		bool SiteLogs { get; set; }
	}

	/// <summary>
	/// This interface extends TestSiteConfig, so the mapper must also serve the inherited FtpPort
	/// and SiteLogs, which is checked by casting to the base interface.
	/// </summary>
	public interface TestUserConfig : TestSiteConfig
	{
		string homedir { get; set; }
		long MaxConnections { get; set; }
	}

	// EDictionary, MinonexFormatter, Util's encryption and the Validator rules.
	// The records are 053's DNS types; the exception details go through 009's SDPException.
	public class WvhCoreTests
	{
		[Fact]
		public void RecordsRoundTripThroughAnEDictionary()
		{
			DNS_MX_Record mx = new DNS_MX_Record();
			mx.Host = "mail";
			mx.MailDomain = "example.com";
			mx.DeliveryPrecedence = 10;

			EDictionary dict = EDictionary.Class2EDictionary(mx);
			// The dictionary ends up with three entries, and those three are read back below.
			Assert.Equal(3, dict.Count);
			DNS_MX_Record back = (DNS_MX_Record) EDictionary.EDictionary2Class(dict, new DNS_MX_Record());
			Assert.Equal("mail", back.Host);
			Assert.Equal("example.com", back.MailDomain);
			Assert.Equal(10, back.DeliveryPrecedence);

			// into a narrower record: the other entries are ignored
			DNS_Type_Record plain = new DNS_Type_Record();
			// The target has fewer members than the source, so only Host is expected to land.
			EDictionary.EDictionary2Class(dict, plain);
			Assert.Equal("mail", plain.Host);

			// values of another type are converted; fields without an entry keep theirs
			SOARecord soa = new SOARecord();
			soa.AdminEmail = "kept";
			EDictionary wide = new EDictionary();
			// The long value must be converted to SerialNumber's type, and the string "3600" to
			// MinimumTTL's, for the equality checks below to pass.
			wide["SerialNumber"] = 2024L;
			wide["MinimumTTL"] = "3600";
			EDictionary.EDictionary2Class(wide, soa);
			Assert.Equal(2024, soa.SerialNumber);
			Assert.Equal(3600, soa.MinimumTTL);
			Assert.Equal("kept", soa.AdminEmail);

			// a backend's Hashtable cast to EDictionary and back shares its entries
			Hashtable ht = new Hashtable();
			ht["url"] = "http://x/";
			// The explicit cast keeps the Hashtable's entries, and a write through the cast shows
			// up when it is cast back.
			EDictionary cast = (EDictionary) ht;
			Assert.Equal("http://x/", cast["url"]);
			cast["port"] = 80;
			Assert.Equal(80, ((Hashtable) cast)["port"]);
		}

		[Fact]
		public void MapperReadsAndWritesTheEntriesByPropertyName()
		{
			EDictionary config = new EDictionary();
			config["FtpPort"] = "21";
			// Reads on the mapper look entries up by property name, so the string "21" comes back
			// as the int 21.
			TestUserConfig mapper = (TestUserConfig) config.GetMapper(typeof(TestUserConfig));

			Assert.Equal(21, mapper.FtpPort);
			// Properties with no entry read as their type's default: false for the bool and null
			// for the string.
			Assert.False(mapper.SiteLogs);
			Assert.Null(mapper.homedir);

			mapper.homedir = @"c:\home\u1";
			mapper.MaxConnections = 500;
			mapper.SiteLogs = true;
			Assert.Equal(@"c:\home\u1", config["homedir"]);
			// The entry holds a long, matching the property's type, so it compares equal only to
			// 500L and not to the int 500.
			Assert.Equal(500L, config["MaxConnections"]);
			Assert.True(((TestSiteConfig) mapper).SiteLogs);
		}

		[Fact]
		public void FormatterRoundTripsDictionariesAndExceptionDetails()
		{
			EDictionary dict = new EDictionary();
			dict["alerts"] = "admin@example.com";
			dict["quota"] = 5;
			dict["links"] = new string[] { "a", "b" };
			// Entry types survive the text round trip: the boxed int stays an int, and the array
			// stays a string array.
			EDictionary dictBack = (EDictionary) MinonexFormatter.Deserialize(MinonexFormatter.Serialize(dict));
			Assert.Equal("admin@example.com", dictBack["alerts"]);
			Assert.Equal(5, dictBack["quota"]);
			Assert.Equal(new string[] { "a", "b" }, (string[]) dictBack["links"]);

			// SDPException puts its details, formatted, in the SOAP fault detail; the
			// panel's error handler reads them back from there.
			SDPException e = new SDPException(new InvalidOperationException("inner"), "MSGID_X {0}", "MSGID_Y", "arg1");
			e.AddWarning(new Exception("careful"));
			// PreSerialize is called before Detail is read, since the details are expected there
			// in formatted form.
			e.PreSerialize();
			XmlElement detail = ((XmlDocument) e.Detail).DocumentElement;
			ExceptionDetails d = (ExceptionDetails) MinonexFormatter.Deserialize(detail.InnerXml);
			Assert.Equal("MSGID_X {0}", d.Format);
			Assert.Equal(new string[] { "arg1" }, d.Args);
			Assert.Equal("MSGID_Y", d.Description);
			Assert.Equal(typeof(SDPException).FullName, d.Type);
			// The inner exception and the warning come back as nested ExceptionDetails, each with
			// its message as Format.
			Assert.Equal("inner", ((ExceptionDetails) d.suberrors[0]).Format);
			Assert.Equal("careful", ((ExceptionDetails) d.warnings[0]).Format);
		}

		[Fact]
		public void PasswordsEncryptReversiblyAndAlwaysTheSameWay()
		{
			string cipher = Util.SimpleEncrypt("s3cret pass", Util.USERPWD_KEY);
			Assert.NotEqual("s3cret pass", cipher);
			Assert.DoesNotContain("s3cret", cipher);
			// Encryption is deterministic, so the same text and key give the same cipher, while a
			// different key gives a different one.
			Assert.Equal(cipher, Util.SimpleEncrypt("s3cret pass", Util.USERPWD_KEY));
			Assert.Equal("s3cret pass", Util.SimpleDecrypt(cipher, Util.USERPWD_KEY));
			Assert.NotEqual(cipher, Util.SimpleEncrypt("s3cret pass", "another key"));
		}

		[Fact]
		public void EmailRules()
		{
			Validator.ValidateEmail("john.doe+x@mail.example.com");
			// An empty address passes without an exception.
			Validator.ValidateEmail("");
			Assert.Throws<ValidationEmailException>(() => Validator.ValidateEmail("john.example.com"));
			Assert.Throws<ValidationEmailException>(() => Validator.ValidateEmail("a@b@example.com"));
			Assert.Throws<ValidationEmailException>(() => Validator.ValidateEmail("john.@example.com"));
			// A domain with a single label, such as localhost, is rejected.
			Assert.Throws<ValidationEmailException>(() => Validator.ValidateEmail("john@localhost"));
			Assert.Throws<ValidationEmailInvalidCharsException>(() => Validator.ValidateEmail("jo hn@example.com"));
			Assert.Throws<ValidationEmailInvalidCharsException>(() => Validator.ValidateEmail("john@exa_mple.com"));
			// The address is 250 plus 12, or 262 characters, which trips the length check rather
			// than the general rule.
			Assert.Throws<ValidationEmailLengthException>(() => Validator.ValidateEmail(new string('a', 250) + "@example.com"));
		}

		[Fact]
		public void IPAddressRules()
		{
			Validator.ValidateIPAddress("192.168.0.255");
			// Entries may be split by commas or semicolons, with spaces after a separator.
			Validator.ValidateIPAddressList("10.0.0.1, 10.0.0.2;10.0.0.3");
			Assert.Throws<ValidationIPException>(() => Validator.ValidateIPAddress("192.168.0.256"));
			Assert.Throws<ValidationIPException>(() => Validator.ValidateIPAddress("192.168.0"));
			Assert.Throws<ValidationIPException>(() => Validator.ValidateIPAddress("192.168.0.a"));
			// One bad entry fails the whole list.
			Assert.Throws<ValidationIPException>(() => Validator.ValidateIPAddressList("10.0.0.1,10.0.0"));
		}

		[Fact]
		public void DomainNameRules()
		{
			Validator.ValidateFQDN("www.my-site.example.com");
			Validator.ValidateFQDNList("a.example.com,10.0.0.1");
			// The store list accepts single-label names like web1, which the plain FQDN list
			// rejects.
			Validator.ValidateStoreFQDNList("web1, web1.example.com");
			Assert.Throws<ValidationDomainException>(() => Validator.ValidateFQDN("localhost"));
			Assert.Throws<ValidationDomainException>(() => Validator.ValidateFQDN("a..example.com"));
			Assert.Throws<ValidationDomainException>(() => Validator.ValidateFQDN("-a.example.com"));
			// A 64-character label breaks a label rule and raises the general exception, not the
			// length one.
			Assert.Throws<ValidationDomainException>(() => Validator.ValidateFQDN(new string('a', 64) + ".com"));
			Assert.Throws<ValidationDomainInvalidCharsException>(() => Validator.ValidateFQDN("my_site.com"));
			string label = new string('a', 63);
			// Four 63-character labels with three dots make 255 characters, and ".com" brings the
			// name to 259, which hits the total-length check.
			Assert.Throws<ValidationDomainLengthException>(() => Validator.ValidateFQDN(label + "." + label + "." + label + "." + label + ".com"));
			Assert.Throws<ValidationDomainException>(() => Validator.ValidateFQDNList("a.example.com,web1"));
			Assert.Throws<ValidationDomainInvalidCharsException>(() => Validator.ValidateStoreFQDNList("web1,web_2"));
		}

		[Fact]
		public void UsernameRules()
		{
			// Dots, underscores, hyphens and digits are allowed inside a name, but a leading dot
			// is not.
			Validator.ValidateUsername("john.doe_2-x");
			Assert.Throws<ValidationUsernameException>(() => Validator.ValidateUsername(".john"));
			Assert.Throws<ValidationUsernameException>(() => Validator.ValidateUsername("john doe"));
			Assert.Throws<ValidationUsernameException>(() => Validator.ValidateUsername("john@example"));
		}

		[Fact]
		public void TextRules()
		{
			// Spaces, hyphens, commas, periods and percent signs pass, while angle brackets and
			// apostrophes are rejected.
			Validator.ValidateAlfaNumericText("Gold plan - 2 GB, 5.5% off");
			Assert.Throws<ValidationInvalidCharsException>(() => Validator.ValidateAlfaNumericText("Gold <b>"));
			Assert.Throws<ValidationInvalidCharsException>(() => Validator.ValidateAlfaNumericText("it's"));

			// Both bounds are inclusive: "abc" at minimum 3 passes, while 2 or 6 characters fail.
			// An empty string passes when the minimum is 0.
			Validator.ValidateStringLength("abc", 3, 5, "");
			Validator.ValidateStringLength("", 0, 128, "");
			Assert.Throws<ValidationStringLengthException>(() => Validator.ValidateStringLength("ab", 3, 5, ""));
			Assert.Throws<ValidationStringLengthException>(() => Validator.ValidateStringLength("abcdef", 3, 5, ""));
		}
	}
}
