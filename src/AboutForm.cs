/*
 * Shows the product name and version in a fixed dialog that its single button closes. The
 * constructor fills the labels after InitializeComponent has created them, then translates the
 * controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The program's name and version.
/// </summary>
public sealed class AboutForm : Form
{
    private Label lblProductName;
    private Label lblVersion;
    private Button btnOK;

    public AboutForm(ControlTextLocalizer localizer, bool topMost)
    {
        InitializeComponent();

        lblProductName.Text = Application.ProductName;
        lblVersion.Text = Application.ProductVersion;
        this.Text = Application.ProductName;
        this.TopMost = topMost;

        localizer.TranslateControls(this.Controls);
    }

    private void InitializeComponent()
    {
        this.lblProductName = new Label();
        this.lblVersion = new Label();
        this.btnOK = new Button();
        this.SuspendLayout();
        // 
        // lblProductName
        // 
        this.lblProductName.AutoSize = true;
        this.lblProductName.Font = new Font(this.Font, FontStyle.Bold);
        this.lblProductName.Location = new Point(12, 12);
        this.lblProductName.Name = "lblProductName";
        this.lblProductName.TabIndex = 0;
        // 
        // lblVersion
        // 
        this.lblVersion.AutoSize = true;
        this.lblVersion.Location = new Point(12, 36);
        this.lblVersion.Name = "lblVersion";
        this.lblVersion.TabIndex = 1;
        // 
        // btnOK
        // 
        this.btnOK.DialogResult = DialogResult.OK;
        this.btnOK.Location = new Point(177, 64);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new Size(75, 23);
        this.btnOK.TabIndex = 2;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        // 
        // AboutForm
        // 
        this.AcceptButton = this.btnOK;
        this.CancelButton = this.btnOK;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(264, 99);
        this.Controls.Add(this.lblProductName);
        this.Controls.Add(this.lblVersion);
        this.Controls.Add(this.btnOK);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AboutForm";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.ResumeLayout(false);
    }
}
