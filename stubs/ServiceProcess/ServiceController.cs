// Stand-in for the framework's System.ServiceProcess.ServiceController: the Windows service control manager
// of this machine, whose services are the hosts stood in here. Each service and its state is an entry of the
// store's services.xml (<services><service name="W3SVC" status="Running" /></services>); the web server
// (W3SVC), the FTP server (msftpsvc), the DNS server (DNS) and SQL Server (MSSQLSERVER, whose stand-in,
// stubs/SqlServer, serves no request while it is stopped) are seeded running when the file lacks them. Only
// what the tree calls: the two constructors, ServiceName, Status, Start, Stop, WaitForStatus and Close. As
// Windows does, a name that is not installed is refused (InvalidOperationException), and so is starting a running service or
// stopping a stopped one; a service here changes state at once, as nothing runs behind it. Every machine
// name is taken for this one (the engine's one server).
using System;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using Minonex.Stubs;

namespace System.ServiceProcess
{
	/// <summary>The states of a service.</summary>
	public enum ServiceControllerStatus
	{
		Stopped = 1,
		StartPending = 2,
		StopPending = 3,
		Running = 4,
		ContinuePending = 5,
		PausePending = 6,
		Paused = 7
	}

	/// <summary>A Windows service of this machine, by its name.</summary>
	public class ServiceController : Component
	{
		/// <summary>The services this machine runs whose hosts are stood in.</summary>
		private static readonly string[] Seeded = new string[] { "W3SVC", "msftpsvc", "DNS", "MSSQLSERVER" };

		private string m_name;
		private string m_machine;

		public ServiceController(string name) : this(name, ".")
		{
		}

		public ServiceController(string name, string machineName)
		{
			if (name == null || name == "")
				throw new ArgumentException("Invalid value '' for parameter 'name'.");
			m_name = name;
			m_machine = machineName;
		}

		public string ServiceName
		{
			get { return m_name; }
		}

		/// <summary>The service's state now.</summary>
		public ServiceControllerStatus Status
		{
			get
			{
				ServiceControllerStatus status = ServiceControllerStatus.Stopped;
				HostStore.Update("services", "services", delegate(XmlDocument doc)
				{
					status = (ServiceControllerStatus) Enum.Parse(typeof(ServiceControllerStatus), Find(doc).GetAttribute("status"));
				});
				return status;
			}
		}

		/// <summary>Starts the service; refused when it runs already.</summary>
		public void Start()
		{
			Change(ServiceControllerStatus.Running, "start", 1056);
		}

		/// <summary>Stops the service; refused when it is not running.</summary>
		public void Stop()
		{
			Change(ServiceControllerStatus.Stopped, "stop", 1062);
		}

		/// <summary>Waits until the service is in that state, or throws once the time is up.</summary>
		public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
		{
			DateTime end = DateTime.Now + timeout;
			while (Status != desiredStatus)
			{
				if (DateTime.Now >= end)
					throw new TimeoutException("Time out has expired and the operation has not been completed.");
				Thread.Sleep(100);
			}
		}

		public void Close()
		{
		}

		private void Change(ServiceControllerStatus to, string verb, int refusal)
		{
			HostStore.Update("services", "services", delegate(XmlDocument doc)
			{
				XmlElement service = Find(doc);
				ServiceControllerStatus now = (ServiceControllerStatus) Enum.Parse(typeof(ServiceControllerStatus), service.GetAttribute("status"));
				if (now == to)
				{
					throw new InvalidOperationException("Cannot " + verb + " service " + m_name + " on computer '" + m_machine + "'.",
						new Win32Exception(refusal));
				}
				service.SetAttribute("status", to.ToString());
			});
		}

		/// <summary>The service's entry (names compared without case), seeding the stood-in services first.</summary>
		private XmlElement Find(XmlDocument doc)
		{
			foreach (string seeded in Seeded)
			{
				if (Entry(doc, seeded) == null)
				{
					XmlElement service = doc.CreateElement("service");
					service.SetAttribute("name", seeded);
					service.SetAttribute("status", ServiceControllerStatus.Running.ToString());
					doc.DocumentElement.AppendChild(service);
				}
			}
			XmlElement found = Entry(doc, m_name);
			if (found == null)
			{
				throw new InvalidOperationException("Service " + m_name + " was not found on computer '" + m_machine + "'.",
					new Win32Exception(1060));
			}
			return found;
		}

		internal static XmlElement Entry(XmlDocument doc, string name)
		{
			foreach (XmlElement service in doc.DocumentElement.SelectNodes("service"))
			{
				if (string.Compare(service.GetAttribute("name"), name, true) == 0)
					return service;
			}
			return null;
		}
	}
}
