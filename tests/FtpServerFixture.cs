using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ModToaster.Tests
{
	/// <summary>
	/// Debian's FTP server (pyftpdlib) on 127.0.0.1:21, serving the sample mods folder; and a second
	/// one whose passive replies name an address where nothing listens, so its data connections fail.
	/// </summary>
	public class FtpServerFixture : IDisposable
	{
		public const string User = "modder";
		public const string Password = "toaster";
		public const int UnreachableDataPort = 2121;
		public readonly string Folder = TestFolder.ModServer;
		private readonly Process server;
		private readonly Process unreachableData;

		public FtpServerFixture()
		{
			server = Start(21, "");
			unreachableData = Start(UnreachableDataPort, " -n 127.0.0.2");
		}

		private Process Start(int port, string options)
		{
			ProcessStartInfo info = new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + options + " -d \"" + Folder + "\" -u " + User + " -P " + Password);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			Process process = Process.Start(info);
			// The empty handlers and the asynchronous reads drain both redirected pipes, so server
			// output cannot fill them and stall the process.
			process.OutputDataReceived += delegate { };
			process.ErrorDataReceived += delegate { };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			// Polls up to 100 times, 100 ms apart, so for about ten seconds; the first accepted
			// connection means the server is up.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", port).Close();
					return process;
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
			foreach (Process process in new Process[] { server, unreachableData })
			{
				process.Kill();
				process.WaitForExit();
			}
		}
	}
}
