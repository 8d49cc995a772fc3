using System.IO;
using System.Windows.Forms;
using Engine;
using Xunit;

namespace ModToaster.Tests
{
	public class FormTests
	{
		private readonly string programDir = TestFolder.Create();

		public FormTests()
		{
			Directory.SetCurrentDirectory(programDir);
		}

		private static T Find<T>(Control form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		[Fact]
		public void MainFormListsInstalledAndNotInstalledMods()
		{
			File.Copy(Path.Combine(TestFolder.ModServer, "index.ml"), "index.ml");
			TestFolder.WriteInstalledList(programDir, "Alpha Strike", "AlphaStrike.big");

			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();

				ListView readyToPlay = Find<ListView>(form, "listView_ReadyToPlay");
				ListView notInstalled = Find<ListView>(form, "listView_NotInstalled");
				Assert.Equal(1, readyToPlay.Items.Count);
				Assert.Equal("Alpha Strike", readyToPlay.Items[0].Text);
				Assert.Equal(1, notInstalled.Items.Count);
				Assert.Equal("Desert Storm", notInstalled.Items[0].Text);
			}
		}

		[Fact]
		public void SettingsFormOkStoresTheThreeFields()
		{
			using (SettingsForm form = new SettingsForm())
			{
				form.Show();
				Find<TextBox>(form, "textBox_FTPUrl").Text = "127.0.0.1";
				Find<TextBox>(form, "textBox_Username").Text = "modder";
				Find<TextBox>(form, "textBox_Password").Text = "toaster";
				Find<Button>(form, "button_Ok").PerformClick();
			}

			Settings saved = new Settings(Path.Combine(programDir, "settings.dat"));
			Assert.Equal("127.0.0.1", saved.RemoteDirectory);
			Assert.Equal("modder", saved.FtpUserName);
			Assert.Equal("toaster", saved.FtpPassword);
		}
	}
}
