using System;
using System.Collections;
using System.IO;
using System.Management;
using System.DirectoryServices;
using System.Runtime.Remoting.Lifetime;
using SyteFen;
using Minonex.Remoting.WebHosting;
using Minonex.Services.WebHosting.EBH;
using Microsoft.Win32;

namespace Minonex.Services.WebHosting
{
	/// <summary>
	/// Summary description for WebHosting Remote Service .
	/// </summary>
	public class WebHostingRemoteService: MarshalByRefObject, WebHostingInterface
	{
		private SyteFen.MinonexServiceBackend m_eblib = null;

		public WebHostingRemoteService()
		{
			// Each remoted instance holds one backend object shared by all its provisioning calls.
			m_eblib = new SyteFen.MinonexServiceBackend();
		}


		/// <summary>
		/// This method gets all Band Width related data : Total, Incoming and Outgoing band width.
		/// Parameters : From Date,To Date and Org name.
		/// Returns    : BandWidth Object.
		/// </summary>
		public Minonex.Remoting.WebHosting.BandWidth GetBandwidthUsage(DateTime fromDate,DateTime toDate,string orgName)
		{
			BandWidth bandWidth = new BandWidth();
			try 
			{
				// The FTP summary must run first; it folds the current HTTP fields into
				// totalUsage.
				GetFTPBWidthSummery(fromDate,toDate,orgName,ref bandWidth);
				GetW3SVCBWidthSummery(fromDate,toDate,orgName,ref bandWidth);
			}
			catch(Exception) 
			{
				// A failure in either summary discards the partial sums from both services.
				bandWidth.totalHttpIn	= 0;
				bandWidth.totalHttpOut	= 0;
				bandWidth.totalFtpIn		= 0;
				bandWidth.totalFtpOut	= 0;
				bandWidth.totalUsage    = 0;
				bandWidth.timeIntervalW3SVC		= 0;
				bandWidth.timeIntervalMSFTPSVC	= 0;
			}
			// These are read outside the try, so a missing BandWidthMonitoring key or value throws
			// to the caller even after the catch has zeroed the totals.
			bandWidth.timeIntervalW3SVC		= GetW3SVCBandWidthTimeInterval();
			bandWidth.timeIntervalMSFTPSVC	= GetMSFTPSVCBandWidthTimeInterval();
			return bandWidth;
		}

		/// <summary>
		/// This method gets Today's BandWidth related data : Total,Incoming and Outgoing band width.
		/// Parameters : Org Name
		/// Returns    : BandWidth Object.
		/// </summary>
		public Minonex.Remoting.WebHosting.BandWidth GetBandwidthUsage(string orgName)
		{
			BandWidth bandWidth = new BandWidth();
			try 
			{
				// Reads each site's Total values from today's log, or from an earlier one when
				// today's is missing.
				GetFTPBWidthSummery(orgName,ref bandWidth);
				GetW3SVCBWidthSummery(orgName,ref bandWidth);
			}
			catch(Exception) 
			{
				bandWidth.totalHttpIn	= 0;
				bandWidth.totalHttpOut	= 0;
				bandWidth.totalFtpIn		= 0;
				bandWidth.totalFtpOut	= 0;
				bandWidth.totalUsage    = 0;
				bandWidth.timeIntervalW3SVC		= 0;
				bandWidth.timeIntervalMSFTPSVC	= 0;
			}
			bandWidth.timeIntervalW3SVC		= GetW3SVCBandWidthTimeInterval();
			bandWidth.timeIntervalMSFTPSVC	= GetMSFTPSVCBandWidthTimeInterval();
			return bandWidth;
		}

		/// <summary>
		/// This method gets Org's Today's FTP Bandwidth data.
		/// </summary>
		private static void GetFTPBWidthSummery(string orgName,ref BandWidth bandWidth)
		{
			DateTime		currDate		= DateTime.Today;
			ArrayList		arrayList		= new ArrayList();
			string			logfilename		= "";
			string			webShare		= "";
			string			logfilename2	= "";

			ReadRegistrySettings(ref webShare);
			double iis_totalFtpIn		= 0f;
			double iis_totalFtpOut		= 0f;


			GetListOfSubdomains("IIS://localhost/MSFTPSVC","IIsFtpServer",orgName,ref arrayList);
			string wsharedomainsdir = webShare + "\\Domains\\";
			logfilename = "ENFTP";

			// Month and day are zero-padded to two digits, giving the prefix + MMDDYYYY + ".ens".
			// For example, month 3 and day 7 give "0307" before the four-digit year.
			if(currDate.Month < 10)
				logfilename += "0" + currDate.Month.ToString();
			else
				logfilename +=      currDate.Month.ToString();

			if(currDate.Day < 10)
				logfilename += "0" + currDate.Day.ToString();
			else
				logfilename +=      currDate.Day.ToString();
			logfilename +=  currDate.Year.ToString() + ".ens";

			for(int i = 0; i < arrayList.Count; i++)
			{
				logfilename2						= wsharedomainsdir + arrayList[i].ToString() + "\\Config\\" + arrayList[i].ToString() + "\\" + logfilename;
				if(!File.Exists(logfilename2))
				{
					try
					{
						// Today's file is missing, so this takes the first listed file dated
						// before today. If none is found, the missing path is kept and the reader
						// below yields zeros.
						string[] files = Directory.GetFiles(wsharedomainsdir + arrayList[i].ToString() + "\\Config\\" + arrayList[i].ToString(),"ENFTP*.ens");
						for(int count = 0;count < files.GetLength(0);count++)
						{
							int index = files[count].IndexOf(".ens");
							// Expects eight MMDDYYYY characters just before ".ens". A shorter or
							// non-numeric name throws, and the catch then skips the whole site.
							DateTime dte = GetDate(files[count].Substring(index - 8,8));
							if(currDate.CompareTo(dte) > 0)
							{
								logfilename2 = files[count];
								break;
							}
						}
					}
					catch(Exception)
					{
						// A missing Config folder or an unparsable file name skips this site
						// without adding to the totals.
						continue;
					}
				}
				ReadFTPTotalSummeryOrg(logfilename2,ref iis_totalFtpIn,ref iis_totalFtpOut);
				bandWidth.totalFtpIn		+= iis_totalFtpIn;
				bandWidth.totalFtpOut		+= iis_totalFtpOut;
				// Adds the HTTP totals already on bandWidth, so the result depends on the FTP
				// summary running before the HTTP one in both callers.
				bandWidth.totalUsage    += bandWidth.totalHttpIn + bandWidth.totalHttpOut + iis_totalFtpIn + iis_totalFtpOut ;
			}
		}

		/// <summary>
		/// This method gets Org's Today's Http Bandwidth data.
		/// </summary>
		private static void GetW3SVCBWidthSummery(string orgName,ref BandWidth bandWidth)
		{
			DateTime		currDate		= DateTime.Today;
			ArrayList		arrayList		= new ArrayList();
			string			logfilename		= "";
			string			webShare		= "";
			string			logfilename2	= "";

			ReadRegistrySettings(ref webShare);
			double iis_totalHttpIn  = 0f;
			double iis_totalHttpOut = 0f;

			GetListOfSubdomains("IIS://localhost/W3SVC","IIsWebServer",orgName,ref arrayList);
			string wsharedomainsdir = webShare + "\\Domains\\";
			logfilename = "ENW3SVC";

			if(currDate.Month < 10)
				logfilename += "0" + currDate.Month.ToString();
			else
				logfilename +=      currDate.Month.ToString();

			if(currDate.Day < 10)
				logfilename += "0" + currDate.Day.ToString();
			else
				logfilename +=      currDate.Day.ToString();
			logfilename +=  currDate.Year.ToString() + ".ens";

			for(int i = 0; i < arrayList.Count; i++)
			{
				logfilename2						= wsharedomainsdir + arrayList[i].ToString() + "\\Config\\" + arrayList[i].ToString() + "\\" + logfilename;
				if(!File.Exists(logfilename2))
				{
					try
					{
						string[] files = Directory.GetFiles(wsharedomainsdir + arrayList[i].ToString() + "\\Config\\" + arrayList[i].ToString(),"ENW3SVC*.ens");
						for(int count = 0;count < files.GetLength(0);count++)
						{
							int index = files[count].IndexOf(".ens");
							DateTime dte = GetDate(files[count].Substring(index - 8,8));
							if(currDate.CompareTo(dte) > 0)
							{
								logfilename2 = files[count];
								break;
							}
						}
					}
					catch(Exception)
					{
						continue;
					}
				}
				ReadW3SVCTotalSummeryOrg(logfilename2,ref iis_totalHttpIn,ref iis_totalHttpOut);
				bandWidth.totalHttpIn		+= iis_totalHttpIn;
				bandWidth.totalHttpOut		+= iis_totalHttpOut;
				bandWidth.totalUsage    += iis_totalHttpIn + iis_totalHttpOut;
			}
		}



		/// <summary>
		/// This method gets Org's Bandwidth data of a given time period in MSFTPSVC.
		/// Parameters  : From Date, ToDate, OrgName.
		/// Returns     : Bandwidth Object
		/// History     : If Unify has crashed in between the passed dates, only the old bandwidth 
		///			   calculated will be returned and no error is reported.
		/// </summary>
		private static void GetFTPBWidthSummery(DateTime fromDate,DateTime toDate,string orgName, ref BandWidth bandWidth)
		{
			ArrayList arrayList			= new ArrayList();
			double	iis_totalFtpIn		= 0f;
			double	iis_totalFtpOut		= 0f;
			double	iis_totalFtpIn2		= 0f;
			double	iis_totalFtpOut2	= 0f;
			double	iis_totalFtpDeltaIn	= 0f;
			
			string	logfilename			= "";
			string	logfilepath_to		= "";
			string	webShare			= "";
			string	logfilename2		= "";

			string	logfilename_from	= "ENFTP";
			string	logfilename_to		= "ENFTP";
			
			ReadRegistrySettings(ref webShare);

			GetListOfSubdomains("IIS://localhost/MSFTPSVC","IIsFtpServer",orgName,ref arrayList);

			if(fromDate.Month < 10)
				logfilename_from += "0" + fromDate.Month.ToString();
			else
				logfilename_from +=      fromDate.Month.ToString();

			if(fromDate.Day < 10)
				logfilename_from += "0" + fromDate.Day.ToString();
			else
				logfilename_from +=       fromDate.Day.ToString();
			logfilename_from +=  fromDate.Year.ToString() + ".ens";


			// When both dates are equal, the to name stays as the bare prefix and matches no file.
			if(fromDate.CompareTo(toDate) != 0)
			{
				if(toDate.Month < 10)
					logfilename_to += "0" + toDate.Month.ToString();
				else
					logfilename_to +=      toDate.Month.ToString();

				if(toDate.Day < 10)
					logfilename_to += "0" + toDate.Day.ToString();
				else
					logfilename_to +=      toDate.Day.ToString();
				logfilename_to +=  toDate.Year.ToString() + ".ens";
			}

			for(int i = 0; i < arrayList.Count; i++)
			{
				logfilename2 = webShare + "\\Domains\\" + arrayList[i].ToString() + "\\Config\\";
				logfilename		= logfilename2 + arrayList[i].ToString() + "\\" + logfilename_from;
				logfilepath_to	= logfilename2 + arrayList[i].ToString() + "\\" + logfilename_to;
				if(!File.Exists(logfilename))
				{
					try
					{
						string[] files = Directory.GetFiles(logfilename2 + arrayList[i].ToString(),"ENFTP*.ens");
						for(int count = 0;count < files.GetLength(0);count++)
						{
							int index = files[count].IndexOf(".ens");
							DateTime dte = GetDate(files[count].Substring(index - 8,8));
							// When the from-file is missing, this takes the first file dated after
							// fromDate, in the order Directory.GetFiles lists them.
							if(fromDate.CompareTo(dte) < 0)
							{
								logfilename = files[count];
								break;
							}
						}
					}
					catch(Exception)
					{
						continue;
					}
				}

				
				// Same-day ranges skip this lookup and keep the undated to path.
				if((fromDate.CompareTo(toDate) != 0) &&  (!File.Exists(logfilepath_to)))
				{
					string[] files = Directory.GetFiles(logfilename2 + arrayList[i].ToString(),"ENFTP*.ens");
					// Scans backward for the to-file and takes the last listed file dated before
					// toDate. This lookup sits outside a try, so a missing folder or a bad name
					// throws out of the method.
					for(int count = files.GetLength(0)-1;count >= 0;count--)
					{
						int index = files[count].IndexOf(".ens");
						DateTime dte = GetDate(files[count].Substring(index - 8,8));
						if(toDate.CompareTo(dte) > 0)
						{
							logfilepath_to = files[count];
							break;
						}
					}
				}
				
				if(isValidFileToUse(logfilename,logfilepath_to,fromDate,toDate))
				{
					if(fromDate.CompareTo(toDate) < 0)
					{
						// When both ends resolve to the same file, only that file's Delta values
						// are counted, because the three-argument overload returns Delta rather
						// than Total.
						if(logfilename.CompareTo(logfilepath_to) == 0)
						{
							ReadFTPSummeryOrg(logfilename,ref iis_totalFtpIn,ref iis_totalFtpOut);
							bandWidth.totalFtpIn		+= iis_totalFtpIn;
							bandWidth.totalFtpOut		+= iis_totalFtpOut;
							bandWidth.totalUsage    += iis_totalFtpIn + iis_totalFtpOut;
						}
						else
						{
						
							BandWidthData bwBase = new BandWidthData();
							ReadFTPSummeryOrg(logfilename,ref iis_totalFtpIn,ref iis_totalFtpOut,ref bwBase);
							// This overload takes three doubles and fills the last two with the
							// file's Total pair.
							ReadFTPSummeryOrg(logfilepath_to,ref iis_totalFtpDeltaIn,ref iis_totalFtpIn2,ref iis_totalFtpOut2);
							// With distinct end files the span is the to-file's Total minus the
							// from-file's Total plus the from-file's own Delta. Total therefore
							// acts as a running counter and Delta as that day's share. Example: a
							// from Total of 500 with Delta 40 and a to Total of 900 give 900 - 500
							// + 40 = 440.
							bandWidth.totalFtpIn		+= iis_totalFtpIn2 - iis_totalFtpIn + bwBase.FTPIn_Delta;
							bandWidth.totalFtpOut		+= iis_totalFtpOut2 - iis_totalFtpOut + bwBase.FTPOut_Delta;
							bandWidth.totalUsage    += iis_totalFtpIn2 - iis_totalFtpIn + bwBase.FTPIn_Delta + iis_totalFtpOut2 - iis_totalFtpOut + bwBase.FTPOut_Delta;
						}
					}
					else if(fromDate.CompareTo(toDate) == 0)
					{
						ReadFTPSummeryOrg(logfilename,ref iis_totalFtpIn,ref iis_totalFtpOut);
						bandWidth.totalFtpIn		+= iis_totalFtpIn;
						bandWidth.totalFtpOut		+= iis_totalFtpOut;
						bandWidth.totalUsage    += iis_totalFtpIn + iis_totalFtpOut;
					}
					else if(fromDate.CompareTo(toDate) > 0)
					{
						bandWidth.totalFtpIn		= 0;
						bandWidth.totalFtpOut		= 0;
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when neither file's date falls inside fromDate..toDate inclusive. A
		/// name without ".ens" counts as outside the range. Any parse failure makes the method
		/// return true. For same-day ranges the to path has no ".ens", so the from file alone
		/// decides.
		/// </summary>
		private static bool isValidFileToUse(string fromFileName,string toFileName,DateTime fromDate,DateTime toDate) 
		{
			try
			{
				bool blFromFlag = true;
				bool blToFlag	= true;
				int index = 0;
				index = fromFileName.IndexOf(".ens");
				if(index != -1 && fromDate.CompareTo(GetDate(fromFileName.Substring(index - 8,8))) <= 0 && toDate.CompareTo(GetDate(fromFileName.Substring(index - 8,8))) >= 0)
				{
					blFromFlag = false;
				}

				index = toFileName.IndexOf(".ens");
				if(index != -1 && fromDate.CompareTo(GetDate(toFileName.Substring(index - 8,8))) <= 0 && toDate.CompareTo(GetDate(toFileName.Substring(index - 8,8))) >= 0)
				{
					blToFlag = false;
				}
				if(blFromFlag)
				{
					if(blToFlag)
					{
						return false;
					}
				}

			}
			catch(Exception)
			{
			}
			return true;
		}

		/// <summary>
		/// This method gets Org's Bandwidth data of a given time period in W3SVC.
		/// Parameters  : From Date, ToDate, OrgName.
		/// Returns     : Bandwidth Object
		/// History     : If Unify has crashed in between the passed dates, only the old bandwidth 
		///			   calculated will be returned and no error is reported.
		/// </summary>
		private static void GetW3SVCBWidthSummery(DateTime fromDate,DateTime toDate,string orgName, ref BandWidth bandWidth)
		{
			// A reversed range returns before any registry, directory or file access.
			if(fromDate.CompareTo(toDate) > 0)
			{
				bandWidth.totalFtpIn		= 0;
				bandWidth.totalFtpOut		= 0;
				return;
			}
			ArrayList		arrayList		= new ArrayList();
			double			iis_totalHttpIn = 0f;
			double			iis_totalHttpOut= 0f;
			double			iis_totalHttpIn2 = 0f;
			double			iis_totalHttpOut2 = 0f;
			double			iis_totalHttpDeltaIn= 0f;
			string			logfilename		= "";
			string			logfilepath_to	= "";
			string			webShare		= "";
			string			logfilename2	= "";
			string			logfilename_from	= "ENW3SVC";
			string			logfilename_to	= "ENW3SVC";

			ReadRegistrySettings(ref webShare);

			GetListOfSubdomains("IIS://localhost/W3SVC","IIsWebServer",orgName,ref arrayList);
			// FTP site names are added to the HTTP list too. GetListOfSubdomains skips names
			// already present, so a site under both services is read once.
			GetListOfSubdomains("IIS://localhost/MSFTPSVC","IIsFtpServer",orgName,ref arrayList);

			if(fromDate.Month < 10)
				logfilename_from += "0" + fromDate.Month.ToString();
			else
				logfilename_from +=      fromDate.Month.ToString();

			if(fromDate.Day < 10)
				logfilename_from += "0" + fromDate.Day.ToString();
			else
				logfilename_from +=      fromDate.Day.ToString();
			logfilename_from +=  fromDate.Year.ToString() + ".ens";

			if(fromDate.CompareTo(toDate) != 0)
			{
				if(toDate.Month < 10)
					logfilename_to += "0" + toDate.Month.ToString();
				else
					logfilename_to +=      toDate.Month.ToString();

				if(toDate.Day < 10)
					logfilename_to += "0" + toDate.Day.ToString();
				else
					logfilename_to +=      toDate.Day.ToString();
				logfilename_to +=  toDate.Year.ToString() + ".ens";
			}

			for(int i = 0; i < arrayList.Count; i++)
			{
				logfilename2 = webShare + "\\Domains\\" + arrayList[i].ToString() + "\\Config\\";
				logfilename		= logfilename2 + arrayList[i].ToString() + "\\" + logfilename_from;
				logfilepath_to	= logfilename2 + arrayList[i].ToString() + "\\" + logfilename_to;
				if(!File.Exists(logfilename))
				{
					try
					{
						string[] files = Directory.GetFiles(logfilename2 + arrayList[i].ToString(),"ENW3SVC*.ens");
						for(int count = 0;count < files.GetLength(0);count++)
						{
							int index = files[count].IndexOf(".ens");
							DateTime dte = GetDate(files[count].Substring(index - 8,8));
							if(fromDate.CompareTo(dte) < 0)
							{
								logfilename = files[count];
								break;
							}
						}
					}
					catch(Exception)
					{
						continue;
					}
				}

				
				if((fromDate.CompareTo(toDate) != 0) &&  (!File.Exists(logfilepath_to)))
				{
					string[] files = Directory.GetFiles(logfilename2 + arrayList[i].ToString(),"ENW3SVC*.ens");
					for(int count = files.GetLength(0)-1;count >= 0;count--)
					{
						int index = files[count].IndexOf(".ens");
						DateTime dte = GetDate(files[count].Substring(index - 8,8));
						if(toDate.CompareTo(dte) > 0)
						{
							logfilepath_to = files[count];
							break;
						}
					}
				}
				if(isValidFileToUse(logfilename,logfilepath_to,fromDate,toDate))
				{
					if(fromDate.CompareTo(toDate) < 0)
					{
						if(logfilename.CompareTo(logfilepath_to) == 0)
						{
							ReadW3SVCSummeryOrg(logfilename,ref iis_totalHttpIn,ref iis_totalHttpOut);
							bandWidth.totalHttpIn		+= iis_totalHttpIn;
							bandWidth.totalHttpOut		+= iis_totalHttpOut;
							bandWidth.totalUsage    += iis_totalHttpIn + iis_totalHttpOut;
						}
						else
						{
							BandWidthData bwBase = new BandWidthData();
							ReadW3SVCSummeryOrg(logfilename,ref iis_totalHttpIn,ref iis_totalHttpOut,ref bwBase);
							ReadW3SVCSummeryOrg(logfilepath_to,ref iis_totalHttpDeltaIn,ref iis_totalHttpIn2,ref iis_totalHttpOut2);
							
							// Same arithmetic as the FTP range: to Total minus from Total plus the
							// from-file's Delta.
							bandWidth.totalHttpIn		+= iis_totalHttpIn2 - iis_totalHttpIn + bwBase.HTTPIn_Delta;
							bandWidth.totalHttpOut		+= iis_totalHttpOut2 - iis_totalHttpOut + bwBase.HTTPOut_Delta;
							bandWidth.totalUsage    += iis_totalHttpIn2 - iis_totalHttpIn + bwBase.HTTPIn_Delta + iis_totalHttpOut2 - iis_totalHttpOut + bwBase.HTTPOut_Delta;
						}
					}
					else if (fromDate.CompareTo(toDate) == 0)
					{
						ReadW3SVCSummeryOrg(logfilename,ref iis_totalHttpIn,ref iis_totalHttpOut);
						bandWidth.totalHttpIn		+= iis_totalHttpIn;
						bandWidth.totalHttpOut		+= iis_totalHttpOut;
						bandWidth.totalUsage    += iis_totalHttpIn + iis_totalHttpOut;
					}
					else if(fromDate.CompareTo(toDate) > 0)
					{
						bandWidth.totalHttpIn		= 0;
						bandWidth.totalHttpOut		= 0;
					}
				}
			}
		}

		/// <summary>
		/// This method Reads FTP summary file.
		/// bandWidth.FTPIn_Total and bandWidth.FTPOut_Total holds the last total.
		/// bandWidth.FTPIn_Raw and bandWidth.FTPOut_Raw  holds the last raw value.
		/// </summary>
		private static void ReadFTPSummeryOrg(string filePath,ref double deltaFtpIn,ref double deltaFtpOut,ref BandWidthData bw)
		{
			ReadFTPBandWidthFileData(filePath, ref bw);

			deltaFtpIn = bw.FTPIn_Total;
			deltaFtpOut = bw.FTPOut_Total;
		}
		
		/// <summary>
		/// This method Reads Http summary file.
		/// bandWidth.HTTPIn_Total and bandWidth.HTTPOut_Total holds the last total.
		/// bandWidth.HTTPIn_Raw and bandWidth.HTTPOut_Raw  holds the last raw value.
		/// </summary>
		private static void ReadW3SVCSummeryOrg(string filePath,ref double deltaHttpIn,ref double deltaHttpOut,ref BandWidthData bw)
		{
			ReadW3SVCBandWidthFileData(filePath, ref bw);

			deltaHttpIn = bw.HTTPIn_Total;
			deltaHttpOut = bw.HTTPOut_Total;
		}

		private static void ReadFTPSummeryOrg(string filePath,ref double totalUsage,ref double deltaFtpIn,ref double deltaFtpOut)
		{
			// Fields are zeroed first, so a file holding fewer than six values reports zero for
			// the missing ones.
			BandWidthData bw = new BandWidthData();
			bw.FTPIn_Total		= 0;
			bw.FTPOut_Total		= 0;
			bw.FTPIn_Raw		= 0;
			bw.FTPOut_Raw		= 0;
			bw.FTPIn_Delta		= 0;
			bw.FTPOut_Delta		= 0;

			ReadFTPBandWidthFileData(filePath, ref bw);

			deltaFtpIn  = bw.FTPIn_Total;
			deltaFtpOut = bw.FTPOut_Total;
		}

		private static void ReadW3SVCSummeryOrg(string filePath,ref double totalUsage,ref double deltaHttpIn,ref double deltaHttpOut)
		{
			BandWidthData bw = new BandWidthData();
			bw.HTTPIn_Total			= 0;
			bw.HTTPOut_Total		= 0;
			bw.HTTPIn_Raw			= 0;
			bw.HTTPOut_Raw			= 0;
			bw.HTTPIn_Delta			= 0;
			bw.HTTPOut_Delta		= 0;
			ReadW3SVCBandWidthFileData(filePath, ref bw);

			deltaHttpIn  = bw.HTTPIn_Total;
			deltaHttpOut = bw.HTTPOut_Total;
		}

		private static void ReadFTPSummeryOrg(string filePath,ref double deltaFtpIn,ref double deltaFtpOut)
		{
			BandWidthData bw = new BandWidthData();
			bw.FTPIn_Total		= 0;
			bw.FTPOut_Total		= 0;
			bw.FTPIn_Raw		= 0;
			bw.FTPOut_Raw		= 0;
			bw.FTPIn_Delta		= 0;
			bw.FTPOut_Delta		= 0;
			ReadFTPBandWidthFileData(filePath, ref bw);

			// Returns the Delta pair, not the Total pair.
			deltaFtpIn  = bw.FTPIn_Delta;
			deltaFtpOut = bw.FTPOut_Delta;
		}

		private static void ReadW3SVCSummeryOrg(string filePath,ref double deltaHttpIn,ref double deltaHttpOut)
		{
			BandWidthData bw = new BandWidthData();
			bw.HTTPIn_Total			= 0;
			bw.HTTPOut_Total		= 0;
			bw.HTTPIn_Raw			= 0;
			bw.HTTPOut_Raw			= 0;
			bw.HTTPIn_Delta			= 0;
			bw.HTTPOut_Delta		= 0;
			ReadW3SVCBandWidthFileData(filePath, ref bw);

			deltaHttpIn  = bw.HTTPIn_Delta;
			deltaHttpOut = bw.HTTPOut_Delta;
		}

		private static void ReadFTPTotalSummeryOrg(string filePath,ref double totalFtpIn,ref double totalFtpOut)
		{
			BandWidthData bw = new BandWidthData();
			bw.FTPIn_Total		= 0;
			bw.FTPOut_Total		= 0;
			bw.FTPIn_Raw		= 0;
			bw.FTPOut_Raw		= 0;
			bw.FTPIn_Delta		= 0;
			bw.FTPOut_Delta		= 0;
			ReadFTPBandWidthFileData(filePath, ref bw);
			totalFtpIn  = bw.FTPIn_Total;
			totalFtpOut = bw.FTPOut_Total;
		}

		private static void ReadW3SVCTotalSummeryOrg(string filePath,ref double totalHttpIn,ref double totalHttpOut)
		{
			BandWidthData bw = new BandWidthData();
			bw.HTTPIn_Total			= 0;
			bw.HTTPOut_Total		= 0;
			bw.HTTPIn_Raw			= 0;
			bw.HTTPOut_Raw			= 0;
			bw.HTTPIn_Delta			= 0;
			bw.HTTPOut_Delta		= 0;
			ReadW3SVCBandWidthFileData(filePath, ref bw);
			totalHttpIn  = bw.HTTPIn_Total;
			totalHttpOut = bw.HTTPOut_Total;
		}

		#region Curret Code

		#region Bandwidth
		/// <summary>
		/// configDir gets InstallPath from HKLM. If the key or value is missing, it falls back to
		/// "\wvh\" under the system drive. Callers append the Domains folder.
		/// </summary>
		private static void ReadRegistrySettings( ref string configDir)
		{
			try
			{
				string BEKey	= @"SOFTWARE\Minonex\Minonex Unify\";
				RegistryKey BECachekey = Registry.LocalMachine.OpenSubKey(BEKey, false);
				configDir		= BECachekey.GetValue("InstallPath").ToString();
			}
			catch(Exception)
			{
				configDir = System.Environment.GetEnvironmentVariable("SystemDrive") + @"\wvh\";
			}
		}
		
		/// <summary>
		/// A missing key or value, or non-numeric text, throws.
		/// </summary>
		private static int GetW3SVCBandWidthTimeInterval()
		{
			string bandWidthKey		= "SOFTWARE\\Minonex\\Minonex Unify\\BandWidthMonitoring";
			RegistryKey rKey		= Registry.LocalMachine.OpenSubKey(bandWidthKey,false);
			return Convert.ToInt32(rKey.GetValue("W3SVCBWidthCollectInterval").ToString());
		}


		private static int GetMSFTPSVCBandWidthTimeInterval()
		{
			string bandWidthKey		= "SOFTWARE\\Minonex\\Minonex Unify\\BandWidthMonitoring";
			RegistryKey rKey		= Registry.LocalMachine.OpenSubKey(bandWidthKey,false);
			return Convert.ToInt32(rKey.GetValue("MSFTPSVCBWidthCollectInterval").ToString());
		}
		
		/// <summary>
		/// This method gets list of sub domains under IIS root 'IIsWebServer' and 'IIsFtpServer'
		/// parameters : Parent Path,Filter value,
		///				 sitename - If Login has org name , corresponding org related name is passed here -
		///				 if its a admin login all 'Root' and 'Normal' domains are passed.
		/// Returns    : Sub domain list
		/// </summary>
		private static void GetListOfSubdomains(string parentPath, string filterValue, string sitename, ref ArrayList subDomainList)
		{
			DirectoryEntry parent	= null;
			string tagName			= "KeyType";

			// strip leading www. if it exists
			if(sitename.StartsWith("www."))
				sitename = sitename.Remove(0,4);
				
			try
			{ 
				parent = new DirectoryEntry(parentPath);
				string keyType,comment;
				foreach (DirectoryEntry current in parent.Children)
				{	
					keyType = GetProperty(current, tagName);
					if (keyType == filterValue)
					{					
						comment = GetProperty(current, "ServerComment");
						// An empty sitename matches every site of the given KeyType. Otherwise
						// ServerComment must equal sitename or end with "." + sitename, so
						// "example.com" also selects "mail.example.com". A site with no
						// ServerComment makes EndsWith throw when sitename is not empty.
						if ((sitename.Length == 0 || comment == sitename || comment.EndsWith("." + sitename)) && !subDomainList.Contains(comment))
							subDomainList.Add(comment);							
					} 
				} 
			} 
			finally
			{
				if (parent != null)
					parent.Close();
			}
		}

		/// <summary>
		/// Returns null when the property is absent, empty or unreadable; it never throws.
		/// </summary>
		private static string GetProperty(DirectoryEntry entry, string property)
		{
			string val = null;
			try
			{
				PropertyValueCollection collection = entry.Properties[property];
				if ((collection != null) && (collection.Count > 0))
					val = collection[0].ToString();
			}
			catch (Exception)
			{
			}
			return val;
		}

		/// <summary>
		/// Parses MMDDYYYY, the layout used to build the file names: month from characters 0-1, day
		/// from 2-3, year from 4-7. Bad digits or an impossible date throw.
		/// </summary>
		private static DateTime GetDate(string strDateTime)
		{
			DateTime dtTime;
			int month	= Convert.ToInt32(strDateTime.Substring(0,2));
			int year	= Convert.ToInt32(strDateTime.Substring(4,4));
			int day		= Convert.ToInt32(strDateTime.Substring(2,2));
			dtTime = new DateTime(year,month,day);
			return dtTime;
		}

		/// <summary>
		/// The file holds up to six doubles in this order: In Total, Out Total, In Raw, Out Raw, In
		/// Delta, Out Delta. A short file leaves the remaining fields as the caller set them. Any
		/// exception zeroes all six.
		/// </summary>
		private static void ReadFTPBandWidthFileData(string FilePath, ref BandWidthData bw)
		{
			try
			{
				FileStream Fs =new FileStream(FilePath,FileMode.Open, FileAccess.Read);
  				BinaryReader br1 =new BinaryReader(Fs);
				if(br1.PeekChar() != -1)
					bw.FTPIn_Total			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.FTPOut_Total			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.FTPIn_Raw			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.FTPOut_Raw			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.FTPIn_Delta			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.FTPOut_Delta			= br1.ReadDouble();
				br1.Close();
			}
			catch(Exception)
			{
				bw.FTPIn_Delta			= 0;
				bw.FTPIn_Raw			= 0;
				bw.FTPIn_Total			= 0;
				bw.FTPOut_Delta			= 0;
				bw.FTPOut_Raw			= 0;
				bw.FTPOut_Total			= 0;
			}
		}
		
		/// <summary>
		/// Same layout as the FTP reader, using the HTTP fields.
		/// </summary>
		private static void ReadW3SVCBandWidthFileData(string FilePath, ref BandWidthData bw)
		{
			try
			{
				FileStream Fs =new FileStream(FilePath,FileMode.Open, FileAccess.Read);
  				BinaryReader br1 =new BinaryReader(Fs);
				if(br1.PeekChar() != -1)
					bw.HTTPIn_Total			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.HTTPOut_Total		= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.HTTPIn_Raw			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.HTTPOut_Raw			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.HTTPIn_Delta			= br1.ReadDouble();
				if(br1.PeekChar() != -1)
					bw.HTTPOut_Delta		= br1.ReadDouble();
				br1.Close();
			}
			catch(Exception)
			{
				bw.HTTPIn_Delta			= 0;
				bw.HTTPIn_Raw			= 0;
				bw.HTTPIn_Total			= 0;
				bw.HTTPOut_Delta		= 0;
				bw.HTTPOut_Raw			= 0;
				bw.HTTPOut_Total		= 0;
			}
		}
		#endregion

		#endregion

		#region Server specific methods

		/// <summary>
		/// Gets the name of the host machine this agent is running on.
		/// </summary>
		/// <returns>Return the host name.</returns>
		public string GetHostName()
		{
			return System.Environment.GetEnvironmentVariable("COMPUTERNAME");
		} //end of method GetHostName

		/// <summary>
		/// Retrieves the primary server subnet.
		/// </summary>
		/// <returns>Server subnet.</returns>
		public string GetServerSubnet()
		{
			return WVHConfig.ServerSubnet;
		}
		
		/// <summary>
		/// Retrieves the new name-based IP from the configuration.
		/// </summary>
		/// <returns>new name-based IP</returns>
		public string GetNameBasedIP()
		{
			string tmpip = WVHConfig.NameBasedIP;
			// Only an empty string falls back to the server IP; null is returned unchanged.
			if ( tmpip == "" )
				tmpip = GetServerIPAddress();

			return tmpip;
		}

		/// <summary>
		/// Retrieves the list of name-based IPs and their counts.
		/// </summary>
		/// <returns>List of name-based IPs</returns>
		/// <remarks>The format of the output is the following:
		/// ip1:refcount,ip2:refcount2,...
		/// </remarks>
		public string GetNameBasedIPList()
		{
			return WVHConfig.NameBasedIPList;
		}

		/// <summary>
		/// Retrieve the IP address of this server.
		/// </summary>
		/// <returns>IP Address of this server.</returns>
		public string GetServerIPAddress()
		{
			return WVHConfig.ServerIP;
		}
		
		public string GetWvhDataPath()
		{
			return WVHConfig.SiteDataPath;
		}

		/// <summary>
		/// Updates the name-based IP list to be {NameBasedIPList}.
		/// This function is used to enable serialized access to this counter.
		/// </summary>
		/// <param name="NameBasedIPList"></param>
		public void SetNameBasedIPList( string NameBasedIPList )
		{
			WVHConfig.NameBasedIPList = NameBasedIPList;
		}

		/// <summary>
		/// Updates the name-based IP list, incrementing or decrementing the count
		/// appropriately.
		/// </summary>
		/// <param name="ip">IP address to update in the list</param>
		/// <param name="bRelease">true if we're releasing the IP, false
		/// if we're acquiring it</param>
		public void UpdateNameBasedIPList( string ip, bool bRelease )
		{
			// Retrieve the current name-based IP list
			string iplist = GetNameBasedIPList();
			// The list is "ip:count" entries joined by commas. Release decrements the count in
			// place and keeps the entry even at zero. Acquire removes the entry and re-appends it
			// at the end with the count raised, or appends "ip:1" if it is absent. Example: from
			// "a:2,b:1", acquiring a gives "b:1,a:3" and releasing a gives "a:1,b:1". Acquiring a
			// on an empty list gives "a:1".
			string newiplist = iplist;
			string[] iparr = newiplist.Split(',');
			string newipentry = "";
			string[] iparr2;
			string tmpip;
			int count;
			newiplist = "";

			//Construct the new name-based IP list
			foreach( string s in iparr )
			{
				tmpip = s;
				iparr2 = tmpip.Split(':');
				tmpip = iparr2[0];

				// Append ',' if it is not the first element in the list
				if ( newiplist != "" )
					newiplist += ",";

				if ( tmpip == ip )
				{	// We've found the IP, increment the count
					// Throws if the matching entry has no count or a non-numeric one. Releasing an
					// IP that is not listed leaves the list unchanged.
					count = int.Parse(iparr2[1]);

					// Release an ip
					if ( bRelease )
					{
						--count;
					}
					// Acquire a new IP
					else
					{
						++count;
					}

					newipentry = tmpip + ":" + count.ToString();

					if ( bRelease )
						newiplist += newipentry;
				}
				else
				{
					newiplist += s;
				}
			}

			if ( !bRelease )
			{
				if ( newipentry == "" )
					newipentry = ip + ":1";

				// Append the new IP to the list
				if ( newiplist != "" )
					newiplist += ",";

				newiplist += newipentry;
			}

			SetNameBasedIPList( newiplist );
		}

		/// <summary>
		/// Set file system permissions for the specified folder.
		/// </summary>
		/// <param name="path">Path to folder to change permissions for.</param>
		/// <param name="orgadminname">Org name and system information to retrieved from RDBMS.</param>
		public void SetSitePermissions( string path, string orgshortname, string orgadminname, string[] filterlist )
		{
			// Grants go to Administrators, SYSTEM, the "Admins@" group of the org short name and
			// the org admin. A filter list, when given, is set before the permissions are applied.
			SyteFen.PermissionsInfo[] permArray = new SyteFen.PermissionsInfo[4];

			SyteFen.FSPermissions myobj = new SyteFen.FSPermissions();

			permArray[0] = new SyteFen.PermissionsInfo("Administrators");
			permArray[1] = new SyteFen.PermissionsInfo("SYSTEM");
			permArray[2] = new SyteFen.PermissionsInfo("Admins@"+orgshortname);
			permArray[3] = new SyteFen.PermissionsInfo(orgadminname);
			if (null != filterlist)
			{
				myobj.SetFSFilter(filterlist);
			} //end if

			myobj.SetFSPermissions(path,true,permArray);

		} //end SetSitePermissions

		/// <summary>
		/// Provisions web hosting for an organization.
		/// What this function does is:
		///		1) Adds an ip address to bind to for an organization  / if IP based
		///		2) Create these org directories:
		///			a) org configuration
		///			b) org-owned files
		///			c) webshare files
		///		3) Sets the disk quota for the adminname over the drive
		///		4) Sets the service permissions (this vicariously creates roots)
		///		5) Override the ip to bind to in the default web site
		///		6) Create an 'ORGADMINNAME' config file in the organization
		/// </summary>
		/// <param name="ht">Input hashtable. See documentation for Minonex.Service.WebHosting.WVHService.ProvisionWebHosting</param>
		public void ProvisionWebHosting( ref Hashtable ht )
		{			
			// Values are unboxed directly, so a missing key throws. "isipbased" must hold a bool
			// and "diskquota" an int.
			bool isIpBased  = (bool)ht["isipbased"];
			string ip       = (string)ht["ip"];
			string netmask  = (string)ht["netmask"];

			int diskquota   = (int)ht["diskquota"];
			string homedir  = (string)ht["homedir"];
			// The drive is the first three characters of homedir, e.g. "D:\" from "D:\sites\org".
			// It is passed to the quota calls here and in rollback.
			string drive    = homedir.Substring(0,3);

			string orgadminname = (string)ht["adminname"];
			string webroot  = (string)ht["domainfstpath"];

			bool fIpAdded = false;
			bool fOrgDirCreated = false;
			bool fDiskQuotaRecordAdded = false;

			try
			{
				if ( isIpBased )
				{
					m_eblib.AddIPAddress( GetServerIPAddress(), ip, netmask );
					fIpAdded = true;
				}

				DuctTape.Put( (string)ht["ex_errortag"] );
				try
				{

					Hashtable hashService = new Hashtable();
					hashService.Add( "homedir", homedir );
					hashService.Add( "configdir", (string)ht["configdir"] );
					hashService.Add( "userdir", (string)ht["userdir"] );

					m_eblib.CreateDirectories( hashService );
				}
				catch ( Exception e )
				{
					// Directory creation errors go to DuctTape.Ensimize instead of the outer
					// catch. If that returns, fOrgDirCreated is still set, so a later failure
					// deletes homedir.
					DuctTape.Ensimize( e.Message );
				}

				fOrgDirCreated = true;

				m_eblib.SetDiskQuotaEntry( drive, orgadminname, diskquota );

				fDiskQuotaRecordAdded = true;

				SetSitePermissions( webroot, (string)ht["siteshortname"], orgadminname, null );

				m_eblib.AddUserToGroup(orgadminname,"WVH_AD_USER_GROUP");
				// Overwrites webroot\Config\orgadminname with the admin name on a single line.
				System.IO.StreamWriter m_osw = new System.IO.StreamWriter(webroot +  "\\Config\\orgadminname",false);
				m_osw.WriteLine(orgadminname);
				m_osw.Close();
			}
			catch ( Exception e )
			{
				// Rollback undoes only the steps whose flags were set: the IP, then the whole
				// homedir tree, then the quota entry.
				if ( fIpAdded )
				{
					m_eblib.DeleteIPAddress( ip );
				}

				if ( fOrgDirCreated )
				{
					System.IO.Directory.Delete( homedir, true );
				}

				if ( fDiskQuotaRecordAdded )
				{
					m_eblib.DeleteDiskQuotaEntry( drive, orgadminname );
				}

				// Only the original message is carried into the new exception.
				throw new Exception( "Unable to provision webhosting service: " + e.Message );
			} //end catch

		} //end ProvisionWebHosting

		/// <summary>
		/// Exports the web hosting component of an organization
		/// </summary>
		public void ExportWebHosting( string srcpath, string destpath, string[] exludelist )
		{
			m_eblib.RecursiveDirectoryCopy ( srcpath, destpath, exludelist );
		} //end ExportWebHosting

		/// <summary>
		/// Imports the web hosting component of an organization
		/// </summary>
		/// <remarks>Some specific features of this API:
		/// 1. Disk usage of the organization is capped the disk quota.  This sets the option in NTFS
		/// 2. If an org-owned folder has other directories that could not be copied, those other prior folders should be removed
		///    but the other directories remain unchanged. There should be an onerror exception handler.
		/// 3. the organization wvh root ip address remains unchanged.
		/// </remarks>
		public void ImportWebHosting( string srcpath, string destpath )
		{
			m_eblib.RecursiveDirectoryCopy ( srcpath, destpath, null );	
		} //end Import

		/// <summary>
		/// Destroys web hosting service in a system.
		/// </summary>
		/// <param name="ht"></param>
		/// <remarks>
		/// 1) Deletes the specific IP if it is IP-based.
		/// 2) Delete all related subdirectories of an org.
		/// 3) Removes disk quota records.
		/// </remarks>
		public void DestroyWebHosting ( ref Hashtable ht )
		{
			string homedir = (string)ht["homedir"];
			bool isIpBased = (bool)ht["isipbased"];
			string username = (string)ht["adminname"];
			string drive = homedir.Substring(0,3);
			if ( isIpBased )
			{
				m_eblib.DeleteIPAddress( (string)ht["ip"] );
			}

			// These steps run without rollback: if the delete fails, the IP is already removed and
			// the quota entry stays.
			System.IO.Directory.Delete( homedir, true );
			m_eblib.DeleteDiskQuotaEntry( drive, username );
		} //end DestroyWebHosting

		/// <summary>
		/// Updates the items of the web hosting service in a system.
		/// </summary>
		/// <param name="ht"></param>
		public void UpdateItemsWebHosting( ref Hashtable ht )
		{
			string homedir = (string)ht["homedir"];
			string drive;
			long  diskusage;

			foreach(object o in ht.Keys)
			{
				switch((string)o)
				{
					case "diskquota":
					{
						// diskquota is in megabytes and is widened to long before scaling, so 4096
						// MB becomes 4294967296 bytes instead of overflowing int. Only the
						// "diskquota" key has an effect; other keys are ignored.
						long diskquota = (int)ht["diskquota"];
						homedir = (string)ht["homedir"];
						diskusage = m_eblib.GetDirectoryDiskUsage( homedir );
						LanmeFen.LocalLog.Info("diskusage=" + diskusage);
						LanmeFen.LocalLog.Info("diskquota=" + diskquota * 1024 * 1024);
						// Usage above the new quota refuses the change before any quota entry is
						// written.
						if ( diskusage > ( diskquota * 1024 * 1024 ) )
						{
							throw new Exception("Disk Quota must be greater than the current disk usage of the organization.");
						}
						drive = homedir.Substring(0,3);
						m_eblib.SetDiskQuotaEntry( drive, (string)ht["adminname"], (double)(int)diskquota );
						break;
					}
				} //end switch

			} //end for

		} //end UpdateItemsWebHosting

		#endregion

		#region Helper Methods

		/// <summary>
		/// Adds an IP address to the network interface of the server
		/// </summary>
		/// <param name="ip">IP address to add</param>
		/// <param name="netmask">netmask to add</param>
		public void AddIPAddress (string ip, string netmask)
		{
			m_eblib.AddIPAddress (GetServerIPAddress (), ip, netmask);
		}

		/// <summary>
		/// Deletes an IP address from the network interface of the server
		/// </summary>
		/// <param name="ip">IP address to delete</param>
		public void DeleteIPAddress (string ip)
		{
			m_eblib.DeleteIPAddress (ip);
		}

		/// <summary>
		/// Get the disk usage of a webhosting service located on {folder}.
		/// </summary>
		/// <param name="homedir">Folder to perform disk usage sum on.</param>
		/// <returns></returns>
		public double GetDiskUsage( string homedir )
		{
			long fdiskusage = m_eblib.GetDirectoryDiskUsage( homedir );
			// Converts bytes to megabytes rounded to two decimals through formatting, e.g. 1572864
			// bytes gives 1.5.
			double diskusage = Convert.ToDouble( (fdiskusage / 1048576.0).ToString("F2") );
			return diskusage;
		} //end GetDiskUsage

		#endregion

		#region User Methods

		/// <summary>
		/// Set file system permissions for the specified folder.
		/// </summary>
		/// <param name="path">Path to folder to change permissions for.</param>
		/// <param name="username">User to grant permissions to.</param>
		public void SetUserPermissions( string path, string username )
		{
			SyteFen.PermissionsInfo[] permArray = new SyteFen.PermissionsInfo[1];

			SyteFen.FSPermissions myobj = new SyteFen.FSPermissions();

			permArray[0] = new SyteFen.PermissionsInfo(username);

			myobj.AddFSPermissions(path,true,permArray);
		} //end SetUserPermissions

		/// <summary>
		/// Provisions web hosting for a sub-user.
		/// Parameters: userhomedir (absolute path of user homedir), username
		/// </summary>
		/// <param name="ht">Input hashtable. See documentation for Minonex.Service.WebHosting.WVHService.ProvisionWebHostingUser</param>
		public void ProvisionWebHostingUser(ref Hashtable ht)
		{
			string userhomedir=(string)ht["userhomedir"];
			string username=(string)ht["username"];
			// CreateDirectory does nothing if the folder already exists.
			System.IO.Directory.CreateDirectory(userhomedir);
			SetUserPermissions (userhomedir, username);
			m_eblib.AddUserToGroup(username,"WVH_AD_USER_GROUP");
		} //end ProvisionWebHostingUser

		/// <summary>
		/// Destroy web hosting for a sub-user.
		/// Parameters: userhomedir (absolute path of user homedir)
		/// </summary>
		/// <param name="ht">Input hashtable. See documentation for Minonex.Service.WebHosting.WVHService.DestroyWebHostingUser</param>
		public void DestroyWebHostingUser ( ref Hashtable ht)
		{
			string userhomedir=(string)ht["userhomedir"];
			// Deletes the whole tree, and throws if the folder is missing.
			System.IO.Directory.Delete( userhomedir, true );
		} //end DestroyWebHostingUser

		/// <summary>
		/// Exports the web hosting component of a sub-user
		/// Parameters: srcpath, dstpath
		/// </summary>
		public void ExportWebHostingUser(string srcpath, string destpath)
		{
			m_eblib.RecursiveDirectoryCopy(srcpath,destpath,null);
		} //end ExportWebHostingUser

		/// <summary>
		/// Imports the web hosting component of an sub-userorganization
		/// Parameters: srcpath, destpath
		/// </summary>
		/// <remarks>Some specific features of this API:
		/// 1. Disk usage of the organization is capped the disk quota.  This sets the option in NTFS
		/// 2. If an org-owned folder has other directories that could not be copied, those other prior folders should be removed
		///    but the other directories remain unchanged. There should be an onerror exception handler.
		/// 3. the organization wvh root ip address remains unchanged.
		/// </remarks>
		public void ImportWebHostingUser(string srcpath, string destpath)
		{
			m_eblib.RecursiveDirectoryCopy(srcpath,destpath,null);
		} //end ImportWebHostingUser

		/// <summary>
		/// Gets the current IP address and network details of the windows server that
		/// is available or can be configured for the web service.
		/// This function is used by a WebHosting provisioning service that needs to 
		/// see the network configuration of this server.
		/// </summary>
		/// <returns>A hash table containing the windows server's IP network configuration</returns>
		/// <remarks>Structure of the hashtable is the following:
		/// - ht["DefaultGateway"] = string
		/// - ht["PrimaryDNS"] = string
		/// - ht["SecondaryDNS"] = string
		/// - ht["ServerFQDN"] = string (FQDN (Fully Qualified Domain Name) of the server)</remarks>
		public System.Collections.IDictionary GetServerNetworkSettings()
		{
			System.Collections.IDictionary ht = new System.Collections.Hashtable();
			ht["PrimaryDNS"] = WVHConfig.PrimaryDNS;
			ht["SecondaryDNS"] = WVHConfig.SecondaryDNS;
			ht["DefaultGateway"] = WVHConfig.DefaultGateway;
			ht["ServerFQDN"] = WVHConfig.ServerFQDN;
			ht["ServerHostname"] = WVHConfig.ServerHostname;
			ht["ServerDomain"] = WVHConfig.ServerDomain;

			return ht;
		} //end GetServerNetworkSettings

		#endregion
	}
} //end namespace Minonex.Services.WebHosting
