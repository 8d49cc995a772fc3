using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Runtime.Remoting.Messaging;
using Common;
using NotifyCallback = RFS.RemoteFtpFileSystem.NotifyCallback;
using ErrorCallback = RFS.RemoteFtpFileSystem.ErrorCallback;

namespace RFS
{
	/// <summary>
	/// Blocking FTP client with one control connection and one passive-mode data connection per
	/// download. Every command overwrites the shared reply fields result, resultCode and message,
	/// so a reply must be checked before the next command is sent.
	/// </summary>
	public class FtpClient
	{
		/// <summary>
		/// Represents an FTP exception.  
		/// </summary>
		public class FtpException : Exception
		{

			/// <summary>
			/// Creates an <see cref="FtpException"/> with the specified message.
			/// </summary>
			/// <param name="message">Message describing the exception.</param>
			public FtpException(string message) : base(message){}
	
			/// <summary>
			/// Creates a new <see cref="FtpException"/>
			/// </summary>
			/// <param name="message">Message describing the exception.</param>
			/// <param name="innerException">Inner exception causing this exception.</param>
			public FtpException(string message, Exception innerException) : 
				base(message,innerException){}
		}

		private static int BUFFER_SIZE = 1024;
		private static Encoding ASCII = Encoding.ASCII;
			
		/// <summary>
		/// One buffer serves both control replies and downloaded data. Each Receive result is used
		/// up before the next read reuses the buffer.
		/// </summary>
		private byte[] buffer = new byte[BUFFER_SIZE];
		
		private Socket _dataSocket = null;
		private Socket clientSocket = null;
		
		private int timeoutSeconds = 10;
		
		private bool verboseDebugging = false;
		
		private bool loggedin = false;
		private bool binMode = false;
		
		/// <summary>
		/// Checked between steps. Once it is true, Login and Download stop at the next check and
		/// raise TERMINATED.
		/// </summary>
		private bool _bTerminate = false;
		
		private string server = "localhost";
		private string remotePath = ".";
		private string username = "anonymous";
		private string password = "anonymous@anonymous.net";

		private string message = null;
		private string result = null;
		/// <summary>
		/// Holds received text after the first newline for the next readLine. cleanup clears it, so
		/// a new connection never sees replies left from an old one.
		/// </summary>
		private string pending = "";

		private int port = 21;
		private int bytes = 0;
		private int resultCode = 0;

		/// <summary>
		/// Creates a new FtpClient object.
		/// </summary>
		public FtpClient()
		{}

		/// <summary>
		/// Creates a new FtpClient object for the specified host.
		/// </summary>
		/// <param name="server">Remote FTP Host</param>
		/// <param name="username">Username of FTP account.</param>
		/// <param name="password">Password of FTP account.</param>
		/// <remarks>You can specify an anonymous password of "" (<see cref="String.Empty"/>)</remarks>
		public FtpClient(string server, string username, string password)
		{
			this.server = server;
			this.username = username;
			this.password = password;
		}

		/// <summary>
		/// Creates a new FtpClient object using the specified parameters.
		/// </summary>
		/// <param name="server">Server address (IP or Hostname) of remote machine hosting FTP service.</param>
		/// <param name="username">The username of the FTP account</param>
		/// <param name="password">The password of the FTP account</param>
		/// <param name="timeoutSeconds">Timeout to wait before seeing an <see cref="Socket.Receive(byte[])"/> or a <see cref="Socket.Send(byte[])"/> as having failed.</param>
		/// <param name="port">Port to communicate.  Generally, keep as 21.</param>
		public FtpClient(string server, string username, string password, int timeoutSeconds, int port)
		{
			this.server = server;
			this.username = username;
			this.password = password;
			this.timeoutSeconds = timeoutSeconds;

			//Usually we'll want to leave this at 21
			//We can create multiple FTPClients using the same TCP
			// service on the same machine by tweaking this parameter.
			this.port = port;
		}

		/// <summary>
		/// Closes the control socket if the client is dropped without Close. No QUIT is sent on
		/// this path.
		/// </summary>
		~FtpClient()
		{
			cleanup();
		}

		/// <summary>
		/// Remotely terminate operation.
		/// </summary>
		public bool Terminate
		{
			get{return _bTerminate;}
			set
			{
				_bTerminate = value;
				// Shutdown makes a Receive that is blocked in Download return, so the loop sees
				// the flag instead of waiting for the timeout.
				if(_bTerminate && _dataSocket != null)
					// Ensure that any blocking calls on _dataSocket is ended.
					_dataSocket.Shutdown(SocketShutdown.Both);
			}
		}

		/// <summary>
		/// Enables/Disables verbose debugging.
		/// </summary>
		public bool VerboseDebugging
		{
			get{return verboseDebugging;}
			set{verboseDebugging = value;}
		}

		/// <summary>
		/// Port number of connection.
		/// </summary>
		public int Port
		{
			get{return port;}
			set{port = value;}
		}

		/// <summary>
		/// Timeout for blocking calls, in seconds
		/// </summary>
		public int Timeout
		{
			get{return timeoutSeconds;}
			set{timeoutSeconds = value;}
		}

		/// <summary>
		/// Address of remote FTP server.
		/// </summary>
		public string Server
		{
			get{return server;}
			set{server = value;}
		}

		/// <summary>
		/// Port number of remote FTP server.
		/// </summary>
		public int RemotePort
		{
			get{return port;}
			set{port = value;}
		}

		/// <summary>
		/// Full path to working directory on remote machine.
		/// </summary>
		public string RemotePath
		{
			get{return remotePath;}
			set{remotePath = value;}
		}

		/// <summary>
		/// Username of the user on the remote FTP server.
		/// </summary>
		public string Username
		{
			get{return username;}
			set{username = value;}
		}

		/// <summary>
		/// Remote FTP server password.
		/// </summary>
		public string Password
		{
			get{return password;}
			set{password = value;}
		}

		/// <summary>
		/// When <c>true</c>, FTP operations will occur in binary mode,
		/// otherwise in ASCII mode.
		/// </summary>
		public bool BinaryMode
		{
			get{return binMode;}
			set
			{
				// No TYPE command is sent when the mode is unchanged. binMode changes only after a
				// 200 reply; otherwise the old mode stays and the reply text, minus its "NNN "
				// code, is thrown.
				if(binMode == value)
					return;

				if(value)
					sendCommand("TYPE I");
				else
					sendCommand("TYPE A");

				if(resultCode != 200)
					throw new FtpException(result.Substring(4));
				binMode = value;
			}
		}


		#region Functionalities (blocking calls)

		/// <summary>
		/// Logs in the remote FTP server.
		/// </summary>
		/// <returns>0: OK, -1: failed to connect, -2: incorrect username, -3: incorrect password, -10: other failiure</returns>
		public int Login(NotifyCallback fireNotify, ErrorCallback fireError)
		{
			// Returns 0 on success and also when terminated. Returns -1 when the greeting is not
			// 220, -2 or -3 when the user or password is rejected, and -10 when the socket cannot
			// connect. The -2 and -3 paths drop the socket without QUIT or a NOT_CONNECTED notice.
			if(_bTerminate)
			{
				fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
					TransferStatusEnum.EMPTY));
				return 0;
			}

			// A second Login closes the existing session first.
			if(loggedin)
				Close(fireNotify, fireError);
			
			if(!_bTerminate)
				fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.LOGGING_IN, 
					TransferStatusEnum.EMPTY));

			IPAddress ipAddr = null;
			IPEndPoint ipEndPoint = null;

			try 
			{
				clientSocket = new Socket(AddressFamily.InterNetwork, 
					SocketType.Stream,ProtocolType.Tcp);

				// Get the first IP address associated with the host address.
				// Alternatively, loop through the returned array 
				// and logon to each IP address.
				ipAddr = Dns.Resolve(server).AddressList[0];
				ipEndPoint = new IPEndPoint(ipAddr,port);

				// Connect with the remote host
				clientSocket.Connect(ipEndPoint);
			} 
			catch(Exception) 
			{
				// A failure raised after the socket has connected is ignored, and login goes on
				// over that connection.
				if(clientSocket != null && !clientSocket.Connected) 
				{
					clientSocket.Close();
					fireError(this, new RFSErrorArgs("Failed to open connection to the server"));
					return -10;
				}

				// This exception ignored
			}

			if(_bTerminate)
			{
				fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
					TransferStatusEnum.EMPTY));
				return 0;
			}
			// The server greeting must be 220 before any command is sent.
			readResponse();
			if(resultCode != 220) 
			{
				Close(fireNotify, fireError);
				fireError(this, new RFSErrorArgs("Server has refused the connection"));
				return -1;
			}
			
			sendCommand("USER "+username);
			
			// 331 asks for a password; 230 means the user is logged in without one.
			if( !(resultCode == 331 || resultCode == 230)) 
			{
				cleanup();
				fireError(this, new RFSErrorArgs("User name was not accepted"));
				return -2;
			}
			if(_bTerminate)
			{
				fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
					TransferStatusEnum.EMPTY));
				return 0;
			}
			
			// PASS is sent only when USER did not already complete the login.
			if(resultCode != 230) 
			{
				sendCommand("PASS "+password);

				// 202 means no password was needed, so it counts as success.
				if( !(resultCode == 230 || resultCode == 202) ) 
				{
					cleanup();
					fireError(this, new RFSErrorArgs("Password incorect"));
					return -3;
				}
			}

			// Set before the ChangeDir call below, which would otherwise call Login again. With
			// the default remotePath of "." no CWD is sent. ChangeDir's result is not checked.
			loggedin = true;

			if(!_bTerminate)
				fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.CONNECTED, 
					TransferStatusEnum.EMPTY));

			// Change to the path specified by the user
			ChangeDir(fireNotify, fireError, remotePath);

			return 0;
		}

		/// <summary>
		/// Closes the FTP connection.  
		/// </summary>
		/// <returns>0: OK</returns>
		public int Close(NotifyCallback fireNotify, ErrorCallback fireError)
		{
			// Always returns 0. QUIT is sent only while a control socket exists, and its reply is
			// read before the socket closes.
			fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.DISCONNECTING, 
				TransferStatusEnum.EMPTY));

			if(clientSocket != null) 
			{
				sendCommand("QUIT");
			}

			cleanup();
			fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.NOT_CONNECTED, 
				TransferStatusEnum.EMPTY));

			return 0;
		}
		
		/// <summary>
		/// Downloads a file given the local and remote file paths.
		/// </summary>
		/// <param name="remFileName">Name of the remote file on the remote FTP server.</param>
		/// <param name="locFileName">Local file name to store the file to.  Can include a relative or full path.</param>
		/// <param name="resume">When true, resume the download from the size of the local copy (if any).</param>
		public string Download(NotifyCallback fireNotify, ErrorCallback fireError, string remFileName, string locFileName, long fSize, bool resume)
		{
			// Returns remFileName on success, or on termination before the transfer starts.
			// Returns "" on any failure or on termination during the transfer. Every finished
			// download ends with Close, so the next call logs in again.
			FileStream output = null;

			try
			{
				if(_bTerminate)
				{
					fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
						TransferStatusEnum.EMPTY));
					return remFileName;
				}

				// Login's result is not checked. A failed login shows up as an exception from the
				// commands below, caught by the outer catch.
				if(!loggedin)
					Login(fireNotify, fireError);

				// A non-200 reply throws FtpException, which the outer catch reports as a failed
				// download.
				BinaryMode = true;

				// The size listed is fSize plus 1024; for example, 5000 is reported as 6024.
				if(!_bTerminate)
					fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.DATA_START, 
						TransferStatusEnum.STARTED, remFileName, fSize + 1024));

				// An empty local name saves the file under the remote name.
				if(locFileName.Equals(""))
					locFileName = remFileName;

				// Any existing local file is replaced.
				if(File.Exists(locFileName))
					File.Delete(locFileName);

				output = File.Create(locFileName);

				if(_bTerminate)
				{
					fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
						TransferStatusEnum.EMPTY));
					output.Close();
					File.Delete(locFileName);
					return remFileName;
				}

				// The passive data connection is opened before REST and RETR, so a connection is
				// ready once the server accepts RETR.
				Socket cSocket = createDataSocket();

				if(_bTerminate)
				{
					fireNotify(this,new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
						TransferStatusEnum.EMPTY));
					cSocket.Close();
					_dataSocket = null;
					output.Close();
					File.Delete(locFileName);
					return remFileName;
				}

				long offset = 0;

				if(resume)
				{
					offset = output.Length;

					if(offset > 0)
					{
						sendCommand("REST "+offset);
						if(resultCode != 350)
							//Resuming not supported
							offset = 0;
						else
							//Resuming supported
							output.Seek(offset, SeekOrigin.Begin);
					}
				}

				sendCommand("RETR "+remFileName);
				// Both 125 and 150 mean the transfer is starting. Any other reply is reported as a
				// missing file.
				if(resultCode != 150 && resultCode != 125)
				{
					fireError(this, new RFSErrorArgs("File: "+remFileName+" does not exist" ));
					if(output != null)
					{
						output.Close();
						File.Delete(locFileName);
					}
					return "";
				}
				
				int read = 0;

				try
				{
					do
					{
						// Receive returns 0 when the server closes the data connection. That ends
						// the loop after one last pass with zero bytes.
						bytes = cSocket.Receive(buffer, buffer.Length, 0);
					
						if(_bTerminate)
						{
							output.Close();
							try{File.Delete(locFileName);}catch{}
							
							// Just prevent pending operation hanging (receiving or sending),
							// otherwise the shutdown may deadlock
							if(cSocket.Connected)
								cSocket.Close();
							_dataSocket = null;

							fireNotify(this,
								new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, 
								TransferStatusEnum.EMPTY, remFileName));
							return "";
						}

						//We need to update the UI, but we need to run on the UI thread
						fireNotify(this,
							new RFSNotifyArgs(ConnectionStatusEnum.DATA_TRANSFERRING, 
								TransferStatusEnum.IN_PROGRESS, remFileName, bytes));
						// The notification above carries this chunk's byte count, not a running
						// total, so listeners must add the counts up.
						output.Write(buffer, 0, bytes);
						read += bytes;
					}
					while (bytes > 0);
				}
				catch(Exception)
				{
					try
					{
						// Mono ends the Receive that Terminate shuts down with an exception, not 0 bytes.
						if(_bTerminate)
							fireNotify(this, new RFSNotifyArgs(ConnectionStatusEnum.TERMINATED, TransferStatusEnum.EMPTY, remFileName));
						else
							fireError(this, new RFSErrorArgs("Connection was interrupted, operation failed"));
						cSocket.Close();
						_dataSocket = null;
						output.Close();
						File.Delete(locFileName);
					}
					catch{}
					return "";
				}

				// The data connection is closed before the completion reply is read. The server
				// sends that reply on the control connection after the transfer.
				output.Close();
				if(cSocket.Connected)
					cSocket.Close();
				_dataSocket = null;
				
				// Reads the end-of-transfer reply, which may already be held in pending.
				readResponse();

				Close(fireNotify, fireError);
			}
			catch
			{
				// The partial local file is not deleted on this path.
				if(output != null)
					output.Close();
				fireError(this, new RFSErrorArgs("Download operation failed, download aborted"));
				return "";
			}

			return remFileName;
		}

		/// <summary>
		/// Changes the remote working directory.
		/// </summary>
		/// <param name="dirName">Path to set remote working directory to.</param>
		/// <returns>0: OK, -13: Failed, permission denied, -14: Failed, -15: No directory given</returns>
		public int ChangeDir(NotifyCallback fireNotify, ErrorCallback fireError, string dirName)
		{
			// Returns -15 for null, empty or "." without contacting the server. Returns -13 when
			// CWD gets any reply other than 250.
			if(dirName == null || dirName.Equals(".") || dirName.Length == 0)
				return -15;

			// Login calls ChangeDir only after loggedin is set, so this call does not recurse.
			if(!loggedin)
				Login(fireNotify, fireError);

			sendCommand("CWD "+dirName);
			if(resultCode != 250)
				return -13;

			//Now we immediately reverify what the active directory is
			sendCommand("PWD");
			if(resultCode != 257)
			{
				fireError(this, new RFSErrorArgs("Failed to set working directory"));
				return -14;
			}

			// PWD replies quote the path; for example, 257 "/pub" is current yields /pub. A path
			// that itself contains a quote is cut at that quote.
			remotePath = message.Split('"')[1];

			return 0;
		}

		/// <summary>
		/// Gets a file list from the remote FTP server.
		/// </summary>
		/// <returns></returns>
		public string[] GetFileList(NotifyCallback fireNotify, ErrorCallback fireError)
		{
			return GetFileList(fireNotify, fireError, "*.*");
		}
		
		/// <summary>
		/// Gets a file list from the remote FTP server, given the specified mask/filter.
		/// </summary>
		/// <param name="mask">Extension name filter.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public string[] GetFileList(NotifyCallback fireNotify, ErrorCallback fireError, string mask)
		{
			return null;
		}

		public string[] GetFileSize(NotifyCallback fireNotify, ErrorCallback fireError)
		{
			return null;
		}

		/// <summary>
		/// Uploads the specified file to the remote FTP.
		/// </summary>
		/// <param name="fileName">A local relative or full path to the file to upload.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int Upload(NotifyCallback fireNotify, ErrorCallback fireError, string fileName)
		{
			return Upload(fireNotify, fireError, fileName, false);
		}

		/// <summary>
		/// Uploads the specified file to the remote FTP.
		/// </summary>
		/// <param name="fileName">A local relative or full path to the file to upload.</param>
		/// <param name="resume">NOT USED</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int Upload(NotifyCallback fireNotify, ErrorCallback fireError, string fileName, bool resume)
		{
			return 0;
		}

		/// <summary>
		/// Uploads the contents of the specified path to the remote FTP.
		/// </summary>
		/// <param name="path">A local file path to upload the contents of.</param>
		/// <param name="recurse">When <c>true</c>, subdirectories are also uploaded.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int UploadDirectory(NotifyCallback fireNotify, ErrorCallback fireError, string path, bool recurse)
		{
			return UploadDirectory(fireNotify, fireError, path, recurse, "*.*");
		}
		
		/// <summary>
		/// Uploads the contents of the specified path to the remote FTP.
		/// </summary>
		/// <param name="path">A local file path to upload the contents of.</param>
		/// <param name="recurse">When <c>true</c>, subdirectories are also uploaded.</param>
		/// <param name="mask">Extension name filter.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int UploadDirectory(NotifyCallback fireNotify, ErrorCallback fireError, string path, bool recurse, string mask)
		{
			return 0;
		}

		/// <summary>
		/// Deletes the specified file from the remote FTP server.
		/// </summary>
		/// <param name="fileName">File to delete.  Can contain a relative or full remote path.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int DeleteFile(NotifyCallback fireNotify, ErrorCallback fireError, string fileName)
		{
			return 0;
		}

		/// <summary>
		/// Rename a remote file.
		/// </summary>
		/// <param name="oldFileName">Old filename.  Can contain a relative or full path.</param>
		/// <param name="newFileName">New filename.  Can contain a full path also, but don't include
		/// the path of the old file if it is relative.
		/// </param>
		/// <param name="overwrite">If true, replace file if one with the new name already exists.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int RenameFile(NotifyCallback fireNotify, ErrorCallback fireError, string oldFileName, string newFileName, bool overwrite)
		{
			return 0;
		}

		/// <summary>
		/// Creates a new folder/subdirectory on the remote FTP server.
		/// </summary>
		/// <param name="dirName">Subdirectory to create.  Can contain a relative or full remote path.</param>
		/// <returns></returns>
		/// <remarks>Currently not used or supported</remarks>
		public int MakeDir(NotifyCallback fireNotify, ErrorCallback fireError, string dirName)
		{
			return 0;
		}

		/// <summary>
		/// Removes a new folder/subdirectory on the remote FTP server.
		/// </summary>
		/// <param name="dirName">Subdirectory to remove.  Can contain a relative or full remote path.</param>
		/// <remarks>Currently not used or supported</remarks>
		public int RemoveDir(NotifyCallback fireNotify, ErrorCallback fireError, string dirName)
		{
			return 0;
		}
		#endregion

		#region Communication

		/// <summary>
		/// Reads one complete reply. A reply of 3 characters or fewer sets result to null and
		/// leaves resultCode from the previous reply.
		/// </summary>
		private void readResponse()
		{
			message = "";
			result = readLine();
			
			if(result.Length > 3)
				resultCode = int.Parse(result.Substring(0,3));
			else
				result = null;
		}

		/// <summary>
		/// Returns the last line of a reply with its trailing '\r' kept. A line whose fourth
		/// character is not a space, such as "230-Welcome", is a continuation line and is skipped.
		/// Lines of four characters or fewer are returned as they are.
		/// </summary>
		private string readLine()
		{
			// One read may bring several replies (a fast server sends 150 and 226 together), so the
			// lines after the first are kept for the next call.
			while(pending.IndexOf('\n') < 0)
			{
				bytes = clientSocket.Receive(buffer, buffer.Length, 0);
				pending += ASCII.GetString(buffer, 0, bytes);
				// A zero-byte Receive means the server closed the connection, so the text left so
				// far is returned without a newline.
				if(bytes == 0)
				{
					break;
				}
			}

			int lineEnd = pending.IndexOf('\n');
			message = lineEnd < 0 ? pending : pending.Substring(0, lineEnd);
			pending = lineEnd < 0 ? "" : pending.Substring(lineEnd + 1);

			if(message.Length > 4 && !message.Substring(3,1).Equals(" ")) 
				return readLine();
				
			return message;
		}

		
		/// <summary>
		/// The command is ASCII-encoded and ended with CRLF, and the call blocks until the reply
		/// arrives.
		/// </summary>
		private void sendCommand(String command)
		{
			Byte[] cmdBytes = Encoding.ASCII.GetBytes((command + "\r\n").ToCharArray());
			clientSocket.Send(cmdBytes, cmdBytes.Length, 0);
			readResponse();
		}

		private Socket createDataSocket()
		{
			sendCommand("PASV");
			if(resultCode != 227) 
			{
				throw new FtpException(result.Substring(4));
			}

			int index1 = result.IndexOf('(');
			int index2 = result.IndexOf(')');
			
			string ipData = result.Substring(index1+1,index2-index1-1);

			int[] parts = new int[6];

			int len = ipData.Length;
			int partCount = 0;
			string buf = "";

			// Digits build up in buf, and a comma or the last character ends a number. A space or
			// any other character throws. A seventh number overruns parts and is rethrown as
			// FtpException. With fewer than six numbers, the rest stay 0.
			for (int i = 0; i < len && partCount <= 6; i++)
			{

				char ch = Char.Parse(ipData.Substring(i, 1));
				if (Char.IsDigit(ch))
					buf += ch;
				else if(ch != ',')
				{
					throw new FtpException("Malformed PASV result: "+result);
				}

				if(ch == ',' || i+1 == len)
				{
					try
					{
						parts[partCount++] = Int32.Parse(buf);
						buf = "";
					}
					catch (Exception ex)
					{
						throw new FtpException("Malformed PASV result (not supported?): "+result, ex);
					}
				}
			}

			string ipAddress = parts[0] + "." + parts[1]+ "." + parts[2] + "." + parts[3];

			int port = (parts[4] << 8) + parts[5];
			
			IPEndPoint ep = null;

			try
			{
				_dataSocket = new Socket(AddressFamily.InterNetwork, 
					SocketType.Stream,ProtocolType.Tcp);

				ep = new IPEndPoint(Dns.Resolve(ipAddress).AddressList[0], port);

				// The receive timeout is a fixed 10000 ms and does not use timeoutSeconds.
				_dataSocket.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout, 10000);

				_dataSocket.Connect(ep);	
			}
			catch(Exception ex)
			{
				if(_dataSocket != null)
				{
					_dataSocket.Close();
					_dataSocket = null;
				}

				throw new FtpException("Can't connect to remote server", ex);
			}
			
			return _dataSocket;
		}

		/// <summary>
		/// Close down the control connection
		/// </summary>
		private void cleanup()
		{
			// Also run by the finalizer. It resets pending and loggedin, so the next operation
			// logs in again.
			if(clientSocket != null)
			{
				clientSocket.Close();
				clientSocket = null;
			}
			pending = "";
			loggedin = false;
		}
		#endregion

		#region "Async Wrappers"

		public delegate int LoginCallback(NotifyCallback fireNotify, ErrorCallback fireError);
		/// <summary>
		/// Async login.
		/// </summary>
		/// <param name="callback">Login callback function.</param>
		public IAsyncResult BeginLogin(NotifyCallback fireNotify, ErrorCallback fireError, AsyncCallback callback)
		{
			// BeginInvoke runs Login on a thread-pool thread, so fireNotify and fireError are
			// called from that thread. The caller ends the call with EndInvoke through the
			// AsyncResult's delegate.
			LoginCallback deleg = new LoginCallback(Login);
			return deleg.BeginInvoke(fireNotify, fireError, callback, null);
		}

		public delegate int CloseCallback(NotifyCallback fireNotify, ErrorCallback fireError);
		/// <summary>
		/// Async logoff.
		/// </summary>
		/// <param name="callback">Async callback function.</param>
		public IAsyncResult BeginClose(NotifyCallback fireNotify, ErrorCallback fireError, AsyncCallback callback)
		{
			CloseCallback deleg = new CloseCallback(Close);
			return deleg.BeginInvoke(fireNotify, fireError,callback, null);
		}

		public delegate string DownloadCallback(NotifyCallback fireNotify, ErrorCallback fireError, string remFileName, string locFileName, long size, bool resume);
		/// <summary>
		/// Async download.
		/// </summary>
		/// <param name="remFileName">Remote file name on server.</param>
		/// <param name="locFileName">Destination path on local machine.</param>
		public IAsyncResult BeginDownload(NotifyCallback fireNotify, ErrorCallback fireError, string remFileName, string locFileName, long size, bool resume, AsyncCallback callback)
		{
			DownloadCallback deleg = new DownloadCallback(Download);
			return deleg.BeginInvoke(fireNotify, fireError, remFileName, locFileName, size, resume,
				callback, null);
		}

		#endregion

	}
}
