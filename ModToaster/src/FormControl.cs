/*
 * Draws a custom title bar as a user control, with a caption label, close and minimize buttons,
 * and drag-to-move for the form that hosts it. Mouse events from the control and from the caption
 * label go to the same three handlers. MouseDown records the grab point, MouseMove shifts the
 * parent form, and MouseUp ends the drag. The grab point and the drag flag are the only state
 * these handlers share. The button click handlers close or minimize the parent form unless the
 * matching enable flag has been cleared.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ModToaster {
    public class FormControl : System.Windows.Forms.UserControl{

        #region Dragging Form
        /// <summary>
        /// True between a MouseDown and the next MouseUp, and MouseMove only moves the form while
        /// this is set.
        /// </summary>
        private bool draggingStateActive;
        /// <summary>
        /// Cursor position in control coordinates at MouseDown, kept as the anchor for every later
        /// move.
        /// </summary>
        private int refX;
        private int refY;
        #endregion

        #region Minimize/Close

        #region Variables
        private bool enableClosing;
        private bool enableMinimizing;
        private ImageList imageList_CloseButton;
        private System.Windows.Forms.Label label_Caption;
        private ImageList imageList_MinimizeButton;
        private MTButton mtButton_Close;
        private MTButton mtButton_Minimize;
        #endregion
        #endregion

        private System.ComponentModel.IContainer components;

        public FormControl() {
            // Runs before the state fields are set, so that the child controls and their event
            // hookups already exist.
            InitializeComponent();

            draggingStateActive = false;
            refX = 0;
            refY = 0;

            enableClosing = true;
            enableMinimizing = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // components owns both image lists, so disposing it frees their images.
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(){
            
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(global::ModToaster.FormControl));
            this.imageList_MinimizeButton = new System.Windows.Forms.ImageList(this.components);
            this.imageList_CloseButton = new System.Windows.Forms.ImageList(this.components);
            this.label_Caption = new System.Windows.Forms.Label();
            this.mtButton_Close = new ModToaster.MTButton();
            this.mtButton_Minimize = new ModToaster.MTButton();
            this.SuspendLayout();
            // 
            // imageList_MinimizeButton
            // 
            this.imageList_MinimizeButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_MinimizeButton.ImageSize = new System.Drawing.Size(18, 18);
            this.imageList_MinimizeButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_MinimizeButton.ImageStream")));
            this.imageList_MinimizeButton.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageList_CloseButton
            // 
            this.imageList_CloseButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList_CloseButton.ImageSize = new System.Drawing.Size(18, 18);
            this.imageList_CloseButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_CloseButton.ImageStream")));
            this.imageList_CloseButton.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label_Caption
            // 
            this.label_Caption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Caption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(24)))), ((int)(((byte)(58)))));
            this.label_Caption.Cursor = System.Windows.Forms.Cursors.Default;
            this.label_Caption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label_Caption.ForeColor = System.Drawing.Color.White;
            this.label_Caption.Location = new System.Drawing.Point(0, 0);
            this.label_Caption.Name = "label_Caption";
            this.label_Caption.Size = new System.Drawing.Size(262, 25);
            this.label_Caption.TabIndex = 14;
            this.label_Caption.Text = "Caption";
            this.label_Caption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_Caption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormControl_MouseUp);
            this.label_Caption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormControl_MouseMove);
            this.label_Caption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormControl_MouseDown);
            // 
            // mtButton_Close
            // 
            this.mtButton_Close.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.mtButton_Close.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(24)))), ((int)(((byte)(58)))));
            this.mtButton_Close.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.mtButton_Close.ImageList = this.imageList_CloseButton;
            this.mtButton_Close.Location = new System.Drawing.Point(244, 2);
            this.mtButton_Close.Name = "mtButton_Close";
            this.mtButton_Close.Size = new System.Drawing.Size(19, 18);
            this.mtButton_Close.TabIndex = 15;
            this.mtButton_Close.ButtonClick += new System.EventHandler(this.button_Close_Click);
            // 
            // mtButton_Minimize
            // 
            this.mtButton_Minimize.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.mtButton_Minimize.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(24)))), ((int)(((byte)(58)))));
            this.mtButton_Minimize.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.mtButton_Minimize.ImageList = this.imageList_MinimizeButton;
            this.mtButton_Minimize.Location = new System.Drawing.Point(226, 3);
            this.mtButton_Minimize.Name = "mtButton_Minimize";
            this.mtButton_Minimize.Size = new System.Drawing.Size(17, 17);
            this.mtButton_Minimize.TabIndex = 0;
            this.mtButton_Minimize.ButtonClick += new System.EventHandler(this.button_Minimize_Click);
            // 
            // FormControl
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(24)))), ((int)(((byte)(58)))));
            this.Controls.Add(this.mtButton_Minimize);
            this.Controls.Add(this.mtButton_Close);
            this.Controls.Add(this.label_Caption);
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.Name = "FormControl";
            this.Size = new System.Drawing.Size(263, 25);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormControl_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormControl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormControl_MouseDown);
            this.ResumeLayout(false);
        }
        #endregion
        
        #region Minimize/Close

        /// <summary>
        /// Acts only when the sender's runtime type name is exactly "Button". It then toggles
        /// ImageIndex so that 0 becomes 1, and any other index becomes 0.
        /// </summary>
        private void button_MouseEnterLeave(Object sender, System.EventArgs e) {
            if(sender.GetType().Name!="Button") {
                return;
            }

            Button selectedButton = sender as Button;
            if(selectedButton.ImageIndex==0) {
                selectedButton.ImageIndex = 1;
            } else {
                selectedButton.ImageIndex = 0;
            }
        }

        /// <summary>
        /// Whether the button is shown is set separately, through CloseButton. This flag only
        /// decides whether a click has any effect.
        /// </summary>
        private void button_Close_Click(object sender, System.EventArgs e) {
            if(enableClosing==false) {
                return;
            }

            this.ParentForm.Close();
        }

        private void button_Minimize_Click(object sender, System.EventArgs e) {
            if(enableMinimizing==false) {
                return;
            }

            this.ParentForm.WindowState = FormWindowState.Minimized;
        }
        
        #endregion

        #region Dragging Form
        private void FormControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            if(draggingStateActive==false) {
                return;
            }

            // The form moves along with the control, so after each move the cursor sits at the
            // anchor again and the offset stays relative. For example, an anchor of (10,5) and a
            // cursor at (14,3) shift the form by (4,-2). The label sits at (0,0), so its
            // coordinates match the control's.
            int x = e.X - refX;
            int y = e.Y - refY;

            // No movement means no change to Location.
            if((x==0) && (y==0)) {
                return;
            }

            this.ParentForm.Location = new Point(x + this.ParentForm.Location.X, y + this.ParentForm.Location.Y);
        }
        
        private void FormControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            // A repeated press during a drag keeps the first anchor.
            if(draggingStateActive==true) {
                return;
            }

            draggingStateActive = true;

            refX = e.X;
            refY = e.Y;
        }
        
        private void FormControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            if(draggingStateActive==false) {
                return;
            }

            draggingStateActive = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// CloseButton
        /// </summary>
        [Category("Misc"),
        DefaultValue(true),
        Description("Enable or disable close button display")]
        public bool CloseButton {
            // Reads the button's Visible flag, so the button is hidden while EnableClosing is left
            // unchanged.
            get {
                return mtButton_Close.Visible;
            }
            set {
                mtButton_Close.Visible = value;
            }
        }

        /// <summary>
        /// MinimizeButton
        /// </summary>
        [Category("Misc"),
        DefaultValue(true),
        Description("Enable or disable minimize button display")]
        public bool MinimizeButton {
            get {
                return mtButton_Minimize.Visible;
            }
            set {
                mtButton_Minimize.Visible = value;
            }
        }

        [Category("Appearance"),
        DefaultValue("Caption"),
        Description("Windows caption")]
        public string Caption {
            get {
                return label_Caption.Text;
            }
            set {
                label_Caption.Text = value;
            }
        }

        [Category("Misc"),
        DefaultValue(true),
        Description("Enable or disable close button")]
        public bool EnableClosing {
            get {
                return enableClosing;
            }
            set {
                enableClosing = value;
            }
        }

        [Category("Misc"),
        DefaultValue(true),
        Description("Enable or disable minimize button")]
        public bool EnableMinimizing {
            get {
                return enableMinimizing;
            }
            set {
                enableMinimizing = value;
            }
        }
        #endregion
    }
}
