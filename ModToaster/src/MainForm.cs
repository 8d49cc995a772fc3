/*
 * Shows a launcher window that lists installed mods and mods offered but not installed, and turns
 * clicks, double-clicks and the Delete key into LogicControl calls such as Download, Play,
 * Navigate, UnInstallMod and InstallModFile. MainForm_Load subscribes to the engine events and
 * does the first Refresh and ResetModList. Later, downloading, importing and the update check end
 * by calling ResetModList, while Delete moves the row by hand. The enableButtons flag is shared
 * state: the update check clears it, and Play, the close button handler and Closing read it to
 * decide whether to act or prompt. A drag on the lower background strip changes the form height,
 * and the resizing and yRef fields carry that drag across the mouse down, move and up handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Engine;
using Common;

namespace ModToaster
{
	/// <summary>
	/// InitializeComponent adds the Settings button first and pictureBox_Background last, and
	/// WinForms draws earlier-added controls in front, so the background pictures sit behind the
	/// lists and buttons.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox_UpperBackground;
		/// <summary>
		/// Besides being drawn, the lower strip carries the MouseDown, MouseMove and MouseUp
		/// handlers that change the form height.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBox_LowerBackground;

		/// <summary>
		/// Each image list supplies the pictures for the MTButton of the same name, and its image
		/// size matches that button: 221 by 62 for Play and 221 by 20 for the others.
		/// </summary>
		private System.Windows.Forms.ImageList imageList_PlayNowButton;

		private System.Windows.Forms.ImageList imageList_CheckZeroHour;
		private System.Windows.Forms.ImageList imageList_VisitModWebsite;
        private System.Windows.Forms.ImageList imageList_CheckForUpdates;
		
		/// <summary>
		/// Header images drawn just above the two lists, at Y 153 and 286.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBox_ReadyToPlay;
		private System.Windows.Forms.PictureBox pictureBox_NotInstalled;

		/// <summary>
		/// Mods offered but not installed. A double-click or Enter raises ItemActivate, which goes
		/// to Play.
		/// </summary>
		private System.Windows.Forms.ListView listView_NotInstalled;
		/// <summary>
		/// Installed mods. Besides ItemActivate, this list handles Delete, and Paint and Closing
		/// move focus to it.
		/// </summary>
		private System.Windows.Forms.ListView listView_ReadyToPlay;

		private System.Windows.Forms.ColumnHeader columnHeader_ModName;
		private System.Windows.Forms.ColumnHeader columnHeader_InstalledModName;

        /// <summary>
        /// Replaces the designer title on load and is restored after transfer messages.
        /// </summary>
        private readonly string Caption = "CnC ModToaster";

		private System.Windows.Forms.ImageList imageList_ReadyToPlay;
		private System.Windows.Forms.ImageList imageList_NotInstalled;
		private System.Windows.Forms.PictureBox pictureBox_Banner;
		private FormControl formControl_Title;
		private MTButton button_CheckForUpdates;
		private MTButton button_VisitModWebsite;
		private MTButton button_PlayNow;
		private MTButton button_CheckZeroHour;
		private MTButton button_About;
        private System.Windows.Forms.ImageList imageList_About;
        private PictureBox pictureBox_Background;
        /// <summary>
        /// Import and Export start hidden. Import copies and installs zip files, and Export shows a
        /// message only.
        /// </summary>
        private Button button_Import;
        private Button button_Export;
        private Button button_Settings;
        private ToolTip toolTip;
        /// <summary>
        /// Owns the image lists and the tool tip that were created with it, which Dispose releases.
        /// </summary>
        private IContainer components;
		/// <summary>
		/// yRef and resizing hold the state of a drag on the lower strip. yRef is meaningful only
		/// while resizing is true.
		/// </summary>
		private int yRef = 0;
		private bool resizing = false;
		private bool enableClosing = false;

        /// <summary>
        /// This flag is false only while an update check is running. Handlers that start long work
        /// check it first.
        /// </summary>
        private bool enableButtons = true;

        /// <summary>
        /// Only builds the controls. The engine is first touched in MainForm_Load.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is released first, then the base form disposes the child
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The form has no border, and BackColor equals TransparencyKey, so any area left uncovered
        /// by the pictures is transparent.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ResourceManager resources = new ResourceManager(typeof(MainForm));
            this.listView_NotInstalled = new System.Windows.Forms.ListView();
            this.columnHeader_ModName = new System.Windows.Forms.ColumnHeader();
            this.imageList_NotInstalled = new System.Windows.Forms.ImageList(this.components);
            this.pictureBox_UpperBackground = new System.Windows.Forms.PictureBox();
            this.pictureBox_LowerBackground = new System.Windows.Forms.PictureBox();
            this.imageList_PlayNowButton = new System.Windows.Forms.ImageList(this.components);
            this.imageList_CheckZeroHour = new System.Windows.Forms.ImageList(this.components);
            this.imageList_VisitModWebsite = new System.Windows.Forms.ImageList(this.components);
            this.imageList_About = new System.Windows.Forms.ImageList(this.components);
            this.imageList_CheckForUpdates = new System.Windows.Forms.ImageList(this.components);
            this.listView_ReadyToPlay = new System.Windows.Forms.ListView();
            this.columnHeader_InstalledModName = new System.Windows.Forms.ColumnHeader();
            this.imageList_ReadyToPlay = new System.Windows.Forms.ImageList(this.components);
            this.pictureBox_ReadyToPlay = new System.Windows.Forms.PictureBox();
            this.pictureBox_NotInstalled = new System.Windows.Forms.PictureBox();
            this.pictureBox_Banner = new System.Windows.Forms.PictureBox();
            this.formControl_Title = new FormControl();
            this.button_CheckForUpdates = new MTButton();
            this.button_VisitModWebsite = new MTButton();
            this.button_PlayNow = new MTButton();
            this.button_CheckZeroHour = new MTButton();
            this.button_About = new MTButton();
            this.pictureBox_Background = new System.Windows.Forms.PictureBox();
            this.button_Import = new System.Windows.Forms.Button();
            this.button_Export = new System.Windows.Forms.Button();
            this.button_Settings = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // listView_NotInstalled
            // 
            this.listView_NotInstalled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.listView_NotInstalled.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(31)), 
                ((System.Byte)(41)), ((System.Byte)(68)));
            this.listView_NotInstalled.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView_NotInstalled.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_ModName});
            this.listView_NotInstalled.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, 
                System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.listView_NotInstalled.ForeColor = System.Drawing.Color.White;
            this.listView_NotInstalled.FullRowSelect = true;
            this.listView_NotInstalled.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView_NotInstalled.Location = new System.Drawing.Point(37, 301);
            this.listView_NotInstalled.MultiSelect = false;
            this.listView_NotInstalled.Name = "listView_NotInstalled";
            this.listView_NotInstalled.Size = new System.Drawing.Size(222, 139);
            this.listView_NotInstalled.SmallImageList = this.imageList_NotInstalled;
            this.listView_NotInstalled.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView_NotInstalled.TabIndex = 2;
            this.toolTip.SetToolTip(this.listView_NotInstalled, "Double-click to download and install");
            this.listView_NotInstalled.View = System.Windows.Forms.View.Details;
            this.listView_NotInstalled.ItemActivate += new System.EventHandler(this.listView_Mods_DoubleClick);
            // 
            // columnHeader_ModName
            // 
            this.columnHeader_ModName.Width = 205;
            // 
            // imageList_NotInstalled
            // 
            this.imageList_NotInstalled.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_NotInstalled.ImageSize = new System.Drawing.Size(18, 14);
            this.imageList_NotInstalled.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_NotInstalled.ImageStream")));
            this.imageList_NotInstalled.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pictureBox_UpperBackground
            // 
            this.pictureBox_UpperBackground.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox_UpperBackground.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_UpperBackground.Image")));
            this.pictureBox_UpperBackground.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_UpperBackground.Name = "pictureBox_UpperBackground";
            this.pictureBox_UpperBackground.Size = new System.Drawing.Size(297, 146);
            this.pictureBox_UpperBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_UpperBackground.TabIndex = 7;
            this.pictureBox_UpperBackground.TabStop = false;
            // 
            // pictureBox_LowerBackground
            // 
            this.pictureBox_LowerBackground.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pictureBox_LowerBackground.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_LowerBackground.Image")));
            this.pictureBox_LowerBackground.Location = new System.Drawing.Point(0, 449);
            this.pictureBox_LowerBackground.Name = "pictureBox_LowerBackground";
            this.pictureBox_LowerBackground.Size = new System.Drawing.Size(297, 214);
            this.pictureBox_LowerBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_LowerBackground.TabIndex = 8;
            this.pictureBox_LowerBackground.TabStop = false;
            this.pictureBox_LowerBackground.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_LowerBackground_MouseDown);
            this.pictureBox_LowerBackground.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_LowerBackground_MouseMove);
            this.pictureBox_LowerBackground.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_LowerBackground_MouseUp);
            // 
            // imageList_PlayNowButton
            // 
            this.imageList_PlayNowButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_PlayNowButton.ImageSize = new System.Drawing.Size(221, 62);
            this.imageList_PlayNowButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_PlayNowButton.ImageStream")));
            this.imageList_PlayNowButton.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageList_CheckZeroHour
            // 
            this.imageList_CheckZeroHour.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_CheckZeroHour.ImageSize = new System.Drawing.Size(221, 20);
            this.imageList_CheckZeroHour.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_CheckZeroHour.ImageStream")));
            this.imageList_CheckZeroHour.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageList_VisitModWebsite
            // 
            this.imageList_VisitModWebsite.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_VisitModWebsite.ImageSize = new System.Drawing.Size(221, 20);
            this.imageList_VisitModWebsite.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_VisitModWebsite.ImageStream")));
            this.imageList_VisitModWebsite.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageList_About
            // 
            this.imageList_About.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_About.ImageSize = new System.Drawing.Size(221, 20);
            this.imageList_About.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_About.ImageStream")));
            this.imageList_About.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageList_CheckForUpdates
            // 
            this.imageList_CheckForUpdates.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_CheckForUpdates.ImageSize = new System.Drawing.Size(221, 20);
            this.imageList_CheckForUpdates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_CheckForUpdates.ImageStream")));
            this.imageList_CheckForUpdates.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // listView_ReadyToPlay
            // 
            this.listView_ReadyToPlay.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(31)), 
                ((System.Byte)(41)), ((System.Byte)(68)));
            this.listView_ReadyToPlay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView_ReadyToPlay.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_InstalledModName});
            this.listView_ReadyToPlay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, 
                System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.listView_ReadyToPlay.ForeColor = System.Drawing.Color.White;
            this.listView_ReadyToPlay.FullRowSelect = true;
            this.listView_ReadyToPlay.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView_ReadyToPlay.Location = new System.Drawing.Point(37, 168);
            this.listView_ReadyToPlay.MultiSelect = false;
            this.listView_ReadyToPlay.Name = "listView_ReadyToPlay";
            this.listView_ReadyToPlay.Size = new System.Drawing.Size(222, 110);
            this.listView_ReadyToPlay.SmallImageList = this.imageList_ReadyToPlay;
            this.listView_ReadyToPlay.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView_ReadyToPlay.TabIndex = 1;
            this.toolTip.SetToolTip(this.listView_ReadyToPlay, "Double-click to play. Press [Delete] to remove from system");
            this.listView_ReadyToPlay.View = System.Windows.Forms.View.Details;
            this.listView_ReadyToPlay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_ReadyToPlay_KeyDown);
            this.listView_ReadyToPlay.ItemActivate += new System.EventHandler(this.listView_Mods_DoubleClick);
            // 
            // columnHeader_InstalledModName
            // 
            this.columnHeader_InstalledModName.Width = 205;
            // 
            // imageList_ReadyToPlay
            // 
            this.imageList_ReadyToPlay.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_ReadyToPlay.ImageSize = new System.Drawing.Size(18, 14);
            this.imageList_ReadyToPlay.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_ReadyToPlay.ImageStream")));
            this.imageList_ReadyToPlay.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pictureBox_ReadyToPlay
            // 
            this.pictureBox_ReadyToPlay.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_ReadyToPlay.Image")));
            this.pictureBox_ReadyToPlay.Location = new System.Drawing.Point(35, 153);
            this.pictureBox_ReadyToPlay.Name = "pictureBox_ReadyToPlay";
            this.pictureBox_ReadyToPlay.Size = new System.Drawing.Size(225, 14);
            this.pictureBox_ReadyToPlay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_ReadyToPlay.TabIndex = 16;
            this.pictureBox_ReadyToPlay.TabStop = false;
            // 
            // pictureBox_NotInstalled
            // 
            this.pictureBox_NotInstalled.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_NotInstalled.Image")));
            this.pictureBox_NotInstalled.Location = new System.Drawing.Point(35, 286);
            this.pictureBox_NotInstalled.Name = "pictureBox_NotInstalled";
            this.pictureBox_NotInstalled.Size = new System.Drawing.Size(225, 14);
            this.pictureBox_NotInstalled.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_NotInstalled.TabIndex = 17;
            this.pictureBox_NotInstalled.TabStop = false;
            // 
            // pictureBox_Banner
            // 
            this.pictureBox_Banner.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Banner.Image")));
            this.pictureBox_Banner.Location = new System.Drawing.Point(41, 49);
            this.pictureBox_Banner.Name = "pictureBox_Banner";
            this.pictureBox_Banner.Size = new System.Drawing.Size(214, 79);
            this.pictureBox_Banner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Banner.TabIndex = 18;
            this.pictureBox_Banner.TabStop = false;
            // 
            // formControl_Title
            // 
            this.formControl_Title.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(12)), ((System.Byte)(24)), ((System.Byte)(58)));
            this.formControl_Title.Caption = "Mod Toaster";
            this.formControl_Title.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.formControl_Title.Location = new System.Drawing.Point(53, 8);
            this.formControl_Title.Name = "formControl_Title";
            this.formControl_Title.Size = new System.Drawing.Size(207, 23);
            this.formControl_Title.TabIndex = 20;
            // 
            // button_CheckForUpdates
            // 
            this.button_CheckForUpdates.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_CheckForUpdates.BackColor = System.Drawing.Color.White;
            this.button_CheckForUpdates.ImageList = this.imageList_CheckForUpdates;
            this.button_CheckForUpdates.Location = new System.Drawing.Point(38, 465);
            this.button_CheckForUpdates.Name = "button_CheckForUpdates";
            this.button_CheckForUpdates.Size = new System.Drawing.Size(221, 20);
            this.button_CheckForUpdates.TabIndex = 3;
            this.button_CheckForUpdates.TabStop = false;
            this.button_CheckForUpdates.ToolTipHelp = "Check modToaster server for new mods and list them";
            this.button_CheckForUpdates.ButtonClick += new System.EventHandler(this.button_CheckForUpdates_Click);
            // 
            // button_VisitModWebsite
            // 
            this.button_VisitModWebsite.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_VisitModWebsite.BackColor = System.Drawing.Color.White;
            this.button_VisitModWebsite.ImageList = this.imageList_VisitModWebsite;
            this.button_VisitModWebsite.Location = new System.Drawing.Point(38, 486);
            this.button_VisitModWebsite.Name = "button_VisitModWebsite";
            this.button_VisitModWebsite.Size = new System.Drawing.Size(221, 20);
            this.button_VisitModWebsite.TabIndex = 4;
            this.button_VisitModWebsite.TabStop = false;
            this.button_VisitModWebsite.ToolTipHelp = "Visits selected mod’s website";
            this.button_VisitModWebsite.ButtonClick += new System.EventHandler(this.button_VisitModWebsite_Click);
            // 
            // button_PlayNow
            // 
            this.button_PlayNow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_PlayNow.BackColor = System.Drawing.Color.White;
            this.button_PlayNow.ImageList = this.imageList_PlayNowButton;
            this.button_PlayNow.Location = new System.Drawing.Point(38, 507);
            this.button_PlayNow.Name = "button_PlayNow";
            this.button_PlayNow.Size = new System.Drawing.Size(221, 62);
            this.button_PlayNow.TabIndex = 5;
            this.button_PlayNow.TabStop = false;
            this.button_PlayNow.ToolTipHelp = "Launch selected mod";
            this.button_PlayNow.ButtonClick += new System.EventHandler(this.button_PlayNow_Click);
            // 
            // button_CheckZeroHour
            // 
            this.button_CheckZeroHour.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_CheckZeroHour.BackColor = System.Drawing.Color.White;
            this.button_CheckZeroHour.ImageList = this.imageList_CheckZeroHour;
            this.button_CheckZeroHour.Location = new System.Drawing.Point(38, 603);
            this.button_CheckZeroHour.Name = "button_CheckZeroHour";
            this.button_CheckZeroHour.Size = new System.Drawing.Size(221, 20);
            this.button_CheckZeroHour.TabIndex = 6;
            this.button_CheckZeroHour.TabStop = false;
            this.button_CheckZeroHour.ToolTipHelp = "Checks your Zero Hour for compatibility with modToaster and runs cleaning feature";
            this.button_CheckZeroHour.ButtonClick += new System.EventHandler(this.button_CheckZeroHour_Click);
            // 
            // button_About
            // 
            this.button_About.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_About.BackColor = System.Drawing.Color.White;
            this.button_About.ImageList = this.imageList_About;
            this.button_About.Location = new System.Drawing.Point(38, 624);
            this.button_About.Name = "button_About";
            this.button_About.Size = new System.Drawing.Size(221, 20);
            this.button_About.TabIndex = 7;
            this.button_About.TabStop = false;
            this.button_About.ToolTipHelp = "Information regarding the modToaster";
            this.button_About.ButtonClick += new System.EventHandler(this.button_About_ButtonClick);
            // 
            // pictureBox_Background
            // 
            this.pictureBox_Background.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox_Background.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Background.Image")));
            this.pictureBox_Background.Location = new System.Drawing.Point(0, 141);
            this.pictureBox_Background.Name = "pictureBox_Background";
            this.pictureBox_Background.Size = new System.Drawing.Size(297, 349);
            this.pictureBox_Background.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Background.TabIndex = 21;
            this.pictureBox_Background.TabStop = false;
            // 
            // button_Import
            // 
            this.button_Import.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(31)), 
                ((System.Byte)(41)), ((System.Byte)(68)));
            this.button_Import.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Import.ForeColor = System.Drawing.Color.White;
            this.button_Import.Location = new System.Drawing.Point(203, 83);
            this.button_Import.Name = "button_Import";
            this.button_Import.Size = new System.Drawing.Size(52, 21);
            this.button_Import.TabIndex = 22;
            this.button_Import.Text = "Import";
            this.button_Import.Visible = false;
            this.button_Import.Click += new System.EventHandler(this.button_Import_Click);
            // 
            // button_Export
            // 
            this.button_Export.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(31)), 
                ((System.Byte)(41)), ((System.Byte)(68)));
            this.button_Export.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Export.ForeColor = System.Drawing.Color.White;
            this.button_Export.Location = new System.Drawing.Point(203, 107);
            this.button_Export.Name = "button_Export";
            this.button_Export.Size = new System.Drawing.Size(52, 19);
            this.button_Export.TabIndex = 23;
            this.button_Export.Text = "Export";
            this.button_Export.Visible = false;
            this.button_Export.Click += new System.EventHandler(this.button_Export_Click);
            // 
            // button_Settings
            // 
            this.button_Settings.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(31)), 
                ((System.Byte)(41)), ((System.Byte)(68)));
            this.button_Settings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Settings.ForeColor = System.Drawing.Color.White;
            this.button_Settings.Location = new System.Drawing.Point(195, 55);
            this.button_Settings.Name = "button_Settings";
            this.button_Settings.Size = new System.Drawing.Size(60, 24);
            this.button_Settings.TabIndex = 24;
            this.button_Settings.Text = "Settings";
            this.button_Settings.Click += new System.EventHandler(this.button_Settings_Click);
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(297, 663);
            this.Controls.Add(this.button_Settings);
            this.Controls.Add(this.button_Export);
            this.Controls.Add(this.button_Import);
            this.Controls.Add(this.button_About);
            this.Controls.Add(this.button_CheckZeroHour);
            this.Controls.Add(this.button_PlayNow);
            this.Controls.Add(this.button_VisitModWebsite);
            this.Controls.Add(this.button_CheckForUpdates);
            this.Controls.Add(this.formControl_Title);
            this.Controls.Add(this.pictureBox_Banner);
            this.Controls.Add(this.pictureBox_NotInstalled);
            this.Controls.Add(this.pictureBox_ReadyToPlay);
            this.Controls.Add(this.listView_ReadyToPlay);
            this.Controls.Add(this.pictureBox_UpperBackground);
            this.Controls.Add(this.listView_NotInstalled);
            this.Controls.Add(this.pictureBox_LowerBackground);
            this.Controls.Add(this.pictureBox_Background);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Command and Conquer - ModToaster";
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
            this.ResumeLayout(false);
        }
		#endregion

		private void MainForm_Load(object sender, System.EventArgs e)
		{
		    enableClosing = true;

            // Replaces the designer title with the shorter caption.
            this.Text = Caption;

            // The handlers are attached before Refresh so that events raised during the first load
            // are received.
            LogicControl.Instance.ErrorEvent += new EngineErrorEvent(logicControl_Error);
            LogicControl.Instance.ConnectionStatusEvent += new EngineConnectionEvent(logicControl_Connection);
            LogicControl.Instance.TransferStatusEvent += new EngineTransferEvent(logicControl_Transfer);

            try
            {
                // ResetModList reads the engine's display and installed lists, so it runs after
                // Refresh. If Refresh throws, ResetModList is skipped and both lists stay empty.
                LogicControl.Instance.Refresh();
                ResetModList();
            }
            catch (Exception ex)
            {
                // A failed load is reported, but the form still opens with whatever lists were
                // built.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}

        /// <summary>
        /// Both lists' ItemActivate comes here, and Play picks the selection. So activating a row
        /// in the installed list while the other list still has a selection acts on the
        /// not-installed one.
        /// </summary>
        private void listView_Mods_DoubleClick(object sender, System.EventArgs e)
        {
            Play(true);
        }

        /// <summary>
        /// The dialog is modal, and nothing on this form is refreshed after it closes.
        /// </summary>
        private void button_Settings_Click(object sender, System.EventArgs e)
        {
            SettingsForm settingsForm = new SettingsForm();
            settingsForm.ShowDialog();
        }

        /// <summary>
        /// Rebuilds both lists. Installed mods always go in the ready-to-play list, and a display
        /// entry appears as not installed only if no installed name equals it exactly
        /// (case-sensitive). A null list from the engine is treated as empty.
        /// </summary>
        private void ResetModList()
        {
            // Both arrays are fetched before either view is cleared, so an exception from the
            // engine leaves the old rows in place.
            string[] displayList = LogicControl.Instance.GetDisplayList();
            string[] installedList = LogicControl.Instance.GetInstalledModList();

            this.listView_NotInstalled.Items.Clear();
            this.listView_ReadyToPlay.Items.Clear();

            if (installedList != null)
            {
                // A duplicate installed name gets one row per occurrence. Image 0 is the list's
                // first icon.
                foreach (string itemName in installedList)
                {
                    ListViewItem item = new ListViewItem(itemName, 0);
                    item.ForeColor = Color.White;
                    this.listView_ReadyToPlay.Items.Add(item);
                }
            }

            if (displayList != null)
            {
                foreach (string itemName in displayList)
                {
                    // For example, display {A, B} with installed {B} puts B only in ready-to-play
                    // and A in not-installed. The inner loop keeps scanning after a match, so the
                    // cost is display count times installed count.
                    bool match = false;

                    if (installedList != null)
                    {
                        foreach (string name in installedList)
                        {
                            if (name == itemName)
                            {
                                match = true;
                            }
                        }
                    }

                    if (!match)
                    {
                        ListViewItem item = new ListViewItem(itemName, 0);
                        item.ForeColor = Color.White;
                        this.listView_NotInstalled.Items.Add(item);
                    }
                }
            }

            // Update repaints the invalidated areas at once, so the new rows show before the
            // caller continues.
            this.Update();
        }

        /// <summary>
        /// Subscribed in MainForm_Load. Engine errors arrive here, but nothing is shown.
        /// </summary>
        private void logicControl_Error(object sender, EngineErrorArgs e)
        {
        }

        private void logicControl_Transfer(object sender, EngineTransferArgs e)
        {
            // Progress and Completed messages leave the title as it is. Only CompletedOk turns the
            // buttons back on.
            if (e.Status == TransferStatusEnum.Progress && e.InfoMessage != null)
            {
                return;
            }

            // A Progress status with a null InfoMessage skips the first test and falls through to
            // the final line.
            if (e.Status == TransferStatusEnum.Completed && e.InfoMessage != null)
            {
                return;
            }

            if (e.Status == TransferStatusEnum.CompletedOk && e.InfoMessage != null)
            {
                this.Text = Caption + " - Downloading " + e.InfoMessage + " [Installing updates...]";
                this.Text = Caption;

                // Besides the end of button_CheckForUpdates_Click, this is the other place that
                // sets enableButtons back to true.
                this.enableButtons = true;
                return;
            }

            // Any other status, or a CompletedOk without a message, only restores the title and
            // leaves enableButtons unchanged.
            this.Text = Caption;
        }

        /// <summary>
        /// Subscribed in MainForm_Load. Connection status arrives here and is not shown.
        /// </summary>
        private void logicControl_Connection(object sender, EngineConnectionArgs e)
        {
        }

        private void button_MouseEnterLeave(object sender, System.EventArgs e)
        {
            // Only controls whose runtime type is exactly Button toggle images. Subclasses such as
            // MTButton have a different type name and are skipped.
            if (sender.GetType().Name != "Button")
            {
                return;
            }

            Button button = (sender as Button);

            // Image 0 and 1 act as the normal and hover images. Enter and leave must alternate, or
            // the two images get out of step.
            if (button.ImageIndex == 0)
            {
                button.ImageIndex = 1;
            }
            else
            {
                button.ImageIndex = 0;
            }
        }

        /// <summary>
        /// Checks the same busy flag as Play, so no exit prompt appears during an update check.
        /// </summary>
        private void button_Close_Click(object sender, System.EventArgs e)
        {
            if (!enableButtons)
            {
                return;
            }

            DialogResult result = MTMessageBox.Show("Do you want to exit?");

            if (result == DialogResult.Yes)
            {
                enableClosing = true;
            	this.Close();
            }
        }

        /// <summary>
        /// Only changes WindowState. No flag is checked.
        /// </summary>
        private void button_Minimize_Click(object sender, System.EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Opens the selected mod's site through the engine. An exception from Navigate is shown in
        /// a message box and goes no further.
        /// </summary>
        private void button_VisitModWebsite_Click(object sender, System.EventArgs e)
        {
            string name = "";

            // The same selection priority as in Play: the not-installed list is checked first.
            if (listView_NotInstalled.SelectedItems.Count > 0)
            {
                name = listView_NotInstalled.SelectedItems[0].Text;
            }
            else if (listView_ReadyToPlay.SelectedItems.Count > 0)
            {
                name = listView_ReadyToPlay.SelectedItems[0].Text;
            }
            else
            {
                MTMessageBox.Show("No mod selected", "Please select a mod");
                return;
            }

            try
            {
                LogicControl.Instance.Navigate(name);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error");
            }
        }

        /// <summary>
        /// Takes the same path as a double-click, so the prompt is skipped.
        /// </summary>
        private void button_PlayNow_Click(object sender, System.EventArgs e)
        {
            Play(true);
        }

        /// <summary>
        /// Play is reached from both list double-clicks and the Play button, and all of them pass
        /// true, so the "Would you like to play?" prompt is never shown from the shown callers.
        /// </summary>
        private void Play(bool noConfirm)
        {
            // okToPlay stays true for an installed selection and also when neither list has a
            // selection. In that case name stays null and is still passed to
            // LogicControl.Instance.Play.
            bool okToPlay = true;

            // The game version check runs before the busy check, so an unsupported version is
            // reported even while an update check is in progress.
            if (!LogicControl.Instance.CheckZeroHour())
            {
                MTMessageBox.Show("Error", "Game version not supported!");
                return;
            }

            if (!enableButtons)
            {
                return;
            }

            try
            {
                string name = null;

                // A selection in the not-installed list takes priority over one in the installed
                // list. Both lists have MultiSelect off, so index 0 is the only selection.
                if (listView_NotInstalled.SelectedItems.Count > 0)
                {
                    name = listView_NotInstalled.SelectedItems[0].Text;

                    // If the engine already reports the mod as installed, nothing is downloaded
                    // and it goes straight to Play below.
                    if (!LogicControl.Instance.IsModInstalled(name))
                    {
                        // The window is hidden while the progress dialog runs. The catch below
                        // shows it again if anything throws.
                        this.Hide();

                        // Started before the progress form is made, so a download that fails to
                        // start leaves no form listening to the engine.
                        LogicControl.Instance.Download(name);

                        ProgressForm progressForm = new ProgressForm(name);

                        // Blocks until the progress dialog closes.
                        progressForm.ShowDialog();

                        this.Show();

                        // If the user cancels the download dialog or the install fails, the mod is
                        // not installed and not started, but the lists are still rebuilt from the
                        // engine's current state.
                        okToPlay = LogicControl.Instance.IsModInstalled(name);

                        progressForm.Dispose();

                        // Rebuilding the lists moves a newly installed mod into the ready-to-play
                        // list.
                        this.ResetModList();
                    }
                }
                else if (listView_ReadyToPlay.SelectedItems.Count > 0)
                {
                    // An installed row needs no download, and okToPlay is already true.
                    name = listView_ReadyToPlay.SelectedItems[0].Text;
                }

                if (okToPlay)
                {
                    DialogResult result = DialogResult.Yes;

                    if (!noConfirm)
                    {
                        result = MTMessageBox.Show("Would you like to play?");
                    }

                    if (result == DialogResult.Yes)
                    {
                        LogicControl.Instance.Play(name);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The window may have been hidden for a download that failed to start.
                this.Show();
            }
        }

        private void button_CheckZeroHour_Click(object sender, System.EventArgs e)
        {
            if (LogicControl.Instance.CheckZeroHour())
            {
                MTMessageBox.Show("Check Zero Hour", "Game version supported");

                // The dialog's Result is read only after the modal dialog closes.
                YesNoForm yesNoForm = new YesNoForm("Clean game directory?");
                yesNoForm.YesButtonToolTip = "Copies any extra files into a backup folder to increase compatibility";
                yesNoForm.ShowDialog();

                // The directory is cleaned only after the version is accepted and the user
                // confirms.
                if (yesNoForm.Result == DialogResult.Yes)
                {
                    LogicControl.Instance.CleanGameDir();
                    MTMessageBox.Show("Clean game directory", "Game directory cleaned");
                }
            }
            else
            {
                MTMessageBox.Show("Check Zero Hour", "Please upgrade to version 1.0.4 or higher");
            }
        }

        /// <summary>
        /// enableButtons is cleared for the whole check so that Play, Close and a second click are
        /// ignored. Because the catch does not rethrow, it is restored on both success and failure.
        /// </summary>
        private void button_CheckForUpdates_Click(object sender, System.EventArgs e)
        {
            if (!enableButtons)
            {
                return;
            }

            enableButtons = false;

            // Created before the try, so the Dispose below runs whether or not the download
            // throws.
            NotificationForm notificationForm = new NotificationForm(
                "Checking for Updates",
                "Connecting to server, please wait...",
                false);

            try
            {
                // DownloadIndex runs before the dialog is shown. If it throws, the dialog never
                // opens and the failure message appears instead.
                LogicControl.Instance.DownloadIndex();

                // The notification dialog blocks until it closes. The mod index is re-read only
                // after that.
                notificationForm.ShowDialog();

                LogicControl.Instance.Refresh();
                ResetModList();
            }
            catch
            {
                // The bare catch turns any failure, including one from Refresh or ResetModList,
                // into the same index message.
                MTMessageBox.Show("Operation Failed", "Failed to download mods index file!");
            }

            notificationForm.Dispose();

            enableButtons = true;
        }

        /// <summary>
        /// The dialog is modal, and the handler returns once the about window closes.
        /// </summary>
        private void button_About_ButtonClick(object sender, System.EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }

        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            // Focus moves to the installed list before the prompt or the early return.
            this.listView_ReadyToPlay.Select();

            // While an update check is running, the form closes without asking.
            if (!enableButtons)
            {
                return;
            }

            // Answering anything other than No lets the form close.
            DialogResult result = MTMessageBox.Show("Do you want to exit?");

			if(result == DialogResult.No)
            {
				e.Cancel = true;
			}
        }

        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
            // Every repaint moves focus back to the installed list, so the Delete key always goes
            // to it.
            this.listView_ReadyToPlay.Select();
        }

        private void listView_ReadyToPlay_KeyDown(object sender, KeyEventArgs e)
        {
            // Uninstalls the focused mod first, then moves the row to the not-installed list; with
            // no focused row nothing happens. The lists are not rebuilt from the engine.
            if (e.KeyData == Keys.Delete)
            {
                if (this.listView_ReadyToPlay.Items.Count > 0 && this.listView_ReadyToPlay.FocusedItem != null)
                {
                    if (this.listView_ReadyToPlay.FocusedItem != null)
                    {
                        this.listView_ReadyToPlay.FocusedItem.Selected = true;
                    }

                    // The engine call comes first, so if it throws, neither list changes.
                    LogicControl.Instance.UnInstallMod(this.listView_ReadyToPlay.FocusedItem.Text);

                    // A new item is built for the other list because a ListViewItem can belong to
                    // only one ListView at a time.
                    ListViewItem item = new ListViewItem(this.listView_ReadyToPlay.FocusedItem.Text, 0);
                    item.ForeColor = Color.White;

                    // listView_NotInstalled sorts in ascending order, so the row lands in name
                    // order.
                    this.listView_NotInstalled.Items.Add(item);
                    // Removal comes last because each earlier line reads FocusedItem.
                    this.listView_ReadyToPlay.Items.Remove(this.listView_ReadyToPlay.FocusedItem);
                }
            }
        }

        private void pictureBox_LowerBackground_MouseDown(object sender, MouseEventArgs e)
        {
            // Invalidate queues a repaint, and MainForm_Paint then moves focus to the installed
            // list.
            this.Invalidate();

            if (!resizing)
            {
                resizing = true;
                // yRef is the distance from the cursor to the bottom edge of the form, so the edge
                // keeps its offset while dragging. For example, height 663, strip at Y 449 and a
                // click at e.Y 200 give 663 - (200 + 449) = 14.
                yRef = this.Size.Height - (e.Y + this.pictureBox_LowerBackground.Location.Y);
            }
        }

        private void pictureBox_LowerBackground_MouseUp(object sender, MouseEventArgs e)
        {
            if (resizing)
            {
                // Clearing both ends the drag, so a later MouseMove only updates the cursor.
                resizing = false;
                yRef = 0;
            }
        }

        private void pictureBox_LowerBackground_MouseMove(object sender, MouseEventArgs e)
        {
            if (resizing)
            {
                // The new height is the cursor's form Y plus that offset. With e.Y 250 that is 250
                // + 449 + 14 = 713.
                int height = e.Y + this.pictureBox_LowerBackground.Location.Y + yRef;
                int absSide = Math.Abs(this.Size.Height - height);

                // The form is resized only when the height changes by more than 10 px, which
                // limits repaints during the drag.
                if (absSide > 10)
                {
                    // The strip is anchored to the bottom, so it moves with the new bottom edge.
                    // The next move is then measured from its new Location.Y.
                    this.Size = new Size(this.Size.Width, height);
                    this.Update();
                }
            }
            else
            {
                // Shows the resize cursor in the bottom 5 px of the strip. With a height of 214
                // that means e.Y above 209.
                if (e.Y > this.pictureBox_LowerBackground.Size.Height - 5)
                {
                    this.Cursor = Cursors.SizeNS;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Like button_About_ButtonClick, but returns focus to the installed list once the about
        /// window closes.
        /// </summary>
        private void button_About_Click(object sender, System.EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();

            this.listView_ReadyToPlay.Select();
        }

        private void button_Import_Click(object sender, EventArgs e)
        {
            string[] modList = null;

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            // Several zip files can be chosen in one dialog.
            openFileDialog1.Multiselect = true;

            openFileDialog1.Title = "Import mod";
            openFileDialog1.Filter = "Compressed Mod Files (*.zip) | *.zip";

            DialogResult result = openFileDialog1.ShowDialog();

            // Cancel or an empty selection leaves the mod folder untouched.
            if (result == DialogResult.Cancel)
            {
                return;
            }

            if (openFileDialog1.FileNames == null || openFileDialog1.FileNames.Length == 0)
            {
                return;
            }

            try
            {
                // CopyToMTFolder returns the names that InstallModFile takes. A failure here stops
                // before any install.
                modList = LogicControl.Instance.CopyToMTFolder(openFileDialog1.FileNames);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Each copied file is installed on its own, so one failure is reported and the
            // remaining files are still installed.
            foreach (string name in modList)
            {
                try
                {
                    LogicControl.Instance.InstallModFile(name);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // The lists are rebuilt once after all installs, including when some of them failed.
            this.ResetModList();
        }

        /// <summary>
        /// Shows a message only, and nothing is exported.
        /// </summary>
        private void button_Export_Click(object sender, EventArgs e)
        {
            MTMessageBox.Show("ModToaster", "This option in unavailable in this version!");
        }
	}
}
