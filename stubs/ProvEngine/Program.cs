// Stand-in for the provisioning engine (the COM+ service Minonex.ProvEngine.WWP.MinonexProvEngineService, not
// in the tree). Starts the engine service over .NET remoting on the loopback address, at the port the setting
// MINONEX_PROVENGINE_PORT names (19639 by default), with the records of the seed file (seed.xml beside it, or
// the file given as the first argument).
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace Minonex.ProvEngine.WWP
{
	public class Program
	{
		public static int Main(string[] args)
		{
			string seed = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml");
			string port = Environment.GetEnvironmentVariable("MINONEX_PROVENGINE_PORT");
			if (port == null || port == "")
				port = "19639";

			Store store = Store.Load(seed);

			BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
			server.TypeFilterLevel = TypeFilterLevel.Full;
			Hashtable props = new Hashtable();
			props["port"] = Int32.Parse(port);
			props["bindTo"] = "127.0.0.1";
			ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server), false);
			RemotingServices.Marshal(new MinonexProvEngineService(store), "MinonexProvEngineService");

			Console.WriteLine("Minonex provisioning engine stand-in at tcp://localhost:{0}/MinonexProvEngineService", port);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
