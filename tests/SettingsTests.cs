using System.IO;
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
			settings.RemoteDirectory = "ftp.example.org";
			settings.FtpUserName = "player";
			settings.FtpPassword = "secret";
			settings.SaveSettings();

			Settings read = new Settings(file);

			Assert.Equal("ftp.example.org", read.RemoteDirectory);
			Assert.Equal("player", read.FtpUserName);
			Assert.Equal("secret", read.FtpPassword);
			Assert.DoesNotContain("secret", File.ReadAllText(file));
		}

		[Fact]
		public void AFileThatIsNotSettingsIsReplacedWithEmptyValues()
		{
			File.WriteAllText(file, "not a settings file");

			Settings settings = new Settings(file);

			Assert.Equal("", settings.RemoteDirectory);
			Assert.Equal("", new Settings(file).FtpUserName);
			Assert.NotEqual("not a settings file", File.ReadAllText(file));
		}
	}
}
