/*
 * Fetches the newest version from an update address on a background thread and shows it next to
 * the running version in a dialog. The constructor creates the window handle and starts the first
 * check. The worker posts its result back with BeginInvoke, so CheckFinished updates the state on
 * the UI thread, refreshes the text and calls the update-requested handlers when a newer version
 * exists. The checking flag keeps a second check from starting while one runs, and a close by the
 * user only hides the window.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Asks the update address for the newest version and offers the update when it is newer than
/// the running one.
/// </summary>
public sealed class UpdateReminderForm : Form
{
    private uint productID;
    private uint versionID;
    private Version currentVersion;
    private Version newestVersion;
    private string productName;
    private string updateUri;
    private Form ownerForm;
    private LicenseForm.LicenseMode mode;
    /// <summary>
    /// Set by StartCheck and cleared only by CheckFinished, which runs on the UI thread.
    /// </summary>
    private bool checking;
    /// <summary>
    /// True when the download failed or its text did not parse as a version; newestVersion is then
    /// null.
    /// </summary>
    private bool checkFailed;
    private TextLocalizer langManager;
    private UpdateRequestedHandler updateRequestedDel;
    private RemindLaterHandler remindLaterDel;

    private Label lblStatus;
    private Button btnUpdate;
    private Button btnLater;

    public delegate void UpdateRequestedHandler();
    public delegate void RemindLaterHandler();

    public UpdateReminderForm(uint pID, uint vID, Version current, string name, string uri, Form frmOwner, LicenseForm.LicenseMode runningMode)
    {
        InitializeComponent();

        productID = pID;
        versionID = vID;
        currentVersion = current;
        productName = name;
        updateUri = uri;
        ownerForm = frmOwner;
        mode = runningMode;

        langManager = new TextLocalizer("UpdateReminder");
        // Translation mode 0 is applied first, and ShowStatus runs inside it before any check has
        // started.
        ApplyLanguage(0);

        // The handle is made here, so the check's result can be posted to this window.
        CreateHandle();
        StartCheck();
    }

    private void InitializeComponent()
    {
        this.lblStatus = new Label();
        this.btnUpdate = new Button();
        this.btnLater = new Button();
        this.SuspendLayout();
        // 
        // lblStatus
        // 
        this.lblStatus.Location = new Point(12, 12);
        this.lblStatus.Name = "lblStatus";
        this.lblStatus.Size = new Size(336, 72);
        this.lblStatus.TabIndex = 0;
        // 
        // btnUpdate
        // 
        this.btnUpdate.Enabled = false;
        this.btnUpdate.Location = new Point(192, 92);
        this.btnUpdate.Name = "btnUpdate";
        this.btnUpdate.Size = new Size(75, 23);
        this.btnUpdate.TabIndex = 1;
        this.btnUpdate.Text = "btnUpdate";
        this.btnUpdate.UseVisualStyleBackColor = true;
        this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
        // 
        // btnLater
        // 
        this.btnLater.Location = new Point(273, 92);
        this.btnLater.Name = "btnLater";
        this.btnLater.Size = new Size(75, 23);
        this.btnLater.TabIndex = 2;
        this.btnLater.Text = "btnLater";
        this.btnLater.UseVisualStyleBackColor = true;
        this.btnLater.Click += new EventHandler(this.btnLater_Click);
        // 
        // UpdateReminderForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(360, 127);
        this.Controls.Add(this.lblStatus);
        this.Controls.Add(this.btnUpdate);
        this.Controls.Add(this.btnLater);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "UpdateReminder";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.FormClosing += new FormClosingEventHandler(this.UpdateReminder_FormClosing);
        this.ResumeLayout(false);
    }

    public void AddUpdateRequestedHandler(UpdateRequestedHandler action)
    {
        // Handlers accumulate with +=, so adding the same one twice makes it run twice.
        updateRequestedDel += action;
    }

    public void AddRemindLaterHandler(RemindLaterHandler action)
    {
        remindLaterDel += action;
    }

    /// <summary>
    /// false: the user asked for the check, which runs now; the window shows its result.
    /// </summary>
    public void SetAutoCheck(bool automatic)
    {
        // The argument is not read here; a check starts unless one is already running, in which
        // case the call does nothing.
        StartCheck();
    }

    private void StartCheck()
    {
        // A second call while a worker runs returns here, so at most one request is out at a time.
        if (checking)
            return;
        checking = true;
        ShowStatus();

        Thread worker = new Thread(new ThreadStart(ExecuteCheck));
        // A background thread, so a pending download does not keep the process alive after the
        // message loop ends.
        worker.IsBackground = true;
        worker.Start();
    }

    private void ExecuteCheck()
    {
        Version newest = null;
        try
        {
            using (WebClient client = new WebClient())
            {
                // The query carries the product id, version id and running version. The trimmed
                // reply must parse as a Version such as 1.2.3; otherwise the exception leaves
                // newest null.
                newest = new Version(client.DownloadString(string.Format("{0}?pid={1}&vid={2}&version={3}", updateUri, productID, versionID, currentVersion)).Trim());
            }
        }
        catch (Exception)
        {
        }

        // BeginInvoke needs the handle created in the constructor; it runs CheckFinished with the
        // result on the UI thread.
        this.BeginInvoke(new Action<Version>(CheckFinished), new object[] { newest });
    }

    private void CheckFinished(Version newest)
    {
        checking = false;
        checkFailed = newest == null;
        newestVersion = newest;
        ShowStatus();

        // Handlers run only for a strictly newer version; an equal or older one just shows the
        // up-to-date text.
        if (!checkFailed && newest > currentVersion && updateRequestedDel != null)
            updateRequestedDel();
    }

    private void ShowStatus()
    {
        // The Running text takes the product name as {0} and the running version as {1}.
        string text = string.Format(langManager.GetText("Running", false), productName, currentVersion) + "\r\n";

        if (checking)
            text += langManager.GetText("Checking", false);
        else if (checkFailed)
            text += langManager.GetText("CheckFailed", false);
        else
        {
            text += string.Format(langManager.GetText("Newest", false), newestVersion) + "\r\n";
            text += langManager.GetText(newestVersion > currentVersion ? "UpdateAvailable" : "UpToDate", false);
        }

        lblStatus.Text = text;
        // The button is enabled only after a successful check has found a newer version.
        btnUpdate.Enabled = !checking && !checkFailed && newestVersion > currentVersion;
    }

    public void ApplyLanguage(int translationMode)
    {
        langManager.SetLanguage(translationMode);
        langManager.TranslateControls(this.Controls);

        string strEvaluation = string.Empty;
        // In any mode other than Live, the mode's name is added to the title in brackets.
        if (mode != LicenseForm.LicenseMode.Live)
            strEvaluation = string.Format(" ({0})", Convert.ToString(mode));

        // The title is the owner's trimmed title, then the translated UpdateReminder text, then
        // the mode suffix if any.
        this.Text = string.Format("{0} {1}{2}", ownerForm.Text.Trim(), langManager.GetText("UpdateReminder", false), strEvaluation);
        ShowStatus();
    }

    private void btnUpdate_Click(object sender, EventArgs e)
    {
        // The update is fetched from the update address, and it needs the program closed.
        try
        {
            // Opens the update address through the shell; if that fails to start, the exception is
            // swallowed and the window still hides.
            Process.Start(updateUri);
        }
        catch (Exception)
        {
        }

        this.Hide();
        // After an update click the remind-later handlers run, whereas the Later button only hides
        // the window.
        if (remindLaterDel != null)
            remindLaterDel();
    }

    private void btnLater_Click(object sender, EventArgs e)
    {
        this.Hide();
    }

    private void UpdateReminder_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Only a close by the user is cancelled; closes for other reasons go through, so the form
        // can still be closed and disposed.
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
}
