/*
 * Shows a borderless modal notice with a caption and one line of text, and closes it when the
 * engine reports an error or a finished transfer of the configured index file. The constructor
 * subscribes two handlers to the engine singleton. An error, completion of the index file or
 * disposal of the form unsubscribes both handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Common;
using Engine;

namespace ModToaster
{
	public class NotificationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox_BackGround;
		private System.Windows.Forms.Label label_Info;
		private FormControl formControl_Title;

		public NotificationForm(string title, string info, bool asDialog)
		{
			InitializeComponent();

			formControl_Title.Caption = title;
			label_Info.Text = info;

			// With asDialog false, the title control shows no close button, which leaves the
			// engine events to end the notice.
			formControl_Title.CloseButton = asDialog;

			//register events
			Engine.LogicControl.Instance.ErrorEvent += new EngineErrorEvent(logicControl_Error);
			// Both handlers stay on the engine singleton until index.ml finishes transferring, an
			// error closes the form or the form is disposed.
			Engine.LogicControl.Instance.TransferStatusEvent += new EngineTransferEvent(logicControl_Transfer);
		}

		private void logicControl_Error(object sender, EngineErrorArgs e)
		{
			// The form closes on this error, so it stops listening to the engine first.
			Engine.LogicControl.Instance.ErrorEvent -= new EngineErrorEvent(logicControl_Error);
			Engine.LogicControl.Instance.TransferStatusEvent -= new EngineTransferEvent(logicControl_Transfer);

			// MessageBox.Show blocks, so the notice stays open until the user dismisses the error.
			MessageBox.Show(e.ErrorMessage, "Error",
				MessageBoxButtons.OK, MessageBoxIcon.Error);

			//close form
			this.Close();
		}

		private void logicControl_Transfer(object sender, EngineTransferArgs e)
		{
			// Any other status, and a finished transfer of any file other than the index file,
			// leaves the form open.
			if(e.Status == TransferStatusEnum.Finished)
			{
				if(e.InfoMessage == Engine.LogicControl.Instance.Settings.IndexFileName)
				{
					//remove the event handlers
					Engine.LogicControl.Instance.ErrorEvent -= new EngineErrorEvent(logicControl_Error);
					Engine.LogicControl.Instance.TransferStatusEvent -= new EngineTransferEvent(logicControl_Transfer);

					//close the form
					this.Close();
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// A notice closed by the user stops listening to the engine.
				Engine.LogicControl.Instance.ErrorEvent -= new EngineErrorEvent(logicControl_Error);
				Engine.LogicControl.Instance.TransferStatusEvent -= new EngineTransferEvent(logicControl_Transfer);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NotificationForm));
			this.pictureBox_BackGround = new System.Windows.Forms.PictureBox();
			this.label_Info = new System.Windows.Forms.Label();
			this.formControl_Title = new ModToaster.FormControl();
			this.SuspendLayout();
			// 
			// pictureBox_BackGround
			// 
			this.pictureBox_BackGround.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.pictureBox_BackGround.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_BackGround.Image")));
			this.pictureBox_BackGround.Location = new System.Drawing.Point(-1, 0);
			this.pictureBox_BackGround.Name = "pictureBox_BackGround";
			this.pictureBox_BackGround.Size = new System.Drawing.Size(328, 89);
			this.pictureBox_BackGround.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_BackGround.TabIndex = 6;
			this.pictureBox_BackGround.TabStop = false;
			// 
			// label_Info
			// 
			this.label_Info.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
			this.label_Info.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label_Info.ForeColor = System.Drawing.Color.White;
			this.label_Info.Location = new System.Drawing.Point(40, 51);
			this.label_Info.Name = "label_Info";
			this.label_Info.Size = new System.Drawing.Size(243, 17);
			this.label_Info.TabIndex = 10;
			this.label_Info.Text = "Info";
			this.label_Info.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// formControl_Title
			// 
			this.formControl_Title.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
			this.formControl_Title.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.formControl_Title.Location = new System.Drawing.Point(55, 8);
			this.formControl_Title.MinimizeButton = false;
			this.formControl_Title.Name = "formControl_Title";
			this.formControl_Title.Size = new System.Drawing.Size(231, 21);
			this.formControl_Title.TabIndex = 0;
			// 
			// NotificationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(327, 89);
			this.Controls.Add(this.formControl_Title);
			this.Controls.Add(this.label_Info);
			this.Controls.Add(this.pictureBox_BackGround);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "NotificationForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "NotificationForm";
			this.TransparencyKey = System.Drawing.SystemColors.Control;
			this.Load += new System.EventHandler(this.NotificationForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void button_MouseEnterLeave(object sender, System.EventArgs e)
		{
			// The check compares the exact runtime type name, so it ignores classes derived from
			// Button as well as other controls.
			if(sender.GetType().Name != "Button")
				return;

			Button b = sender as Button;

			// The index flips between two images: 0 becomes 1, and 1 or any other index, say 3,
			// becomes 0.
			if(b.ImageIndex == 0)
			{
				b.ImageIndex = 1;
			}
			else
			{
				b.ImageIndex = 0;
			}
		}
		private void button_Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void NotificationForm_Load(object sender, System.EventArgs e)
		{
			// Update paints invalidated areas at once instead of waiting for the next paint
			// message.
			this.Update();
		}
	}
}
