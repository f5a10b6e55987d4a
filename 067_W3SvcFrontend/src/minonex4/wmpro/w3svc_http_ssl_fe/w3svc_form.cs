/*
 * Builds a web settings form for a site and fills it from a W3SvcVSCConfig. The constructor copies
 * feature flags from the config. OnInit reads those flags and Mode to decide which rows exist, so
 * Mode must be set before OnInit runs. LoadForm uses mapFromW3SvcVSCConfig to turn a config into a
 * SortedList whose keys match the row names, then passes it to SetFormProperties. Some keys, such
 * as SharedSSL, SharedSSLHost, DocFooterString and logformat, have no row built here.
 */
using System;
using System.Collections;
using Minonex.AbstractAPIs;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Services;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Form showing the web service settings of a site.
	/// </summary>
	public class W3SVCForm : FormTable
	{
		private TextBoxRow defaultdoc;
		private TextBoxRow defaultfooter;
		private CheckBoxRow enabledefaultdoc;
		private CheckBoxRow enabledefaultfooter;
		/// <summary>
		/// These flags are set once, from the config in the constructor, and OnInit reads them to
		/// choose which rows to add.
		/// </summary>
		private bool bChangeLogFormat = false;
		private bool bSiteLogs = true;
		private bool bCpuQuota = false;
		private bool bBWQuota = false;
		private bool DisplayDefaultDoc = false;
		private bool DisplayDefaultFooter = false;
		private bool sharessl = false;
		private bool ipBased = false;

		public W3SVCForm(W3SvcVSCConfig config)
		{
			bSiteLogs = config.SiteLogs;
			bChangeLogFormat = config.ChangeLogFormat;
			bBWQuota = config.EnableBWQuota;
			DisplayDefaultDoc = config.DocEnableDefault;
			DisplayDefaultFooter = config.DocEnableFooter;
			sharessl = config.SharedSSL;
			ipBased = config.IpBased;
		}

		protected override void OnInit(EventArgs e)
		{
			Rows.Add(new SubtitleRow(_("MSGID_WVH_21BB391")));

			TextBoxRow urlRow = new TextBoxRow("URL", _("MSGID_WVH_1E009E05"));
			urlRow.EditStyle = FormTableRowStyle.Hidden;
			// Encoding is turned off so that the anchor markup built in mapFromW3SvcVSCConfig
			// renders as a link.
			urlRow.EncodeHtml = false;
			Rows.Add(urlRow);

			TextBoxRow previewRow = new TextBoxRow("PreviewURL", _("MSGID_WVH_115F87EC"));
			previewRow.EditStyle = FormTableRowStyle.Hidden;
			previewRow.EncodeHtml = false;
			Rows.Add(previewRow);

			// The shared SSL link row exists only for shared-SSL configs, although the map always
			// supplies a SharedSSLURL value.
			if (sharessl)
			{
				TextBoxRow sharedSSLRow = new TextBoxRow("SharedSSLURL", _("MSGID_WVH_258A5151"));
				sharedSSLRow.EditStyle = FormTableRowStyle.Hidden;
				sharedSSLRow.EncodeHtml = false;
				Rows.Add(sharedSSLRow);
			}

			Rows.Add(new SubtitleRow(_("MSGID_WVH_A27C976")));

			CheckBoxRow dotNetRow = new CheckBoxRow("EnableDotNet", _("MSGID_WVH_17506176"));
			dotNetRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(dotNetRow);

			if (ipBased)
			{
				CheckBoxRow defaultSSLRow = new CheckBoxRow("DefaultSSL", _("MSGID_WVH_A5B79B1"));
				defaultSSLRow.EditStyle = FormTableRowStyle.Hidden;
				Rows.Add(defaultSSLRow);
			}

			CheckBoxRow sslRow = new CheckBoxRow("SSL", _("MSGID_WVH_47301EC"));
			sslRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(sslRow);

			CheckBoxRow ssiRow = new CheckBoxRow("SSI", _("MSGID_WVH_2A9F6012"));
			ssiRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(ssiRow);

			CheckBoxRow siteLogsRow = new CheckBoxRow("SiteLogs", _("MSGID_WVH_2AAE46C5"));
			siteLogsRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(siteLogsRow);

			CheckBoxRow hostHeadersRow = new CheckBoxRow("Hostheaders", _("MSGID_WVH_FF71BEF"));
			hostHeadersRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(hostHeadersRow);

			TextBoxRow subdomainsRow = new TextBoxRow("MaxSubdomains", _("MSGID_WVH_19307A3D"));
			subdomainsRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(subdomainsRow);

			Rows.Add(new SubtitleRow(_("MSGID_WVH_38EBF04C")));

			// A changeable log format gets a drop-down of three formats, and View mode gets a text
			// row. In any other case no LogType row is added, even though the map still supplies
			// LogType.
			if (bSiteLogs)
			{
				if (bChangeLogFormat)
				{
					DropDownListRow logTypeList = new DropDownListRow("LogType", _("MSGID_WVH_132B9AB3"));
					logTypeList.AddItem("W3C Extended Log File Format", _("MSGID_WVH_2E053B06"));
					logTypeList.AddItem("Microsoft IIS Log File Format", _("MSGID_WVH_12F684D7"));
					logTypeList.AddItem("NCSA Common Log File Format", _("MSGID_WVH_35F471F2"));
					Rows.Add(logTypeList);
				}
				else if (Mode == FormTableMode.View)
				{
					TextBoxRow logTypeText = new TextBoxRow("LogType", _("MSGID_WVH_22FC8779"));
					logTypeText.EditStyle = FormTableRowStyle.Hidden;
					Rows.Add(logTypeText);
				}
			}

			InfiniteNumericRow maxConnectionsRow = new InfiniteNumericRow("MaxConnections", _("MSGID_WVH_136823E9"));
			maxConnectionsRow.Required = true;
			maxConnectionsRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(maxConnectionsRow);

			NumericRow expectedHitsRow = new NumericRow("ExpectedHits", _("MSGID_WVH_23BA84DD"));
			expectedHitsRow.Unit = Units.None;
			expectedHitsRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(expectedHitsRow);

			NumericRow timeoutRow = new NumericRow("Timeout", _("MSGID_WVH_10FA044C"));
			timeoutRow.Required = true;
			timeoutRow.Unit = Units.Seconds;
			Rows.Add(timeoutRow);

			Rows.Add(new CheckBoxRow("EnableReverseDNS", _("MSGID_WVH_F82B19C")));

			Rows.Add(enabledefaultdoc = new CheckBoxRow("DocEnableDefault", _("MSGID_WVH_4EC1456")));
			// Both branches bind the key DefaultDocument; only the label differs, depending on
			// whether the form is editable and default documents are enabled.
			if (Mode != FormTableMode.View && DisplayDefaultDoc)
			{
				Rows.Add(defaultdoc = new TextBoxRow("DefaultDocument", _("MSGID_WVH_144465E7")));
			}
			else
			{
				Rows.Add(defaultdoc = new TextBoxRow("DefaultDocument", _("MSGID_WVH_3A9EDDC6")));
			}

			Rows.Add(enabledefaultfooter = new CheckBoxRow("DocEnableFooter", _("MSGID_WVH_2007D461")));
			if (Mode != FormTableMode.View && DisplayDefaultFooter)
			{
				Rows.Add(defaultfooter = new TextBoxRow("DocFooterFile", _("MSGID_WVH_B68A0AA")));
			}
			else
			{
				Rows.Add(defaultfooter = new TextBoxRow("DocFooterFile", _("MSGID_WVH_19FEC3F4")));
			}

			// The quota subtitle is added only when at least one quota row follows it.
			if (bCpuQuota || bBWQuota)
			{
				Rows.Add(new SubtitleRow(_("MSGID_WVH_47D4086")));
			}

			if (bCpuQuota)
			{
				NumericRow cpuQuotaRow = new NumericRow("CPUQuota", _("MSGID_WVH_2864F0B1"));
				cpuQuotaRow.Unit = Units.Percent;
				cpuQuotaRow.EditStyle = FormTableRowStyle.Hidden;
				Rows.Add(cpuQuotaRow);
			}

			if (bBWQuota)
			{
				NumericRow bandwidthRow = new NumericRow("BandwidthQuota", _("MSGID_WVH_35129970"));
				bandwidthRow.ExtraRightColumnText = _("MSGID_WVH_38DD80CF");
				bandwidthRow.EditStyle = FormTableRowStyle.Hidden;
				Rows.Add(bandwidthRow);
			}

			Rows.Add(new SubtitleRow(_("MSGID_WVH_341B554E")));
			CheckBoxRow readRow = new CheckBoxRow("Read", _("MSGID_WVH_25A641E0"));
			Rows.Add(readRow);
			Rows.Add(new CheckBoxRow("Write", _("MSGID_WVH_2CD59E91")));
			Rows.Add(new CheckBoxRow("Browsing", _("MSGID_WVH_33F25AE4")));

			Rows.Add(new SubtitleRow(_("MSGID_WVH_23434F49")));
			AutoRadioButtonsRow executeRow = new AutoRadioButtonsRow("Execute", _("MSGID_WVH_7FF833F"));
			executeRow.AddItem(_("MSGID_WVH_52CCE6D"));
			executeRow.AddItem(_("MSGID_WVH_36E70DFC"));
			executeRow.AddItem(_("MSGID_WVH_205255DD"));
			executeRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(executeRow);

			AutoRadioButtonsRow protectionRow = new AutoRadioButtonsRow("ApplicationProtection", _("MSGID_WVH_C33A7EA"));
			protectionRow.AddItem(_("MSGID_WVH_1A934FB8"));
			protectionRow.AddItem(_("MSGID_WVH_70EC40B"));
			protectionRow.EditStyle = FormTableRowStyle.Hidden;
			Rows.Add(protectionRow);

			// Buttons are shown in every mode except View.
			if (Mode == FormTableMode.View)
			{
				HasButtons = false;
			}
			else
			{
				HasButtons = true;
			}
		}

		/// <summary>
		/// Converts the config to row values and applies them to the rows created in OnInit.
		/// </summary>
		public void LoadForm(W3SvcVSCConfig info)
		{
			SortedList s = mapFromW3SvcVSCConfig(info);
			SetFormProperties(s);
		}

		public SortedList mapFromW3SvcVSCConfig(W3SvcVSCConfig info)
		{
			SortedList s = new SortedList();
			// The URL is placed inside an anchor tag without encoding, and the URL row shows it as
			// a clickable link opening a new window.
			s.Add("URL", "<a href=" + info.URL + " target=new><u>" + info.URL + "</u></a>");
			s.Add("PreviewURL", "<a href=" + info.PreviewURL + " target=new><u>" + info.PreviewURL + "</u></a>");
			s.Add("SharedSSLURL", "<a href=" + info.SharedSSLURL + " target=new><u>" + info.SharedSSLURL + "</u></a>");
			s.Add("EnableDotNet", info.EnableDotNet);
			s.Add("DefaultSSL", info.DefaultSSL);
			s.Add("SiteLogs", info.SiteLogs);
			s.Add("LogType", info.LogType);
			s.Add("SSI", info.SSI);
			s.Add("SSL", info.SSL);
			s.Add("Hostheaders", info.HostHeaders);
			s.Add("Timeout", info.Timeout);
			s.Add("SharedSSL", info.SharedSSL);
			s.Add("SharedSSLHost", info.SharedSSLHost);

			// For example, 3 current subdomains with a maximum of 10 give "3 Subdomains created
			// out of 10". A maximum of -1 gives "3 Subdomains created out of Unlimted". The whole
			// text is passed through _ as its key.
			string subdomains = info.CurrentSubDomainCount + " Subdomains created out of ";
			if (info.MaxSubDomains == -1)
			{
				subdomains += "Unlimted";
				s.Add("MaxSubdomains", _(subdomains));
			}
			else
			{
				subdomains += info.MaxSubDomains;
				s.Add("MaxSubdomains", _(subdomains));
			}

			// Only Hits values 0, 1 and 2 map to a message; any other value adds no ExpectedHits
			// entry.
			switch (info.Hits)
			{
				case 0:
					s.Add("ExpectedHits", _("MSGID_WVH_A0553F9"));
					break;
				case 1:
					s.Add("ExpectedHits", _("MSGID_WVH_20D4B877"));
					break;
				case 2:
					s.Add("ExpectedHits", _("MSGID_WVH_64AB8EE"));
					break;
			}

			// -1 is shown as message text instead of a number.
			if (info.MaxConnections == -1)
			{
				s.Add("MaxConnections", _("MSGID_WVH_37E7A24E"));
			}
			else
			{
				s.Add("MaxConnections", info.MaxConnections);
			}

			s.Add("EnableReverseDNS", info.ReverseDNS);
			s.Add("Read", info.IISPermRead);
			s.Add("Write", info.IISPermWrite);
			s.Add("Execute", info.IISPermExec);
			s.Add("Browsing", info.IISPermDirectoryBrowsing);
			s.Add("ApplicationProtection", info.IISApplProtection);
			s.Add("DocEnableDefault", info.DocEnableDefault);

			// Only an exact empty string is replaced by a message; any other value, null included,
			// is passed through unchanged.
			if (info.DefaultDocument == "")
			{
				s.Add("DefaultDocument", _("MSGID_WVH_25E86198"));
			}
			else
			{
				s.Add("DefaultDocument", info.DefaultDocument);
			}

			s.Add("DocEnableFooter", info.DocEnableFooter);
			// A footer of "." is stored as an empty string with no footer text. An empty footer
			// adds neither key. Any other value, such as "footer.htm", adds both the file and its
			// DocFooterString.
			if (info.DocFooterFile == ".")
			{
				s.Add("DocFooterFile", "");
			}
			if (info.DocFooterFile != "" && info.DocFooterFile != ".")
			{
				s.Add("DocFooterFile", info.DocFooterFile);
				s.Add("DocFooterString", info.DocFooterString);
			}

			// LogType is also stored under the key logformat. Every key added here is distinct, so
			// SortedList.Add, which throws on a duplicate key, succeeds.
			s.Add("BandwidthQuota", info.BandwidthQuota);
			s.Add("logformat", info.LogType);
			return s;
		}
	}
}
