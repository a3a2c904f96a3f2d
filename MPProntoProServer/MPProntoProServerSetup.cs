/*
 * Shows the message and data ports from Settings in two text boxes, and on OK parses both back to
 * integers, stores them in Settings, saves, and closes with DialogResult.OK. Cancel closes the
 * form through its button's DialogResult and writes nothing back.
 */
using System;
using System.Windows.Forms;

namespace MPProntoProServer
{
  /// <summary>
  /// Setup dialog of the plug-in: the message and data ports, stored on OK.
  /// </summary>
  public class MPProntoProServerSetup : System.Windows.Forms.Form
  {
    #region  Windows Form Designer generated code

    private System.Windows.Forms.Label labelPortMessage;
    private System.Windows.Forms.Label labelPortData;
    public System.Windows.Forms.TextBox textBoxPortMessage;
    public System.Windows.Forms.TextBox textBoxPortData;
    public System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;

    private void InitializeComponent()
    {
      this.labelPortMessage = new System.Windows.Forms.Label();
      this.labelPortData = new System.Windows.Forms.Label();
      this.textBoxPortMessage = new System.Windows.Forms.TextBox();
      this.textBoxPortData = new System.Windows.Forms.TextBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // labelPortMessage
      // 
      this.labelPortMessage.Location = new System.Drawing.Point(12, 15);
      this.labelPortMessage.Name = "labelPortMessage";
      this.labelPortMessage.Size = new System.Drawing.Size(100, 20);
      this.labelPortMessage.Text = "Message port";
      // 
      // labelPortData
      // 
      this.labelPortData.Location = new System.Drawing.Point(12, 45);
      this.labelPortData.Name = "labelPortData";
      this.labelPortData.Size = new System.Drawing.Size(100, 20);
      this.labelPortData.Text = "Data port";
      // 
      // textBoxPortMessage
      // 
      this.textBoxPortMessage.Location = new System.Drawing.Point(120, 12);
      this.textBoxPortMessage.Name = "textBoxPortMessage";
      this.textBoxPortMessage.Size = new System.Drawing.Size(100, 21);
      this.textBoxPortMessage.TabIndex = 0;
      // 
      // textBoxPortData
      // 
      this.textBoxPortData.Location = new System.Drawing.Point(120, 42);
      this.textBoxPortData.Name = "textBoxPortData";
      this.textBoxPortData.Size = new System.Drawing.Size(100, 21);
      this.textBoxPortData.TabIndex = 1;
      // 
      // buttonOK
      // 
      this.buttonOK.Location = new System.Drawing.Point(64, 80);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(75, 25);
      this.buttonOK.TabIndex = 2;
      this.buttonOK.Text = "OK";
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(145, 80);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 25);
      this.buttonCancel.TabIndex = 3;
      this.buttonCancel.Text = "Cancel";
      // 
      // MPProntoProServerSetup
      // 
      this.AcceptButton = this.buttonOK;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(234, 117);
      this.Controls.Add(this.labelPortMessage);
      this.Controls.Add(this.labelPortData);
      this.Controls.Add(this.textBoxPortMessage);
      this.Controls.Add(this.textBoxPortData);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.buttonCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "MPProntoProServerSetup";
      this.Text = "MPProntoPro Server Setup";
      this.ResumeLayout(false);
    }
    #endregion

    public MPProntoProServerSetup()
    {
      InitializeComponent();
      textBoxPortMessage.Text = Settings.PortMessage.ToString();
      textBoxPortData.Text = Settings.PortData.ToString();
    }

    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      // Convert.ToInt32 throws on empty or non-numeric text, or on a number outside Int32, and the
      // steps after the throwing line are then skipped.
      Settings.PortMessage = System.Convert.ToInt32(textBoxPortMessage.Text);
      Settings.PortData = System.Convert.ToInt32(textBoxPortData.Text);
      Settings.Save();
      // Setting DialogResult closes a form that was shown with ShowDialog.
      this.DialogResult = DialogResult.OK;
    }
  }
}
