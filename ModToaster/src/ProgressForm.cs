/*
 * Shows download progress for one named mod by listening to three events of the LogicControl
 * engine singleton, which the constructor subscribes to. Transfer events drive the form. Start
 * sets the bar's maximum. Progress adds chunk sizes and updates the byte and percent text. End
 * installs the downloaded file and refreshes the engine data, and any other status closes the
 * form. The canceled flag is the shared state: ProgressForm_Closing refuses every close until it
 * is set, and once set, late transfer events are ignored. Handlers are detached when the transfer
 * ends and again on Dispose.
 */
#region Namespaces.

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Engine;
#endregion

namespace ModToaster
{
	/// <summary>
	/// Summary description for ProgressForm.
	/// </summary>
	public class ProgressForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by a confirmed abort, after End, or by any unmatched transfer event. It is never
		/// reset, so the form cannot go back to accepting transfer events.
		/// </summary>
		private bool canceled;
		private Form mainForm;
		private string modName;

		private System.Windows.Forms.ProgressBar progressBar_Update;
		private System.Windows.Forms.PictureBox pictureBox_BackGround;
		private FormControl formControl_Notification;
		private System.Windows.Forms.ImageList imageList_MinimizeButton;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem_Separator;
		private System.Windows.Forms.MenuItem menuItem_ShowProgress;
		private System.Windows.Forms.MenuItem menuItem_CancelDownload;
		private System.Windows.Forms.Label label_BytesReceived;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// InitializeComponent runs before the subscriptions, so any engine event that arrives
		/// already finds the controls created.
		/// </summary>
		public ProgressForm(string modName)
		{
			this.modName = modName;

			InitializeComponent();
			
			LogicControl.Instance.ErrorEvent += new EngineErrorEvent(logicControl_Error);
			LogicControl.Instance.ConnectionStatusEvent += new EngineConnectionEvent(logicControl_Connection);
			LogicControl.Instance.TransferStatusEvent += new EngineTransferEvent(logicControl_Transfer);

			canceled = false;
			mainForm = null;
			this.TopLevel = true;

			// Set notification title
			formControl_Notification.Caption = "Downloading " + modName;		
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				// After an abort the handlers are still attached; the engine outlives the form.
				LogicControl.Instance.ErrorEvent -= new EngineErrorEvent(logicControl_Error);
				LogicControl.Instance.ConnectionStatusEvent -= new EngineConnectionEvent(logicControl_Connection);
				LogicControl.Instance.TransferStatusEvent -= new EngineTransferEvent(logicControl_Transfer);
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProgressForm));
			this.progressBar_Update = new System.Windows.Forms.ProgressBar();
			this.pictureBox_BackGround = new System.Windows.Forms.PictureBox();
			this.formControl_Notification = new FormControl();
			this.imageList_MinimizeButton = new System.Windows.Forms.ImageList(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem_ShowProgress = new System.Windows.Forms.MenuItem();
			this.menuItem_Separator = new System.Windows.Forms.MenuItem();
			this.menuItem_CancelDownload = new System.Windows.Forms.MenuItem();
			this.label_BytesReceived = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar_Update
			// 
			this.progressBar_Update.Location = new System.Drawing.Point(45, 79);
			this.progressBar_Update.Name = "progressBar_Update";
			this.progressBar_Update.Size = new System.Drawing.Size(355, 18);
			this.progressBar_Update.TabIndex = 0;
			// 
			// pictureBox_BackGround
			// 
			this.pictureBox_BackGround.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.pictureBox_BackGround.Cursor = System.Windows.Forms.Cursors.Default;
			this.pictureBox_BackGround.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_BackGround.Image")));
			this.pictureBox_BackGround.Location = new System.Drawing.Point(0, 0);
			this.pictureBox_BackGround.Name = "pictureBox_BackGround";
			this.pictureBox_BackGround.Size = new System.Drawing.Size(444, 123);
			this.pictureBox_BackGround.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_BackGround.TabIndex = 4;
			this.pictureBox_BackGround.TabStop = false;
			// 
			// formControl_Notification
			// 
			this.formControl_Notification.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
			this.formControl_Notification.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.formControl_Notification.Location = new System.Drawing.Point(56, 8);
			this.formControl_Notification.Name = "formControl_Notification";
			this.formControl_Notification.Size = new System.Drawing.Size(352, 21);
			this.formControl_Notification.TabIndex = 0;
			// 
			// imageList_MinimizeButton
			// 
			this.imageList_MinimizeButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList_MinimizeButton.ImageSize = new System.Drawing.Size(18, 18);
			this.imageList_MinimizeButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_MinimizeButton.ImageStream")));
			this.imageList_MinimizeButton.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(18, 18);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = this.contextMenu;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "Downloading...";
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem_ShowProgress,
																						this.menuItem_Separator,
																						this.menuItem_CancelDownload});
			// 
			// menuItem_ShowProgress
			// 
			this.menuItem_ShowProgress.Index = 0;
			this.menuItem_ShowProgress.Text = "Show download progress...";
			this.menuItem_ShowProgress.Click += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// menuItem_Separator
			// 
			this.menuItem_Separator.Index = 1;
			this.menuItem_Separator.Text = "-";
			// 
			// menuItem_CancelDownload
			// 
			this.menuItem_CancelDownload.Index = 2;
			this.menuItem_CancelDownload.Text = "Cancel current download...";
			this.menuItem_CancelDownload.Click += new System.EventHandler(this.menuItem_CancelDownload_Click);
			// 
			// label_BytesReceived
			// 
			this.label_BytesReceived.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
			this.label_BytesReceived.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label_BytesReceived.ForeColor = System.Drawing.Color.White;
			this.label_BytesReceived.Location = new System.Drawing.Point(44, 54);
			this.label_BytesReceived.Name = "label_BytesReceived";
			this.label_BytesReceived.Size = new System.Drawing.Size(355, 18);
			this.label_BytesReceived.TabIndex = 10;
			this.label_BytesReceived.Text = "Preparing for download...";
			this.label_BytesReceived.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ProgressForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(444, 123);
			this.ControlBox = false;
			this.Controls.Add(this.label_BytesReceived);
			this.Controls.Add(this.progressBar_Update);
			this.Controls.Add(this.formControl_Notification);
			this.Controls.Add(this.pictureBox_BackGround);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Downloading...";
			this.TransparencyKey = System.Drawing.Color.FromArgb(((System.Byte)(237)), ((System.Byte)(233)), ((System.Byte)(216)));
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ProgressForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Drops the last three digits, which truncates to thousands, then groups the rest with
		/// commas. For example, 12345678 becomes "12345" and then "12,345", and anything under 1000
		/// gives "0".
		/// </summary>
		private string GetKBString(int val)
		{
			string tempString = val.ToString();
			// A three-digit value such as 999 gives "0" here. A negative value such as -5 also
			// gives "0", because its string is only two characters long.
			if( tempString.Length <= 3 ) return "0";
			tempString = tempString.Remove(tempString.Length - 3, 3);

			if( tempString.Length <= 3 ) return tempString;

			// Commas are inserted right to left, so earlier insert positions stay valid. For
			// "1234567", i starts at 4 and gives "1234,567", then i is 1 and gives "1,234,567".
			for(int i = tempString.Length - 3; i > 0; i -= 3)
				tempString = tempString.Insert( i, "," );
			
			return tempString;
		}

		private void logicControl_Error(object sender, EngineErrorArgs e)
		{
			// While the form is not visible, engine errors are dropped without any message.
			if( Visible )
				MessageBox.Show( e.ErrorMessage, "Download progress error", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		private void logicControl_Transfer(object sender, EngineTransferArgs e)
		{
			// After a cancel or a finished install, late transfer events are ignored.
			if( Canceled ) return;

			// Start, Progress and End all require a non-null InfoMessage. Any of them with a null
			// InfoMessage falls through to the closing block at the end of this method.
			if ( e.Status == Common.TransferStatusEnum.Start && e.InfoMessage != null )
			{
                // e.Size is the total byte count. It sets Maximum, and the percent and kb figures
                // below are computed against it.
                progressBar_Update.Maximum = (int)e.Size;
				progressBar_Update.Value = 0;
				progressBar_Update.Step = 1;
				label_BytesReceived.Text = "Preparing for download...";
				return;
			}
			
			if ( e.Status == Common.TransferStatusEnum.Progress && e.InfoMessage != null )
			{
				// Each Progress event adds a chunk size. A chunk that would pass Maximum is
				// skipped whole rather than clamped.
				if( progressBar_Update.Value + (int)e.Size <= progressBar_Update.Maximum )
					progressBar_Update.Value += (int)e.Size;

				// For example, 512000 of 1024000 gives 50, which is truncated to an int for
				// display.
				float percent = (((float)progressBar_Update.Value)/((float)progressBar_Update.Maximum))*100;
			
				string transferedKbs = GetKBString( progressBar_Update.Value );
				string totalKbs = GetKBString( progressBar_Update.Maximum );
				
				label_BytesReceived.Text = transferedKbs + " / " + totalKbs + " kb received, " + ((int)percent).ToString() + "% completed";
				Text = ((int)percent).ToString() + "% - " + modName;
				return;
			}
			
			if ( e.Status == Common.TransferStatusEnum.End && e.InfoMessage != null )
			{
				try
				{
					Text = "Installing " + modName + "...";
					label_BytesReceived.Text = "Installing " + modName + ", please wait...";
					// Fills the bar even if skipped chunks left it short of Maximum.
					progressBar_Update.Value = progressBar_Update.Maximum;

					// Lock the window so user can't cancel while installing
					formControl_Notification.EnableClosing = false;
					formControl_Notification.Caption = "Installing " + modName;
					notifyIcon.Text = "Installing updates...";

					// Install mod file
					LogicControl.Instance.InstallModFile( e.InfoMessage );
					// refresh data
					LogicControl.Instance.Refresh();

					// Unlock the window after updates are installed
					formControl_Notification.EnableClosing = true;
				}
				catch ( Exception )
				{
					// If the install or refresh throws, the unlock line is skipped and
					// EnableClosing stays false. The form still closes below, because canceled is
					// set before Close.
					MessageBox.Show( "Failed to install mod files", "Installation failed", MessageBoxButtons.OK, MessageBoxIcon.Error );				
				}

				// Detach events
				LogicControl.Instance.ErrorEvent -= new EngineErrorEvent(logicControl_Error);
				LogicControl.Instance.ConnectionStatusEvent -= new EngineConnectionEvent(logicControl_Connection);
				LogicControl.Instance.TransferStatusEvent -= new EngineTransferEvent(logicControl_Transfer);
				
				// Setting canceled first lets ProgressForm_Closing allow this Close without asking
				// to abort. This also runs after an install failure.
				canceled = true;
				Close();
				return;
			}

			// Detach events
			LogicControl.Instance.ErrorEvent -= new EngineErrorEvent(logicControl_Error);
			LogicControl.Instance.ConnectionStatusEvent -= new EngineConnectionEvent(logicControl_Connection);
			LogicControl.Instance.TransferStatusEvent -= new EngineTransferEvent(logicControl_Transfer);

			// As after End, the detached form closes without asking to abort.
			canceled = true;
			Close();
		}

		#region Engine User Input

		private void logicControl_Connection(object sender, EngineConnectionArgs e)
		{
			// After a confirmed abort, Closed is the signal that finishes it. Close then passes
			// ProgressForm_Closing because canceled is already true.
			if( e.Status == Common.ConnectionStatusEnum.Closed )
			{			
				label_BytesReceived.Text = "Closing...";
				notifyIcon.Text = "Closing...";

				// The form closes itself only after a confirmed cancel. Otherwise a closed
				// connection just updates the text.
				if( canceled ) Close();
				return;
			}

			if( e.Status == Common.ConnectionStatusEnum.Connecting )
				label_BytesReceived.Text = "Connecting...";
			if( e.Status == Common.ConnectionStatusEnum.Receiving )
				label_BytesReceived.Text = "Requesting data...";
		}
	
		private void ProgressForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Once canceled is set, closing is allowed to proceed.
			if( canceled ) return;

			// Only a Yes answer aborts. Any other answer leaves the download running and the form
			// open.
			if( canceled == false && MTMessageBox.Show("Abort download?") == DialogResult.Yes )
			{			
				formControl_Notification.Caption = "Disconnecting, please wait...";
				// Stops the notification control from starting another close while the engine
				// disconnects.
				formControl_Notification.EnableClosing = false;
				canceled = true;
				// Abort transfer
				LogicControl.Instance.AbortDownload();
			}

			// Every other close is refused. After a confirmed abort, the real close comes from
			// logicControl_Connection when the connection reports Closed.
			e.Cancel = true;
		}
		
		#endregion

		private void mtButton_Minimize_ButtonClick(object sender, System.EventArgs e)
		{
			WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// Also handles the "Show download progress..." menu item.
		/// </summary>
		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			// Restores the window from the tray-only state to a normal window with a taskbar
			// entry.
			ShowInTaskbar = true;
			WindowState = FormWindowState.Normal;
		}

		private void menuItem_CancelDownload_Click(object sender, System.EventArgs e)
		{
			// Goes through ProgressForm_Closing, so the user is asked before aborting.
			Close();
		}


		#region Getters/Setters

		/// <summary>
		/// Lets callers that own the form tell an abort or a finished transfer apart from one still
		/// in progress.
		/// </summary>
		public bool Canceled
		{
			get { return canceled; }
		}

		public Form MainForm
		{
			set { mainForm = value; }
			get { return mainForm; }
		}

		#endregion
	}
}
