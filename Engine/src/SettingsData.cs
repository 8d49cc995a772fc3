/*
 * Holds the FTP server, user name and password and controls how they are serialized: each string
 * is ASCII-encoded, server and user name are DES-encrypted with a fixed key and IV, and the
 * password is protected with the Windows data protection API for the current user. The values are
 * stored under the names p9, p4 and p33, and the deserializing constructor reads those same names
 * back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
namespace Engine
{
	[Serializable]
	public class SettingsData : ISerializable
	{
		#region Private Variables
		private string _server = "";
		private string _userName = "";
		private string _password = "";
		#endregion

		#region Constructor(s)
		public SettingsData()
		{
		}
		#endregion

		#region ISerializable
		protected SettingsData(SerializationInfo info, StreamingContext context) 
		{
			DES cryptoService = new DESCryptoServiceProvider();

			byte[] Key = new byte[]{1,2,3,4,5,6,7,8};
			byte[] IV  = new byte[]{8,7,6,5,4,3,2,1};

			cryptoService.Key = Key;
			cryptoService.IV  = IV;

			ICryptoTransform decryptor = cryptoService.CreateDecryptor();

			byte[] src = (byte[])info.GetValue("p9", typeof(byte[]));
			src = decryptor.TransformFinalBlock(src, 0, src.Length);
			_server = Encoding.ASCII.GetString(src);
			
			src = (byte[])info.GetValue("p4", typeof(byte[]));
			src = decryptor.TransformFinalBlock(src, 0, src.Length);
			_userName = Encoding.ASCII.GetString(src);

			// The password is protected for the current user; a file saved before that holds it DES encrypted.
			src = (byte[])info.GetValue("p33", typeof(byte[]));
			// Unprotect succeeds only for data protected by the same Windows user; on
			// CryptographicException the bytes go through DES instead, and if that also fails the
			// exception reaches LoadSettings, which rewrites the file.
			try
			{
				src = ProtectedData.Unprotect(src, null, DataProtectionScope.CurrentUser);
			}
			catch (CryptographicException)
			{
				src = decryptor.TransformFinalBlock(src, 0, src.Length);
			}
			_password = Encoding.ASCII.GetString(src);
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			DES cryptoService = new DESCryptoServiceProvider();

			byte[] Key = new byte[]{1,2,3,4,5,6,7,8};
			byte[] IV = new byte[]{8,7,6,5,4,3,2,1};

			cryptoService.Key = Key;
			cryptoService.IV  = IV;

			ICryptoTransform encryptor = cryptoService.CreateEncryptor();

			// Encoding.ASCII turns any non-ASCII character into '?', so such characters do not
			// survive a save and load.
			byte[] src = Encoding.ASCII.GetBytes(_server);
			byte[] encrypted = encryptor.TransformFinalBlock(src, 0, src.Length);
			info.AddValue("p9", encrypted);
			
			src = Encoding.ASCII.GetBytes(_userName);
			encrypted = encryptor.TransformFinalBlock(src, 0, src.Length);
			info.AddValue("p4", encrypted);

			src = Encoding.ASCII.GetBytes(_password);
			encrypted = ProtectedData.Protect(src, null, DataProtectionScope.CurrentUser);
			info.AddValue("p33", encrypted);
		}
		#endregion

		#region Public Properties
		public string Server
		{
			get { return _server; }
			set { _server = value; }
		}
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}
		#endregion
	}
}
