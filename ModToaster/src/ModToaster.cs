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
	/// <summary>
	/// Edits the settings held by LogicControl.Instance. Only Apply and OK write them back; Cancel
	/// closes without saving.
	/// </summary>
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
			// The FTP url box is stored as RemoteDirectory.
			LogicControl.Instance.Settings.RemoteDirectory = textBox_FTPUrl.Text;
			LogicControl.Instance.Settings.FtpUserName = textBox_Username.Text;
			LogicControl.Instance.Settings.FtpPassword = textBox_Password.Text;
			LogicControl.Instance.Settings.SaveSettings();
			// Apply stays disabled until one of the TextChanged handlers enables it again.
			button_Apply.Enabled = false;
		}

		private void button_Ok_Click(object sender, System.EventArgs e)
		{
			// OK runs the Apply handler even while Apply is disabled, so closing with OK always
			// stores all three fields and calls SaveSettings.
			button_Apply_Click(sender,e);
			Close();
		}

		private void SettingsForm_Load(object sender, System.EventArgs e)
		{
			textBox_FTPUrl.Text = LogicControl.Instance.Settings.RemoteDirectory;
			textBox_Username.Text = LogicControl.Instance.Settings.FtpUserName;
			textBox_Password.Text = LogicControl.Instance.Settings.FtpPassword;
			// Filling the text boxes above raises TextChanged, which enables Apply, so it is
			// switched off again after loading to stay off until the user edits a field.
			button_Apply.Enabled = false;
		}

		private void textBox_FTPUrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == System.Windows.Forms.Keys.Enter)
			{
				// KeyData matches Enter only with no modifier keys held, so Shift+Enter or
				// Ctrl+Enter does not trigger OK. Enter in any of the three boxes saves and
				// closes.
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


  /////////////////////////////////////////////////////////////////////////////
  // Логика выполнения
  public class YesNoForm : System.Windows.Forms.Form
  {
    // Служебные подпрограммы событий формы	
    #region Form Code	

    private System.Windows.Forms.DialogResult dialogResult;
    private System.Windows.Forms.PictureBox pictureBox_BackGround;
    private System.Windows.Forms.Button button_No;
    private System.Windows.Forms.Button button_Yes;
    private FormControl formControl_Question;
    private System.Windows.Forms.ToolTip toolTip;
    private System.ComponentModel.IContainer components;

    // Создание экземпляра формы
    public YesNoForm(string str)
    {
      InitializeComponent();
		
      formControl_Question.Caption = str;
      // The answer defaults to No, so any close without the Yes button reports No.
      dialogResult = DialogResult.No;
    }

    // Уничтожение экземпляра формы
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
	
    // Создание элементов управления формы
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(YesNoForm));
      this.pictureBox_BackGround = new System.Windows.Forms.PictureBox();
      this.button_Yes = new System.Windows.Forms.Button();
      this.button_No = new System.Windows.Forms.Button();
      this.formControl_Question = new FormControl();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // pictureBox_BackGround
      // 
      this.pictureBox_BackGround.BackColor = System.Drawing.SystemColors.ActiveBorder;
      this.pictureBox_BackGround.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_BackGround.Image")));
      this.pictureBox_BackGround.Location = new System.Drawing.Point(0, 0);
      this.pictureBox_BackGround.Name = "pictureBox_BackGround";
      this.pictureBox_BackGround.Size = new System.Drawing.Size(237, 89);
      this.pictureBox_BackGround.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox_BackGround.TabIndex = 5;
      this.pictureBox_BackGround.TabStop = false;
      // 
      // button_Yes
      // 
      this.button_Yes.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
      this.button_Yes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button_Yes.ForeColor = System.Drawing.Color.White;
      this.button_Yes.Location = new System.Drawing.Point(65, 48);
      this.button_Yes.Name = "button_Yes";
      this.button_Yes.Size = new System.Drawing.Size(48, 21);
      this.button_Yes.TabIndex = 9;
      this.button_Yes.Text = "Yes";
      this.button_Yes.Click += new System.EventHandler(this.button_Yes_Click);
      // 
      // button_No
      // 
      this.button_No.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
      this.button_No.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.button_No.ForeColor = System.Drawing.Color.White;
      this.button_No.Location = new System.Drawing.Point(123, 48);
      this.button_No.Name = "button_No";
      this.button_No.Size = new System.Drawing.Size(49, 21);
      this.button_No.TabIndex = 10;
      this.button_No.Text = "No";
      this.button_No.Click += new System.EventHandler(this.button_No_Click);
      // 
      // formControl_Question
      // 
      this.formControl_Question.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
      this.formControl_Question.Caption = "Question";
      this.formControl_Question.CloseButton = false;
      this.formControl_Question.Cursor = System.Windows.Forms.Cursors.SizeAll;
      this.formControl_Question.Location = new System.Drawing.Point(54, 8);
      this.formControl_Question.MinimizeButton = false;
      this.formControl_Question.Name = "formControl_Question";
      this.formControl_Question.Size = new System.Drawing.Size(154, 21);
      this.formControl_Question.TabIndex = 11;
      // 
      // YesNoForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(237, 89);
      this.Controls.Add(this.formControl_Question);
      this.Controls.Add(this.button_No);
      this.Controls.Add(this.button_Yes);
      this.Controls.Add(this.pictureBox_BackGround);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "YesNoForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "YesNoForm";
      this.TransparencyKey = System.Drawing.SystemColors.Control;
      this.ResumeLayout(false);

    }
    #endregion

    // Обработка события  Yes
    private void button_Yes_Click(object sender, System.EventArgs e)
    {
      dialogResult = DialogResult.Yes;
      Close();
    }
    // Обработка события  No
    private void button_No_Click(object sender, System.EventArgs e)
    {
      dialogResult = DialogResult.No;
      Close();
    }

    /// <summary>
    /// Holds Yes only after the Yes button was clicked.
    /// </summary>
    public DialogResult Result
    {
      get
      {
        return dialogResult;
      }
    }

    #region Public Properties
    // Выдача ToolTip кнопки Yes
    [Category("Misc"), Description("Yes button ToolTip help string")]
    public string YesButtonToolTip
    {
      get
      {
        return toolTip.GetToolTip (this.button_Yes);
      }
      set
      {
        // Re-activates the tooltip component so the new text shows even if tooltips were turned
        // off before.
        toolTip.Active = true;
        toolTip.RemoveAll();
        toolTip.SetToolTip (this.button_Yes, value);	
      }
    }

    // Выдача ToolTip кнопки No
    [Category("Misc"), Description("No button ToolTip help string")]
    public string NoButtonToolTip
    {
      get
      {
        return toolTip.GetToolTip (this.button_No);
      }
      set
      {
        toolTip.Active = true;
        toolTip.RemoveAll();
        toolTip.SetToolTip (this.button_No, value);	
      }
    }
    #endregion
  }
}
