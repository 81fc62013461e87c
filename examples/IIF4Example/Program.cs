using System;
using System.Linq;
using Intel.Deployment;

namespace IIF4Example
{
	/// <summary>
	/// Loads a deployment config and prints, for each INF, the MUP systems it supports,
	/// then the MUP systems that the config's compatible OS list covers.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: IIF4Example.exe CONFIG.xml");
				return 1;
			}
			ConfigFile config = ConfigFile.Load(args[0]);
			Console.WriteLine("Package: {0} ({1})", config.Properties.Name, config.Properties.SetupFileName);
			foreach (ConfigINF inf in config.INFList)
			{
				OSInfoSet supported = new OSInfoSet();
				supported.AddRange(inf.SupportedOSList);
				Console.WriteLine("INF {0} -> {1}: {2}", inf.SourceFile, inf.TargetFile,
					string.Join(", ", supported.GetMupCompatibleOS().Select(os => os.ToMUPString())));
			}
			OSInfoSet compatible = new OSInfoSet();
			compatible.AddRange(config.CompatibleOSList);
			Console.WriteLine("Compatible: {0}",
				string.Join(", ", compatible.GetMupCompatibleOS().Select(os => os.ToMUPString())));
			return 0;
		}
	}
}
