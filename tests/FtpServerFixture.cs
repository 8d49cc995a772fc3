using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ModToaster.Tests
{
	/// <summary>
	/// Debian's FTP server (pyftpdlib) on 127.0.0.1:21, serving the sample mods folder.
	/// </summary>
	public class FtpServerFixture : IDisposable
	{
		public const string User = "modder";
		public const string Password = "toaster";
		public readonly string Folder = TestFolder.ModServer;
		private readonly Process server;

		public FtpServerFixture()
		{
			ProcessStartInfo info = new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p 21 -d \"" + Folder + "\" -u " + User + " -P " + Password);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			server = Process.Start(info);
			server.OutputDataReceived += delegate { };
			server.ErrorDataReceived += delegate { };
			server.BeginOutputReadLine();
			server.BeginErrorReadLine();
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", 21).Close();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new Exception("The FTP server did not start");
		}

		public void Dispose()
		{
			server.Kill();
			server.WaitForExit();
		}
	}
}
