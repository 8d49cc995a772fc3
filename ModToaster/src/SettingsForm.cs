/*
 * Lets the user view and edit the FTP url, username and password kept in
 * LogicControl.Instance.Settings. On load the three text boxes are filled from those settings; any
 * later edit enables the Apply button. Apply copies all three boxes back into the settings,
 * persists them and disables itself again. OK applies and then closes, Enter in any of the boxes
 * presses OK, and Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Timers;

using Engine;
using Common;

namespace ModToaster
{
	public class SettingsForm : System.Windows.Forms.Form
	{
    	private System.Windows.Forms.TextBox textBox_FTPUrl;
    	private System.Windows.Forms.Label label_FTPUrl;
    	private System.Windows.Forms.GroupBox groupBox_FTPSettings;
    	private System.Windows.Forms.TextBox textBox_Username;
    	private System.Windows.Forms.Label label_Username;
    	private System.Windows.Forms.Label label_Password;
    	private System.Windows.Forms.TextBox textBox_Password;
    	private System.Windows.Forms.Button button_Close;
    	private System.Windows.Forms.Button button_Apply;
    	private System.Windows.Forms.Button button_Ok;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SettingsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Masks the password as it is typed, and also the stored one shown at load.
			textBox_Password.PasswordChar = '●';
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox_FTPUrl = new System.Windows.Forms.TextBox();
			this.label_FTPUrl = new System.Windows.Forms.Label();
			this.groupBox_FTPSettings = new System.Windows.Forms.GroupBox();
			this.label_Password = new System.Windows.Forms.Label();
			this.textBox_Password = new System.Windows.Forms.TextBox();
			this.label_Username = new System.Windows.Forms.Label();
			this.textBox_Username = new System.Windows.Forms.TextBox();
			this.button_Close = new System.Windows.Forms.Button();
			this.button_Apply = new System.Windows.Forms.Button();
			this.button_Ok = new System.Windows.Forms.Button();
			this.groupBox_FTPSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox_FTPUrl
			// 
			this.textBox_FTPUrl.Location = new System.Drawing.Point(72, 24);
			this.textBox_FTPUrl.Name = "textBox_FTPUrl";
			this.textBox_FTPUrl.Size = new System.Drawing.Size(392, 20);
			this.textBox_FTPUrl.TabIndex = 3;
			this.textBox_FTPUrl.Text = "";
			this.textBox_FTPUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_FTPUrl_KeyDown);
			this.textBox_FTPUrl.TextChanged += new System.EventHandler(this.textBox_FTPUrl_TextChanged);
			// 
			// label_FTPUrl
			// 
			this.label_FTPUrl.Location = new System.Drawing.Point(8, 24);
			this.label_FTPUrl.Name = "label_FTPUrl";
			this.label_FTPUrl.Size = new System.Drawing.Size(48, 20);
			this.label_FTPUrl.TabIndex = 1;
			this.label_FTPUrl.Text = "FTP url:";
			this.label_FTPUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox_FTPSettings
			// 
			this.groupBox_FTPSettings.Controls.Add(this.label_Password);
			this.groupBox_FTPSettings.Controls.Add(this.textBox_Password);
			this.groupBox_FTPSettings.Controls.Add(this.label_Username);
			this.groupBox_FTPSettings.Controls.Add(this.textBox_Username);
			this.groupBox_FTPSettings.Controls.Add(this.textBox_FTPUrl);
			this.groupBox_FTPSettings.Controls.Add(this.label_FTPUrl);
			this.groupBox_FTPSettings.Location = new System.Drawing.Point(4, 4);
			this.groupBox_FTPSettings.Name = "groupBox_FTPSettings";
			this.groupBox_FTPSettings.Size = new System.Drawing.Size(472, 104);
			this.groupBox_FTPSettings.TabIndex = 2;
			this.groupBox_FTPSettings.TabStop = false;
			this.groupBox_FTPSettings.Text = "FTP Settings";
			// 
			// label_Password
			// 
			this.label_Password.Location = new System.Drawing.Point(8, 76);
			this.label_Password.Name = "label_Password";
			this.label_Password.Size = new System.Drawing.Size(60, 20);
			this.label_Password.TabIndex = 5;
			this.label_Password.Text = "Password:";
			this.label_Password.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox_Password
			// 
			this.textBox_Password.Location = new System.Drawing.Point(72, 76);
			this.textBox_Password.Name = "textBox_Password";
			this.textBox_Password.TabIndex = 5;
			this.textBox_Password.Text = "";
			this.textBox_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Password_KeyDown);
			this.textBox_Password.TextChanged += new System.EventHandler(this.textBox_Password_TextChanged);
			// 
			// label_Username
			// 
			this.label_Username.Location = new System.Drawing.Point(8, 52);
			this.label_Username.Name = "label_Username";
			this.label_Username.Size = new System.Drawing.Size(60, 20);
			this.label_Username.TabIndex = 3;
			this.label_Username.Text = "Username:";
			this.label_Username.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox_Username
			// 
			this.textBox_Username.Location = new System.Drawing.Point(72, 52);
			this.textBox_Username.Name = "textBox_Username";
			this.textBox_Username.TabIndex = 4;
			this.textBox_Username.Text = "";
			this.textBox_Username.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_Username_KeyDown);
			this.textBox_Username.TextChanged += new System.EventHandler(this.textBox_Username_TextChanged);
			// 
			// button_Close
			// 
			this.button_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button_Close.Location = new System.Drawing.Point(392, 112);
			this.button_Close.Name = "button_Close";
			this.button_Close.Size = new System.Drawing.Size(80, 24);
			this.button_Close.TabIndex = 8;
			this.button_Close.Text = "Cancel";
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// button_Apply
			// 
			this.button_Apply.Enabled = false;
			this.button_Apply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button_Apply.Location = new System.Drawing.Point(304, 112);
			this.button_Apply.Name = "button_Apply";
			this.button_Apply.Size = new System.Drawing.Size(84, 24);
			this.button_Apply.TabIndex = 7;
			this.button_Apply.Text = "Apply";
			this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
			// 
			// button_Ok
			// 
			this.button_Ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button_Ok.Location = new System.Drawing.Point(216, 112);
			this.button_Ok.Name = "button_Ok";
			this.button_Ok.Size = new System.Drawing.Size(84, 24);
			this.button_Ok.TabIndex = 6;
			this.button_Ok.Text = "OK";
			this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
			// 
			// SettingsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(478, 140);
			this.Controls.Add(this.button_Ok);
			this.Controls.Add(this.groupBox_FTPSettings);
			this.Controls.Add(this.button_Close);
			this.Controls.Add(this.button_Apply);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Name = "SettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			this.groupBox_FTPSettings.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void button_Close_Click(object sender, System.EventArgs e)
		{
			// Edits made since the last Apply are discarded; values already applied stay saved.
			Close();
		}

		private void button_Browse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = Directory.GetCurrentDirectory();
			dlg.ShowNewFolderButton = true;
			dlg.ShowDialog();
		}

		private void button_Apply_Click(object sender, System.EventArgs e)
		{
			// All three values are assigned before SaveSettings, so they are persisted together.
			LogicControl.Instance.Settings.FtpUrl = textBox_FTPUrl.Text;
			LogicControl.Instance.Settings.FtpUserName = textBox_Username.Text;
			LogicControl.Instance.Settings.FtpPassword = textBox_Password.Text;
			LogicControl.Instance.Settings.SaveSettings();
			button_Apply.Enabled = false;
		}

		private void button_Ok_Click(object sender, System.EventArgs e)
		{
			// Calls the handler directly, so the settings are written even when the Apply button
			// is disabled because nothing changed.
			button_Apply_Click(sender,e);
			Close();
		}

		private void SettingsForm_Load(object sender, System.EventArgs e)
		{
			textBox_FTPUrl.Text = LogicControl.Instance.Settings.FtpUrl;
			textBox_Username.Text = LogicControl.Instance.Settings.FtpUserName;
			textBox_Password.Text = LogicControl.Instance.Settings.FtpPassword;
			// Assigning the Text properties above raises TextChanged, which enables Apply, so it
			// is disabled again once loading ends.
			button_Apply.Enabled = false;
		}

		private void textBox_FTPUrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyData includes modifier keys, so only a bare Enter matches; Shift+Enter or
			// Ctrl+Enter does nothing.
			if (e.KeyData == System.Windows.Forms.Keys.Enter)
			{
				// Marking the key handled keeps the text box from processing the Enter itself
				// before OK runs.
				e.Handled = true;
				button_Ok.PerformClick();
			}
		}

		private void textBox_Username_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == System.Windows.Forms.Keys.Enter)
			{
				e.Handled = true;
				button_Ok.PerformClick();
			}
		}

		private void textBox_Password_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == System.Windows.Forms.Keys.Enter)
			{
				e.Handled = true;
				button_Ok.PerformClick();
			}
		}

		private void textBox_Directory_TextChanged(object sender, System.EventArgs e)
		{
			button_Apply.Enabled = true;
		}

		private void textBox_FTPUrl_TextChanged(object sender, System.EventArgs e)
		{
			button_Apply.Enabled = true;
		}

		private void textBox_Username_TextChanged(object sender, System.EventArgs e)
		{
			button_Apply.Enabled = true;
		}

		private void textBox_Password_TextChanged(object sender, System.EventArgs e)
		{
			button_Apply.Enabled = true;
		}
	}
}
