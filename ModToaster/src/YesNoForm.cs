/*
 * Borderless modal yes/no prompt. The constructor puts the question in the caption bar, and each
 * button stores its answer in a field and closes the form. Result is read after the form has
 * closed. The caption bar's close button is turned off, so the form ends either through a button
 * or through code closing it, and the latter keeps the default answer.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ModToaster
{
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
      // No is the default, so a form closed other than by the Yes button reports No.
      dialogResult = DialogResult.No;
    }

    // Уничтожение экземпляра формы
    protected override void Dispose( bool disposing )
    {
      // components owns the tooltip, so disposing it releases the tooltip too.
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
        // RemoveAll also clears the No button's tip, so setting one button's tip erases the
        // other's: setting No and then Yes leaves only Yes with a tip.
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
        // Clears tips in the same way as the Yes setter, which erases the Yes button's tip.
        toolTip.Active = true;
        toolTip.RemoveAll();
        toolTip.SetToolTip (this.button_No, value);	
      }
    }
    #endregion
  }
}
