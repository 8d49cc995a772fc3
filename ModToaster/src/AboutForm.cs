/*
 * Borderless About window with a stretched background image, a centred title label and a
 * FormControl caption bar; pixels in the system Control colour show through via TransparencyKey.
 */
namespace ModToaster
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox_BackGround;
		private System.Windows.Forms.Label label_Info;
		private FormControl formControl_Title;

		public AboutForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			this.pictureBox_BackGround = new System.Windows.Forms.PictureBox();
			this.label_Info = new System.Windows.Forms.Label();
			this.formControl_Title = new ModToaster.FormControl();
			this.SuspendLayout();
			// 
			// pictureBox_BackGround
			// 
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
			this.label_Info.Text = "CnC ModToaster";
			this.label_Info.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// formControl_Title
			// 
			this.formControl_Title.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
			this.formControl_Title.Caption = "About";
			this.formControl_Title.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.formControl_Title.Location = new System.Drawing.Point(55, 8);
			this.formControl_Title.MinimizeButton = false;
			this.formControl_Title.Name = "formControl_Title";
			this.formControl_Title.Size = new System.Drawing.Size(231, 21);
			this.formControl_Title.TabIndex = 0;
			// 
			// AboutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(327, 89);
			this.Controls.Add(this.formControl_Title);
			this.Controls.Add(this.label_Info);
			this.Controls.Add(this.pictureBox_BackGround);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.TransparencyKey = System.Drawing.SystemColors.Control;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
