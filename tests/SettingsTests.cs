/*
 * Checks that Settings writes the FTP server, user name and password to the file it was given and
 * reads them back, and that a file it cannot read is rewritten with empty values.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Engine;
using Xunit;

namespace ModToaster.Tests
{
	public class SettingsTests
	{
		private readonly string file = Path.Combine(TestFolder.Create(), "settings.dat");

		[Fact]
		public void SavedSettingsAreReadBackEncrypted()
		{
			Settings settings = new Settings(file);
			settings.FtpUrl = "ftp.example.org";
			settings.FtpUserName = "player";
			settings.FtpPassword = "secret";
			settings.SaveSettings();

			Settings read = new Settings(file);

			Assert.Equal("ftp.example.org", read.FtpUrl);
			Assert.Equal("player", read.FtpUserName);
			Assert.Equal("secret", read.FtpPassword);
			Assert.DoesNotContain("secret", File.ReadAllText(file));
			// The password as the built-in DES key encrypts it, after the server and the user name.
			ICryptoTransform builtInKey = DES.Create().CreateEncryptor(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new byte[] { 8, 7, 6, 5, 4, 3, 2, 1 });
			byte[] encrypted = null;
			// encrypted keeps only the last value's ciphertext, that of "secret"; value.Length
			// equals the byte count because ASCII uses one byte per character.
			foreach (string value in new string[] { "ftp.example.org", "player", "secret" })
				encrypted = builtInKey.TransformFinalBlock(Encoding.ASCII.GetBytes(value), 0, value.Length);
			// Both sides are compared as dash-separated hex, so the check finds the byte sequence
			// anywhere in the file.
			Assert.DoesNotContain(BitConverter.ToString(encrypted), BitConverter.ToString(File.ReadAllBytes(file)));
		}

		[Fact]
		public void AFileThatIsNotSettingsIsReplacedWithEmptyValues()
		{
			File.WriteAllText(file, "not a settings file");

			Settings settings = new Settings(file);

			Assert.Equal("", settings.FtpUrl);
			// A second Settings reads the rewritten file and still gets empty values.
			Assert.Equal("", new Settings(file).FtpUserName);
			Assert.NotEqual("not a settings file", File.ReadAllText(file));
		}
	}
}
