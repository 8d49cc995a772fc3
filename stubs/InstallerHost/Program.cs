// Stand-in for the Windows Installer, which loads uninstall.dll from the install folder and calls
// CustomInstaller; Mono's installutil.exe cannot. Does the host's part and no more:
// "InstallerHost.exe install|uninstall <install folder>", run with MONO_IOMAP=all.
using System.Collections;
using System.Configuration.Install;
using uninstall;

namespace InstallerHost
{
	public class Program
	{
		public static void Main(string[] args)
		{
			CustomInstaller installer = new CustomInstaller();
			string assemblyPath = args[1] + "\\uninstall.dll";
			installer.Context = new InstallContext(null, new string[] { "/assemblypath=" + assemblyPath });
			// Mono's InstallContext leaves its command line unparsed, so the parameter is also set directly.
			installer.Context.Parameters["assemblypath"] = assemblyPath;
			if (args[0] == "install")
				installer.Install(new Hashtable());
			else
				installer.Uninstall(new Hashtable());
		}
	}
}
