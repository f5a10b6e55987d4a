/*
 * Posts hand-built SOAP envelopes to the control panel's ProvEngine.asmx and reads the reply text,
 * and round-trips an EDictionary through XmlSerializer.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using LanmeFen.WVH;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The engine's SOAP facade (ProvEngineSoap) served by the control panel at ProvEngine.asmx: each call signs
	// in with its AuthInfo header and goes through ConnectionManager.ProvEngineType to the engine.
	[Collection("Web")]
	public class SoapFacadeTests
	{
		private WebFixture web;

		public SoapFacadeTests(WebFixture web)
		{
			this.web = web;
		}

		/// <summary>
		/// Returns the reply body as text whether the call succeeded or faulted; the header always
		/// signs in as admin, and only the password varies.
		/// </summary>
		string Call(string method, string password, string body)
		{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(web.Base + "ProvEngine.asmx");
			request.Method = "POST";
			request.ContentType = "text/xml; charset=utf-8";
			// The SOAPAction is the service namespace followed by the method name, in quotes.
			request.Headers.Add("SOAPAction", "\"http://provengine.example/Provengine/" + method + "\"");
			byte[] data = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
				+ "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:p=\"http://provengine.example/Provengine/\">"
				+ "<soap:Header><p:AuthInfoHeader><p:username>admin</p:username><p:password>" + password + "</p:password>"
				+ "<p:childName></p:childName></p:AuthInfoHeader></soap:Header>"
				+ "<soap:Body><p:" + method + ">" + body + "</p:" + method + "></soap:Body></soap:Envelope>");
			using (Stream stream = request.GetRequestStream())
				stream.Write(data, 0, data.Length);
			WebResponse response;
			try
			{
				response = request.GetResponse();
			}
			catch (WebException e)
			{
				// A SOAP fault comes back with an HTTP error status, which makes GetResponse
				// throw; the fault body is read from the exception's response.
				response = e.Response;
			}
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void GetSiteInfoListReturnsTheEnginesSitesAndAWrongPasswordFaults()
		{
			web.AddSite("soap1");
			string body = "<p:search/><p:fullDetail>false</p:fullDetail>";
			Assert.Contains("soap1.site.test", Call("GetSiteInfoList", "minonex", body));
			string fault = Call("GetSiteInfoList", "wrong", body);
			Assert.Contains("soap:Fault", fault);
			// The fault must carry no site data.
			Assert.DoesNotContain("soap1.site.test", fault);
		}

		// SOAP carries a property bag entry by entry, each value back in its own type
		[Fact]
		public void AnEDictionaryCrossesXmlWithItsValuesTypes()
		{
			EDictionary config = new EDictionary();
			config["port"] = 8080;
			config["name"] = "www";
			// An enum value checks that the type survives the round trip, not just numbers and
			// strings.
			config["mode"] = ReportType.Reseller;
			StringWriter xml = new StringWriter();
			new XmlSerializer(typeof(EDictionary)).Serialize(xml, config);
			EDictionary back = (EDictionary) new XmlSerializer(typeof(EDictionary)).Deserialize(new StringReader(xml.ToString()));
			Assert.Equal(8080, back["port"]);
			Assert.Equal("www", back["name"]);
			Assert.Equal(ReportType.Reseller, back["mode"]);
		}
	}
}
