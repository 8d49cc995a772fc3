/*
 * A user control that acts as an image button: a PictureBox anchored on all sides fills the
 * control and stretches its image. An assigned ImageList supplies image 0 for the normal state and
 * image 1 for the hover state, swapped on mouse enter and leave. Clicks on the picture or the
 * control, and the Enter key, all go through pictureBox_Click, which takes focus, repaints and
 * raises ButtonClick.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;

namespace ModToaster
{
	public class MTButton : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Backing delegate for ButtonClick; it is null while no handler is attached.
		/// </summary>
		private event System.EventHandler buttonClick;
		private bool  adjustToImageSize;
		private System.Windows.Forms.ImageList imageList;

		[Category("Action")]
		[Description("Fire when the button is clicked")]
		public event System.EventHandler ButtonClick
		{
			add
			{
				buttonClick += value;
			}
			remove
			{
				buttonClick -= value;
			}
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.PictureBox pictureBox;

		public MTButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Routes picture clicks to the same handler used for clicks on the control itself.
			pictureBox.Click += new EventHandler(pictureBox_Click);
			adjustToImageSize = true;
			imageList = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(208, 96);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			this.pictureBox.MouseEnter += new System.EventHandler(this.pictureBox_MouseEnter);
			this.pictureBox.MouseLeave += new System.EventHandler(this.pictureBox_MouseLeave);
			// 
			// toolTip
			// 
			this.toolTip.Active = false;
			// 
			// MTButton
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pictureBox);
			this.Name = "MTButton";
			this.Size = new System.Drawing.Size(208, 96);
			this.Click += new System.EventHandler(this.pictureBox_Click);
			this.Enter += new System.EventHandler(this.MTButton_FocusEnterLeave);
			this.KeyDown += new KeyEventHandler(this.MTButton_KeyDown);
			this.Leave += new System.EventHandler(this.MTButton_FocusEnterLeave);
			this.ResumeLayout(false);

		}
		#endregion

		private void pictureBox_MouseEnter(object sender, System.EventArgs e)
		{
			// With no list there is nothing to swap; a list with fewer than two images would fail
			// at index 1.
			if( imageList == null ) return;
			// On mouse over set the image to "light"
			if( sender.GetType().Name == "PictureBox" )
				(sender as PictureBox).Image = imageList.Images[1];
		}

		private void pictureBox_MouseLeave(object sender, System.EventArgs e)
		{
			if( imageList == null ) return;
			// On mouse off set the image to "dark"
			if( sender.GetType().Name == "PictureBox" )
				(sender as PictureBox).Image = imageList.Images[0];
		}

		[Category("Appearance"), Description("Button images on deafult state and mouse over state")] 
		public ImageList ImageList
		{
			set
			{
				// Null is ignored, so the setter cannot clear an assigned list.
				if( value == null ) return;

				imageList = value;
				// The list needs at least one image here.
				pictureBox.Image = imageList.Images[0];

				// A 64x32 first image resizes the control to 64x32, and the anchored picture box
				// shrinks with it.
				if( adjustToImageSize )
					Size = new Size(pictureBox.Image.Size.Width, pictureBox.Image.Size.Height);
			}
			get
			{
				return imageList;
			}
		}

		[Category("Layout"), Description("Automaticly adjust button size"), System.ComponentModel.DefaultValue(true)] 
		public bool AdjustToImageSize
		{
            get { return adjustToImageSize; }

			set 
			{ 
				// Only takes effect on the next ImageList assignment; the current size is left
				// alone.
				adjustToImageSize = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		private void MTButton_FocusEnterLeave(object sender, System.EventArgs e)
		{
			Invalidate();		
		}

		private void pictureBox_Click(object sender, System.EventArgs e)
		{
			// Taking focus lets a later Enter key reach MTButton_KeyDown.
			Select();
			Invalidate();
			
			// Fire button click event		
			if( buttonClick != null )
                buttonClick(this, e);
		}

		private void MTButton_KeyDown(object sender, KeyEventArgs e)
		{
			// If Enter is pressed, Fire pictureBox_Click
			if( e.KeyCode == Keys.Enter )
				pictureBox_Click(this, e);		
		}

		[Category("Misc"), Description("ToolTip help string")] 
		public string ToolTipHelp
		{
			get
			{
				return toolTip.GetToolTip(pictureBox);
			}
			set
			{
				// The tooltip starts inactive, so the first assignment turns it on; RemoveAll
				// drops earlier text.
				toolTip.Active = true;
				toolTip.RemoveAll();
				toolTip.SetToolTip( pictureBox, value );
			}
		}
	}
}
