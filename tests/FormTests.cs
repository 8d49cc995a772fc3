/*
 * Drives the forms in-process against real files. Each test gets a fresh folder as its current
 * directory, because the engine works with files relative to it. Controls are found by name, and
 * clicks and key presses are simulated by calling the protected On methods through reflection.
 * DialogCloser closes modal dialogs from a timer, so code blocked in ShowDialog can continue and
 * the test can count which dialogs appeared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Common;
using Engine;
using RFS;
using Xunit;

namespace ModToaster.Tests
{
	public class FormTests
	{
		private readonly string programDir = TestFolder.Create();

		public FormTests()
		{
			// settings.dat and the engine's other relative paths resolve against this folder.
			Directory.SetCurrentDirectory(programDir);
		}

		private static T Find<T>(Control form, string name) where T : Control
		{
			// Searches child controls at every depth and takes the first match; a missing name
			// throws.
			return (T)form.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Raises a control's event through its protected On method, as a click or a key does.
		/// </summary>
		private static void Raise(Control control, string onMethod, EventArgs e)
		{
			// Looked up on Control, so only On methods declared there can be named; a derived
			// control's override still runs because the call is virtual.
			typeof(Control).GetMethod(onMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		/// <summary>
		/// While the code waits on a dialog, closes each modal form that it opens (a question so
		/// answers No) and keeps the form's type name.
		/// </summary>
		private sealed class DialogCloser : IDisposable
		{
			public readonly List<string> Closed = new List<string>();
			/// <summary>
			/// A Windows Forms timer ticks on the UI thread's message loop, which keeps running
			/// inside a modal dialog's loop, so it can reach forms shown with ShowDialog.
			/// </summary>
			private readonly Timer timer = new Timer();

			public DialogCloser()
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (form.Modal)
						{
							Closed.Add(form.GetType().Name);
							// Closes one modal form per 100 ms tick; a YesNoForm closed this way
							// reports No.
							form.Close();
							return;
						}
					}
				};
				timer.Start();
			}

			public void Dispose()
			{
				timer.Dispose();
			}
		}

		[Fact]
		public void MainFormListsInstalledAndNotInstalledMods()
		{
			// The server's index lists Alpha Strike and Desert Storm; with Alpha Strike installed,
			// each list view should hold exactly one of them.
			File.Copy(Path.Combine(TestFolder.ModServer, "index.ml"), "index.ml");
			TestFolder.WriteInstalledList(programDir, "Alpha Strike", "AlphaStrike.big");

			using (MainForm form = new MainForm())
			{
				form.Show();
				// Processes pending window messages before the lists are read.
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

			// Reading the file back through a new Settings shows that the values reached
			// settings.dat, not only the form.
			Settings saved = new Settings(Path.Combine(programDir, "settings.dat"));
			Assert.Equal("127.0.0.1", saved.FtpUrl);
			Assert.Equal("modder", saved.FtpUserName);
			Assert.Equal("toaster", saved.FtpPassword);
		}

		[Fact]
		public void DeleteWithNoFocusedModUninstallsNothing()
		{
			TestFolder.WriteInstalledList(programDir, "Alpha Strike", "AlphaStrike.big");

			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				ListView readyToPlay = Find<ListView>(form, "listView_ReadyToPlay");
				// As after a download or an update check rebuilds the lists: no row has the focus.
				typeof(MainForm).GetMethod("ResetModList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

				// The Delete key with no focused row must leave the installed mod in place.
				Raise(readyToPlay, "OnKeyDown", new KeyEventArgs(Keys.Delete));

				Assert.Equal("Alpha Strike", readyToPlay.Items[0].Text);
			}
		}

		[Fact]
		public void PlayingAModTheEngineNoLongerListsShowsTheWindowAgain()
		{
			TestFolder.SetUpGame("1.04");
			File.Copy(Path.Combine(TestFolder.ModServer, "index.ml"), "index.ml");

			using (MainForm form = new MainForm())
			using (DialogCloser dialogs = new DialogCloser())
			{
				form.Show();
				Application.DoEvents();
				// An update brought an index that cannot be read, so the engine lists no mods.
				File.WriteAllText("index.ml", "not an index");
				// Refresh throws and leaves the engine's file list empty while the form still
				// shows the old rows, so Play Now acts on a mod the engine cannot find.
				Assert.ThrowsAny<Exception>(() => LogicControl.Instance.Refresh());
				Find<ListView>(form, "listView_NotInstalled").Items[0].Selected = true;

				Raise(Find<MTButton>(form, "button_PlayNow"), "OnClick", EventArgs.Empty);

				// Exactly one dialog appears and the main window ends up visible.
				Assert.Single(dialogs.Closed);
				Assert.True(form.Visible);
			}
		}

		[Fact]
		public void ProgressFormClosesWithoutAskingWhenAnotherTransferFinishes()
		{
			using (DialogCloser dialogs = new DialogCloser())
			{
				ProgressForm form = new ProgressForm("Alpha Strike");
				form.Show();

				// COMPLETED for index.ml is raised as Finished, and the progress form for another
				// mod must close on it without opening any dialog.
				LogicControl.Instance.NotifyStatus(this, new RFSNotifyArgs(ConnectionStatusEnum.DATA_TRANSFERRING, TransferStatusEnum.COMPLETED, "index.ml"));

				Assert.Empty(dialogs.Closed);
				Assert.True(form.IsDisposed);
			}
		}

		[Fact]
		public void ButtonNotAdjustedToItsImageKeepsItsSize()
		{
			using (ImageList images = new ImageList())
			using (MTButton button = new MTButton())
			{
				images.ImageSize = new Size(30, 10);
				images.Images.Add(new Bitmap(30, 10));
				button.AdjustToImageSize = false;

				button.ImageList = images;

				// With AdjustToImageSize off, assigning a 30×10 image list leaves the size at
				// 208×96.
				Assert.Equal(new Size(208, 96), button.Size);
			}
		}
	}
}
