/*
 * Runs a WinForms license dialog that checks, activates and reactivates a product license by
 * combining an activation manager (LicenseManager) with a trial checker (UpdateChecker). A
 * System.Timers.Timer calls DoValidation, which goes through StartLicenseCheck to run
 * ExecuteValidation on a new thread; that method asks the activation manager first, falls back to
 * trial evaluation, stores the outcome in proven and licenseProvededBy, and hands the status to
 * RaiseValidationResult, which re-posts itself to the UI thread. Activation codes go to a license
 * server over HTTP in DoActivationConfirmation, signed with a RIPEMD-160 checksum of the request
 * fields. Reactivation results come back through ReactivationStatusCallback, which starts a new
 * check; a user close hides the window instead of disposing it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

public sealed partial class LicenseForm : Form
{
    /// <summary>
    /// Included as the last field of the text hashed in DoActivationConfirmation, but not among the
    /// URL arguments, so the server must know it to check the checksum.
    /// </summary>
    private string checksumSecret = StringTable.GetString(422710212);

    /// <summary>
    /// Base address of the license server, chosen by mode in the constructor; it is the first
    /// argument of the request URL format.
    /// </summary>
    private string _uri;
    private uint productID;
    private uint versionID;
    /// <summary>
    /// Set by StartLicenseCheck and cleared at the end of ExecuteValidation; while it is true,
    /// further StartLicenseCheck calls return at once.
    /// </summary>
    private bool prepared;
    /// <summary>
    /// True only when the last check ended with FailedToConnectLicenseServer; SetValidationInterval
    /// then retries every 15 seconds.
    /// </summary>
    private bool inTrialPeriod;
    /// <summary>
    /// Reported by IsLicensed; set to true only when a check ends with Ok.
    /// </summary>
    private bool proven;
    /// <summary>
    /// Records which source decided the last check, and RaiseValidationResult picks its message by
    /// it.
    /// </summary>
    private LicenseState licenseProvededBy = LicenseState.Unknown;
    /// <summary>
    /// Last status shown, redisplayed by ApplyLanguage; the initial None makes
    /// RaiseValidationResult return early until the first check finishes.
    /// </summary>
    private LicenseStatus validationStatus = LicenseStatus.None;
    private LicenseMode mode;
    private Form ownerForm;
    /// <summary>
    /// Elapsed runs on a thread-pool thread, not on the UI thread.
    /// </summary>
    private System.Timers.Timer _Validator;
    /// <summary>
    /// In minutes: 720 minutes is 12 hours, and it is multiplied by 60000 to get the timer's
    /// milliseconds.
    /// </summary>
    private int validationInterval = 720;

    private System.ComponentModel.IContainer components;
    private GroupBox grbLicenseStatus;
    private TextBox tbxStatus;
    private GroupBox grbComputerKey;
    private Button btnReactivate;
    private GroupBox grbActivationCode;
    private GroupBox grbAuthID;
    private Button btnActivate;
    private TextBox tbxActivationCode;
    private Label lblActivationCode;
    private TextBox tbxAuthID;
    private Label lblAuthID;
    private Button btnDeactivate;
    private Label lblComputerKey;
    private Button btnReactivate1;
    private Label lblActivationCodeNote;
    private Label lblAuthIDNote;

    /// <summary>
    /// Controls must exist before the managers and callbacks are wired and before ApplyLanguage
    /// translates them. The timer is configured here but not started; it first starts in
    /// SetValidationInterval after a check completes. The trialdays value goes both to
    /// UpdateChecker and to ApplyLanguage.
    /// </summary>
    public LicenseForm(uint pID, uint vID, int trialdays, Version productVersion, string productName, Form frmOwner, LicenseMode runningMode)
    {
        InitializeComponent();

        productID = pID;
        versionID = vID;
        ownerForm = frmOwner;
        mode = runningMode;
        proven = false;

        // Any mode other than Live or LiveTest, including AlphaRelease, uses the third address.
        if (runningMode == LicenseMode.Live)
            _uri = StringTable.GetString(422709269);
        else if (runningMode == LicenseMode.LiveTest)
            _uri = StringTable.GetString(422709281);
        else // LocalTest
            _uri = StringTable.GetString(422709356);

        licenseManager = new UpdateChecker(pID, vID, trialdays, productVersion, productName, runningMode);
        activationManager = new LicenseManager(pID, vID, productName, runningMode);
        // Routes the results of ValidateAsync, used by the deactivate and one-time reactivate
        // buttons, back into this form.
        activationManager.AddStatusChanged(new LicenseManager.LicenseStatusCallback(this.ReactivationStatusCallback));

        // The callback is added to a process-wide static event, so it applies to every HTTPS
        // request in the process, and each LicenseForm constructed adds it again.
        ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(AcceptAnyCertificate);

        langManager = new TextLocalizer("LicenseValidator");

        _Validator = new System.Timers.Timer();
        _Validator.Elapsed += new ElapsedEventHandler(DoValidation);
        // 720 × 60000 = 43,200,000 ms until the first elapse, once the timer has been started.
        _Validator.Interval = validationInterval * 60000;

        ApplyLanguage(trialdays);
    }
    
    #region instances

    /// <summary>
    /// Static, so all instances share it; it is sent in the activation URL and included in the
    /// checksum.
    /// </summary>
    private static string productKey = StringTable.GetString(422711226);
    private UpdateChecker licenseManager;
    private LicenseManager activationManager;
    private TextLocalizer langManager;
    /// <summary>
    /// Changed only through the lock-free Add/Remove methods below and invoked after each check.
    /// </summary>
    private StatusChangedHandler validationResultDel;

    #endregion instances

    #region Validator

    /// <summary>
    /// Invoked on the worker thread that ran the check, so subscribers that touch UI must marshal
    /// their own calls.
    /// </summary>
    public delegate void StatusChangedHandler(LicenseStatus status);

    /// <summary>
    /// The numeric value is sent to the server as modeNumber, and any mode but Live is appended by
    /// name to the window title.
    /// </summary>
    public enum LicenseMode
    {
        Live = 0,
        LiveTest = 1,
        LocalTest = 2,
        AlphaRelease = 3,
    }

    /// <summary>
    /// Member names double as localization keys through status.ToString(), so renaming a member
    /// changes which text is shown.
    /// </summary>
    public enum LicenseStatus
    {
        Ok = 0,
        Failed = 1,
        NoLicense = 2,
        UnknownStatus = 3,
        UnknownError = 4,
        None = 5,
        OverRequested = 6,
        UnsupportedLicenseManagerBuildNumber = 7,
        TrialExpired = 8,
        TrialExpiredNoMoreRenewal = 9,
        FailedToGetHardwareID = 10,
        FailedToConnectLicenseServer = 11,
        FailedToConnectDatabase = 12,
        InvalidResponseFromLicenseServer = 13,
        InvalidRequestSignature = 14,
        FailedToRetreiveLicenseRecordInDb = 15,
        FailedToUpdateLicenseRecordInDb = 16,
        NoMoreReactivation = 17,
        NoLicenseCode = 18,
        InvalidProductID = 19,
        InvalidVersionID = 20,
        InvalidLicenseCode = 21,
        NoActivationCode = 22,
        InvalidActivationCode = 23,
        ActivationCodeFailed = 24,
        ProductObsoleted = 25,
        VersionObsoleted = 26,
        EditionObsoleted = 27,
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds four group boxes: status, computer key, activation code and authorization ID. Control
    /// Names are looked up from StringTable and later serve as localization keys for button
    /// captions. btnReactivate1 starts hidden and is shown only for ActivationCodeFailed. The
    /// status box swallows keystrokes, and its help request copies its contents.
    /// </summary>
    private void InitializeComponent()
    {
        string fontName = StringTable.GetString(422717822);

        this.grbLicenseStatus = new GroupBox();
        this.btnReactivate1 = new Button();
        this.tbxStatus = new TextBox();
        this.grbComputerKey = new GroupBox();
        this.lblComputerKey = new Label();
        this.btnReactivate = new Button();
        this.grbActivationCode = new GroupBox();
        this.lblActivationCodeNote = new Label();
        this.btnActivate = new Button();
        this.tbxActivationCode = new TextBox();
        this.lblActivationCode = new Label();
        this.grbAuthID = new GroupBox();
        this.lblAuthIDNote = new Label();
        this.btnDeactivate = new Button();
        this.tbxAuthID = new TextBox();
        this.lblAuthID = new Label();
        this.grbLicenseStatus.SuspendLayout();
        this.grbComputerKey.SuspendLayout();
        this.grbActivationCode.SuspendLayout();
        this.grbAuthID.SuspendLayout();
        this.SuspendLayout();
        // 
        // grbLicenseStatus
        // 
        this.grbLicenseStatus.Controls.Add(this.btnReactivate1);
        this.grbLicenseStatus.Controls.Add(this.tbxStatus);
        this.grbLicenseStatus.Font = new Font(fontName, 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.grbLicenseStatus.ForeColor = SystemColors.Highlight;
        this.grbLicenseStatus.Location = new Point(9, 6);
        this.grbLicenseStatus.Name = StringTable.GetString(422710366);
        this.grbLicenseStatus.Size = new Size(494, 184);
        this.grbLicenseStatus.TabIndex = 0;
        this.grbLicenseStatus.TabStop = false;
        this.grbLicenseStatus.Text = StringTable.GetString(422710386);
        // 
        // btnReactivate1
        // 
        this.btnReactivate1.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.btnReactivate1.ForeColor = SystemColors.ControlText;
        this.btnReactivate1.Location = new Point(411, 153);
        this.btnReactivate1.Name = StringTable.GetString(422710381);
        this.btnReactivate1.Size = new Size(75, 23);
        this.btnReactivate1.TabIndex = 1;
        this.btnReactivate1.Text = StringTable.GetString(422710406);
        this.btnReactivate1.UseVisualStyleBackColor = true;
        this.btnReactivate1.Visible = false;
        this.btnReactivate1.Click += new EventHandler(this.btnReactivate1_Click);
        // 
        // tbxStatus
        // 
        this.tbxStatus.BackColor = SystemColors.Control;
        this.tbxStatus.BorderStyle = BorderStyle.None;
        this.tbxStatus.Font = new Font(StringTable.GetString(422710453), 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.tbxStatus.ForeColor = Color.Red;
        this.tbxStatus.Location = new Point(4, 24);
        this.tbxStatus.Multiline = true;
        this.tbxStatus.Name = StringTable.GetString(422710435);
        this.tbxStatus.Size = new Size(484, 126);
        this.tbxStatus.TabIndex = 0;
        this.tbxStatus.TabStop = false;
        this.tbxStatus.TextAlign = HorizontalAlignment.Center;
        this.tbxStatus.HelpRequested += new HelpEventHandler(this.ActivationCodeGroup_HelpRequested);
        this.tbxStatus.KeyPress += new KeyPressEventHandler(this.LicenseValidator_KeyPress);
        // 
        // grbComputerKey
        // 
        this.grbComputerKey.Controls.Add(this.lblComputerKey);
        this.grbComputerKey.Controls.Add(this.btnReactivate);
        this.grbComputerKey.Font = new Font(fontName, 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.grbComputerKey.ForeColor = SystemColors.Highlight;
        this.grbComputerKey.Location = new Point(9, 207);
        this.grbComputerKey.Name = StringTable.GetString(422710488);
        this.grbComputerKey.Size = new Size(494, 50);
        this.grbComputerKey.TabIndex = 1;
        this.grbComputerKey.TabStop = false;
        this.grbComputerKey.Text = StringTable.GetString(422710527);
        this.grbComputerKey.HelpRequested += new HelpEventHandler(this.grbComputerKey_HelpRequested);
        // 
        // lblComputerKey
        // 
        this.lblComputerKey.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblComputerKey.ForeColor = SystemColors.ControlText;
        this.lblComputerKey.Location = new Point(7, 24);
        this.lblComputerKey.Name = StringTable.GetString(422710507);
        this.lblComputerKey.Size = new Size(402, 20);
        this.lblComputerKey.TabIndex = 0;
        this.lblComputerKey.Text = StringTable.GetString(422710532);
        // 
        // btnReactivate
        // 
        this.btnReactivate.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.btnReactivate.ForeColor = SystemColors.ControlText;
        this.btnReactivate.Location = new Point(411, 19);
        this.btnReactivate.Name = StringTable.GetString(422710611);
        this.btnReactivate.Size = new Size(75, 23);
        this.btnReactivate.TabIndex = 1;
        this.btnReactivate.Text = StringTable.GetString(422710604);
        this.btnReactivate.UseVisualStyleBackColor = true;
        this.btnReactivate.Click += new EventHandler(this.btnReactivate_Click);
        // 
        // grbActivationCode
        // 
        this.grbActivationCode.Controls.Add(this.lblActivationCodeNote);
        this.grbActivationCode.Controls.Add(this.btnActivate);
        this.grbActivationCode.Controls.Add(this.tbxActivationCode);
        this.grbActivationCode.Controls.Add(this.lblActivationCode);
        this.grbActivationCode.Font = new Font(fontName, 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.grbActivationCode.ForeColor = SystemColors.Highlight;
        this.grbActivationCode.Location = new Point(9, 274);
        this.grbActivationCode.Name = StringTable.GetString(422710655);
        this.grbActivationCode.Size = new Size(494, 78);
        this.grbActivationCode.TabIndex = 2;
        this.grbActivationCode.TabStop = false;
        this.grbActivationCode.Text = StringTable.GetString(422710675);
        // 
        // lblActivationCodeNote
        // 
        this.lblActivationCodeNote.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblActivationCodeNote.ForeColor = SystemColors.ControlText;
        this.lblActivationCodeNote.Location = new Point(7, 24);
        this.lblActivationCodeNote.Name = StringTable.GetString(422710671);
        this.lblActivationCodeNote.Size = new Size(402, 20);
        this.lblActivationCodeNote.TabIndex = 2;
        this.lblActivationCodeNote.Text = StringTable.GetString(422710713);
        // 
        // btnActivate
        // 
        this.btnActivate.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.btnActivate.ForeColor = SystemColors.ControlText;
        this.btnActivate.Location = new Point(411, 47);
        this.btnActivate.Name = StringTable.GetString(422710764);
        this.btnActivate.Size = new Size(75, 23);
        this.btnActivate.TabIndex = 3;
        this.btnActivate.Text = StringTable.GetString(422709785);
        this.btnActivate.UseVisualStyleBackColor = true;
        this.btnActivate.Click += new EventHandler(this.btnActivate_Click);
        // 
        // tbxActivationCode
        // 
        this.tbxActivationCode.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.tbxActivationCode.Location = new Point(82, 49);
        this.tbxActivationCode.Name = StringTable.GetString(422709771);
        this.tbxActivationCode.Size = new Size(323, 20);
        this.tbxActivationCode.TabIndex = 2;
        this.tbxActivationCode.Enter += new EventHandler(this.tbxActivationCode_Enter);
        this.tbxActivationCode.Leave += new EventHandler(this.tbxActivationCode_Leave);
        // 
        // lblActivationCode
        // 
        this.lblActivationCode.AutoSize = true;
        this.lblActivationCode.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblActivationCode.ForeColor = SystemColors.ControlText;
        this.lblActivationCode.Location = new Point(7, 52);
        this.lblActivationCode.Name = StringTable.GetString(422709816);
        this.lblActivationCode.Size = new Size(75, 13);
        this.lblActivationCode.TabIndex = 1;
        this.lblActivationCode.Text = StringTable.GetString(422709840);
        // 
        // grbAuthID
        // 
        this.grbAuthID.Controls.Add(this.lblAuthIDNote);
        this.grbAuthID.Controls.Add(this.btnDeactivate);
        this.grbAuthID.Controls.Add(this.tbxAuthID);
        this.grbAuthID.Controls.Add(this.lblAuthID);
        this.grbAuthID.Font = new Font(fontName, 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.grbAuthID.ForeColor = SystemColors.Highlight;
        this.grbAuthID.Location = new Point(9, 369);
        this.grbAuthID.Name = StringTable.GetString(422709834);
        this.grbAuthID.Size = new Size(494, 91);
        this.grbAuthID.TabIndex = 3;
        this.grbAuthID.TabStop = false;
        this.grbAuthID.Text = StringTable.GetString(422709865);
        this.grbAuthID.HelpRequested += new HelpEventHandler(this.grbComputerAssignment_HelpRequested);
        // 
        // lblAuthIDNote
        // 
        this.lblAuthIDNote.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblAuthIDNote.ForeColor = SystemColors.ControlText;
        this.lblAuthIDNote.Location = new Point(7, 24);
        this.lblAuthIDNote.Name = StringTable.GetString(422709888);
        this.lblAuthIDNote.Size = new Size(481, 31);
        this.lblAuthIDNote.TabIndex = 2;
        this.lblAuthIDNote.Text = StringTable.GetString(422709925);
        // 
        // btnDeactivate
        // 
        this.btnDeactivate.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.btnDeactivate.ForeColor = SystemColors.ControlText;
        this.btnDeactivate.Location = new Point(411, 60);
        this.btnDeactivate.Name = StringTable.GetString(422710057);
        this.btnDeactivate.Size = new Size(75, 23);
        this.btnDeactivate.TabIndex = 3;
        this.btnDeactivate.Text = StringTable.GetString(422710084);
        this.btnDeactivate.UseVisualStyleBackColor = true;
        this.btnDeactivate.Click += new EventHandler(this.btnDeactivate_Click);
        // 
        // tbxAuthID
        // 
        this.tbxAuthID.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.tbxAuthID.Location = new Point(82, 62);
        this.tbxAuthID.Name = StringTable.GetString(422710132);
        this.tbxAuthID.Size = new Size(323, 20);
        this.tbxAuthID.TabIndex = 2;
        this.tbxAuthID.Enter += new EventHandler(this.tbxAuthID_Enter);
        this.tbxAuthID.Leave += new EventHandler(this.tbxAuthID_Leave);
        // 
        // lblAuthID
        // 
        this.lblAuthID.AutoSize = true;
        this.lblAuthID.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblAuthID.ForeColor = SystemColors.ControlText;
        this.lblAuthID.Location = new Point(7, 65);
        this.lblAuthID.Name = StringTable.GetString(422710123);
        this.lblAuthID.Size = new Size(74, 13);
        this.lblAuthID.TabIndex = 1;
        this.lblAuthID.Text = StringTable.GetString(422710148);
        // 
        // LicenseForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(512, 469);
        this.Controls.Add(this.grbAuthID);
        this.Controls.Add(this.grbActivationCode);
        this.Controls.Add(this.grbComputerKey);
        this.Controls.Add(this.grbLicenseStatus);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.HelpButton = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicenseValidator";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringTable.GetString(422710186);
        this.FormClosing += new FormClosingEventHandler(this.LicenseValidator_FormClosing);
        this.grbLicenseStatus.ResumeLayout(false);
        this.grbLicenseStatus.PerformLayout();
        this.grbComputerKey.ResumeLayout(false);
        this.grbActivationCode.ResumeLayout(false);
        this.grbActivationCode.PerformLayout();
        this.grbAuthID.ResumeLayout(false);
        this.grbAuthID.PerformLayout();
        this.ResumeLayout(false);
    }
    
    /// <summary>
    /// Compare-and-swap loop: it builds the combined delegate from a snapshot and stores it only if
    /// no other thread replaced the field meanwhile, otherwise it retries. Adding the same handler
    /// twice makes it run twice.
    /// </summary>
    public void AddStatusChangedHandler(StatusChangedHandler action)
    {
        StatusChangedHandler current;
        StatusChangedHandler combined;
        do
        {
            current = validationResultDel;
            combined = (StatusChangedHandler)Delegate.Combine(current, action);
        }
        while (Interlocked.CompareExchange(ref validationResultDel, combined, current) != current);
    }

    /// <summary>
    /// Same retry pattern as adding; removing a handler that is not present leaves the list
    /// unchanged, and removing the last one leaves the field null.
    /// </summary>
    public void RemoveStatusChangedHandler(StatusChangedHandler action)
    {
        StatusChangedHandler current;
        StatusChangedHandler remaining;
        do
        {
            current = validationResultDel;
            remaining = (StatusChangedHandler)Delegate.Remove(current, action);
        }
        while (Interlocked.CompareExchange(ref validationResultDel, remaining, current) != current);
    }

    /// <summary>
    /// Marks every typed character handled, so the status text can be selected but not edited.
    /// </summary>
    private void LicenseValidator_KeyPress(object sender, KeyPressEventArgs e)
    { 
        e.Handled = true;
    }

    /// <summary>
    /// While the activation code box has focus, Enter clicks Activate; Leave clears this so Enter
    /// elsewhere does nothing.
    /// </summary>
    private void tbxActivationCode_Enter(object sender, EventArgs e)
    {
        this.AcceptButton = btnActivate;
    }

    private void tbxActivationCode_Leave(object sender, EventArgs e)
    {
        this.AcceptButton = null;
    }    

    /// <summary>
    /// Same Enter-key routing for the authorization ID box and the Deactivate button.
    /// </summary>
    private void tbxAuthID_Enter(object sender, EventArgs e)
    {
        this.AcceptButton = btnDeactivate;
    }
    
    private void tbxAuthID_Leave(object sender, EventArgs e)
    {
        this.AcceptButton = null;
    }   
    
    /// <summary>
    /// LoadHardwareId runs first so that StateHolder holds the hardware ID before its string is
    /// read.
    /// </summary>
    private void grbComputerKey_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        NativeHelper.LoadHardwareId();
        string computerKey = NativeHelper.StateHolder.GetHardwareIdString();

        Clipboard.SetText("Computer Key: " + computerKey);

        MessageBox.Show(string.Format(langManager.GetText("Computer Key List Content to {0} has been saved to Clipboard.", false), computerKey), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
    
    /// <summary>
    /// Copies the assignment name using the same "Computer Key: " prefix and the same message text
    /// as the computer key handler.
    /// </summary>
    private void grbComputerAssignment_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        string computerAssignment = NativeHelper.GetAssignmentName();

        Clipboard.SetText("Computer Key: " + computerAssignment);

        MessageBox.Show(string.Format(langManager.GetText("Computer Key List Content to {0} has been saved to Clipboard.", false), computerAssignment), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Appends "/" and the activation code text only when both a license key and an activation code
    /// exist.
    /// </summary>
    private void ActivationCodeGroup_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        string displayText = tbxStatus.Text;

        if (activationManager.GetLicenseKey() != null && activationManager.GetActivationCode() != null)
            displayText += "/" + activationManager.GetActivationCode().GetCodeText(true);

        Clipboard.SetText(displayText);

        MessageBox.Show(langManager.GetText("Computer Key and Activation Code of registered license had been added to clipboard.", false), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Only a user close is cancelled; other close reasons, such as application exit, still close
    /// the form, and its state is kept for the next Show.
    /// </summary>
    private void LicenseValidator_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Prevent closing, and hide the form instead.
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            this.Hide();
        }
    }

    /// <summary>
    /// Escape hides the form but is still passed to the base handler, whose result is returned.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape)
        {
            this.Hide();
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Outside a server outage the interval is jittered: with 720, Next(-240, 240) yields -240 to
    /// 239, so the next check comes after 480 to 959 minutes. Stop then Start restarts the
    /// countdown from the new interval.
    /// </summary>
    private void SetValidationInterval()
    {
        if (inTrialPeriod)
        {
            _Validator.Interval = 15 * 1000; //15 seconds when the license server could not be reached
        }
        else
        {
            Random rnd = new Random();
            int diffinterval = rnd.Next(-validationInterval / 3, validationInterval / 3);
            _Validator.Interval = (validationInterval + diffinterval) * 60000;
        }

        _Validator.Stop();  // Resetting the NextElapsingInterval in case we are in the middle of Elapse
        _Validator.Start();
    }
        
    /// <summary>
    /// Goes through StartLicenseCheck so a timer tick during a running check is ignored.
    /// </summary>
    private void DoValidation(object sender, ElapsedEventArgs e)
    {
        StartLicenseCheck();
    }

    /// <summary>
    /// Callable from the timer thread or from UI handlers; prepared is set before the worker starts
    /// and cleared only by ExecuteValidation.
    /// </summary>
    public void StartLicenseCheck()
    {
        if (prepared)
            return;

        prepared = true;

        ShowStatus(langManager.GetText("Checking License, Please wait...", false), Color.Black);

        new Thread(new ThreadStart(ExecuteValidation)).Start();
    }

    //Entry of System license checking.
    private void ExecuteValidation()
    {        
        // Runs on its own thread. The activation manager is asked first, and trial data is
        // consulted only when it does not return Ok. Outcomes: Ok means licensed by client and
        // trial data is cleaned; an applicable trial decides the status itself; NoLicenseCode
        // becomes NoLicense under Profile; any other failure stays under LicenseClient.
        LicenseStatus status = activationManager.Activate();

        if (status == LicenseStatus.Ok)
        {
            licenseProvededBy = LicenseState.LicenseClient;
            licenseManager.CleanTrial(false);
        }
        else if (licenseManager.TrialLicenseChecking())
        {
            licenseProvededBy = LicenseState.Trial;
            status = licenseManager.ExecuteTrailingEvaluation(false);
        }
        else if (status == LicenseStatus.NoLicenseCode)
        {
            licenseProvededBy = LicenseState.Profile;
            status = LicenseStatus.NoLicense;
        }
        else
        {
            licenseProvededBy = LicenseState.LicenseClient;
        }

        if (status == LicenseStatus.Ok)
        {
            proven = true;
        }
        else
        {
            proven = false;
        }

        // The UI update is queued to the UI thread, while the product's handlers below run
        // directly on this worker thread.
        RaiseValidationResult(status);

        // raise the custom event registered by the product
        if (validationResultDel != null)
            validationResultDel(status);

        if (status == LicenseStatus.FailedToConnectLicenseServer)
        {
            inTrialPeriod = true;
        }
        else
        {
            inTrialPeriod = false;
        }

        // The timer is rescheduled before prepared is cleared, so a new check can start only after
        // the next interval is set.
        SetValidationInterval();
        prepared = false;
    }

    /// <summary>
    /// Runs on a worker thread with the activation code text as its state. Each stage runs only
    /// while the status is still Ok: connecting, reading the body, then interpreting it. Any
    /// exception from creating or sending the request maps to FailedToConnectLicenseServer, and a
    /// read failure maps to InvalidResponseFromLicenseServer.
    /// </summary>
    private void DoActivationConfirmation(object state)
    {
        string activationCode = (string)state;
        string url;
        HttpWebResponse response = null;
        LicenseStatus _status = LicenseStatus.Ok;
        string result = string.Empty;

        int languageIndex = langManager.GetLanguageIndex();
        short modeNumber = Convert.ToInt16(mode);
        // The hash covers the same fields as the URL plus the secret, in the order set by the
        // format string, so both sides must format them identically.
        string checksum = ComputeHash(string.Format(StringTable.GetString(422719328), productID, versionID, activationCode, productKey, languageIndex, modeNumber, checksumSecret));

        url = string.Format(StringTable.GetString(422709524), _uri, productID, versionID, activationCode, productKey, languageIndex, modeNumber, checksum);

        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            response = (HttpWebResponse)request.GetResponse();
        }
        catch (Exception)
        {
            _status = LicenseStatus.FailedToConnectLicenseServer;
        }

        if (_status == LicenseStatus.Ok)
        {
            try
            {
                using (StreamReader strmReader = new StreamReader(response.GetResponseStream()))
                {
                    result = strmReader.ReadToEnd();

                    response.Close();
                    strmReader.Close();
                }
            }
            catch (Exception)
            {
                _status = LicenseStatus.InvalidResponseFromLicenseServer;
            }
        }

        if (_status == LicenseStatus.Ok)
        {
            // A body starting with '!' carries an error digit, with '1' to '6' mapped to the
            // statuses below.
            if (result != string.Empty && result[0] == '!')
            {
                if (result[1] == '1')
                    _status = LicenseStatus.InvalidRequestSignature;
                else if (result[1] == '2')
                    _status = LicenseStatus.UnsupportedLicenseManagerBuildNumber;
                else if (result[1] == '3')
                    _status = LicenseStatus.Failed;
                else if (result[1] == '4')
                    _status = LicenseStatus.ProductObsoleted;
                else if (result[1] == '5')
                    _status = LicenseStatus.VersionObsoleted;
                else if (result[1] == '6')
                    _status = LicenseStatus.EditionObsoleted;
            }
            else if (result == StringTable.GetString(422709536))
            {
                _status = LicenseStatus.Ok;
            }
            else
            {
                _status = LicenseStatus.OverRequested;
            }                
        }

        // Reports the outcome through a callback that re-posts itself to the UI thread.
        ActivationStatusCallback(_status);
    }

    /// <summary>
    /// Encoding.ASCII turns non-ASCII characters into '?' before hashing. The 20-byte digest
    /// becomes a 28-character Base64 string.
    /// </summary>
    public static string ComputeHash(string strIn)
    {
        RIPEMD160Managed hasher = new RIPEMD160Managed();
        byte[] hashvalue = hasher.ComputeHash(Encoding.ASCII.GetBytes(strIn));

        return Convert.ToBase64String(hashvalue);
    }

    /// <summary>
    /// Ignores None and re-posts itself when called off the UI thread. It first resets the buttons
    /// and the ID box to their defaults, then adjusts them and builds the message from
    /// licenseProvededBy and the status.
    /// </summary>
    private void RaiseValidationResult(LicenseStatus status)
    {
        if (status == LicenseStatus.None)
            return;

        if (this.InvokeRequired)
        {
            this.BeginInvoke(new Action<LicenseStatus>(RaiseValidationResult), new object[] { status });
            return;
        }

        validationStatus = status;

        string alertContent = string.Empty;
        Color fontColor = Color.Red;

        this.btnReactivate1.Visible = false;
        this.btnReactivate.Text = langManager.GetText(this.btnReactivate.Name, false);
        this.btnReactivate.Enabled = true;
        this.btnDeactivate.Enabled = true;
        this.tbxAuthID.ReadOnly = false;
        
        // Fills the authorization ID box from the current license key only when the user has not
        // typed anything.
        if (activationManager.GetLicenseKey() != null && this.tbxAuthID.Text.Trim().Length == 0)
        {
            this.tbxAuthID.Text = activationManager.GetLicenseKey().ToString();
        }

        // In trial mode reactivation stays disabled unless the failure is not a trial-expiry
        // status.
        if (licenseProvededBy == LicenseState.Trial)
        {
            this.btnReactivate.Enabled = false;
            alertContent = langManager.GetText("picTrialMode", false) + "\r\n\r\n";

            if (status == LicenseStatus.Ok)
            {
                alertContent += String.Format(langManager.GetText("Trial period to {0}.", false), licenseManager.GetTrialLicenseExpiredTime());
                fontColor = Color.Black;
            }
            else if (status == LicenseStatus.TrialExpired)
            {
                alertContent += String.Format(langManager.GetText(status.ToString(), true), licenseManager.GetTrialLicenseExpiredTime());
            }
            else if (status == LicenseStatus.TrialExpiredNoMoreRenewal)
            {
                alertContent += String.Format(langManager.GetText(status.ToString(), true), licenseManager.GetTrialLicenseExpiredTime());
            }
            else
            {
                this.btnReactivate.Enabled = true;
                alertContent = alertContent + langManager.GetText("CheckLicensedFailed", false) + "\r\n\r\n" + langManager.GetText(status.ToString(), true);
            }
        }
        else if (licenseProvededBy == LicenseState.LicenseClient)
        {
            // With a working license the ID box is cleared and locked and both buttons disabled,
            // leaving nothing to act on.
            alertContent = langManager.GetText("picWElicenseEntry", false) + "\r\n\r\n";

            if (activationManager.GetLicenseKey() != null)
            {
                alertContent += string.Format("(Licensed to {0})", activationManager.GetLicenseKey().ToString());
            }

            if (status == LicenseStatus.Ok)
            {
                alertContent = alertContent + langManager.GetText("MWLCheckLicensedOK", false);
                fontColor = Color.Black;
                this.btnReactivate.Enabled = false;
                this.btnDeactivate.Enabled = false;
                this.tbxAuthID.ReadOnly = true;
                this.tbxAuthID.Text = string.Empty;
            }
            else
            {
                alertContent = alertContent + langManager.GetText(status.ToString(), true);

                // ActivationCodeFailed is the only status that reveals the one-time reactivation
                // button.
                if (status == LicenseStatus.ActivationCodeFailed)
                {
                    this.btnReactivate1.Visible = true;
                    this.btnReactivate1.Enabled = true;
                    this.btnReactivate1.Focus();
                }
            }
        }
        else if (licenseProvededBy == LicenseState.Profile)
        {
            alertContent = langManager.GetText("picAwMonitor", false);
        }
        else
            alertContent = langManager.GetText("CheckLicensedFailed", false);

        ShowStatus(alertContent, fontColor);
    }

    /// <summary>
    /// Touches tbxStatus directly, so callers must already be on the UI thread.
    /// </summary>
    private void ShowStatus(string text, Color fontColor)
    {
        tbxStatus.ForeColor = fontColor;
        tbxStatus.Text = text;
    }

    /// <summary>
    /// Trial data is cleaned before the check; the buttons stay disabled until
    /// RaiseValidationResult resets them when a check completes.
    /// </summary>
    private void btnReactivate_Click(object sender, EventArgs e)
    {
        this.btnReactivate.Enabled = false;
        this.btnReactivate1.Enabled = false;
        this.btnDeactivate.Enabled = false;
        this.btnReactivate.Text = langManager.GetText("In reactivating, Please wait...", false);
        licenseManager.CleanTrial(true);
        StartLicenseCheck();
    }

    /// <summary>
    /// The code text is passed as thread state so the worker never reads the text box itself.
    /// </summary>
    private void btnActivate_Click(object sender, EventArgs e)
    {
        if (!DomainValidator.IsValidDomain(tbxActivationCode.Text))
        {
            MessageBox.Show(langManager.GetText("msgPurchaseNotes", false), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            tbxActivationCode.Focus();            

            return;
        }

        // The button and box stay locked until ActivationStatusCallback restores them.
        this.btnActivate.Enabled = false;
        this.btnActivate.Text = langManager.GetText("Processing the activation confirmation, Please wait...", false);
        tbxActivationCode.ReadOnly = true;

        tbxActivationCode.Focus();
        new Thread(new ParameterizedThreadStart(DoActivationConfirmation)).Start(tbxActivationCode.Text);
    }

    // Activat the license process and show the user report
    private void ActivationStatusCallback(LicenseStatus status)
    {
        // Marshals to the UI thread, then unlocks the activation controls before reporting the
        // result.
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new Action<LicenseStatus>(ActivationStatusCallback), new object[] { status });
            return;
        }

        tbxActivationCode.ReadOnly = false;
        this.btnActivate.Enabled = true;
        this.btnActivate.Text = langManager.GetText(this.btnActivate.Name, false);

        if (status == LicenseStatus.Ok)
        {
            MessageBox.Show(langManager.GetText("Your configuration has been updated successfully.", true), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
            MessageBox.Show(langManager.GetText("Failed to update License Record: ", true) + langManager.GetText(status.ToString(), true), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Sends the typed ID to ValidateAsync with false; the result arrives in
    /// ReactivationStatusCallback.
    /// </summary>
    private void btnDeactivate_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show(langManager.GetText("Are you sure?", false), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            return;

        this.btnReactivate.Enabled = false;
        this.btnReactivate1.Enabled = false;
        this.btnDeactivate.Enabled = false;
        this.btnDeactivate.Text = langManager.GetText("Reactivating...", false);

        this.tbxAuthID.ReadOnly = true;
        activationManager.ValidateAsync(tbxAuthID.Text.Trim(), false);
    }

    /// <summary>
    /// Reuses the current license key with true for the one-time path, so GetLicenseKey must not
    /// return null here.
    /// </summary>
    private void btnReactivate1_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show(langManager.GetText("Are you sure?", false), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            return;

        this.btnReactivate.Enabled = false;
        this.btnReactivate1.Enabled = false;
        this.btnReactivate1.Text = langManager.GetText("Reactivating only once...", false);
        this.btnDeactivate.Enabled = false;

        this.tbxAuthID.ReadOnly = true;
        activationManager.ValidateAsync(activationManager.GetLicenseKey().ToString(), true);
    }

    /// <summary>
    /// Restores the button captions from their localized Names, cleans trial data when a valid key
    /// exists, reports the result, and then starts a fresh check that re-enables the buttons.
    /// </summary>
    private void ReactivationStatusCallback(LicenseStatus status)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new Action<LicenseStatus>(ReactivationStatusCallback), new object[] { status });
            return;
        }

        this.btnReactivate1.Text = langManager.GetText(this.btnReactivate1.Name, false);
        this.btnDeactivate.Text = langManager.GetText(this.btnDeactivate.Name, false);

        if (activationManager.GetLicenseKey() != null && activationManager.GetLicenseKey().IsValid())
        {
            licenseManager.CleanTrial(false);
        }

        if (status == LicenseStatus.Ok)
        {
            MessageBox.Show(langManager.GetText("Create a new license record and re-activate successfully.", false), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            tbxActivationCode.Focus();
        }
        else
        {
            if (status == LicenseStatus.NoMoreReactivation)
            {
                // The localized NoMoreReactivation text is used as a format string, with the
                // activation code's note filling {0}.
                MessageBox.Show(string.Format(langManager.GetText("Remove License Record failed: ", true) + langManager.GetText(status.ToString(), false), activationManager.GetActivationCode().GetNote()), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                MessageBox.Show(langManager.GetText("Remove License Record failed: ", true) + langManager.GetText(status.ToString(), true), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            tbxAuthID.Focus();
        }

        StartLicenseCheck();
    }

    /// <summary>
    /// Returns true only when SslPolicyErrors is None, so a certificate with any policy error fails
    /// the request.
    /// </summary>
    public static bool AcceptAnyCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors policyErrors)
    {
        return policyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    public int GetStoredValue()
    {
        return langManager.GetLanguageIndex();
    }

    /// <summary>
    /// Translates the controls, then builds the title from the owner's text, the localized name
    /// and, outside Live, the mode, for example " (LiveTest)"; ownerForm must not be null. It
    /// redisplays the last status in the new language.
    /// </summary>
    public void ApplyLanguage(int translationMode)
    {
        langManager.SetLanguage(translationMode);
        langManager.TranslateControls(this.Controls);
        string strEvaluation = string.Empty;

        if(mode != LicenseMode.Live)
            strEvaluation = string.Format(" ({0})", Convert.ToString(mode));

        this.Text = string.Format("{0} {1}{2}",ownerForm.Text.Trim(),langManager.GetText("LicenseValidator", false),strEvaluation);
        RaiseValidationResult(validationStatus);

        licenseManager.ChangeLanguage(translationMode);
    }

    public LicenseManager GetActivationManager()
    {
        return activationManager;
    }

    public UpdateChecker GetLicenseManager()
    {
        return licenseManager;
    }

    /// <summary>
    /// Reflects only the most recent completed check and is false until one ends with Ok.
    /// </summary>
    public bool IsLicensed()
    {
        return proven;
    }

    public int GetCheckIntervalMinutes()
    {
        return validationInterval;
    }

    /// <summary>
    /// Minutes above 35,791 overflow the int product with 60000; the new value also becomes the
    /// base for the jitter in SetValidationInterval.
    /// </summary>
    public void SetCheckIntervalMinutes(int minutes)
    {
        validationInterval = minutes;
        _Validator.Interval = validationInterval * 60000;
    }

    public static string GetProductKey()
    {
        return productKey;
    }

    #endregion Validator
}
