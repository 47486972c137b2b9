/*
 * Runs the main window of a tool that keeps a list of window-placement entries, each tied to a
 * global hotkey, and lets the user edit where and how large a window should be placed.
 * MainForm_Shown verifies two files, loads entries from the registry (or imports a fallback INI
 * file), registers their hotkeys and creates the license, update-reminder and window-picker forms.
 * WndProc hands WM_HOTKEY messages to the HotKeyRegistry, which calls OnHotKey with the entry
 * bound to that key. Each grid row carries its WindowSnapper in Tag: changing the selection first
 * writes the editor back into the previous entry with StoreEditor and then loads the new one with
 * ShowEntry, while suppressEditorEvents mutes the editor handlers during ClearEditor. Closing by
 * the user only hides the form; any other close saves entries, window bounds and settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

/// <summary>
/// Owns the entry grid, the editor panels and the license, update and picker forms; public static
/// fields expose the window handle, the localizer and the row count outside the instance.
/// </summary>
public sealed class MainForm : Form {
	#region "Variables For Main Window"
	private IContainer components;
	private Label lHotkey;
	private Label lXHeader;
	private RadioButton rXCenter;
	private RadioButton rXLeft;
	private RadioButton rXRight;
	private RadioButton rXPixels;
	private RadioButton rXPercent;
	private Label lXPercentUnit;
	private Panel pXAnchor;
	private NumericUpDown nXPercent;
	private Label lWidthHeader;
	private RadioButton rWidthPixels;
	private RadioButton rWidthPercent;
	private Label lWidthPercentUnit;
	private NumericUpDown nWidthPercent;
	private Label lYHeader;
	private Label lHeightHeader;
	private CheckBox cbUseX;
	private Panel pX;
	private CheckBox cbUseWidth;
	private Panel pWidth;
	private CheckBox cbUseY;
	private Panel pHeight;
	private RadioButton rHeightPixels;
	private RadioButton rHeightPercent;
	private Label lHeightPercentUnit;
	private NumericUpDown nHeightPercent;
	private CheckBox cbUseHeight;
	private Panel pY;
	private RadioButton rYPixels;
	private RadioButton rYPercent;
	private Label lYPercentUnit;
	private RadioButton rYTop;
	private RadioButton rYBottom;
	private RadioButton rYCenter;
	private NumericUpDown nYPercent;
	private HotkeyTextBox tHotkey;
	private Label lHotkeyHint;
	private Label lHotkeyHint2;
	private MenuStrip MainMenu;
	private ToolStripMenuItem mFile;
	private ToolStripMenuItem mExit;
	private ToolStripMenuItem mHelp;
	private ToolStripMenuItem mAbout;
	private ToolStripMenuItem mShow;
	private ToolStripSeparator mSeparatorFile;
	private DataGridView dataGridView;
	private ToolStripSeparator mSeparatorHelp2;
	private Panel pSettings;
	private ToolStripMenuItem mOptions;
	private ToolStripMenuItem mStartWithWindows;
	private ToolStripMenuItem mEdit;
	private ToolStripMenuItem mAdd;
	private ToolStripMenuItem mRename;
	private ToolStripMenuItem mDelete;
	private RadioButton rHeightStep;
	private Label lHeightStepUnit;
	private NumericUpDown nHeightStep;
	private RadioButton rWidthStep;
	private Label lWidthStepUnit;
	private NumericUpDown nWidthStep;
	private RadioButton rYStep;
	private Label lYStepUnit;
	private NumericUpDown nYStep;
	private RadioButton rXStep;
	private Label lXStepUnit;
	private NumericUpDown nXStep;
	private Label lXHint;
	private Label lYHint;
	private NumericUpDown nXPixels;
	private NumericUpDown nWidthPixels;
	private NumericUpDown nHeightPixels;
	private NumericUpDown nYPixels;
	private ToolStripSeparator mSeparatorEdit2;
	private ToolStripMenuItem mShowBuiltIn;
	private ToolStripSeparator mSeparatorEdit1;
	private ToolStripMenuItem mMoveUp;
	private ToolStripMenuItem mMoveDown;
	private Panel pYAnchor;
	private CheckBox cbTracking;
	private Panel pHotkey;
	private ToolStripMenuItem mAlwaysOnTop;
	private Button bClearHotkey;
	private ToolStripMenuItem mExport;
	private ToolStripMenuItem mImport;
	private ToolStripSeparator mSeparatorEdit3;
	private ToolStripMenuItem mLanguage;
	private ToolStripMenuItem mLanguageEnglish;
	private ToolStripMenuItem mLanguageSimplifiedChinese;
	private ToolStripMenuItem mLanguageTraditionalChinese;
	private PictureBox pbWarning;
	private Label lWarning;
	private Label lTrackingHint;
	private ContextMenuStrip contextMenuStrip_List;
	private ToolStripMenuItem cmAdd;
	private ToolStripMenuItem cmRename;
	private ToolStripMenuItem cmDelete;
	private ToolStripSeparator cmSeparator;
	private ToolStripMenuItem cmShowBuiltIn;
	private Label lXPixelsUnit;
	private Label lWidthPixelsUnit;
	private Label lHeightPixelsUnit;
	private Label lYPixelsUnit;
	private ToolStripMenuItem mCheckUpdates;
	private ToolStripMenuItem mLicense;
	private ToolStripMenuItem mWebsite;
	private ToolStripSeparator mSeparatorHelp1;
	private Label lXLeft;
	private Label lXCenter;
	private Label lXRight;
	private Label lYBottom;
	private Label lYCenter;
	private Label lYTop;
	private ToolStripMenuItem mShowHotkeys;
	private ToolStripMenuItem cmShowHotkeys;
	private DataGridViewTextBoxColumn colName;
	private DataGridViewTextBoxColumn colHotkey;
	/// <summary>
	/// Localized window title, refreshed by ApplyLanguage and used as the caption of message boxes
	/// and file dialogs.
	/// </summary>
	private string appTitle;
	/// <summary>
	/// Base address for the Help menu link, chosen from releaseChannel during MainForm_Shown.
	/// </summary>
	private string websiteUrl;
	/// <summary>
	/// Set once the form has closed so MainForm_Deactivate stops writing editor controls back into
	/// the current entry.
	/// </summary>
	private bool isClosed;
	/// <summary>
	/// True only while ClearEditor runs, so the check box and radio handlers do not copy blanked
	/// controls into currentSnapper.
	/// </summary>
	private bool suppressEditorEvents;
	/// <summary>
	/// Makes dataGridView_SelectionChanged ignore the selection events raised while rows are
	/// removed and reinserted by the move commands.
	/// </summary>
	private bool isMovingRows;
	/// <summary>
	/// Follows Activated and Deactivate; ShowMainWindow hides the form only when it is active, and
	/// OnHotKey stores pending edits only then.
	/// </summary>
	private bool isActive;
	private bool showOnStart;
	/// <summary>
	/// Stays false when the file check at startup fails, which keeps MainForm_FormClosing from
	/// saving anything.
	/// </summary>
	private bool filesVerified;
	/// <summary>
	/// Limits the license prompt for unlicensed, non-expired statuses to one showing; it is cleared
	/// again once a licensed status arrives.
	/// </summary>
	private bool licensePromptShown;
	/// <summary>
	/// Set after a name edit ends with Enter so the next selection change moves back to the edited
	/// row.
	/// </summary>
	private bool returnToEditedRow;
	/// <summary>
	/// Set by Escape inside the name editor so the end of that edit does not count as an Enter
	/// commit.
	/// </summary>
	private bool editCancelled;
	/// <summary>
	/// Whether each hotkey action increments usageCount and reports it to the license manager.
	/// </summary>
	private bool countUsage;
	/// <summary>
	/// Counter stamped into each entry's Generation; LoadFromRegistry and ClearEntries reset it to
	/// zero.
	/// </summary>
	private uint nextGeneration;
	/// <summary>
	/// Entry currently shown in the editor; null when no row is selected.
	/// </summary>
	private WindowSnapper currentSnapper;
	private HotKeyRegistry hotKeys;
	private WindowPickerForm windowPicker;
	private LicenseForm licenseForm;
	private UpdateReminderForm updateReminder;
	/// <summary>
	/// Copy of this form's handle, set at the end of MainForm_Shown.
	/// </summary>
	public static IntPtr mainWindowHandle;
	public static ControlTextLocalizer localizer;
	/// <summary>
	/// Row count of the grid, refreshed at startup and on every license status change.
	/// </summary>
	public static int rowCount;
	/// <summary>
	/// Lets MainForm_Activated restore the saved window state and left edge only on the first
	/// activation.
	/// </summary>
	private bool isFirstActivation = true;
	/// <summary>
	/// Passed with channelId to the license and update forms, and formatted into the website link.
	/// </summary>
	private uint productId = 1u;
	private uint channelId = 1u;
	/// <summary>
	/// -1 means the stored usage count has not been read yet; OnLicenseStatusChanged loads it once
	/// and MainForm_FormClosing saves it only when it is above -1.
	/// </summary>
	private int usageCount = -1;
	/// <summary>
	/// Selects the website address and is handed to the license and update forms.
	/// </summary>
	public static LicenseForm.LicenseMode releaseChannel = LicenseForm.LicenseMode.Live;
	#endregion

	/// <summary>
	/// Values match AppSettings.language as set by the language menu handlers: 0 English, 1
	/// Simplified Chinese, 2 Traditional Chinese; the same index selects an entry's name in Names.
	/// </summary>
	public enum UiLanguage : int {
		English = 0,
		SimplifiedChinese = 1,
		TraditionalChinese = 2
	}

	/// <summary>
	/// Parameterless delegate used to marshal OnUpdateRequested onto the UI thread with
	/// BeginInvoke.
	/// </summary>
	private delegate void UiAction();

    /// <summary>
    /// Settings load after InitializeComponent and before the bounds below read them; the real left
    /// edge is applied in MainForm_Activated.
    /// </summary>
    public MainForm(bool show) {
		showOnStart = show;
		InitializeComponent();

		AppSettings.LoadSettings();

		// Kept off screen until the first activation restores the saved position
		this.Left = 10000;
		// Top, width and height are restored now, the left edge only later, so SaveWindowBounds
		// can recognise the off-screen value if the form was never activated.
		this.Top = AppSettings.windowTop;
		this.Width = AppSettings.windowWidth;
		this.Height = AppSettings.windowHeight;
    }
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds every control, with names and texts taken from the string table. Defaults here matter
    /// to the editor: rXLeft and rYTop start checked, the percent boxes start at 100, X and Y
    /// percent range from -999 to 999 while width and height percent range from 1 to 999, and pixel
    /// and step boxes span -99999 to 99999. The hotkey column, pHotkey and pSettings start hidden
    /// until an option or ShowEntry reveals them.
    /// </summary>
    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.lHotkey = new System.Windows.Forms.Label();
        this.lXHeader = new System.Windows.Forms.Label();
        this.rXCenter = new System.Windows.Forms.RadioButton();
        this.rXLeft = new System.Windows.Forms.RadioButton();
        this.rXRight = new System.Windows.Forms.RadioButton();
        this.rXPixels = new System.Windows.Forms.RadioButton();
        this.rXPercent = new System.Windows.Forms.RadioButton();
        this.lXPercentUnit = new System.Windows.Forms.Label();
        this.pXAnchor = new System.Windows.Forms.Panel();
        this.lXRight = new System.Windows.Forms.Label();
        this.lXCenter = new System.Windows.Forms.Label();
        this.lXLeft = new System.Windows.Forms.Label();
        this.nXPercent = new System.Windows.Forms.NumericUpDown();
        this.lWidthHeader = new System.Windows.Forms.Label();
        this.rWidthPixels = new System.Windows.Forms.RadioButton();
        this.rWidthPercent = new System.Windows.Forms.RadioButton();
        this.lWidthPercentUnit = new System.Windows.Forms.Label();
        this.nWidthPercent = new System.Windows.Forms.NumericUpDown();
        this.lYHeader = new System.Windows.Forms.Label();
        this.lHeightHeader = new System.Windows.Forms.Label();
        this.cbUseX = new System.Windows.Forms.CheckBox();
        this.pX = new System.Windows.Forms.Panel();
        this.lXPixelsUnit = new System.Windows.Forms.Label();
        this.nXPixels = new System.Windows.Forms.NumericUpDown();
        this.rXStep = new System.Windows.Forms.RadioButton();
        this.lXStepUnit = new System.Windows.Forms.Label();
        this.nXStep = new System.Windows.Forms.NumericUpDown();
        this.cbUseWidth = new System.Windows.Forms.CheckBox();
        this.pWidth = new System.Windows.Forms.Panel();
        this.lWidthPixelsUnit = new System.Windows.Forms.Label();
        this.nWidthPixels = new System.Windows.Forms.NumericUpDown();
        this.rWidthStep = new System.Windows.Forms.RadioButton();
        this.lWidthStepUnit = new System.Windows.Forms.Label();
        this.nWidthStep = new System.Windows.Forms.NumericUpDown();
        this.cbUseY = new System.Windows.Forms.CheckBox();
        this.pHeight = new System.Windows.Forms.Panel();
        this.lHeightPixelsUnit = new System.Windows.Forms.Label();
        this.nHeightPixels = new System.Windows.Forms.NumericUpDown();
        this.rHeightStep = new System.Windows.Forms.RadioButton();
        this.lHeightStepUnit = new System.Windows.Forms.Label();
        this.nHeightStep = new System.Windows.Forms.NumericUpDown();
        this.rHeightPixels = new System.Windows.Forms.RadioButton();
        this.rHeightPercent = new System.Windows.Forms.RadioButton();
        this.lHeightPercentUnit = new System.Windows.Forms.Label();
        this.nHeightPercent = new System.Windows.Forms.NumericUpDown();
        this.cbUseHeight = new System.Windows.Forms.CheckBox();
        this.pY = new System.Windows.Forms.Panel();
        this.lYPixelsUnit = new System.Windows.Forms.Label();
        this.nYPixels = new System.Windows.Forms.NumericUpDown();
        this.rYStep = new System.Windows.Forms.RadioButton();
        this.lYStepUnit = new System.Windows.Forms.Label();
        this.nYStep = new System.Windows.Forms.NumericUpDown();
        this.rYPixels = new System.Windows.Forms.RadioButton();
        this.rYPercent = new System.Windows.Forms.RadioButton();
        this.lYPercentUnit = new System.Windows.Forms.Label();
        this.pYAnchor = new System.Windows.Forms.Panel();
        this.lYBottom = new System.Windows.Forms.Label();
        this.rYTop = new System.Windows.Forms.RadioButton();
        this.lYCenter = new System.Windows.Forms.Label();
        this.lYTop = new System.Windows.Forms.Label();
        this.rYBottom = new System.Windows.Forms.RadioButton();
        this.rYCenter = new System.Windows.Forms.RadioButton();
        this.nYPercent = new System.Windows.Forms.NumericUpDown();
        this.lHotkeyHint = new System.Windows.Forms.Label();
        this.lHotkeyHint2 = new System.Windows.Forms.Label();
        this.MainMenu = new System.Windows.Forms.MenuStrip();
        this.mFile = new System.Windows.Forms.ToolStripMenuItem();
        this.mShow = new System.Windows.Forms.ToolStripMenuItem();
        this.mSeparatorFile = new System.Windows.Forms.ToolStripSeparator();
        this.mExit = new System.Windows.Forms.ToolStripMenuItem();
        this.mEdit = new System.Windows.Forms.ToolStripMenuItem();
        this.mAdd = new System.Windows.Forms.ToolStripMenuItem();
        this.mRename = new System.Windows.Forms.ToolStripMenuItem();
        this.mDelete = new System.Windows.Forms.ToolStripMenuItem();
        this.mSeparatorEdit1 = new System.Windows.Forms.ToolStripSeparator();
        this.mMoveUp = new System.Windows.Forms.ToolStripMenuItem();
        this.mMoveDown = new System.Windows.Forms.ToolStripMenuItem();
        this.mSeparatorEdit2 = new System.Windows.Forms.ToolStripSeparator();
        this.mExport = new System.Windows.Forms.ToolStripMenuItem();
        this.mImport = new System.Windows.Forms.ToolStripMenuItem();
        this.mSeparatorEdit3 = new System.Windows.Forms.ToolStripSeparator();
        this.mShowHotkeys = new System.Windows.Forms.ToolStripMenuItem();
        this.mShowBuiltIn = new System.Windows.Forms.ToolStripMenuItem();
        this.mOptions = new System.Windows.Forms.ToolStripMenuItem();
        this.mAlwaysOnTop = new System.Windows.Forms.ToolStripMenuItem();
        this.mStartWithWindows = new System.Windows.Forms.ToolStripMenuItem();
        this.mLanguage = new System.Windows.Forms.ToolStripMenuItem();
        this.mLanguageEnglish = new System.Windows.Forms.ToolStripMenuItem();
        this.mLanguageSimplifiedChinese = new System.Windows.Forms.ToolStripMenuItem();
        this.mLanguageTraditionalChinese = new System.Windows.Forms.ToolStripMenuItem();
        this.mHelp = new System.Windows.Forms.ToolStripMenuItem();
        this.mWebsite = new System.Windows.Forms.ToolStripMenuItem();
        this.mSeparatorHelp1 = new System.Windows.Forms.ToolStripSeparator();
        this.mCheckUpdates = new System.Windows.Forms.ToolStripMenuItem();
        this.mLicense = new System.Windows.Forms.ToolStripMenuItem();
        this.mSeparatorHelp2 = new System.Windows.Forms.ToolStripSeparator();
        this.mAbout = new System.Windows.Forms.ToolStripMenuItem();
        this.dataGridView = new System.Windows.Forms.DataGridView();
        this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.colHotkey = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.contextMenuStrip_List = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.cmAdd = new System.Windows.Forms.ToolStripMenuItem();
        this.cmRename = new System.Windows.Forms.ToolStripMenuItem();
        this.cmDelete = new System.Windows.Forms.ToolStripMenuItem();
        this.cmSeparator = new System.Windows.Forms.ToolStripSeparator();
        this.cmShowHotkeys = new System.Windows.Forms.ToolStripMenuItem();
        this.cmShowBuiltIn = new System.Windows.Forms.ToolStripMenuItem();
        this.pSettings = new System.Windows.Forms.Panel();
        this.lTrackingHint = new System.Windows.Forms.Label();
        this.cbTracking = new System.Windows.Forms.CheckBox();
        this.lYHint = new System.Windows.Forms.Label();
        this.lXHint = new System.Windows.Forms.Label();
        this.pHotkey = new System.Windows.Forms.Panel();
        this.lWarning = new System.Windows.Forms.Label();
        this.pbWarning = new System.Windows.Forms.PictureBox();
        this.bClearHotkey = new System.Windows.Forms.Button();
        this.tHotkey = new HotkeyTextBox();
        this.pXAnchor.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nXPercent)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nWidthPercent)).BeginInit();
        this.pX.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nXPixels)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nXStep)).BeginInit();
        this.pWidth.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nWidthPixels)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nWidthStep)).BeginInit();
        this.pHeight.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nHeightPixels)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nHeightStep)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nHeightPercent)).BeginInit();
        this.pY.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nYPixels)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nYStep)).BeginInit();
        this.pYAnchor.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nYPercent)).BeginInit();
        this.MainMenu.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
        this.contextMenuStrip_List.SuspendLayout();
        this.pSettings.SuspendLayout();
        this.pHotkey.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
        this.SuspendLayout();
        // 
        // lHotkey
        // 
        this.lHotkey.AutoSize = true;
        this.lHotkey.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHotkey.Location = new System.Drawing.Point(3, 5);
        this.lHotkey.Name = StringTable.GetString(422716858);
        this.lHotkey.Size = new System.Drawing.Size(70, 13);
        this.lHotkey.TabIndex = 0;
        this.lHotkey.Text = StringTable.GetString(422716883);
        // 
        // lXHeader
        // 
        this.lXHeader.AutoSize = true;
        this.lXHeader.Font = new System.Drawing.Font(StringTable.GetString(422717822), 8.25F);
        this.lXHeader.ForeColor = System.Drawing.Color.Blue;
        this.lXHeader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lXHeader.Location = new System.Drawing.Point(3, 1);
        this.lXHeader.Name = StringTable.GetString(422716878);
        this.lXHeader.Size = new System.Drawing.Size(140, 13);
        this.lXHeader.TabIndex = 0;
        this.lXHeader.Text = StringTable.GetString(422716920);
        // 
        // rXCenter
        // 
        this.rXCenter.AutoSize = true;
        this.rXCenter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rXCenter.Location = new System.Drawing.Point(79, 4);
        this.rXCenter.Name = StringTable.GetString(422715909);
        this.rXCenter.Size = new System.Drawing.Size(14, 13);
        this.rXCenter.TabIndex = 1;
        this.rXCenter.UseVisualStyleBackColor = true;
        this.rXCenter.CheckedChanged += new System.EventHandler(this.rXCenter_CheckedChanged);
        // 
        // rXLeft
        // 
        this.rXLeft.AutoSize = true;
        this.rXLeft.Checked = true;
        this.rXLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rXLeft.Location = new System.Drawing.Point(4, 4);
        this.rXLeft.Name = StringTable.GetString(422715964);
        this.rXLeft.Size = new System.Drawing.Size(14, 13);
        this.rXLeft.TabIndex = 0;
        this.rXLeft.TabStop = true;
        this.rXLeft.UseVisualStyleBackColor = true;
        this.rXLeft.CheckedChanged += new System.EventHandler(this.rXLeft_CheckedChanged);
        // 
        // rXRight
        // 
        this.rXRight.AutoSize = true;
        this.rXRight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rXRight.Location = new System.Drawing.Point(145, 4);
        this.rXRight.Name = StringTable.GetString(422715985);
        this.rXRight.Size = new System.Drawing.Size(14, 13);
        this.rXRight.TabIndex = 2;
        this.rXRight.UseVisualStyleBackColor = true;
        this.rXRight.CheckedChanged += new System.EventHandler(this.rXRight_CheckedChanged);
        // 
        // rXPixels
        // 
        this.rXPixels.AutoSize = true;
        this.rXPixels.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rXPixels.Location = new System.Drawing.Point(4, 27);
        this.rXPixels.Name = StringTable.GetString(422716021);
        this.rXPixels.Size = new System.Drawing.Size(14, 13);
        this.rXPixels.TabIndex = 1;
        this.rXPixels.UseVisualStyleBackColor = true;
        this.rXPixels.CheckedChanged += new System.EventHandler(this.rXPixels_CheckedChanged);
        // 
        // rXPercent
        // 
        this.rXPercent.AutoSize = true;
        this.rXPercent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rXPercent.Location = new System.Drawing.Point(4, 50);
        this.rXPercent.Name = StringTable.GetString(422716013);
        this.rXPercent.Size = new System.Drawing.Size(14, 13);
        this.rXPercent.TabIndex = 3;
        this.rXPercent.UseVisualStyleBackColor = true;
        this.rXPercent.CheckedChanged += new System.EventHandler(this.rXPercent_CheckedChanged);
        // 
        // lXPercentUnit
        // 
        this.lXPercentUnit.AutoSize = true;
        this.lXPercentUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lXPercentUnit.Location = new System.Drawing.Point(77, 50);
        this.lXPercentUnit.Name = StringTable.GetString(422716045);
        this.lXPercentUnit.Size = new System.Drawing.Size(90, 13);
        this.lXPercentUnit.TabIndex = 5;
        this.lXPercentUnit.Text = StringTable.GetString(422716067);
        // 
        // pXAnchor
        // 
        this.pXAnchor.Controls.Add(this.lXRight);
        this.pXAnchor.Controls.Add(this.lXCenter);
        this.pXAnchor.Controls.Add(this.lXLeft);
        this.pXAnchor.Controls.Add(this.rXRight);
        this.pXAnchor.Controls.Add(this.rXCenter);
        this.pXAnchor.Controls.Add(this.rXLeft);
        this.pXAnchor.Location = new System.Drawing.Point(0, 0);
        this.pXAnchor.Name = StringTable.GetString(422716123);
        this.pXAnchor.Size = new System.Drawing.Size(243, 22);
        this.pXAnchor.TabIndex = 0;
        // 
        // lXRight
        // 
        this.lXRight.AutoSize = true;
        this.lXRight.Location = new System.Drawing.Point(161, 4);
        this.lXRight.Name = StringTable.GetString(422716151);
        this.lXRight.Size = new System.Drawing.Size(54, 13);
        this.lXRight.TabIndex = 16;
        this.lXRight.Text = StringTable.GetString(422716129);
        this.lXRight.Click += new System.EventHandler(this.lXRight_Click);
        // 
        // lXCenter
        // 
        this.lXCenter.AutoSize = true;
        this.lXCenter.Location = new System.Drawing.Point(95, 4);
        this.lXCenter.Name = StringTable.GetString(422716177);
        this.lXCenter.Size = new System.Drawing.Size(38, 13);
        this.lXCenter.TabIndex = 15;
        this.lXCenter.Text = StringTable.GetString(422716174);
        this.lXCenter.Click += new System.EventHandler(this.lXCenter_Click);
        // 
        // lXLeft
        // 
        this.lXLeft.AutoSize = true;
        this.lXLeft.Location = new System.Drawing.Point(20, 4);
        this.lXLeft.Name = StringTable.GetString(422716209);
        this.lXLeft.Size = new System.Drawing.Size(47, 13);
        this.lXLeft.TabIndex = 14;
        this.lXLeft.Text = StringTable.GetString(422716204);
        this.lXLeft.Click += new System.EventHandler(this.lXLeft_Click);
        // 
        // nXPercent
        // 
        this.nXPercent.DecimalPlaces = 2;
        this.nXPercent.Enabled = false;
        this.nXPercent.Location = new System.Drawing.Point(23, 48);
        this.nXPercent.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
        this.nXPercent.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
        this.nXPercent.Name = StringTable.GetString(422716253);
        this.nXPercent.Size = new System.Drawing.Size(53, 20);
        this.nXPercent.TabIndex = 4;
        this.nXPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.nXPercent.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // lWidthHeader
        // 
        this.lWidthHeader.AutoSize = true;
        this.lWidthHeader.ForeColor = System.Drawing.Color.Blue;
        this.lWidthHeader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lWidthHeader.Location = new System.Drawing.Point(3, 213);
        this.lWidthHeader.Name = StringTable.GetString(422716274);
        this.lWidthHeader.Size = new System.Drawing.Size(81, 13);
        this.lWidthHeader.TabIndex = 6;
        this.lWidthHeader.Text = StringTable.GetString(422716270);
        // 
        // rWidthPixels
        // 
        this.rWidthPixels.AutoSize = true;
        this.rWidthPixels.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rWidthPixels.Location = new System.Drawing.Point(4, 3);
        this.rWidthPixels.Name = StringTable.GetString(422716313);
        this.rWidthPixels.Size = new System.Drawing.Size(14, 13);
        this.rWidthPixels.TabIndex = 0;
        this.rWidthPixels.UseVisualStyleBackColor = true;
        this.rWidthPixels.CheckedChanged += new System.EventHandler(this.rWidthPixels_CheckedChanged);
        // 
        // rWidthPercent
        // 
        this.rWidthPercent.AutoSize = true;
        this.rWidthPercent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rWidthPercent.Location = new System.Drawing.Point(4, 26);
        this.rWidthPercent.Name = StringTable.GetString(422716349);
        this.rWidthPercent.Size = new System.Drawing.Size(14, 13);
        this.rWidthPercent.TabIndex = 2;
        this.rWidthPercent.UseVisualStyleBackColor = true;
        this.rWidthPercent.CheckedChanged += new System.EventHandler(this.rWidthPercent_CheckedChanged);
        // 
        // lWidthPercentUnit
        // 
        this.lWidthPercentUnit.AutoSize = true;
        this.lWidthPercentUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lWidthPercentUnit.Location = new System.Drawing.Point(77, 26);
        this.lWidthPercentUnit.Name = StringTable.GetString(422716377);
        this.lWidthPercentUnit.Size = new System.Drawing.Size(90, 13);
        this.lWidthPercentUnit.TabIndex = 4;
        this.lWidthPercentUnit.Text = StringTable.GetString(422716067);
        // 
        // nWidthPercent
        // 
        this.nWidthPercent.DecimalPlaces = 2;
        this.nWidthPercent.Enabled = false;
        this.nWidthPercent.Location = new System.Drawing.Point(23, 24);
        this.nWidthPercent.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
        this.nWidthPercent.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.nWidthPercent.Name = StringTable.GetString(422716411);
        this.nWidthPercent.Size = new System.Drawing.Size(53, 20);
        this.nWidthPercent.TabIndex = 3;
        this.nWidthPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.nWidthPercent.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // lYHeader
        // 
        this.lYHeader.AutoSize = true;
        this.lYHeader.ForeColor = System.Drawing.Color.Blue;
        this.lYHeader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lYHeader.Location = new System.Drawing.Point(3, 107);
        this.lYHeader.Name = StringTable.GetString(422715420);
        this.lYHeader.Size = new System.Drawing.Size(129, 13);
        this.lYHeader.TabIndex = 3;
        this.lYHeader.Text = StringTable.GetString(422715446);
        // 
        // lHeightHeader
        // 
        this.lHeightHeader.AutoSize = true;
        this.lHeightHeader.ForeColor = System.Drawing.Color.Blue;
        this.lHeightHeader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHeightHeader.Location = new System.Drawing.Point(3, 296);
        this.lHeightHeader.Name = StringTable.GetString(422715477);
        this.lHeightHeader.Size = new System.Drawing.Size(85, 13);
        this.lHeightHeader.TabIndex = 9;
        this.lHeightHeader.Text = StringTable.GetString(422715456);
        // 
        // cbUseX
        // 
        this.cbUseX.AutoSize = true;
        this.cbUseX.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbUseX.Location = new System.Drawing.Point(22, 18);
        this.cbUseX.Name = StringTable.GetString(422715514);
        this.cbUseX.Size = new System.Drawing.Size(193, 17);
        this.cbUseX.TabIndex = 1;
        this.cbUseX.Text = StringTable.GetString(422715543);
        this.cbUseX.UseVisualStyleBackColor = true;
        this.cbUseX.CheckedChanged += new System.EventHandler(this.cbUseX_CheckedChanged);
        // 
        // pX
        // 
        this.pX.Controls.Add(this.lXPixelsUnit);
        this.pX.Controls.Add(this.nXPixels);
        this.pX.Controls.Add(this.rXStep);
        this.pX.Controls.Add(this.rXPixels);
        this.pX.Controls.Add(this.rXPercent);
        this.pX.Controls.Add(this.lXStepUnit);
        this.pX.Controls.Add(this.nXStep);
        this.pX.Controls.Add(this.lXPercentUnit);
        this.pX.Controls.Add(this.pXAnchor);
        this.pX.Controls.Add(this.nXPercent);
        this.pX.Location = new System.Drawing.Point(208, 15);
        this.pX.Name = StringTable.GetString(422715577);
        this.pX.Size = new System.Drawing.Size(243, 94);
        this.pX.TabIndex = 2;
        // 
        // lXPixelsUnit
        // 
        this.lXPixelsUnit.AutoSize = true;
        this.lXPixelsUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lXPixelsUnit.Location = new System.Drawing.Point(77, 27);
        this.lXPixelsUnit.Name = StringTable.GetString(422715561);
        this.lXPixelsUnit.Size = new System.Drawing.Size(33, 13);
        this.lXPixelsUnit.TabIndex = 9;
        this.lXPixelsUnit.Text = StringTable.GetString(422715612);
        // 
        // nXPixels
        // 
        this.nXPixels.Location = new System.Drawing.Point(23, 25);
        this.nXPixels.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nXPixels.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nXPixels.Name = StringTable.GetString(422715599);
        this.nXPixels.Size = new System.Drawing.Size(53, 20);
        this.nXPixels.TabIndex = 2;
        this.nXPixels.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // rXStep
        // 
        this.rXStep.AutoSize = true;
        this.rXStep.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rXStep.Location = new System.Drawing.Point(4, 73);
        this.rXStep.Name = StringTable.GetString(422715644);
        this.rXStep.Size = new System.Drawing.Size(14, 13);
        this.rXStep.TabIndex = 6;
        this.rXStep.UseVisualStyleBackColor = true;
        this.rXStep.CheckedChanged += new System.EventHandler(this.rXStep_CheckedChanged);
        // 
        // lXStepUnit
        // 
        this.lXStepUnit.AutoSize = true;
        this.lXStepUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lXStepUnit.Location = new System.Drawing.Point(77, 73);
        this.lXStepUnit.Name = StringTable.GetString(422715679);
        this.lXStepUnit.Size = new System.Drawing.Size(162, 13);
        this.lXStepUnit.TabIndex = 8;
        this.lXStepUnit.Text = StringTable.GetString(422715656);
        // 
        // nXStep
        // 
        this.nXStep.Enabled = false;
        this.nXStep.Location = new System.Drawing.Point(23, 71);
        this.nXStep.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nXStep.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nXStep.Name = StringTable.GetString(422715742);
        this.nXStep.Size = new System.Drawing.Size(53, 20);
        this.nXStep.TabIndex = 7;
        this.nXStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // cbUseWidth
        // 
        this.cbUseWidth.AutoSize = true;
        this.cbUseWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbUseWidth.Location = new System.Drawing.Point(22, 230);
        this.cbUseWidth.Name = StringTable.GetString(422715766);
        this.cbUseWidth.Size = new System.Drawing.Size(169, 17);
        this.cbUseWidth.TabIndex = 7;
        this.cbUseWidth.Text = StringTable.GetString(422715759);
        this.cbUseWidth.UseVisualStyleBackColor = true;
        this.cbUseWidth.CheckedChanged += new System.EventHandler(this.cbUseWidth_CheckedChanged);
        // 
        // pWidth
        // 
        this.pWidth.Controls.Add(this.lWidthPixelsUnit);
        this.pWidth.Controls.Add(this.nWidthPixels);
        this.pWidth.Controls.Add(this.rWidthStep);
        this.pWidth.Controls.Add(this.lWidthStepUnit);
        this.pWidth.Controls.Add(this.nWidthStep);
        this.pWidth.Controls.Add(this.rWidthPixels);
        this.pWidth.Controls.Add(this.rWidthPercent);
        this.pWidth.Controls.Add(this.lWidthPercentUnit);
        this.pWidth.Controls.Add(this.nWidthPercent);
        this.pWidth.Location = new System.Drawing.Point(208, 228);
        this.pWidth.Name = StringTable.GetString(422715785);
        this.pWidth.Size = new System.Drawing.Size(243, 70);
        this.pWidth.TabIndex = 8;
        // 
        // lWidthPixelsUnit
        // 
        this.lWidthPixelsUnit.AutoSize = true;
        this.lWidthPixelsUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lWidthPixelsUnit.Location = new System.Drawing.Point(77, 3);
        this.lWidthPixelsUnit.Name = StringTable.GetString(422715813);
        this.lWidthPixelsUnit.Size = new System.Drawing.Size(33, 13);
        this.lWidthPixelsUnit.TabIndex = 14;
        this.lWidthPixelsUnit.Text = StringTable.GetString(422715612);
        // 
        // nWidthPixels
        // 
        this.nWidthPixels.Location = new System.Drawing.Point(23, 1);
        this.nWidthPixels.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nWidthPixels.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nWidthPixels.Name = StringTable.GetString(422715860);
        this.nWidthPixels.Size = new System.Drawing.Size(53, 20);
        this.nWidthPixels.TabIndex = 1;
        this.nWidthPixels.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // rWidthStep
        // 
        this.rWidthStep.AutoSize = true;
        this.rWidthStep.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rWidthStep.Location = new System.Drawing.Point(4, 49);
        this.rWidthStep.Name = StringTable.GetString(422715853);
        this.rWidthStep.Size = new System.Drawing.Size(14, 13);
        this.rWidthStep.TabIndex = 5;
        this.rWidthStep.UseVisualStyleBackColor = true;
        this.rWidthStep.CheckedChanged += new System.EventHandler(this.rWidthStep_CheckedChanged);
        // 
        // lWidthStepUnit
        // 
        this.lWidthStepUnit.AutoSize = true;
        this.lWidthStepUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lWidthStepUnit.Location = new System.Drawing.Point(77, 49);
        this.lWidthStepUnit.Name = StringTable.GetString(422715884);
        this.lWidthStepUnit.Size = new System.Drawing.Size(162, 13);
        this.lWidthStepUnit.TabIndex = 7;
        this.lWidthStepUnit.Text = StringTable.GetString(422715656);
        // 
        // nWidthStep
        // 
        this.nWidthStep.Enabled = false;
        this.nWidthStep.Location = new System.Drawing.Point(23, 47);
        this.nWidthStep.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nWidthStep.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nWidthStep.Name = StringTable.GetString(422723073);
        this.nWidthStep.Size = new System.Drawing.Size(53, 20);
        this.nWidthStep.TabIndex = 6;
        this.nWidthStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // cbUseY
        // 
        this.cbUseY.AutoSize = true;
        this.cbUseY.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbUseY.Location = new System.Drawing.Point(22, 124);
        this.cbUseY.Name = StringTable.GetString(422723109);
        this.cbUseY.Size = new System.Drawing.Size(182, 17);
        this.cbUseY.TabIndex = 4;
        this.cbUseY.Text = StringTable.GetString(422723154);
        this.cbUseY.UseVisualStyleBackColor = true;
        this.cbUseY.CheckedChanged += new System.EventHandler(this.cbUseY_CheckedChanged);
        // 
        // pHeight
        // 
        this.pHeight.Controls.Add(this.lHeightPixelsUnit);
        this.pHeight.Controls.Add(this.nHeightPixels);
        this.pHeight.Controls.Add(this.rHeightStep);
        this.pHeight.Controls.Add(this.lHeightStepUnit);
        this.pHeight.Controls.Add(this.nHeightStep);
        this.pHeight.Controls.Add(this.rHeightPixels);
        this.pHeight.Controls.Add(this.rHeightPercent);
        this.pHeight.Controls.Add(this.lHeightPercentUnit);
        this.pHeight.Controls.Add(this.nHeightPercent);
        this.pHeight.Location = new System.Drawing.Point(208, 311);
        this.pHeight.Name = StringTable.GetString(422723174);
        this.pHeight.Size = new System.Drawing.Size(243, 70);
        this.pHeight.TabIndex = 11;
        // 
        // lHeightPixelsUnit
        // 
        this.lHeightPixelsUnit.AutoSize = true;
        this.lHeightPixelsUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHeightPixelsUnit.Location = new System.Drawing.Point(77, 3);
        this.lHeightPixelsUnit.Name = StringTable.GetString(422723217);
        this.lHeightPixelsUnit.Size = new System.Drawing.Size(33, 13);
        this.lHeightPixelsUnit.TabIndex = 15;
        this.lHeightPixelsUnit.Text = StringTable.GetString(422715612);
        // 
        // nHeightPixels
        // 
        this.nHeightPixels.Location = new System.Drawing.Point(23, 1);
        this.nHeightPixels.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nHeightPixels.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nHeightPixels.Name = StringTable.GetString(422723215);
        this.nHeightPixels.Size = new System.Drawing.Size(53, 20);
        this.nHeightPixels.TabIndex = 1;
        this.nHeightPixels.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // rHeightStep
        // 
        this.rHeightStep.AutoSize = true;
        this.rHeightStep.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rHeightStep.Location = new System.Drawing.Point(4, 49);
        this.rHeightStep.Name = StringTable.GetString(422723239);
        this.rHeightStep.Size = new System.Drawing.Size(14, 13);
        this.rHeightStep.TabIndex = 5;
        this.rHeightStep.UseVisualStyleBackColor = true;
        this.rHeightStep.CheckedChanged += new System.EventHandler(this.rHeightStep_CheckedChanged);
        // 
        // lHeightStepUnit
        // 
        this.lHeightStepUnit.AutoSize = true;
        this.lHeightStepUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHeightStepUnit.Location = new System.Drawing.Point(77, 49);
        this.lHeightStepUnit.Name = StringTable.GetString(422723269);
        this.lHeightStepUnit.Size = new System.Drawing.Size(162, 13);
        this.lHeightStepUnit.TabIndex = 7;
        this.lHeightStepUnit.Text = StringTable.GetString(422715656);
        // 
        // nHeightStep
        // 
        this.nHeightStep.Enabled = false;
        this.nHeightStep.Location = new System.Drawing.Point(23, 47);
        this.nHeightStep.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nHeightStep.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nHeightStep.Name = StringTable.GetString(422723321);
        this.nHeightStep.Size = new System.Drawing.Size(53, 20);
        this.nHeightStep.TabIndex = 6;
        this.nHeightStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // rHeightPixels
        // 
        this.rHeightPixels.AutoSize = true;
        this.rHeightPixels.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rHeightPixels.Location = new System.Drawing.Point(4, 3);
        this.rHeightPixels.Name = StringTable.GetString(422723356);
        this.rHeightPixels.Size = new System.Drawing.Size(14, 13);
        this.rHeightPixels.TabIndex = 0;
        this.rHeightPixels.UseVisualStyleBackColor = true;
        this.rHeightPixels.CheckedChanged += new System.EventHandler(this.rHeightPixels_CheckedChanged);
        // 
        // rHeightPercent
        // 
        this.rHeightPercent.AutoSize = true;
        this.rHeightPercent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rHeightPercent.Location = new System.Drawing.Point(4, 26);
        this.rHeightPercent.Name = StringTable.GetString(422723391);
        this.rHeightPercent.Size = new System.Drawing.Size(14, 13);
        this.rHeightPercent.TabIndex = 2;
        this.rHeightPercent.UseVisualStyleBackColor = true;
        this.rHeightPercent.CheckedChanged += new System.EventHandler(this.rHeightPercent_CheckedChanged);
        // 
        // lHeightPercentUnit
        // 
        this.lHeightPercentUnit.AutoSize = true;
        this.lHeightPercentUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHeightPercentUnit.Location = new System.Drawing.Point(77, 26);
        this.lHeightPercentUnit.Name = StringTable.GetString(422723418);
        this.lHeightPercentUnit.Size = new System.Drawing.Size(94, 13);
        this.lHeightPercentUnit.TabIndex = 4;
        this.lHeightPercentUnit.Text = StringTable.GetString(422723451);
        // 
        // nHeightPercent
        // 
        this.nHeightPercent.DecimalPlaces = 2;
        this.nHeightPercent.Enabled = false;
        this.nHeightPercent.Location = new System.Drawing.Point(23, 24);
        this.nHeightPercent.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
        this.nHeightPercent.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.nHeightPercent.Name = StringTable.GetString(422723474);
        this.nHeightPercent.Size = new System.Drawing.Size(53, 20);
        this.nHeightPercent.TabIndex = 3;
        this.nHeightPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.nHeightPercent.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // cbUseHeight
        // 
        this.cbUseHeight.AutoSize = true;
        this.cbUseHeight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbUseHeight.Location = new System.Drawing.Point(22, 313);
        this.cbUseHeight.Name = StringTable.GetString(422723506);
        this.cbUseHeight.Size = new System.Drawing.Size(173, 17);
        this.cbUseHeight.TabIndex = 10;
        this.cbUseHeight.Text = StringTable.GetString(422723498);
        this.cbUseHeight.UseVisualStyleBackColor = true;
        this.cbUseHeight.CheckedChanged += new System.EventHandler(this.cbUseHeight_CheckedChanged);
        // 
        // pY
        // 
        this.pY.Controls.Add(this.lYPixelsUnit);
        this.pY.Controls.Add(this.nYPixels);
        this.pY.Controls.Add(this.rYStep);
        this.pY.Controls.Add(this.lYStepUnit);
        this.pY.Controls.Add(this.nYStep);
        this.pY.Controls.Add(this.rYPixels);
        this.pY.Controls.Add(this.rYPercent);
        this.pY.Controls.Add(this.lYPercentUnit);
        this.pY.Controls.Add(this.pYAnchor);
        this.pY.Controls.Add(this.nYPercent);
        this.pY.Location = new System.Drawing.Point(208, 121);
        this.pY.Name = StringTable.GetString(422723571);
        this.pY.Size = new System.Drawing.Size(243, 94);
        this.pY.TabIndex = 5;
        // 
        // lYPixelsUnit
        // 
        this.lYPixelsUnit.AutoSize = true;
        this.lYPixelsUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lYPixelsUnit.Location = new System.Drawing.Point(77, 27);
        this.lYPixelsUnit.Name = StringTable.GetString(422723555);
        this.lYPixelsUnit.Size = new System.Drawing.Size(33, 13);
        this.lYPixelsUnit.TabIndex = 10;
        this.lYPixelsUnit.Text = StringTable.GetString(422715612);
        // 
        // nYPixels
        // 
        this.nYPixels.Location = new System.Drawing.Point(23, 25);
        this.nYPixels.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nYPixels.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nYPixels.Name = StringTable.GetString(422722582);
        this.nYPixels.Size = new System.Drawing.Size(53, 20);
        this.nYPixels.TabIndex = 2;
        this.nYPixels.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // rYStep
        // 
        this.rYStep.AutoSize = true;
        this.rYStep.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rYStep.Location = new System.Drawing.Point(4, 73);
        this.rYStep.Name = StringTable.GetString(422722563);
        this.rYStep.Size = new System.Drawing.Size(14, 13);
        this.rYStep.TabIndex = 6;
        this.rYStep.UseVisualStyleBackColor = true;
        this.rYStep.CheckedChanged += new System.EventHandler(this.rYStep_CheckedChanged);
        // 
        // lYStepUnit
        // 
        this.lYStepUnit.AutoSize = true;
        this.lYStepUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lYStepUnit.Location = new System.Drawing.Point(77, 73);
        this.lYStepUnit.Name = StringTable.GetString(422722598);
        this.lYStepUnit.Size = new System.Drawing.Size(162, 13);
        this.lYStepUnit.TabIndex = 8;
        this.lYStepUnit.Text = StringTable.GetString(422715656);
        // 
        // nYStep
        // 
        this.nYStep.Enabled = false;
        this.nYStep.Location = new System.Drawing.Point(23, 71);
        this.nYStep.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
        this.nYStep.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147483648});
        this.nYStep.Name = StringTable.GetString(422722655);
        this.nYStep.Size = new System.Drawing.Size(53, 20);
        this.nYStep.TabIndex = 7;
        this.nYStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // rYPixels
        // 
        this.rYPixels.AutoSize = true;
        this.rYPixels.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rYPixels.Location = new System.Drawing.Point(4, 27);
        this.rYPixels.Name = StringTable.GetString(422722679);
        this.rYPixels.Size = new System.Drawing.Size(14, 13);
        this.rYPixels.TabIndex = 1;
        this.rYPixels.UseVisualStyleBackColor = true;
        this.rYPixels.CheckedChanged += new System.EventHandler(this.rYPixels_CheckedChanged);
        // 
        // rYPercent
        // 
        this.rYPercent.AutoSize = true;
        this.rYPercent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rYPercent.Location = new System.Drawing.Point(4, 50);
        this.rYPercent.Name = StringTable.GetString(422722671);
        this.rYPercent.Size = new System.Drawing.Size(14, 13);
        this.rYPercent.TabIndex = 3;
        this.rYPercent.UseVisualStyleBackColor = true;
        this.rYPercent.CheckedChanged += new System.EventHandler(this.rYPercent_CheckedChanged);
        // 
        // lYPercentUnit
        // 
        this.lYPercentUnit.AutoSize = true;
        this.lYPercentUnit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lYPercentUnit.Location = new System.Drawing.Point(77, 50);
        this.lYPercentUnit.Name = StringTable.GetString(422722703);
        this.lYPercentUnit.Size = new System.Drawing.Size(94, 13);
        this.lYPercentUnit.TabIndex = 5;
        this.lYPercentUnit.Text = StringTable.GetString(422723451);
        // 
        // pYAnchor
        // 
        this.pYAnchor.Controls.Add(this.lYBottom);
        this.pYAnchor.Controls.Add(this.rYTop);
        this.pYAnchor.Controls.Add(this.lYCenter);
        this.pYAnchor.Controls.Add(this.lYTop);
        this.pYAnchor.Controls.Add(this.rYBottom);
        this.pYAnchor.Controls.Add(this.rYCenter);
        this.pYAnchor.Location = new System.Drawing.Point(0, 0);
        this.pYAnchor.Name = StringTable.GetString(422722725);
        this.pYAnchor.Size = new System.Drawing.Size(243, 22);
        this.pYAnchor.TabIndex = 0;
        // 
        // lYBottom
        // 
        this.lYBottom.AutoSize = true;
        this.lYBottom.Location = new System.Drawing.Point(161, 4);
        this.lYBottom.Name = StringTable.GetString(422722769);
        this.lYBottom.Size = new System.Drawing.Size(62, 13);
        this.lYBottom.TabIndex = 19;
        this.lYBottom.Text = StringTable.GetString(422722762);
        this.lYBottom.Click += new System.EventHandler(this.lYBottom_Click);
        // 
        // rYTop
        // 
        this.rYTop.AutoSize = true;
        this.rYTop.Checked = true;
        this.rYTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rYTop.Location = new System.Drawing.Point(4, 4);
        this.rYTop.Name = StringTable.GetString(422722809);
        this.rYTop.Size = new System.Drawing.Size(14, 13);
        this.rYTop.TabIndex = 0;
        this.rYTop.TabStop = true;
        this.rYTop.UseVisualStyleBackColor = true;
        this.rYTop.CheckedChanged += new System.EventHandler(this.rYTop_CheckedChanged);
        // 
        // lYCenter
        // 
        this.lYCenter.AutoSize = true;
        this.lYCenter.Location = new System.Drawing.Point(95, 4);
        this.lYCenter.Name = StringTable.GetString(422722847);
        this.lYCenter.Size = new System.Drawing.Size(38, 13);
        this.lYCenter.TabIndex = 18;
        this.lYCenter.Text = StringTable.GetString(422716174);
        this.lYCenter.Click += new System.EventHandler(this.lYCenter_Click);
        // 
        // lYTop
        // 
        this.lYTop.AutoSize = true;
        this.lYTop.Location = new System.Drawing.Point(20, 4);
        this.lYTop.Name = StringTable.GetString(422722828);
        this.lYTop.Size = new System.Drawing.Size(48, 13);
        this.lYTop.TabIndex = 17;
        this.lYTop.Text = StringTable.GetString(422722872);
        this.lYTop.Click += new System.EventHandler(this.lYTop_Click);
        // 
        // rYBottom
        // 
        this.rYBottom.AutoSize = true;
        this.rYBottom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rYBottom.Location = new System.Drawing.Point(145, 4);
        this.rYBottom.Name = StringTable.GetString(422722858);
        this.rYBottom.Size = new System.Drawing.Size(14, 13);
        this.rYBottom.TabIndex = 2;
        this.rYBottom.TabStop = true;
        this.rYBottom.UseVisualStyleBackColor = true;
        this.rYBottom.CheckedChanged += new System.EventHandler(this.rYBottom_CheckedChanged);
        // 
        // rYCenter
        // 
        this.rYCenter.AutoSize = true;
        this.rYCenter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rYCenter.Location = new System.Drawing.Point(79, 4);
        this.rYCenter.Name = StringTable.GetString(422722893);
        this.rYCenter.Size = new System.Drawing.Size(14, 13);
        this.rYCenter.TabIndex = 1;
        this.rYCenter.TabStop = true;
        this.rYCenter.UseVisualStyleBackColor = true;
        this.rYCenter.CheckedChanged += new System.EventHandler(this.rYCenter_CheckedChanged);
        // 
        // nYPercent
        // 
        this.nYPercent.DecimalPlaces = 2;
        this.nYPercent.Enabled = false;
        this.nYPercent.Location = new System.Drawing.Point(23, 48);
        this.nYPercent.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
        this.nYPercent.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
        this.nYPercent.Name = StringTable.GetString(422722916);
        this.nYPercent.Size = new System.Drawing.Size(53, 20);
        this.nYPercent.TabIndex = 4;
        this.nYPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.nYPercent.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // lHotkeyHint
        // 
        this.lHotkeyHint.AutoSize = true;
        this.lHotkeyHint.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
        this.lHotkeyHint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHotkeyHint.Location = new System.Drawing.Point(74, 25);
        this.lHotkeyHint.Name = StringTable.GetString(422722969);
        this.lHotkeyHint.Size = new System.Drawing.Size(183, 13);
        this.lHotkeyHint.TabIndex = 3;
        this.lHotkeyHint.Text = StringTable.GetString(422723007);
        // 
        // lHotkeyHint2
        // 
        this.lHotkeyHint2.AutoSize = true;
        this.lHotkeyHint2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
        this.lHotkeyHint2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lHotkeyHint2.Location = new System.Drawing.Point(74, 42);
        this.lHotkeyHint2.Name = StringTable.GetString(422723008);
        this.lHotkeyHint2.Size = new System.Drawing.Size(208, 13);
        this.lHotkeyHint2.TabIndex = 4;
        this.lHotkeyHint2.Text = StringTable.GetString(422723046);
        // 
        // MainMenu
        // 
        this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mFile,
            this.mEdit,
            this.mOptions,
            this.mHelp});
        this.MainMenu.Location = new System.Drawing.Point(0, 0);
        this.MainMenu.Name = StringTable.GetString(422722101);
        this.MainMenu.Size = new System.Drawing.Size(639, 24);
        this.MainMenu.TabIndex = 3;
        this.MainMenu.Text = StringTable.GetString(422722086);
        // 
        // mFile
        // 
        this.mFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mShow,
            this.mSeparatorFile,
            this.mExit});
        this.mFile.Name = StringTable.GetString(422722133);
        this.mFile.Size = new System.Drawing.Size(37, 20);
        this.mFile.Text = StringTable.GetString(422722114);
        // 
        // mShow
        // 
        this.mShow.Name = StringTable.GetString(422722166);
        this.mShow.ShortcutKeyDisplayString = string.Empty;
        this.mShow.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
        this.mShow.Size = new System.Drawing.Size(200, 22);
        this.mShow.Text = StringTable.GetString(422722158);
        this.mShow.Click += new System.EventHandler(this.mShow_Click);
        // 
        // mSeparatorFile
        // 
        this.mSeparatorFile.Name = StringTable.GetString(422722193);
        this.mSeparatorFile.Size = new System.Drawing.Size(197, 6);
        // 
        // mExit
        // 
        this.mExit.Name = StringTable.GetString(422722231);
        this.mExit.Size = new System.Drawing.Size(200, 22);
        this.mExit.Text = StringTable.GetString(422722208);
        this.mExit.Click += new System.EventHandler(this.mExit_Click);
        // 
        // mEdit
        // 
        this.mEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mAdd,
            this.mRename,
            this.mDelete,
            this.mSeparatorEdit1,
            this.mMoveUp,
            this.mMoveDown,
            this.mSeparatorEdit2,
            this.mExport,
            this.mImport,
            this.mSeparatorEdit3,
            this.mShowHotkeys,
            this.mShowBuiltIn});
        this.mEdit.Name = StringTable.GetString(422722241);
        this.mEdit.Size = new System.Drawing.Size(81, 20);
        this.mEdit.Text = StringTable.GetString(422722298);
        // 
        // mAdd
        // 
        this.mAdd.Name = StringTable.GetString(422722282);
        this.mAdd.ShortcutKeyDisplayString = StringTable.GetString(422722304);
        this.mAdd.Size = new System.Drawing.Size(203, 22);
        this.mAdd.Text = StringTable.GetString(422722358);
        this.mAdd.Click += new System.EventHandler(this.mAdd_Click);
        // 
        // mRename
        // 
        this.mRename.Name = StringTable.GetString(422722340);
        this.mRename.ShortcutKeyDisplayString = StringTable.GetString(422722375);
        this.mRename.Size = new System.Drawing.Size(203, 22);
        this.mRename.Text = StringTable.GetString(422722382);
        this.mRename.Click += new System.EventHandler(this.mRename_Click);
        // 
        // mDelete
        // 
        this.mDelete.Name = StringTable.GetString(422722416);
        this.mDelete.ShortcutKeyDisplayString = StringTable.GetString(422722451);
        this.mDelete.Size = new System.Drawing.Size(203, 22);
        this.mDelete.Text = StringTable.GetString(422722457);
        this.mDelete.Click += new System.EventHandler(this.mDelete_Click);
        // 
        // mSeparatorEdit1
        // 
        this.mSeparatorEdit1.Name = StringTable.GetString(422722443);
        this.mSeparatorEdit1.Size = new System.Drawing.Size(200, 6);
        // 
        // mMoveUp
        // 
        this.mMoveUp.Name = StringTable.GetString(422722465);
        this.mMoveUp.ShortcutKeyDisplayString = StringTable.GetString(422722500);
        this.mMoveUp.Size = new System.Drawing.Size(203, 22);
        this.mMoveUp.Text = StringTable.GetString(422722550);
        this.mMoveUp.Click += new System.EventHandler(this.mMoveUp_Click);
        // 
        // mMoveDown
        // 
        this.mMoveDown.Name = StringTable.GetString(422722535);
        this.mMoveDown.ShortcutKeyDisplayString = StringTable.GetString(422721560);
        this.mMoveDown.Size = new System.Drawing.Size(203, 22);
        this.mMoveDown.Text = StringTable.GetString(422721544);
        this.mMoveDown.Click += new System.EventHandler(this.mMoveDown_Click);
        // 
        // mSeparatorEdit2
        // 
        this.mSeparatorEdit2.Name = StringTable.GetString(422721575);
        this.mSeparatorEdit2.Size = new System.Drawing.Size(200, 6);
        // 
        // mExport
        // 
        this.mExport.Name = StringTable.GetString(422721629);
        this.mExport.Size = new System.Drawing.Size(203, 22);
        this.mExport.Text = StringTable.GetString(422721648);
        this.mExport.Click += new System.EventHandler(this.mExport_Click);
        // 
        // mImport
        // 
        this.mImport.Name = StringTable.GetString(422721647);
        this.mImport.Size = new System.Drawing.Size(203, 22);
        this.mImport.Text = StringTable.GetString(422721666);
        this.mImport.Click += new System.EventHandler(this.mImport_Click);
        // 
        // mSeparatorEdit3
        // 
        this.mSeparatorEdit3.Name = StringTable.GetString(422721713);
        this.mSeparatorEdit3.Size = new System.Drawing.Size(200, 6);
        // 
        // mShowHotkeys
        // 
        this.mShowHotkeys.Name = StringTable.GetString(422721751);
        this.mShowHotkeys.Size = new System.Drawing.Size(203, 22);
        this.mShowHotkeys.Text = StringTable.GetString(422721777);
        this.mShowHotkeys.Click += new System.EventHandler(this.mShowHotkeys_Click);
        // 
        // mShowBuiltIn
        // 
        this.mShowBuiltIn.Name = StringTable.GetString(422721769);
        this.mShowBuiltIn.Size = new System.Drawing.Size(203, 22);
        this.mShowBuiltIn.Text = StringTable.GetString(422721800);
        this.mShowBuiltIn.Click += new System.EventHandler(this.mShowBuiltIn_Click);
        // 
        // mOptions
        // 
        this.mOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mAlwaysOnTop,
            this.mStartWithWindows,
            this.mLanguage});
        this.mOptions.Name = StringTable.GetString(422721829);
        this.mOptions.Size = new System.Drawing.Size(80, 20);
        this.mOptions.Text = StringTable.GetString(422721883);
        this.mOptions.DropDownOpening += new System.EventHandler(this.mOptions_DropDownOpening);
        // 
        // mAlwaysOnTop
        // 
        this.mAlwaysOnTop.Name = StringTable.GetString(422721864);
        this.mAlwaysOnTop.Size = new System.Drawing.Size(176, 22);
        this.mAlwaysOnTop.Text = StringTable.GetString(422721939);
        this.mAlwaysOnTop.Click += new System.EventHandler(this.mAlwaysOnTop_Click);
        // 
        // mStartWithWindows
        // 
        this.mStartWithWindows.Name = StringTable.GetString(422721934);
        this.mStartWithWindows.Size = new System.Drawing.Size(176, 22);
        this.mStartWithWindows.Text = StringTable.GetString(422722004);
        this.mStartWithWindows.Click += new System.EventHandler(this.mStartWithWindows_Click);
        // 
        // mLanguage
        // 
        this.mLanguage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mLanguageEnglish,
            this.mLanguageSimplifiedChinese,
            this.mLanguageTraditionalChinese});
        this.mLanguage.Name = StringTable.GetString(422721994);
        this.mLanguage.Size = new System.Drawing.Size(176, 22);
        this.mLanguage.Text = StringTable.GetString(422722024);
        // 
        // mLanguageEnglish
        // 
        this.mLanguageEnglish.Name = StringTable.GetString(422721048);
        this.mLanguageEnglish.Size = new System.Drawing.Size(141, 22);
        this.mLanguageEnglish.Text = StringTable.GetString(422721063);
        this.mLanguageEnglish.CheckedChanged += new System.EventHandler(this.mLanguageEnglish_CheckedChanged);
        this.mLanguageEnglish.Click += new System.EventHandler(this.mLanguageEnglish_Click);
        // 
        // mLanguageSimplifiedChinese
        // 
        this.mLanguageSimplifiedChinese.Name = StringTable.GetString(422721064);
        this.mLanguageSimplifiedChinese.Size = new System.Drawing.Size(141, 22);
        this.mLanguageSimplifiedChinese.Text = StringTable.GetString(422721149);
        this.mLanguageSimplifiedChinese.CheckedChanged += new System.EventHandler(this.mLanguageSimplifiedChinese_CheckedChanged);
        this.mLanguageSimplifiedChinese.Click += new System.EventHandler(this.mLanguageSimplifiedChinese_Click);
        // 
        // mLanguageTraditionalChinese
        // 
        this.mLanguageTraditionalChinese.Name = StringTable.GetString(422721128);
        this.mLanguageTraditionalChinese.Size = new System.Drawing.Size(141, 22);
        this.mLanguageTraditionalChinese.Text = StringTable.GetString(422721212);
        this.mLanguageTraditionalChinese.CheckedChanged += new System.EventHandler(this.mLanguageTraditionalChinese_CheckedChanged);
        this.mLanguageTraditionalChinese.Click += new System.EventHandler(this.mLanguageTraditionalChinese_Click);
        // 
        // mHelp
        // 
        this.mHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mWebsite,
            this.mSeparatorHelp1,
            this.mCheckUpdates,
            this.mLicense,
            this.mSeparatorHelp2,
            this.mAbout});
        this.mHelp.Name = StringTable.GetString(422721239);
        this.mHelp.Size = new System.Drawing.Size(44, 20);
        this.mHelp.Text = StringTable.GetString(422721220);
        // 
        // mWebsite
        // 
        this.mWebsite.Name = StringTable.GetString(422721224);
        this.mWebsite.Size = new System.Drawing.Size(215, 22);
        this.mWebsite.Text = StringTable.GetString(422721261);
        this.mWebsite.Click += new System.EventHandler(this.mWebsite_Click);
        // 
        // mSeparatorHelp1
        // 
        this.mSeparatorHelp1.Name = StringTable.GetString(422721307);
        this.mSeparatorHelp1.Size = new System.Drawing.Size(212, 6);
        // 
        // mCheckUpdates
        // 
        this.mCheckUpdates.Name = StringTable.GetString(422721329);
        this.mCheckUpdates.Size = new System.Drawing.Size(215, 22);
        this.mCheckUpdates.Text = StringTable.GetString(422721361);
        this.mCheckUpdates.Click += new System.EventHandler(this.mCheckUpdates_Click);
        // 
        // mLicense
        // 
        this.mLicense.Name = StringTable.GetString(422721353);
        this.mLicense.Size = new System.Drawing.Size(215, 22);
        this.mLicense.Text = StringTable.GetString(422721384);
        this.mLicense.Click += new System.EventHandler(this.mLicense_Click);
        // 
        // mSeparatorHelp2
        // 
        this.mSeparatorHelp2.Name = StringTable.GetString(422721422);
        this.mSeparatorHelp2.Size = new System.Drawing.Size(212, 6);
        // 
        // mAbout
        // 
        this.mAbout.Name = StringTable.GetString(422721444);
        this.mAbout.Size = new System.Drawing.Size(215, 22);
        this.mAbout.Text = StringTable.GetString(422721500);
        this.mAbout.Click += new System.EventHandler(this.mAbout_Click);
        // 
        // dataGridView
        // 
        this.dataGridView.AllowUserToAddRows = false;
        this.dataGridView.AllowUserToResizeColumns = false;
        this.dataGridView.AllowUserToResizeRows = false;
        this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
        this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
        dataGridViewCellStyle1.Font = new System.Drawing.Font(StringTable.GetString(422717822), 8F);
        dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
        dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
        dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
        dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
        dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
        this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colHotkey});
        this.dataGridView.GridColor = System.Drawing.SystemColors.Window;
        this.dataGridView.Location = new System.Drawing.Point(8, 32);
        this.dataGridView.MultiSelect = false;
        this.dataGridView.Name = StringTable.GetString(422717843);
        this.dataGridView.RowHeadersVisible = false;
        this.dataGridView.RowTemplate.Height = 17;
        this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.dataGridView.Size = new System.Drawing.Size(170, 484);
        this.dataGridView.StandardTab = true;
        this.dataGridView.TabIndex = 0;
        this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellEndEdit);
        this.dataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseDown);
        this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
        this.dataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_EditingControlShowing);
        this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
        this.dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView_UserDeletingRow);
        this.dataGridView.SizeChanged += new System.EventHandler(this.dataGridView_SizeChanged);
        this.dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyDown);
        this.dataGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyUp);
        this.dataGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView_MouseDown);
        // 
        // colName
        // 
        this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
        this.colName.DefaultCellStyle = dataGridViewCellStyle2;
        this.colName.FillWeight = 70F;
        this.colName.HeaderText = StringTable.GetString(422717773);
        this.colName.MinimumWidth = 2;
        this.colName.Name = StringTable.GetString(422717837);
        this.colName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // colHotkey
        // 
        this.colHotkey.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
        this.colHotkey.FillWeight = 30F;
        this.colHotkey.HeaderText = StringTable.GetString(422721532);
        this.colHotkey.MinimumWidth = 2;
        this.colHotkey.Name = StringTable.GetString(422721532);
        this.colHotkey.ReadOnly = true;
        this.colHotkey.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.colHotkey.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.colHotkey.Visible = false;
        this.colHotkey.Width = 70;
        // 
        // contextMenuStrip_List
        // 
        this.contextMenuStrip_List.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmAdd,
            this.cmRename,
            this.cmDelete,
            this.cmSeparator,
            this.cmShowHotkeys,
            this.cmShowBuiltIn});
        this.contextMenuStrip_List.Name = StringTable.GetString(422721514);
        this.contextMenuStrip_List.ShowCheckMargin = true;
        this.contextMenuStrip_List.ShowImageMargin = false;
        this.contextMenuStrip_List.Size = new System.Drawing.Size(170, 120);
        // 
        // cmAdd
        // 
        this.cmAdd.Name = StringTable.GetString(422720514);
        this.cmAdd.ShortcutKeyDisplayString = string.Empty;
        this.cmAdd.Size = new System.Drawing.Size(169, 22);
        this.cmAdd.Text = StringTable.GetString(422722358);
        this.cmAdd.Click += new System.EventHandler(this.cmAdd_Click);
        // 
        // cmRename
        // 
        this.cmRename.Name = StringTable.GetString(422720570);
        this.cmRename.ShortcutKeyDisplayString = string.Empty;
        this.cmRename.Size = new System.Drawing.Size(169, 22);
        this.cmRename.Text = StringTable.GetString(422722382);
        this.cmRename.Click += new System.EventHandler(this.cmRename_Click);
        // 
        // cmDelete
        // 
        this.cmDelete.Name = StringTable.GetString(422720607);
        this.cmDelete.ShortcutKeyDisplayString = string.Empty;
        this.cmDelete.Size = new System.Drawing.Size(169, 22);
        this.cmDelete.Text = StringTable.GetString(422722457);
        this.cmDelete.Click += new System.EventHandler(this.cmDelete_Click);
        // 
        // cmSeparator
        // 
        this.cmSeparator.Name = StringTable.GetString(422720628);
        this.cmSeparator.Size = new System.Drawing.Size(166, 6);
        // 
        // cmShowHotkeys
        // 
        this.cmShowHotkeys.Name = StringTable.GetString(422720618);
        this.cmShowHotkeys.Size = new System.Drawing.Size(169, 22);
        this.cmShowHotkeys.Text = StringTable.GetString(422721777);
        this.cmShowHotkeys.Click += new System.EventHandler(this.cmShowHotkeys_Click);
        // 
        // cmShowBuiltIn
        // 
        this.cmShowBuiltIn.Name = StringTable.GetString(422720702);
        this.cmShowBuiltIn.Size = new System.Drawing.Size(169, 22);
        this.cmShowBuiltIn.Text = StringTable.GetString(422721800);
        this.cmShowBuiltIn.Click += new System.EventHandler(this.cmShowBuiltIn_Click);
        // 
        // pSettings
        // 
        this.pSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.pSettings.Controls.Add(this.lTrackingHint);
        this.pSettings.Controls.Add(this.cbTracking);
        this.pSettings.Controls.Add(this.lYHint);
        this.pSettings.Controls.Add(this.lXHint);
        this.pSettings.Controls.Add(this.lXHeader);
        this.pSettings.Controls.Add(this.lYHeader);
        this.pSettings.Controls.Add(this.lWidthHeader);
        this.pSettings.Controls.Add(this.lHeightHeader);
        this.pSettings.Controls.Add(this.pX);
        this.pSettings.Controls.Add(this.cbUseX);
        this.pSettings.Controls.Add(this.cbUseWidth);
        this.pSettings.Controls.Add(this.pY);
        this.pSettings.Controls.Add(this.pWidth);
        this.pSettings.Controls.Add(this.cbUseHeight);
        this.pSettings.Controls.Add(this.pHeight);
        this.pSettings.Controls.Add(this.cbUseY);
        this.pSettings.Location = new System.Drawing.Point(182, 106);
        this.pSettings.Name = StringTable.GetString(422720735);
        this.pSettings.Size = new System.Drawing.Size(454, 410);
        this.pSettings.TabIndex = 2;
        this.pSettings.Visible = false;
        // 
        // lTrackingHint
        // 
        this.lTrackingHint.AutoSize = true;
        this.lTrackingHint.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
        this.lTrackingHint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lTrackingHint.Location = new System.Drawing.Point(23, 396);
        this.lTrackingHint.Name = StringTable.GetString(422720717);
        this.lTrackingHint.Size = new System.Drawing.Size(378, 13);
        this.lTrackingHint.TabIndex = 13;
        this.lTrackingHint.Text = StringTable.GetString(422720763);
        // 
        // cbTracking
        // 
        this.cbTracking.AutoSize = true;
        this.cbTracking.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cbTracking.Location = new System.Drawing.Point(7, 379);
        this.cbTracking.Name = StringTable.GetString(422720813);
        this.cbTracking.Size = new System.Drawing.Size(120, 17);
        this.cbTracking.TabIndex = 12;
        this.cbTracking.Text = StringTable.GetString(422720838);
        this.cbTracking.UseVisualStyleBackColor = true;
        // 
        // lYHint
        // 
        this.lYHint.AutoSize = true;
        this.lYHint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lYHint.Location = new System.Drawing.Point(40, 148);
        this.lYHint.Name = StringTable.GetString(422720893);
        this.lYHint.Size = new System.Drawing.Size(148, 13);
        this.lYHint.TabIndex = 6;
        this.lYHint.Text = StringTable.GetString(422720875);
        // 
        // lXHint
        // 
        this.lXHint.AutoSize = true;
        this.lXHint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lXHint.Location = new System.Drawing.Point(40, 42);
        this.lXHint.Name = StringTable.GetString(422720949);
        this.lXHint.Size = new System.Drawing.Size(149, 13);
        this.lXHint.TabIndex = 2;
        this.lXHint.Text = StringTable.GetString(422720931);
        // 
        // pHotkey
        // 
        this.pHotkey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.pHotkey.Controls.Add(this.lWarning);
        this.pHotkey.Controls.Add(this.pbWarning);
        this.pHotkey.Controls.Add(this.bClearHotkey);
        this.pHotkey.Controls.Add(this.lHotkey);
        this.pHotkey.Controls.Add(this.lHotkeyHint);
        this.pHotkey.Controls.Add(this.tHotkey);
        this.pHotkey.Controls.Add(this.lHotkeyHint2);
        this.pHotkey.Location = new System.Drawing.Point(182, 32);
        this.pHotkey.Name = StringTable.GetString(422720974);
        this.pHotkey.Size = new System.Drawing.Size(454, 73);
        this.pHotkey.TabIndex = 1;
        this.pHotkey.Visible = false;
        // 
        // lWarning
        // 
        this.lWarning.ForeColor = System.Drawing.Color.Red;
        this.lWarning.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.lWarning.Location = new System.Drawing.Point(74, 58);
        this.lWarning.Name = StringTable.GetString(422720999);
        this.lWarning.Size = new System.Drawing.Size(349, 13);
        this.lWarning.TabIndex = 5;
        // 
        // pbWarning
        // 
        this.pbWarning.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetString(422720019))));
        this.pbWarning.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.pbWarning.Location = new System.Drawing.Point(264, 22);
        this.pbWarning.Name = StringTable.GetString(422720011);
        this.pbWarning.Size = new System.Drawing.Size(21, 21);
        this.pbWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        this.pbWarning.TabIndex = 12;
        this.pbWarning.TabStop = false;
        // 
        // bClearHotkey
        // 
        this.bClearHotkey.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.bClearHotkey.Location = new System.Drawing.Point(289, 0);
        this.bClearHotkey.Name = StringTable.GetString(422720057);
        this.bClearHotkey.Size = new System.Drawing.Size(75, 23);
        this.bClearHotkey.TabIndex = 2;
        this.bClearHotkey.Text = StringTable.GetString(422720087);
        this.bClearHotkey.UseVisualStyleBackColor = true;
        this.bClearHotkey.Click += new System.EventHandler(this.bClearHotkey_Click);
        // 
        // tHotkey
        // 
        this.tHotkey.Location = new System.Drawing.Point(74, 2);
        this.tHotkey.Name = StringTable.GetString(422720090);
        this.tHotkey.SetHotkeyCode(0);
        this.tHotkey.SetText(StringTable.GetString(422718959));
        this.tHotkey.Size = new System.Drawing.Size(210, 20);
        this.tHotkey.TabIndex = 1;
        this.tHotkey.Text = StringTable.GetString(422718959);
        this.tHotkey.Leave += new System.EventHandler(this.tHotkey_Leave);
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(639, 524);
        this.Controls.Add(this.pHotkey);
        this.Controls.Add(this.pSettings);
        this.Controls.Add(this.dataGridView);
        this.Controls.Add(this.MainMenu);
        this.Font = new System.Drawing.Font(StringTable.GetString(422717822), 8F);
        this.MainMenuStrip = this.MainMenu;
        this.Name = StringTable.GetString(422720112);
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = StringTable.GetString(422717111);
        this.Activated += new System.EventHandler(this.MainForm_Activated);
        this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
        this.Shown += new System.EventHandler(this.MainForm_Shown);
        this.pXAnchor.ResumeLayout(false);
        this.pXAnchor.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nXPercent)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nWidthPercent)).EndInit();
        this.pX.ResumeLayout(false);
        this.pX.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nXPixels)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nXStep)).EndInit();
        this.pWidth.ResumeLayout(false);
        this.pWidth.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nWidthPixels)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nWidthStep)).EndInit();
        this.pHeight.ResumeLayout(false);
        this.pHeight.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nHeightPixels)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nHeightStep)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nHeightPercent)).EndInit();
        this.pY.ResumeLayout(false);
        this.pY.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nYPixels)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nYStep)).EndInit();
        this.pYAnchor.ResumeLayout(false);
        this.pYAnchor.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nYPercent)).EndInit();
        this.MainMenu.ResumeLayout(false);
        this.MainMenu.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
        this.contextMenuStrip_List.ResumeLayout(false);
        this.pSettings.ResumeLayout(false);
        this.pSettings.PerformLayout();
        this.pHotkey.ResumeLayout(false);
        this.pHotkey.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /*********************************************
    Function for Layout (1)
    *********************************************/
	private void MainForm_Shown(object sender, EventArgs e)
    {
        // The localizer must exist and have its language set before any message below asks it for
        // text.
        localizer = new ControlTextLocalizer(StringTable.GetString(422720102));
        localizer.SetLanguage(AppSettings.language);

        // On a failed file check the message is shown and the return stops startup, so no hotkeys,
        // entries or child forms are created and filesVerified stays false.
        filesVerified = VerifyFiles();
		if (!filesVerified) {
			MessageBox.Show(localizer.GetText(StringTable.GetString(422720130), false), localizer.GetText(StringTable.GetString(422716722), false), MessageBoxButtons.OK, MessageBoxIcon.Error);
			Application.Exit();
			return;
		}

		// Any release mode other than Live and LiveTest falls through to the third address.
		if      (releaseChannel == LicenseForm.LicenseMode.Live)     websiteUrl = StringTable.GetString(422719483);
		else if (releaseChannel == LicenseForm.LicenseMode.LiveTest) websiteUrl = StringTable.GetString(422718579);
		else websiteUrl = StringTable.GetString(422718705);

        // The menu item and the context-menu item for each option are kept checked in step, here
        // and in their click handlers.
        if (AppSettings.showHotkeys == 1) {
            dataGridView.Columns[1].Visible = true;
            mShowHotkeys.Checked = true;
            cmShowHotkeys.Checked = true;
        }
        if (AppSettings.showBuiltIn == 1) {
            mShowBuiltIn.Checked = true;
            cmShowBuiltIn.Checked = true;
        }

		// Create start with Windows key if required and remove if not. Changes have to be in the Run key of the current user.
		if (AppSettings.startWithWindows == 1) {
			mStartWithWindows.Checked = true;
			// The value written is the current executable path; clearing the option only takes
			// effect here, at the next start.
			Registry.SetValue(Registry.CurrentUser + StringTable.GetString(422720165), StringTable.GetString(422717386), Application.ExecutablePath);
		} else {
			// CreateSubKey opens the key writable, creating it if absent; DeleteValue throws when
			// no such value exists, and the empty catch ignores that.
			RegistryKey rk = null;
            try {
            	rk = Registry.CurrentUser.CreateSubKey(StringTable.GetString(422720240));
            	rk.DeleteValue(StringTable.GetString(422717386));
			} catch(Exception) {
        	} finally {
            if(rk != null)
                rk.Close();
			}
		}

        // The picker gets the grid and reports a chosen window through OnWindowPicked; its
        // visibility switches hotkeys off and on.
        windowPicker = new WindowPickerForm(dataGridView);
        windowPicker.AddSelectionHandler(new WindowPickerForm.SelectionHandler(OnWindowPicked));
        windowPicker.VisibleChanged += new EventHandler(windowPicker_VisibleChanged);
        WindowSnapper.OwnerControl = this;

        // The registry is bound to this window's handle, so hotkey messages reach WndProc; it must
        // exist before loading, because loading registers each entry's hotkey.
        hotKeys = new HotKeyRegistry(this.Handle);
        hotKeys.AddHandler(new HotKeyRegistry.HotKeyHandler(OnHotKey));

        int savedFlag = 0;
        try {
            // Registry.GetValue returns null when the key is missing, and casting null to int
            // throws; the catch then leaves the flag at 0.
            savedFlag = (int)Registry.GetValue(Registry.CurrentUser + StringTable.GetString(422720268), StringTable.GetString(422720325), 0);
        } catch (Exception) {
        }
        // With the flag at 1 entries are read from the first key path and copied to the second
        // with SaveToRegistry; otherwise the second path is read directly.
        if (savedFlag == 1) {
            LoadFromRegistry(StringTable.GetString(422720373));
            SaveToRegistry(StringTable.GetString(422720399));
        } else {
            LoadFromRegistry(StringTable.GetString(422720399));
        }

        // Fall back to the default list when too few entries were stored
        rowCount = dataGridView.Rows.Count;
        // Fewer than 36 rows triggers up to three rebuilds from the fallback file, each clearing
        // entries and hotkeys, waiting one second and importing again. A rebuild yielding 50 or
        // more rows stops the loop; for example 40 rows after the first attempt still causes a
        // second and third. Whatever the last attempt produced is then saved.
        if (rowCount < 36) {
            for (int attempt = 1; attempt <= 3; attempt++) {
                ClearEntries();
                Thread.Sleep(1000);
                try {
                    // An end section of uint.MaxValue makes the import read sections 1, 2, 3 and
                    // so on until one has all three names empty; errors from the file are ignored
                    // so the next attempt can run.
                    ImportFromFile(Application.StartupPath + StringTable.GetString(422720468), false, 1u, uint.MaxValue, 0);
                } catch (Exception) {
                }
                rowCount = dataGridView.Rows.Count;
                if (rowCount >= 50) break;
            }
            SaveToRegistry(StringTable.GetString(422720399));
        }

        // The license form is created after the entries exist; its status callback may arrive on
        // another thread, which OnLicenseStatusChanged handles by re-posting itself.
        licenseForm = new LicenseForm(productId, channelId, localizer.GetLanguageIndex(), new Version(Application.ProductVersion), StringTable.GetString(422717005), this, releaseChannel);
        licenseForm.AddStatusChangedHandler(new LicenseForm.StatusChangedHandler(OnLicenseStatusChanged));
        licenseForm.StartLicenseCheck();

        // Remind-later is wired to ExitForUpdate, which ends the application.
        updateReminder = new UpdateReminderForm(productId, channelId, new Version(Application.ProductVersion), StringTable.GetString(422720453), StringTable.GetString(422720508), this, releaseChannel);
        updateReminder.AddUpdateRequestedHandler(new UpdateReminderForm.UpdateRequestedHandler(OnUpdateRequested));
        updateReminder.AddRemindLaterHandler(new UpdateReminderForm.RemindLaterHandler(ExitForUpdate));

        // The always-on-top choice is applied to all three windows together.
        if (AppSettings.alwaysOnTop == 1) {
            mAlwaysOnTop.Checked = true;
            TopMost = licenseForm.TopMost = updateReminder.TopMost = true;
        }

		// With no current entry, ApplyBuiltInVisibility only sets row visibility and returns
		// before touching the editor.
		currentSnapper = null;
		ApplyBuiltInVisibility();

        // Checking a language item raises its CheckedChanged handler, which calls ApplyLanguage;
        // this is where the first translation happens, and it needs licenseForm and updateReminder
        // created above.
        if (AppSettings.language == 1) {
            mLanguageSimplifiedChinese.Checked = true;
        } else if (AppSettings.language == 2) {
            mLanguageTraditionalChinese.Checked = true;
        } else {
            mLanguageEnglish.Checked = true;
        }

        // The validator runs when a new key is typed into the hotkey box; Enter in the box returns
        // focus to the grid.
        tHotkey.AddValidator(new HotkeyTextBox.KeyChangeValidator(OnHotkeyChanging));
        tHotkey.AddEnterHandler(new HotkeyTextBox.EnterPressedHandler(OnHotkeyEnterPressed));
        // Hotkeys are enabled only after every form and handler they can reach exists.
        hotKeys.SetEnabled(true);

        if (!showOnStart) {
            this.Visible = false;
        }
        mainWindowHandle = this.Handle;
        // Setting the current cell raises SelectionChanged, which loads the last entry into the
        // editor.
        if (dataGridView.Rows.Count > 0) {
            dataGridView.CurrentCell = dataGridView.Rows[dataGridView.Rows.Count - 1].Cells[0];
        }
        dataGridView.Focus();
    }

	/*********************************************
	Function for Form
	*********************************************/

    //Intercept hotkey messages
    protected override void WndProc(ref Message m) {
        // The base handler runs first; only WM_HOTKEY is then forwarded, with WParam carrying the
        // id of the pressed hotkey.
        base.WndProc(ref m);

        if (m.Msg == NativeMethods.WM_HOTKEY) {
            hotKeys.Dispatch(m.WParam.ToInt32());
        }
    }

    /// <summary>
    /// Runs the action of the entry whose hotkey was pressed, checked in a fixed order: recording
    /// in the hotkey box, showing the window, the license, usage counting, capture, picking and
    /// finally snapping.
    /// </summary>
    private void OnHotKey(object state)
    {
        if (state == null) return;
        WindowSnapper snapper = (WindowSnapper)state;

        // While the hotkey box has focus the press is treated as recording: a combination already
        // owned by another entry shows a warning naming that entry, and nothing else happens.
        if (tHotkey.Focused) {
            if (snapper.HotkeyText != tHotkey.GetSavedText()) {
                lWarning.Text = string.Format(StringTable.GetString(422719491), snapper.HotkeyText, localizer.GetText(StringTable.GetString(422719549), false), snapper.Names[AppSettings.language]);
            }
            return;
        }
        // The show-window action works even without a license and toggles the form through
        // ShowMainWindow(true).
        if (snapper.Action == WindowSnapper.SnapAction.ShowMainWindow) {
            ShowMainWindow(true);
            return;
        }
        // Every other action requires a license; without one the main window and the license form
        // are shown instead.
        if (!licenseForm.IsLicensed()) {
            ShowMainWindow(false);
            licenseForm.Show();
            return;
        }
        if (countUsage) {
            usageCount++;
            licenseForm.GetLicenseManager().SetUsageCount(usageCount.ToString());
        }

        if (snapper.Action == WindowSnapper.SnapAction.AddWindow) {
            NativeMethods.WindowPlacement placement = default(NativeMethods.WindowPlacement);
            placement.Length = Marshal.SizeOf(placement);
            NativeMethods.GetWindowPlacement(NativeMethods.GetForegroundWindow(), ref placement);
            // Only a foreground window in the normal show state (ShowCmd 1, SW_SHOWNORMAL) is
            // captured; a maximized or minimized one ends the action.
            if (placement.ShowCmd != 1) return;

            WindowSnapper captured = new WindowSnapper();
            // A captured entry uses all four values; its anchors keep the defaults of a new
            // WindowSnapper, which ReadWindowGeometry uses to compute the offsets.
            captured.UseX = captured.UseY = captured.UseWidth = captured.UseHeight = true;
            ReadWindowGeometry(ref captured, NativeMethods.GetForegroundWindow());
            // The form is made visible before AddEntry so the new row can be selected and put into
            // name editing.
            this.Visible = true;
            AddEntry(captured, true);
            ShowMainWindow(false);
            return;
        }
        if (snapper.Action == WindowSnapper.SnapAction.PickWindow) {
            NativeMethods.WindowPlacement placement = default(NativeMethods.WindowPlacement);
            placement.Length = Marshal.SizeOf(placement);
            NativeMethods.GetWindowPlacement(NativeMethods.GetForegroundWindow(), ref placement);
            // The picker accepts only a foreground window in the normal show state, as with
            // capture above.
            if (placement.ShowCmd != 1) return;

            windowPicker.SetTargetWindow(NativeMethods.GetForegroundWindow());
            windowPicker.Show();
            return;
        }

        // Pending editor changes are written into the current user entry first, so a snap while
        // the form is active uses what is on screen.
        if (!snapper.BuiltIn && isActive) StoreEditor(ref currentSnapper);
        snapper.Snap();
    }

    /// <summary>
    /// Reacts to license status reports, possibly from another thread, by prompting for a license
    /// or by setting up usage counting.
    /// </summary>
    private void OnLicenseStatusChanged(LicenseForm.LicenseStatus status)
    {
        if (this.InvokeRequired) {
            this.BeginInvoke(new Action<LicenseForm.LicenseStatus>(OnLicenseStatusChanged), new object[] { status });
            return;
        }
        rowCount = dataGridView.Rows.Count;
        if (!licenseForm.IsLicensed()) {
            // Expired-trial statuses show the license form on every report; other unlicensed
            // statuses show it only once, through licensePromptShown.
            if (status == LicenseForm.LicenseStatus.TrialExpired || status == LicenseForm.LicenseStatus.TrialExpiredNoMoreRenewal) {
                ShowMainWindow(false);
                licenseForm.Show();
                return;
            }
            if (!licensePromptShown) {
                licensePromptShown = true;
                ShowMainWindow(false);
                licenseForm.Show();
                return;
            }
        } else {
            if (licenseForm.GetLicenseManager().IsUsageCounting()) {
                countUsage = true;
                // The stored count is read once; TryParse yields 0 for unreadable text, and any
                // value of 0 or below is written back as 0.
                if (usageCount == -1) {
                    int.TryParse(licenseForm.GetLicenseManager().GetUsageCount(), out usageCount);
                    if (usageCount <= 0) {
                        usageCount = 0;
                        licenseForm.GetLicenseManager().SetUsageCount(usageCount.ToString());
                    }
                }
            } else {
                countUsage = false;
            }
            licensePromptShown = false;
        }
    }

    /// <summary>
    /// Marshals to the UI thread through UiAction, then shows the main window together with the
    /// update reminder.
    /// </summary>
    private void OnUpdateRequested()
    {
        if (this.InvokeRequired) {
            this.BeginInvoke(new UiAction(OnUpdateRequested));
            return;
        }
        ShowMainWindow(false);
        updateReminder.Show();
    }

    private void ExitForUpdate()
    {
        Application.Exit();
    }

    /// <summary>
    /// Validator for a newly typed hotkey; it returns true in every case, and the result is
    /// expressed through the box text instead. ApplyHotkey returns false both when the new code
    /// cannot be registered and when it equals the current code, and either way the box goes back
    /// to its saved text; on success the grid's hotkey cell shows the new text.
    /// </summary>
    private bool OnHotkeyChanging(int hotkeyCode, string hotkeyText)
    {
        if (currentSnapper == null) return true;
        lWarning.Text = string.Empty;
        if (!ApplyHotkey(ref currentSnapper, hotkeyCode, hotkeyText)) {
            tHotkey.RestoreSavedText();
        } else {
            dataGridView.CurrentRow.Cells[1].Value = currentSnapper.HotkeyText;
        }
        return true;
    }

    private void OnHotkeyEnterPressed()
    {
        dataGridView.Focus();
    }

    /// <summary>
    /// Fills the picked window's geometry into the entry, selects its row and shows it again so the
    /// editor reflects the new values.
    /// </summary>
    private void OnWindowPicked(WindowSnapper snapper, IntPtr window)
    {
        ReadWindowGeometry(ref snapper, window);
        if (SelectEntry(snapper)) ShowEntry(snapper);
        if (this.Visible) ShowMainWindow(false);
    }

    private void windowPicker_VisibleChanged(object sender, EventArgs e)
    {
        // Hotkeys are off while the picker is visible, so no hotkey action runs during picking.
        if (windowPicker.Visible) {
            hotKeys.SetEnabled(false);
            return;
        }
        hotKeys.SetEnabled(true);
    }

    /// <summary>
    /// Computes an entry's offsets, size and percentages from a window's normal position. For X,
    /// Anchor.Top and Bottom mean the horizontal center; for Y, Left and Right mean the vertical
    /// center. Example: normal rectangle 100,50 to 900,650 gives an 800 by 600 window; a center X
    /// anchor yields XOffset 100 + 400 = 500 and a Bottom Y anchor yields YOffset 50 + 600 = 650.
    /// </summary>
    private void ReadWindowGeometry(ref WindowSnapper snapper, IntPtr window)
    {
        NativeMethods.WindowPlacement placement = default(NativeMethods.WindowPlacement);
        placement.Length = Marshal.SizeOf(placement);
        NativeMethods.GetWindowPlacement(window, ref placement);

        // The working area of the screen holding the window is the base for all four percentages.
        Rectangle workingArea = Screen.FromHandle(window).WorkingArea;
        int screenWidth = workingArea.Width;
        int screenHeight = workingArea.Height;
        int screenLeft = workingArea.Left;
        int screenTop = workingArea.Top;
        // The placement rectangle holds right/bottom in its Width/Height
        int windowWidth = placement.NormalPosition.Width - placement.NormalPosition.Left;
        int windowHeight = placement.NormalPosition.Height - placement.NormalPosition.Top;

        snapper.XOffset = placement.NormalPosition.Left;
        snapper.YOffset = placement.NormalPosition.Top;
        if (snapper.XAnchor == WindowSnapper.Anchor.Top || snapper.XAnchor == WindowSnapper.Anchor.Bottom) {
            snapper.XOffset += windowWidth / 2;
        } else if (snapper.XAnchor == WindowSnapper.Anchor.Right) {
            snapper.XOffset += windowWidth;
        }
        if (snapper.YAnchor == WindowSnapper.Anchor.Left || snapper.YAnchor == WindowSnapper.Anchor.Right) {
            snapper.YOffset += windowHeight / 2;
        } else if (snapper.YAnchor == WindowSnapper.Anchor.Bottom) {
            snapper.YOffset += windowHeight;
        }
        snapper.Width = placement.NormalPosition.Width - placement.NormalPosition.Left;
        snapper.Height = placement.NormalPosition.Height - placement.NormalPosition.Top;
        // Offsets are measured from the working area's left and top, sizes are not: with a working
        // area at 0,0 of 1920 by 1040, XOffset 500 gives 26.04 percent and width 800 gives 41.67
        // percent.
        snapper.XPercent = (decimal)(snapper.XOffset - screenLeft) / (decimal)screenWidth * 100m;
        snapper.YPercent = (decimal)(snapper.YOffset - screenTop) / (decimal)screenHeight * 100m;
        snapper.WidthPercent = (decimal)snapper.Width / (decimal)screenWidth * 100m;
        snapper.HeightPercent = (decimal)snapper.Height / (decimal)screenHeight * 100m;
    }

    /// <summary>
    /// With allowHide set and the form active, visible and focusable, the call hides it and the
    /// license form, so repeated calls toggle; otherwise it restores the form to normal and brings
    /// it to the foreground.
    /// </summary>
    private void ShowMainWindow(bool allowHide)
    {
        if (allowHide && isActive && this.Visible && this.CanFocus) {
            WindowState = FormWindowState.Normal;
            this.Hide();
            licenseForm.Hide();
            return;
        }
        if (!this.IsDisposed) {
            WindowState = FormWindowState.Normal;
            this.Visible = true;
            NativeMethods.SetForegroundWindow(this.Handle);
        }
    }

    /// <summary>
    /// Showing the form does not activate it; ShowMainWindow brings it forward explicitly with
    /// SetForegroundWindow.
    /// </summary>
    protected override bool ShowWithoutActivation {
        get {
            return true;
        }
    }

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // A close by the user (close box or system menu) only hides the window so the hotkeys keep
        // working; other reasons, such as Application.Exit, go on to save.
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            WindowState = FormWindowState.Normal;
            Hide();
			return;
        }
        // Nothing is saved after a failed file check. The order matters: StoreEditor puts unsaved
        // editor values into the entry before the entries are written.
        if (filesVerified) {
            StoreEditor(ref currentSnapper);
            SaveToRegistry(StringTable.GetString(422720373));
            SaveWindowBounds();
            SyncTopMost();
            // If the startup file is missing, the start-with-Windows setting is cleared before
            // settings are saved.
            if (IsStartupFileMissing()) {
                AppSettings.startWithWindows = 0;
            }
            AppSettings.SaveSettings();
            if (usageCount > -1) {
                licenseForm.GetLicenseManager().SaveUsage();
            }
        }
    }

    private void MainForm_FormClosed(object sender, FormClosedEventArgs e) {
        isClosed = true;
    }

    private bool IsStartupFileMissing()
    {
        if (File.Exists(Application.StartupPath + StringTable.GetString(422719520))) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// When maximized or minimized, RestoreBounds holds the normal rectangle, which is what gets
    /// saved.
    /// </summary>
    private void SaveWindowBounds()
    {
        AppSettings.windowState = (int)WindowState;
        if (WindowState == FormWindowState.Maximized || WindowState == FormWindowState.Minimized) {
            Rectangle bounds = RestoreBounds;
            AppSettings.windowLeft = bounds.Left;
            AppSettings.windowTop = bounds.Top;
            AppSettings.windowWidth = bounds.Width;
            AppSettings.windowHeight = bounds.Height;
        } else {
            // 10000 is the off-screen left edge set in the constructor; it means the form was
            // never activated, so the previously saved left edge is kept.
            if (this.Left != 10000) {
                AppSettings.windowLeft = this.Left;
            }
            AppSettings.windowTop = this.Top;
            AppSettings.windowWidth = this.Width;
            AppSettings.windowHeight = this.Height;
        }
        // The picker's bounds are saved together with the main window's.
        AppSettings.dialogLeft = windowPicker.Left;
        AppSettings.dialogTop = windowPicker.Top;
        AppSettings.dialogWidth = windowPicker.Width;
        AppSettings.dialogHeight = windowPicker.Height;
    }

    private void MainForm_Activated(object sender, EventArgs e)
    {
        isActive = true;
        // On the first activation the saved state and left edge are applied; a saved minimized
        // state is turned into normal.
        if (isFirstActivation) {
            isFirstActivation = false;
            if (AppSettings.windowState == (int)FormWindowState.Minimized) {
                WindowState = FormWindowState.Normal;
            } else {
                WindowState = (FormWindowState)AppSettings.windowState;
            }
            this.Left = AppSettings.windowLeft;
        }
        // Focus is passed on to an open child window, checked in the order picker, license form,
        // update reminder.
        if (windowPicker.Visible) {
            windowPicker.Activate();
            return;
        }
        if (licenseForm.Visible) {
            licenseForm.Focus();
            return;
        }
        if (updateReminder.Visible) {
            updateReminder.Focus();
        }
    }

    private void MainForm_Deactivate(object sender, EventArgs e)
    {
        isActive = false;
        lWarning.Text = string.Empty;
        // A half-entered hotkey is reverted before the editor is stored, so only a complete key
        // can reach the entry.
        if (!tHotkey.HasValidText()) tHotkey.RestoreSavedText();
        if (!isClosed) StoreEditor(ref currentSnapper);
    }

	/*********************************************
	Functions for Other Objects
	*********************************************/

    private void tHotkey_Leave(object sender, EventArgs e)
    {
        lWarning.Text = string.Empty;
    }

    private void mShow_Click(object sender, EventArgs e)
    {
        ShowMainWindow(true);
    }

    private void mExit_Click(object sender, EventArgs e)
    {
        Application.Exit();
    }

    /// <summary>
    /// A new entry goes right below the selected row, or to the top when nothing is selected.
    /// </summary>
    private void mAdd_Click(object sender, EventArgs e)
    {
        AddEntry(new WindowSnapper(), false);
    }

    private void mRename_Click(object sender, EventArgs e)
    {
        // Renaming starts editing the current cell, which is the name cell for rows made current
        // by this code.
        if (currentSnapper == null) return;
        dataGridView.BeginEdit(true);
    }

    private void mDelete_Click(object sender, EventArgs e)
    {
        // ConfirmDelete refuses null and built-in entries. RemoveEntry runs before the row goes
        // away, so its visible-row count still includes it; removing the row changes the selection
        // and loads the next entry.
        if (ConfirmDelete())		//confirm
        {
            RemoveEntry(currentSnapper);
            dataGridView.Rows.RemoveAt(dataGridView.SelectedRows[0].Index);
        }
    }

    /// <summary>
    /// Moves the selected row one place up; with built-in rows hidden it swaps with the nearest
    /// user row above, leaving hidden built-in rows where they are.
    /// </summary>
    private void mMoveUp_Click(object sender, EventArgs e)
    {
        if (dataGridView.SelectedRows.Count == 0) return;

        DataGridViewRow row = null;
        DataGridViewRow selectedRow = dataGridView.SelectedRows[0];
        int selectedIndex = selectedRow.Index;

        if (mShowBuiltIn.Checked)
        {
            // With all rows shown the row above is removed and reinserted below: selected at 5,
            // the row from 4 is removed (selected shifts to 4) and reinserted at 5.
            if ( selectedIndex - 1 < 0 ) return;
            isMovingRows = true;

            row = dataGridView.Rows[selectedIndex - 1];
            dataGridView.Rows.Remove(row);

            dataGridView.Rows.Insert(selectedIndex, row);

            DataGridViewCell currentCell = dataGridView.CurrentCell;
            // Resetting the current cell to null and back makes the grid select the moved row
            // again at its new index.
            dataGridView.CurrentCell = null;
            dataGridView.CurrentCell = currentCell;
        }
        else
        {
            // Example with built-ins hidden: selected S at 7, user row A at 4, built-ins at 5 and
            // 6. Removing A and S, inserting S at 4 and A at 7 gives S, built-ins, A.
            row = FindPreviousRow(selectedRow.Index);
            if (row == null) return;
            isMovingRows = true;

            dataGridView.SelectedCells[0].Selected = false;

            int rowIndex = row.Index;
            int selectedRowIndex = selectedRow.Index;
            dataGridView.Rows.Remove(row);
            dataGridView.Rows.Remove(selectedRow);
            dataGridView.Rows.Insert(rowIndex, selectedRow);
            dataGridView.Rows.Insert(selectedRowIndex, row);
		    dataGridView.CurrentCell = selectedRow.Cells[0];
        }

        // The flag is cleared only after all removals and insertions, so SelectionChanged sees
        // none of the intermediate selections.
        isMovingRows = false;
    }

    private void mMoveDown_Click(object sender, EventArgs e)
    {
        if (dataGridView.SelectedRows.Count == 0) return;

        DataGridViewRow row = null;
        DataGridViewRow selectedRow = dataGridView.SelectedRows[0];
        int selectedIndex = selectedRow.Index;

        if (mShowBuiltIn.Checked)
        {
            // With all rows shown the row below is removed and reinserted above: selected at 5,
            // the row from 6 is reinserted at 5 and the selection ends at 6.
            if (selectedIndex + 1 >= dataGridView.Rows.Count) return;
            isMovingRows = true;

            row = dataGridView.Rows[selectedIndex + 1];
            dataGridView.Rows.Remove(row);

            dataGridView.Rows.Insert(selectedIndex, row);

            DataGridViewCell currentCell = dataGridView.CurrentCell;
            dataGridView.CurrentCell = null;
            dataGridView.CurrentCell = currentCell;
        }
        else
        {
            // Example with built-ins hidden: selected S at 4, user row A at 7, built-ins at 5 and
            // 6. After both removals A is inserted at 4 and S at 7, swapping only the two user
            // rows.
            row = FindNextRow(selectedRow.Index);
            if (row == null) return;
            isMovingRows = true;

            dataGridView.SelectedCells[0].Selected = false;

            int rowIndex = row.Index;
            int selectedRowIndex = selectedRow.Index;
            dataGridView.Rows.Remove(row);
            dataGridView.Rows.Remove(selectedRow);
            dataGridView.Rows.Insert(selectedRowIndex, row);
            dataGridView.Rows.Insert(rowIndex, selectedRow);
		    dataGridView.CurrentCell = selectedRow.Cells[0];
        }

        isMovingRows = false;
    }

    /// <summary>
    /// The suggested file name comes from a localized pattern filled with the current time;
    /// ExportToFile writes every row, built-in ones included.
    /// </summary>
    private void mExport_Click(object sender, EventArgs e)
    {
        SaveFileDialog dlg = new SaveFileDialog();
        dlg.Title = string.Format(StringTable.GetString(422719579), appTitle.TrimEnd(new char[] { }), localizer.GetText(StringTable.GetString(422719563), false));
        dlg.FileName = string.Format(localizer.GetText(StringTable.GetString(422719590), false), DateTime.Now.ToString(StringTable.GetString(422719647)));
        dlg.DefaultExt = StringTable.GetString(422719630);
        dlg.Filter = StringTable.GetString(422719667);
        dlg.CheckFileExists = false;
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            ExportToFile(dlg.FileName);
        }
    }

    /// <summary>
    /// Importing replaces the whole list, so the user confirms first; ImportFromFile rejects a file
    /// with the wrong version before clearing anything.
    /// </summary>
    private void mImport_Click(object sender, EventArgs e)
    {
        string sCaption = string.Format(StringTable.GetString(422719579), appTitle.TrimEnd(new char[] { }), localizer.GetText(StringTable.GetString(422719660), false));
        if (MessageBox.Show(localizer.GetText(StringTable.GetString(422719687), false), sCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Cancel) return;

        OpenFileDialog dlg = new OpenFileDialog();
        dlg.Title = sCaption;
        dlg.DefaultExt = StringTable.GetString(422719630);
        dlg.Filter = StringTable.GetString(422719667);
        dlg.CheckFileExists = true;
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            ImportFromFile(dlg.FileName, true, 1u, uint.MaxValue, 0);
        }
        // Visibility and texts are refreshed even when the dialog was cancelled, so imported
        // built-in rows follow the option and names appear in the current language.
        ApplyBuiltInVisibility();
        ApplyLanguage();
    }

    /// <summary>
    /// In the normal window state the form widens or narrows by the hotkey column's width, e.g. 640
    /// plus 70 gives 710. If left plus width then exceeds the working area width (1300 + 710 &gt;
    /// 1920), the form shifts left to 1920 - 710 = 1210.
    /// </summary>
    private void mShowHotkeys_Click(object sender, EventArgs e)
    {
        mShowHotkeys.Checked = cmShowHotkeys.Checked = !mShowHotkeys.Checked;
        if (WindowState == FormWindowState.Normal) {
            if (mShowHotkeys.Checked) {
                dataGridView.Columns[1].Visible = true;
                this.Width += dataGridView.Columns[1].Width;
                Screen screen = Screen.FromHandle(this.Handle);
                if (this.Left + this.Width > screen.WorkingArea.Width) {
                    this.Left = screen.WorkingArea.Width - this.Width;
                }
            } else {
                this.Width -= dataGridView.Columns[1].Width;
                dataGridView.Columns[1].Visible = false;
            }
        } else {
            // When maximized or minimized only the column's visibility changes.
            dataGridView.Columns[1].Visible = mShowHotkeys.Checked;
        }
        if (mShowHotkeys.Checked) {
            AppSettings.showHotkeys = 1;
            return;
        }
        AppSettings.showHotkeys = 0;
    }

    private void mShowBuiltIn_Click(object sender, EventArgs e)
    {
        mShowBuiltIn.Checked = cmShowBuiltIn.Checked = !mShowBuiltIn.Checked;
        if (mShowBuiltIn.Checked) {
            AppSettings.showBuiltIn = 1;
        } else {
            AppSettings.showBuiltIn = 0;
        }
        ApplyBuiltInVisibility();
    }

    /// <summary>
    /// Rows of built-in entries follow the show-built-in option; user rows are always
    /// visible.
    /// </summary>
    private void ApplyBuiltInVisibility()
    {
        foreach (DataGridViewRow row in dataGridView.Rows) {
            WindowSnapper snapper = (WindowSnapper)row.Tag;
            if (snapper.BuiltIn) {
                row.Visible = mShowBuiltIn.Checked;
            }
        }
        // The rest only matters when the current entry is built-in: shown again, it is reloaded;
        // hidden, the selection moves to the next user row, else the previous one, else the editor
        // is emptied.
        if (currentSnapper == null) return;

        if (currentSnapper.BuiltIn) {
            if (mShowBuiltIn.Checked) {
                ShowEntry(currentSnapper);
                return;
            }
            // The editor is stored before the selection moves away from the entry being hidden.
            StoreEditor(ref currentSnapper);
            int index = dataGridView.SelectedRows[0].Index;
            DataGridViewRow nextRow = FindNextRow(index);
            if (nextRow == null) {
                nextRow = FindPreviousRow(index);
                if (nextRow == null) {
                    pHotkey.Visible = false;
                    pSettings.Visible = false;
                    ClearEditor();
                    return;
                }
            }
            dataGridView.CurrentCell = nextRow.Cells[0];
        }
    }

    private void mAlwaysOnTop_Click(object sender, EventArgs e)
    {
        mAlwaysOnTop.Checked = !mAlwaysOnTop.Checked;
        // The main window, license form and update reminder share the always-on-top state.
        TopMost = licenseForm.TopMost = updateReminder.TopMost = mAlwaysOnTop.Checked;
        if (mAlwaysOnTop.Checked) {
            AppSettings.alwaysOnTop = 1;
            return;
        }
        AppSettings.alwaysOnTop = 0;
    }

    private void mStartWithWindows_Click(object sender, EventArgs e)
    {
        // Only the setting changes here; the registry value is written or removed at the next
        // start in MainForm_Shown.
        mStartWithWindows.Checked = !mStartWithWindows.Checked;
        if (mStartWithWindows.Checked) {
            AppSettings.startWithWindows = 1;
            return;
        }
        AppSettings.startWithWindows = 0;
    }

    private void mOptions_DropDownOpening(object sender, EventArgs e)
    {
        // Refreshes the check mark from the window's actual style before the Options menu opens.
        SyncTopMost();
    }

    /// <summary>
    /// The click only checks the item; its CheckedChanged handler unchecks the others, saves the
    /// choice and retranslates, and the unchecked items' handlers do nothing because they see
    /// Checked false.
    /// </summary>
    private void mLanguageEnglish_Click(object sender, EventArgs e) {
        mLanguageEnglish.Checked = true;
    }
    private void mLanguageSimplifiedChinese_Click(object sender, EventArgs e)
    {
        mLanguageSimplifiedChinese.Checked = true;
    }
    private void mLanguageTraditionalChinese_Click(object sender, EventArgs e)
    {
        mLanguageTraditionalChinese.Checked = true;
    }

    /// <summary>
    /// Unchecking the other two items raises their CheckedChanged, which ends at their Checked
    /// test, so ApplyLanguage runs once per switch.
    /// </summary>
    private void mLanguageEnglish_CheckedChanged(object sender, EventArgs e)
    {
        if (mLanguageEnglish.Checked) {
            mLanguageSimplifiedChinese.Checked = false;
            mLanguageTraditionalChinese.Checked = false;
            AppSettings.language = 0;
            ApplyLanguage();
        }
    }
    private void mLanguageSimplifiedChinese_CheckedChanged(object sender, EventArgs e)
    {
        if (mLanguageSimplifiedChinese.Checked) {
            mLanguageEnglish.Checked = false;
            mLanguageTraditionalChinese.Checked = false;
            AppSettings.language = 1;
            ApplyLanguage();
        }
    }
    private void mLanguageTraditionalChinese_CheckedChanged(object sender, EventArgs e)
    {
        if (mLanguageTraditionalChinese.Checked) {
            mLanguageSimplifiedChinese.Checked = false;
            mLanguageEnglish.Checked = false;
            AppSettings.language = 2;
            ApplyLanguage();
        }
    }

    private void mWebsite_Click(object sender, EventArgs e)
    {
        // The product id is formatted into a suffix appended to the channel's website address.
        Process.Start(websiteUrl + string.Format(StringTable.GetString(422719739), productId));
    }

    private void mCheckUpdates_Click(object sender, EventArgs e)
    {
        // A manual check turns off automatic checking in the reminder; TopMost is synced first so
        // the reminder matches the main window.
        updateReminder.Show();
        updateReminder.SetAutoCheck(false);
        SyncTopMost();
        updateReminder.TopMost = TopMost;
    }

    private void mLicense_Click(object sender, EventArgs e)
    {
        licenseForm.Show();
        licenseForm.Focus();
        SyncTopMost();
        licenseForm.TopMost = TopMost;
    }

    private void mAbout_Click(object sender, EventArgs e)
    {
        SyncTopMost();
        // The About dialog is modal and takes the localizer and the synced TopMost state.
        AboutForm about = new AboutForm(localizer, TopMost);
        about.ShowDialog();
    }

    private void cmAdd_Click(object sender, EventArgs e)
    {
        // The context-menu handlers reuse the main-menu handlers, passing null sender and
        // arguments.
        mAdd_Click(null, null);
    }

    private void cmRename_Click(object sender, EventArgs e)
    {
        mRename_Click(null, null);
    }

    private void cmDelete_Click(object sender, EventArgs e)
    {
        mDelete_Click(null, null);
    }

    private void cmShowHotkeys_Click(object sender, EventArgs e)
    {
        mShowHotkeys_Click(null, null);
    }

    private void cmShowBuiltIn_Click(object sender, EventArgs e)
    {
        mShowBuiltIn_Click(null, null);
    }

    private void bClearHotkey_Click(object sender, EventArgs e) {
        // Resets the hotkey box to the localized empty-hotkey text; ClearEditor makes the same
        // call with the flag set to false.
        tHotkey.SetHotkey(localizer.GetText(StringTable.GetString(422718959), false), true);
    }

    /// <summary>
    /// Checking restores the anchor and offset-mode radios from the entry, and those radios'
    /// handlers then load the values. Unchecking first records the selected anchor, then clears
    /// every radio; clearing an offset radio makes its handler copy the box value into the entry.
    /// </summary>
    private void cbUseX_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        pX.Enabled = cbUseX.Checked;
        currentSnapper.UseX = cbUseX.Checked;
        if (cbUseX.Checked) {
            // For X, Anchor.Top selects center and Left selects left; any other anchor selects
            // right.
            if (currentSnapper.XAnchor == WindowSnapper.Anchor.Top) {
                rXCenter.Checked = true;
            } else if (currentSnapper.XAnchor == WindowSnapper.Anchor.Left) {
                rXLeft.Checked = true;
            } else {
                rXRight.Checked = true;
            }
            if (currentSnapper.XOffsetMode == WindowSnapper.OffsetMode.Pixels) {
                rXPixels.Checked = true;
            } else if (currentSnapper.XOffsetMode == WindowSnapper.OffsetMode.Percent) {
                rXPercent.Checked = true;
            } else {
                rXStep.Checked = true;
            }
            lXHint.Enabled = true;
            return;
        }
        if (rXCenter.Checked) {
            currentSnapper.XAnchor = WindowSnapper.Anchor.Top;
        } else if (rXLeft.Checked) {
            currentSnapper.XAnchor = WindowSnapper.Anchor.Left;
        } else {
            currentSnapper.XAnchor = WindowSnapper.Anchor.Right;
        }
        rXLeft.Checked = false;
        rXCenter.Checked = false;
        rXRight.Checked = false;
        rXPixels.Checked = false;
        rXPercent.Checked = false;
        rXStep.Checked = false;
        lXHint.Enabled = false;
    }

    private void cbUseY_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        pY.Enabled = cbUseY.Checked;
        currentSnapper.UseY = cbUseY.Checked;
        if (cbUseY.Checked) {
            // For Y, Anchor.Top selects top and Anchor.Left selects center; any other anchor
            // selects bottom.
            if (currentSnapper.YAnchor == WindowSnapper.Anchor.Top) {
                rYTop.Checked = true;
            } else if (currentSnapper.YAnchor == WindowSnapper.Anchor.Left) {
                rYCenter.Checked = true;
            } else {
                rYBottom.Checked = true;
            }
            if (currentSnapper.YOffsetMode == WindowSnapper.OffsetMode.Pixels) {
                rYPixels.Checked = true;
            } else if (currentSnapper.YOffsetMode == WindowSnapper.OffsetMode.Percent) {
                rYPercent.Checked = true;
            } else {
                rYStep.Checked = true;
            }
            lYHint.Enabled = true;
            return;
        }
        if (rYTop.Checked) {
            currentSnapper.YAnchor = WindowSnapper.Anchor.Top;
        } else if (rYBottom.Checked) {
            currentSnapper.YAnchor = WindowSnapper.Anchor.Bottom;
        } else {
            currentSnapper.YAnchor = WindowSnapper.Anchor.Left;
        }
        rYCenter.Checked = false;
        rYTop.Checked = false;
        rYBottom.Checked = false;
        rYPixels.Checked = false;
        rYPercent.Checked = false;
        rYStep.Checked = false;
        lYHint.Enabled = false;
    }

    private void cbUseWidth_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        // Width has no anchor; otherwise it follows cbUseX's pattern, with the mode radio's
        // handler loading the value.
        currentSnapper.UseWidth = pWidth.Enabled = cbUseWidth.Checked;
        if (cbUseWidth.Checked) {
            if (currentSnapper.WidthMode == WindowSnapper.OffsetMode.Pixels) {
                rWidthPixels.Checked = true;
                return;
            }
            if (currentSnapper.WidthMode == WindowSnapper.OffsetMode.Percent) {
                rWidthPercent.Checked = true;
                return;
            }
            rWidthStep.Checked = true;
            return;
        }
        rWidthPixels.Checked = false;
        rWidthPercent.Checked = false;
        rWidthStep.Checked = false;
    }

    private void cbUseHeight_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        pHeight.Enabled = cbUseHeight.Checked;
        currentSnapper.UseHeight = cbUseHeight.Checked;
        if (cbUseHeight.Checked) {
            if (currentSnapper.HeightMode == WindowSnapper.OffsetMode.Pixels) {
                rHeightPixels.Checked = true;
                return;
            }
            if (currentSnapper.HeightMode == WindowSnapper.OffsetMode.Percent) {
                rHeightPercent.Checked = true;
                return;
            }
            rHeightStep.Checked = true;
            return;
        }
        rHeightPixels.Checked = false;
        rHeightPercent.Checked = false;
        rHeightStep.Checked = false;
    }

    private void rXLeft_CheckedChanged(object sender, EventArgs e)
    {
        // The label next to each anchor radio is drawn dark when selected and grey otherwise;
        // ClearEditor greys all of them.
        lXLeft.ForeColor = rXLeft.Checked ? SystemColors.ControlText : SystemColors.ControlDark;
    }

    private void rXCenter_CheckedChanged(object sender, EventArgs e)
    {
        lXCenter.ForeColor = rXCenter.Checked ? SystemColors.ControlText : SystemColors.ControlDark;
    }

    private void rXRight_CheckedChanged(object sender, EventArgs e)
    {
        lXRight.ForeColor = rXRight.Checked ? SystemColors.ControlText : SystemColors.ControlDark;
    }

    private void rYTop_CheckedChanged(object sender, EventArgs e)
    {
        lYTop.ForeColor = rYTop.Checked ? SystemColors.ControlText : SystemColors.ControlDark;
    }

    private void rYCenter_CheckedChanged(object sender, EventArgs e)
    {
        lYCenter.ForeColor = rYCenter.Checked ? SystemColors.ControlText : SystemColors.ControlDark;
    }

    private void rYBottom_CheckedChanged(object sender, EventArgs e)
    {
        lYBottom.ForeColor = rYBottom.Checked ? SystemColors.ControlText : SystemColors.ControlDark;
    }

    private void lXLeft_Click(object sender, EventArgs e)
    {
        // Each anchor label works as a click target for its radio.
        rXLeft.Checked = true;
    }

    private void lXCenter_Click(object sender, EventArgs e)
    {
        rXCenter.Checked = true;
    }

    private void lXRight_Click(object sender, EventArgs e)
    {
        rXRight.Checked = true;
    }

    private void lYTop_Click(object sender, EventArgs e)
    {
        rYTop.Checked = true;
    }

    private void lYCenter_Click(object sender, EventArgs e)
    {
        rYCenter.Checked = true;
    }

    private void lYBottom_Click(object sender, EventArgs e)
    {
        rYBottom.Checked = true;
    }

    /// <summary>
    /// Checking a mode radio sets the entry's mode and loads its value into the box; unchecking
    /// writes the box back into the entry and blanks the text. Switching from pixels to percent
    /// therefore saves XOffset, then loads XPercent. An assigned Value outside the box's range
    /// makes NumericUpDown throw.
    /// </summary>
    private void rXPixels_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nXPixels.Enabled = rXPixels.Checked;
        if (rXPixels.Checked) {
            currentSnapper.XOffsetMode = WindowSnapper.OffsetMode.Pixels;
            nXPixels.Value = currentSnapper.XOffset;
            // The text is set explicitly because ClearEditor blanked it, and setting Value alone
            // may leave the blank text in place.
            nXPixels.Text = nXPixels.Value.ToString();
            lXPixelsUnit.Enabled = true;
            return;
        }
        currentSnapper.XOffset = (int)nXPixels.Value;
        nXPixels.Text = string.Empty;
        lXPixelsUnit.Enabled = false;
    }

    private void rXPercent_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nXPercent.Enabled = rXPercent.Checked;
        if (rXPercent.Checked) {
            currentSnapper.XOffsetMode = WindowSnapper.OffsetMode.Percent;
            // The percent box accepts -999 to 999 with two decimals; XPercent from
            // ReadWindowGeometry is relative to the working area.
            nXPercent.Value = currentSnapper.XPercent;
            nXPercent.Text = nXPercent.Value.ToString();
            lXPercentUnit.Enabled = true;
            return;
        }
        currentSnapper.XPercent = nXPercent.Value;
        nXPercent.Text = string.Empty;
        lXPercentUnit.Enabled = false;
    }

    private void rXStep_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nXStep.Enabled = rXStep.Checked;
        if (rXStep.Checked) {
            currentSnapper.XOffsetMode = WindowSnapper.OffsetMode.Step;
            nXStep.Value = currentSnapper.XStep;
            nXStep.Text = nXStep.Value.ToString();
            lXStepUnit.Enabled = true;
            return;
        }
        currentSnapper.XStep = (int)nXStep.Value;
        nXStep.Text = string.Empty;
        lXStepUnit.Enabled = false;
    }

    private void rYPixels_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nYPixels.Enabled = rYPixels.Checked;
        if (rYPixels.Checked) {
            currentSnapper.YOffsetMode = WindowSnapper.OffsetMode.Pixels;
            nYPixels.Value = currentSnapper.YOffset;
            nYPixels.Text = nYPixels.Value.ToString();
            lYPixelsUnit.Enabled = true;
            return;
        }
        currentSnapper.YOffset = (int)nYPixels.Value;
        nYPixels.Text = string.Empty;
        lYPixelsUnit.Enabled = false;
    }

    private void rYPercent_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nYPercent.Enabled = rYPercent.Checked;
        if (rYPercent.Checked) {
            currentSnapper.YOffsetMode = WindowSnapper.OffsetMode.Percent;
            nYPercent.Value = currentSnapper.YPercent;
            nYPercent.Text = nYPercent.Value.ToString();
            lYPercentUnit.Enabled = true;
            return;
        }
        currentSnapper.YPercent = nYPercent.Value;
        nYPercent.Text = string.Empty;
        lYPercentUnit.Enabled = false;
    }

    private void rYStep_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nYStep.Enabled = rYStep.Checked;
        if (rYStep.Checked) {
            currentSnapper.YOffsetMode = WindowSnapper.OffsetMode.Step;
            nYStep.Value = currentSnapper.YStep;
            nYStep.Text = nYStep.Value.ToString();
            lYStepUnit.Enabled = true;
            return;
        }
        currentSnapper.YStep = (int)nYStep.Value;
        nYStep.Text = string.Empty;
        lYStepUnit.Enabled = false;
    }

    private void rWidthPixels_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nWidthPixels.Enabled = rWidthPixels.Checked;
        if (rWidthPixels.Checked) {
            currentSnapper.WidthMode = WindowSnapper.OffsetMode.Pixels;
            nWidthPixels.Value = currentSnapper.Width;
            nWidthPixels.Text = nWidthPixels.Value.ToString();
            lWidthPixelsUnit.Enabled = true;
            return;
        }
        currentSnapper.Width = (int)nWidthPixels.Value;
        nWidthPixels.Text = string.Empty;
        lWidthPixelsUnit.Enabled = false;
    }

    private void rWidthPercent_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nWidthPercent.Enabled = rWidthPercent.Checked;
        if (rWidthPercent.Checked) {
            currentSnapper.WidthMode = WindowSnapper.OffsetMode.Percent;
            // Width and height percent boxes accept only 1 to 999, unlike the X and Y percent
            // boxes.
            nWidthPercent.Value = currentSnapper.WidthPercent;
            nWidthPercent.Text = nWidthPercent.Value.ToString();
            lWidthPercentUnit.Enabled = true;
            return;
        }
        currentSnapper.WidthPercent = nWidthPercent.Value;
        nWidthPercent.Text = string.Empty;
        lWidthPercentUnit.Enabled = false;
    }

    private void rWidthStep_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nWidthStep.Enabled = rWidthStep.Checked;
        if (rWidthStep.Checked) {
            currentSnapper.WidthMode = WindowSnapper.OffsetMode.Step;
            nWidthStep.Value = currentSnapper.WidthStep;
            nWidthStep.Text = nWidthStep.Value.ToString();
            lWidthStepUnit.Enabled = true;
            return;
        }
        currentSnapper.WidthStep = (int)nWidthStep.Value;
        nWidthStep.Text = string.Empty;
        lWidthStepUnit.Enabled = false;
    }

    private void rHeightPixels_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nHeightPixels.Enabled = rHeightPixels.Checked;
        if (rHeightPixels.Checked) {
            currentSnapper.HeightMode = WindowSnapper.OffsetMode.Pixels;
            nHeightPixels.Value = currentSnapper.Height;
            nHeightPixels.Text = nHeightPixels.Value.ToString();
            lHeightPixelsUnit.Enabled = true;
            return;
        }
        currentSnapper.Height = (int)nHeightPixels.Value;
        nHeightPixels.Text = string.Empty;
        lHeightPixelsUnit.Enabled = false;
    }

    private void rHeightPercent_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nHeightPercent.Enabled = rHeightPercent.Checked;
        if (rHeightPercent.Checked) {
            currentSnapper.HeightMode = WindowSnapper.OffsetMode.Percent;
            nHeightPercent.Value = currentSnapper.HeightPercent;
            nHeightPercent.Text = nHeightPercent.Value.ToString();
            lHeightPercentUnit.Enabled = true;
            return;
        }
        currentSnapper.HeightPercent = nHeightPercent.Value;
        nHeightPercent.Text = string.Empty;
        lHeightPercentUnit.Enabled = false;
    }

    private void rHeightStep_CheckedChanged(object sender, EventArgs e)
    {
        if (suppressEditorEvents) return;
        nHeightStep.Enabled = rHeightStep.Checked;
        if (rHeightStep.Checked) {
            currentSnapper.HeightMode = WindowSnapper.OffsetMode.Step;
            nHeightStep.Value = currentSnapper.HeightStep;
            nHeightStep.Text = nHeightStep.Value.ToString();
            lHeightStepUnit.Enabled = true;
            return;
        }
        currentSnapper.HeightStep = (int)nHeightStep.Value;
        nHeightStep.Text = string.Empty;
        lHeightStepUnit.Enabled = false;
    }

    private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
        // The grid reuses its editing control, so the handler is detached before being attached to
        // keep it to one subscription.
        e.Control.PreviewKeyDown -= new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
        e.Control.PreviewKeyDown += new PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
    }

    private void EditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        // Only Escape is noted; CellEndEdit uses it to tell a cancelled edit from an Enter commit.
        if (e.KeyCode == Keys.Escape) {
            editCancelled = true;
        }
    }

    private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // Enter moves to the next row; go back to the edited one
        if (!editCancelled && e.RowIndex < dataGridView.Rows.Count - 1) {
            returnToEditedRow = true;
        }
        editCancelled = false;
    }

    /// <summary>
    /// Writes the editor into the entry being left, then shows the newly selected one; a pending
    /// return first moves back one row, which raises this handler again normally. Example: Enter
    /// ends editing row 3, the grid moves to row 4, and the flag puts the current cell back on row
    /// 3.
    /// </summary>
    private void dataGridView_SelectionChanged(object sender, EventArgs e)
    {
        if (isMovingRows) return;
        if (returnToEditedRow) {
            returnToEditedRow = false;
            dataGridView.CurrentCell = dataGridView.Rows[dataGridView.CurrentRow.Index - 1].Cells[0];
            return;
        }
        StoreEditor(ref currentSnapper);
        if (dataGridView.SelectedRows.Count == 0) {
            ClearEditor();
            currentSnapper = null;
            return;
        }
        currentSnapper = (WindowSnapper)dataGridView.SelectedRows[0].Tag;
        ShowEntry(currentSnapper);
    }

    private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // Only edits to the row holding the current entry are taken; the name goes into Names at
        // the current language index, and a null cell becomes an empty name.
        if (e.RowIndex < 0 || currentSnapper == null || (object)currentSnapper != dataGridView.Rows[e.RowIndex].Tag) return;
        if (dataGridView.Rows[e.RowIndex].Cells[0].Value == null) {
            currentSnapper.Names[AppSettings.language] = string.Empty;
            return;
        }
        currentSnapper.Names[AppSettings.language] = dataGridView.Rows[e.RowIndex].Cells[0].Value.ToString();
    }

    private void dataGridView_KeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Up and Ctrl+Down move the entry; plain Enter jumps to the hotkey box instead of the
        // next row.
        if (e.KeyCode == Keys.Up && e.Control) {
            mMoveUp_Click(null, null);
            e.Handled = true;
            return;
        }
        if (e.KeyCode == Keys.Down && e.Control) {
            mMoveDown_Click(null, null);
            e.Handled = true;
            return;
        }
        if (e.KeyCode == Keys.Return) {
            tHotkey.Focus();
            e.Handled = true;
        }
    }

    private void dataGridView_KeyUp(object sender, KeyEventArgs e)
    {
        // Insert adds a new entry below the selection; F2 selects the name cell and starts editing
        // it.
        if (e.KeyCode == Keys.Insert) {
            AddEntry(new WindowSnapper(), false);
            return;
        }
        if (e.KeyCode == Keys.F2 && dataGridView.CurrentRow != null) {
            dataGridView.CurrentRow.Cells[0].Selected = true;
            dataGridView.BeginEdit(true);
        }
    }

    private void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
    {
        // The Delete key path uses the same confirmation; the grid removes the row itself once
        // this returns without cancelling.
        if (!ConfirmDelete()) {
            e.Cancel = true;
            return;
        }
        WindowSnapper snapper = (WindowSnapper)e.Row.Tag;
        RemoveEntry(snapper);
    }

    private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        // A right click makes the clicked row current before the context menu appears, so its
        // commands act on that row.
        if (e.Button == MouseButtons.Right && e.RowIndex >= 0) {
            dataGridView.CurrentCell = dataGridView.Rows[e.RowIndex].Cells[0];
        }
    }

    private void dataGridView_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right) {
            // The context menu appears 13 pixels below the pointer.
            contextMenuStrip_List.Show(dataGridView, e.X, e.Y + 13);
        }
    }

    private bool ConfirmDelete()
    {
        // Built-in entries cannot be deleted and get a warning; for user entries the question
        // defaults to No.
        if (currentSnapper == null) return false;
        if (currentSnapper.BuiltIn) {
            MessageBox.Show(localizer.GetText(StringTable.GetString(422719726), false), appTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        if (MessageBox.Show(localizer.GetText(StringTable.GetString(422719768), false) + StringTable.GetString(422719796) + currentSnapper.Names[AppSettings.language], appTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads numbered subkeys 1, 2, 3 and so on under keyPath and inserts one row per usable entry.
    /// When a subkey is missing, OpenSubKey returns null, the next GetValue throws with key still
    /// null, and the loop stops. Any other exception skips that subkey and continues with the next
    /// number.
    /// </summary>
    private void LoadFromRegistry(string keyPath)
    {
        nextGeneration = 0u;
        int rowIndex = 0;
        int keyNumber = 1;
        bool hasMore = true;
        while (hasMore) {
            RegistryKey key = null;
            WindowSnapper snapper = new WindowSnapper();
            try {
                key = Registry.CurrentUser.OpenSubKey(string.Format(StringTable.GetString(422719803), keyPath, keyNumber++));
                snapper.Names[0] = (string)key.GetValue(StringTable.GetString(422719789), string.Empty);
                snapper.Names[1] = (string)key.GetValue(StringTable.GetString(422719825), string.Empty);
                snapper.Names[2] = (string)key.GetValue(StringTable.GetString(422719813), string.Empty);
                snapper.HotkeyCode = (int)key.GetValue(StringTable.GetString(422719817), 0);
                snapper.HotkeyText = (string)key.GetValue(StringTable.GetString(422719843), string.Empty);
                // A zero key code or an empty hotkey text means no hotkey; the text becomes the
                // localized empty-hotkey text.
                if (snapper.HotkeyCode == 0 || snapper.HotkeyText.Length == 0) {
                    snapper.HotkeyCode = 0;
                    snapper.HotkeyText = localizer.GetText(StringTable.GetString(422718959), false);
                }
                if (snapper.HotkeyCode != 0 && !hotKeys.Register(snapper.HotkeyCode, snapper)) {
                    snapper.HotkeyCode = 0;
                    snapper.HotkeyText = localizer.GetText(StringTable.GetString(422718959), false);
                }
                snapper.BuiltIn = Convert.ToBoolean((string)key.GetValue(StringTable.GetString(422719901), StringTable.GetString(422719872)));
                snapper.Action = (WindowSnapper.SnapAction)(int)key.GetValue(StringTable.GetString(422719924), 0);
                snapper.TrackingEnabled = Convert.ToBoolean((string)key.GetValue(StringTable.GetString(422719911), StringTable.GetString(422719872)));
                snapper.Generation = nextGeneration++;

                // Non-custom actions store only the common values; of these, only actions for
                // which IsSnapAction is true get a row.
                if (snapper.Action != WindowSnapper.SnapAction.Custom) {
                    if (WindowSnapper.IsSnapAction(snapper.Action)) {
                        InsertRow(snapper, rowIndex++);
                    }
                    if (snapper.Action == WindowSnapper.SnapAction.ShowMainWindow && AppSettings.AppVersion.Major == 1) {
                        // For a ShowMainWindow entry under major version 1, sections 22 to 36 of
                        // the fallback file are inserted right after it. ImportFromFile returns
                        // the last inserted index, so rows 5 to 19 filled gives 19 and insertion
                        // resumes at 20.
                        rowIndex = ImportFromFile(Application.StartupPath + StringTable.GetString(422720468), false, 22u, 36u, rowIndex) + 1;
                    }
                    continue;
                }

                snapper.UseX = Convert.ToBoolean((string)key.GetValue(StringTable.GetString(422719958), StringTable.GetString(422719872)));
                snapper.UseY = Convert.ToBoolean((string)key.GetValue(StringTable.GetString(422719941), StringTable.GetString(422719872)));
                snapper.UseWidth = Convert.ToBoolean((string)key.GetValue(StringTable.GetString(422719988), StringTable.GetString(422719872)));
                snapper.UseHeight = Convert.ToBoolean((string)key.GetValue(StringTable.GetString(422719983), StringTable.GetString(422719872)));
                snapper.XAnchor = (WindowSnapper.Anchor)(int)key.GetValue(StringTable.GetString(422710809), 0);
                // Out-of-range stored numbers fall back: anchors above 3 become Top, modes above 2
                // become Pixels.
                if ((int)snapper.XAnchor > 3) snapper.XAnchor = WindowSnapper.Anchor.Top;
                snapper.YAnchor = (WindowSnapper.Anchor)(int)key.GetValue(StringTable.GetString(422710793), 0);
                if ((int)snapper.YAnchor > 3) snapper.YAnchor = WindowSnapper.Anchor.Top;
                snapper.XOffsetMode = (WindowSnapper.OffsetMode)(int)key.GetValue(StringTable.GetString(422710841), 0);
                if ((int)snapper.XOffsetMode > 2) snapper.XOffsetMode = WindowSnapper.OffsetMode.Pixels;
                snapper.YOffsetMode = (WindowSnapper.OffsetMode)(int)key.GetValue(StringTable.GetString(422710824), 0);
                if ((int)snapper.YOffsetMode > 2) snapper.YOffsetMode = WindowSnapper.OffsetMode.Pixels;
                snapper.WidthMode = (WindowSnapper.OffsetMode)(int)key.GetValue(StringTable.GetString(422710855), 0);
                if ((int)snapper.WidthMode > 2) snapper.WidthMode = WindowSnapper.OffsetMode.Pixels;
                snapper.HeightMode = (WindowSnapper.OffsetMode)(int)key.GetValue(StringTable.GetString(422710898), 0);
                if ((int)snapper.HeightMode > 2) snapper.HeightMode = WindowSnapper.OffsetMode.Pixels;
                snapper.XOffset = (int)key.GetValue(StringTable.GetString(422710892), 0);
                snapper.YOffset = (int)key.GetValue(StringTable.GetString(422710943), 0);
                // Missing width and height default to 500 pixels.
                snapper.Width = (int)key.GetValue(StringTable.GetString(422710914), 500);
                snapper.Height = (int)key.GetValue(StringTable.GetString(422710961), 500);
                // Percent strings are parsed with Convert.ToDecimal under the current culture.
                snapper.XPercent = Convert.ToDecimal((string)key.GetValue(StringTable.GetString(422710959), StringTable.GetString(422711002)));
                snapper.YPercent = Convert.ToDecimal((string)key.GetValue(StringTable.GetString(422710977), StringTable.GetString(422711002)));
                snapper.WidthPercent = Convert.ToDecimal((string)key.GetValue(StringTable.GetString(422711036), StringTable.GetString(422711002)));
                snapper.HeightPercent = Convert.ToDecimal((string)key.GetValue(StringTable.GetString(422711059), StringTable.GetString(422711002)));
                snapper.XStep = (int)key.GetValue(StringTable.GetString(422711049), 0);
                snapper.YStep = (int)key.GetValue(StringTable.GetString(422711079), 0);
                snapper.WidthStep = (int)key.GetValue(StringTable.GetString(422711125), 0);
                snapper.HeightStep = (int)key.GetValue(StringTable.GetString(422711119), 0);
                InsertRow(snapper, rowIndex++);
            } catch (Exception) {
                if (key == null) hasMore = false;
            } finally {
                if (key != null) key.Close();
            }
        }
    }

    private void SaveToRegistry(string keyPath)
    {
        // An empty grid saves nothing, leaving the stored list untouched.
        if (dataGridView.Rows.Count == 0) return;
        try {
            // The whole tree is deleted first so no stale subkey survives; failure, such as a
            // missing tree, is ignored.
            Registry.CurrentUser.DeleteSubKeyTree(keyPath);
        } catch (Exception) {
        }
        foreach (DataGridViewRow row in dataGridView.Rows) {
            WindowSnapper snapper = (WindowSnapper)row.Tag;
            // Subkeys are numbered by row index plus one, so loading rebuilds the same order.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(string.Format(StringTable.GetString(422719803), keyPath, row.Index + 1));
            try {
                key.SetValue(StringTable.GetString(422719789), snapper.Names[0]);
                key.SetValue(StringTable.GetString(422719825), snapper.Names[1]);
                key.SetValue(StringTable.GetString(422719813), snapper.Names[2]);
                key.SetValue(StringTable.GetString(422719817), snapper.HotkeyCode);
                key.SetValue(StringTable.GetString(422719843), snapper.HotkeyText);
                // SetValue stores a bool as its string form, which LoadFromRegistry reads back
                // with Convert.ToBoolean.
                key.SetValue(StringTable.GetString(422719901), snapper.BuiltIn);
                key.SetValue(StringTable.GetString(422719924), (int)snapper.Action);
                key.SetValue(StringTable.GetString(422719911), snapper.TrackingEnabled);
                // The continue still runs the finally block, so the key is closed for non-custom
                // entries too.
                if (snapper.Action != WindowSnapper.SnapAction.Custom) continue;

                key.SetValue(StringTable.GetString(422719958), snapper.UseX);
                key.SetValue(StringTable.GetString(422710809), (int)snapper.XAnchor);
                key.SetValue(StringTable.GetString(422710841), (int)snapper.XOffsetMode);
                key.SetValue(StringTable.GetString(422710892), snapper.XOffset);
                key.SetValue(StringTable.GetString(422710959), snapper.XPercent.ToString(StringTable.GetString(422711160)));
                key.SetValue(StringTable.GetString(422711049), snapper.XStep);
                key.SetValue(StringTable.GetString(422719941), snapper.UseY);
                key.SetValue(StringTable.GetString(422710793), (int)snapper.YAnchor);
                key.SetValue(StringTable.GetString(422710824), (int)snapper.YOffsetMode);
                key.SetValue(StringTable.GetString(422710943), snapper.YOffset);
                key.SetValue(StringTable.GetString(422710977), snapper.YPercent.ToString(StringTable.GetString(422711160)));
                key.SetValue(StringTable.GetString(422711079), snapper.YStep);
                key.SetValue(StringTable.GetString(422719988), snapper.UseWidth);
                key.SetValue(StringTable.GetString(422710855), (int)snapper.WidthMode);
                key.SetValue(StringTable.GetString(422710914), snapper.Width);
                key.SetValue(StringTable.GetString(422711036), snapper.WidthPercent.ToString(StringTable.GetString(422711160)));
                key.SetValue(StringTable.GetString(422711125), snapper.WidthStep);
                key.SetValue(StringTable.GetString(422719983), snapper.UseHeight);
                key.SetValue(StringTable.GetString(422710898), (int)snapper.HeightMode);
                key.SetValue(StringTable.GetString(422710961), snapper.Height);
                key.SetValue(StringTable.GetString(422711059), snapper.HeightPercent.ToString(StringTable.GetString(422711160)));
                key.SetValue(StringTable.GetString(422711119), snapper.HeightStep);
            } catch (Exception) {
            } finally {
                if (key != null) key.Close();
            }
        }
        // The flag is set only after all rows are written.
        Registry.SetValue(Registry.CurrentUser + StringTable.GetString(422711149) + keyPath, StringTable.GetString(422720325), 1);
    }

    /// <summary>
    /// Writes a header section with a version value, then one section per row numbered from 1, in
    /// the layout ImportFromFile reads back; only custom entries get the placement values.
    /// </summary>
    private void ExportToFile(string path)
    {
        IniFile ini = new IniFile(path);
        ini.CreateEmptyFile();
        ini.WriteString(StringTable.GetString(422711189), StringTable.GetString(422711194), StringTable.GetString(422711180));
        ini.WriteString(StringTable.GetString(422711189), StringTable.GetString(422717773), StringTable.GetString(422711220));
        foreach (DataGridViewRow row in dataGridView.Rows) {
            WindowSnapper snapper = (WindowSnapper)row.Tag;
            string section = (row.Index + 1).ToString();
            ini.WriteString(section, StringTable.GetString(422719789), snapper.Names[0]);
            ini.WriteString(section, StringTable.GetString(422719825), snapper.Names[1]);
            ini.WriteString(section, StringTable.GetString(422719813), snapper.Names[2]);
            ini.WriteInt(section, StringTable.GetString(422719817), snapper.HotkeyCode);
            ini.WriteString(section, StringTable.GetString(422719843), snapper.HotkeyText);
            ini.WriteBool(section, StringTable.GetString(422719901), snapper.BuiltIn);
            ini.WriteInt(section, StringTable.GetString(422719924), (int)snapper.Action);
            ini.WriteBool(section, StringTable.GetString(422719911), snapper.TrackingEnabled);
            if (snapper.Action == WindowSnapper.SnapAction.Custom) {
                ini.WriteBool(section, StringTable.GetString(422719958), snapper.UseX);
                ini.WriteInt(section, StringTable.GetString(422710809), (int)snapper.XAnchor);
                ini.WriteInt(section, StringTable.GetString(422710841), (int)snapper.XOffsetMode);
                ini.WriteInt(section, StringTable.GetString(422710892), snapper.XOffset);
                ini.WriteDecimal(section, StringTable.GetString(422710959), snapper.XPercent);
                ini.WriteInt(section, StringTable.GetString(422711049), snapper.XStep);
                ini.WriteBool(section, StringTable.GetString(422719941), snapper.UseY);
                ini.WriteInt(section, StringTable.GetString(422710793), (int)snapper.YAnchor);
                ini.WriteInt(section, StringTable.GetString(422710824), (int)snapper.YOffsetMode);
                ini.WriteInt(section, StringTable.GetString(422710943), snapper.YOffset);
                ini.WriteDecimal(section, StringTable.GetString(422710977), snapper.YPercent);
                ini.WriteInt(section, StringTable.GetString(422711079), snapper.YStep);
                ini.WriteBool(section, StringTable.GetString(422719988), snapper.UseWidth);
                ini.WriteInt(section, StringTable.GetString(422710855), (int)snapper.WidthMode);
                ini.WriteInt(section, StringTable.GetString(422710914), snapper.Width);
                ini.WriteDecimal(section, StringTable.GetString(422711036), snapper.WidthPercent);
                ini.WriteInt(section, StringTable.GetString(422711125), snapper.WidthStep);
                ini.WriteBool(section, StringTable.GetString(422719983), snapper.UseHeight);
                ini.WriteInt(section, StringTable.GetString(422710898), (int)snapper.HeightMode);
                ini.WriteInt(section, StringTable.GetString(422710961), snapper.Height);
                ini.WriteDecimal(section, StringTable.GetString(422711059), snapper.HeightPercent);
                ini.WriteInt(section, StringTable.GetString(422711119), snapper.HeightStep);
            }
        }
    }

    /// <summary>
    /// Reads sections firstSection through lastSection into rows starting at rowIndex and returns
    /// the index of the last row inserted. Example: rowIndex 0 and three usable sections return 2;
    /// with nothing inserted the result is rowIndex - 1. A file whose version matches neither an
    /// empty value nor the current one returns -1 before anything is cleared.
    /// </summary>
    private int ImportFromFile(string path, bool clearFirst, uint firstSection, uint lastSection, int rowIndex)
    {
        IniFile ini = new IniFile(path);
        string version = ini.ReadString(StringTable.GetString(422711189), StringTable.GetString(422711194), string.Empty);
        // A missing version is treated as the older format marker, which later enables the section
        // 22 to 36 insertion.
        if (version == string.Empty) {
            version = StringTable.GetString(422711226);
        } else if (version != StringTable.GetString(422711180)) {
            MessageBox.Show(localizer.GetText(StringTable.GetString(422711202), false), appTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return -1;
        }
        if (clearFirst) ClearEntries();

        uint section = firstSection;
        int nextRow = rowIndex;
        while (section <= lastSection) {
            WindowSnapper snapper = new WindowSnapper();
            string name = section.ToString();
            snapper.Names[0] = ini.ReadString(name, StringTable.GetString(422719789), string.Empty).Trim();
            snapper.Names[1] = ini.ReadString(name, StringTable.GetString(422719825), string.Empty).Trim();
            snapper.Names[2] = ini.ReadString(name, StringTable.GetString(422719813), string.Empty).Trim();
            // Only an open-ended range stops at a section with all three names empty; a fixed
            // range reads every section in it.
            if (lastSection == uint.MaxValue && snapper.Names[0] == string.Empty && snapper.Names[1] == string.Empty && snapper.Names[2] == string.Empty) {
                break;
            }
            snapper.HotkeyCode = ini.ReadInt(name, StringTable.GetString(422719817), 0);
            snapper.HotkeyText = ini.ReadString(name, StringTable.GetString(422719843), string.Empty);
            if (snapper.HotkeyCode == 0 || snapper.HotkeyText.Length == 0) {
                snapper.HotkeyCode = 0;
                snapper.HotkeyText = localizer.GetText(StringTable.GetString(422718959), false);
            }
            if (snapper.HotkeyCode != 0 && !hotKeys.Register(snapper.HotkeyCode, snapper)) {
                snapper.HotkeyCode = 0;
                snapper.HotkeyText = localizer.GetText(StringTable.GetString(422718959), false);
            }
            snapper.BuiltIn = ini.ReadBool(name, StringTable.GetString(422719901), false);
            snapper.Action = (WindowSnapper.SnapAction)(int)ini.ReadUInt(name, StringTable.GetString(422719924), 0u);
            snapper.TrackingEnabled = ini.ReadBool(name, StringTable.GetString(422719911), false);
            snapper.Generation = nextGeneration++;

            if (snapper.Action != WindowSnapper.SnapAction.Custom) {
                if (WindowSnapper.IsSnapAction(snapper.Action)) {
                    InsertRow(snapper, nextRow++);
                }
                section++;
                if (snapper.Action == WindowSnapper.SnapAction.ShowMainWindow && version == StringTable.GetString(422711226)) {
                    // The recursive call inserts sections 22 to 36 of the fallback file after the
                    // ShowMainWindow entry, and nextRow continues after them.
                    nextRow = ImportFromFile(Application.StartupPath + StringTable.GetString(422720468), false, 22u, 36u, nextRow) + 1;
                }
            } else {
                snapper.UseX = ini.ReadBool(name, StringTable.GetString(422719958), false);
                snapper.UseY = ini.ReadBool(name, StringTable.GetString(422719941), false);
                snapper.UseWidth = ini.ReadBool(name, StringTable.GetString(422719988), false);
                snapper.UseHeight = ini.ReadBool(name, StringTable.GetString(422719983), false);
                snapper.XAnchor = (WindowSnapper.Anchor)(int)ini.ReadUInt(name, StringTable.GetString(422710809), 0u);
                if ((int)snapper.XAnchor > 3) snapper.XAnchor = WindowSnapper.Anchor.Top;
                snapper.YAnchor = (WindowSnapper.Anchor)(int)ini.ReadUInt(name, StringTable.GetString(422710793), 0u);
                if ((int)snapper.YAnchor > 3) snapper.YAnchor = WindowSnapper.Anchor.Top;
                snapper.XOffsetMode = (WindowSnapper.OffsetMode)(int)ini.ReadUInt(name, StringTable.GetString(422710841), 0u);
                if ((int)snapper.XOffsetMode > 2) snapper.XOffsetMode = WindowSnapper.OffsetMode.Pixels;
                snapper.YOffsetMode = (WindowSnapper.OffsetMode)(int)ini.ReadUInt(name, StringTable.GetString(422710824), 0u);
                if ((int)snapper.YOffsetMode > 2) snapper.YOffsetMode = WindowSnapper.OffsetMode.Pixels;
                snapper.WidthMode = (WindowSnapper.OffsetMode)(int)ini.ReadUInt(name, StringTable.GetString(422710855), 0u);
                if ((int)snapper.WidthMode > 2) snapper.WidthMode = WindowSnapper.OffsetMode.Pixels;
                snapper.HeightMode = (WindowSnapper.OffsetMode)(int)ini.ReadUInt(name, StringTable.GetString(422710898), 0u);
                if ((int)snapper.HeightMode > 2) snapper.HeightMode = WindowSnapper.OffsetMode.Pixels;
                snapper.XOffset = ini.ReadInt(name, StringTable.GetString(422710892), 0);
                snapper.YOffset = ini.ReadInt(name, StringTable.GetString(422710943), 0);
                snapper.Width = ini.ReadInt(name, StringTable.GetString(422710914), 0);
                snapper.Height = ini.ReadInt(name, StringTable.GetString(422710961), 0);
                // Missing percentages default to 50 and missing pixel values to 0, unlike the
                // registry defaults of 500 for size.
                snapper.XPercent = ini.ReadDecimal(name, StringTable.GetString(422710959), 50m);
                snapper.YPercent = ini.ReadDecimal(name, StringTable.GetString(422710977), 50m);
                snapper.WidthPercent = ini.ReadDecimal(name, StringTable.GetString(422711036), 50m);
                snapper.HeightPercent = ini.ReadDecimal(name, StringTable.GetString(422711059), 50m);
                snapper.XStep = ini.ReadInt(name, StringTable.GetString(422711049), 0);
                snapper.YStep = ini.ReadInt(name, StringTable.GetString(422711079), 0);
                snapper.WidthStep = ini.ReadInt(name, StringTable.GetString(422711125), 0);
                snapper.HeightStep = ini.ReadInt(name, StringTable.GetString(422711119), 0);
                InsertRow(snapper, nextRow++);
                section++;
            }
        }
        return nextRow - 1;
    }

    private void ClearEntries()
    {
        // Hotkeys are released before the rows go, so a following import can register the same
        // codes again.
        foreach (DataGridViewRow row in dataGridView.Rows) {
            WindowSnapper snapper = (WindowSnapper)row.Tag;
            hotKeys.Unregister(snapper.HotkeyCode);
        }
        dataGridView.Rows.Clear();
        nextGeneration = 0u;
    }

    private void AddEntry(WindowSnapper snapper, bool atEnd)
    {
        snapper.HotkeyText = localizer.GetText(StringTable.GetString(422718959), false);
        // The counter is pre-incremented here, while loading uses the value before incrementing.
        snapper.Generation = ++nextGeneration;
        int index = 0;
        if (atEnd) {
            index = dataGridView.Rows.Count;
        } else if (dataGridView.SelectedRows.Count != 0) {
            index = dataGridView.SelectedRows[0].Index + 1;
        }
        InsertRow(snapper, index);
        dataGridView.CurrentCell = dataGridView.Rows[index].Cells[0];
        // Setting the first displayed row throws when the grid cannot scroll to it, for instance
        // while hidden; the scroll is then skipped.
        try {
            dataGridView.FirstDisplayedScrollingRowIndex = index;
        } catch (Exception) {
        }
        // Editing starts at once so the user names the new entry.
        dataGridView.BeginEdit(true);
    }

    /// <summary>
    /// The row gets the name in the current language, the hotkey text, and the WindowSnapper in
    /// Tag, which every other method casts back; when the new row is the only visible one, the
    /// current cell is cleared first.
    /// </summary>
    private void InsertRow(WindowSnapper snapper, int index)
    {
        dataGridView.Rows.Insert(index, 1);
        if (CountVisibleRows() == 1) {
            dataGridView.CurrentCell = null;
        }
        dataGridView.Rows[index].Cells[0].Value = snapper.Names[AppSettings.language];
        dataGridView.Rows[index].Cells[1].Value = snapper.HotkeyText;
        dataGridView.Rows[index].Tag = snapper;
    }

    /// <summary>
    /// Only the hotkey and the editor are handled here; callers remove the row afterwards, so it
    /// is still counted.
    /// </summary>
    private void RemoveEntry(WindowSnapper snapper)
    {
        hotKeys.Unregister(snapper.HotkeyCode);
        // A count of 1 means the row being removed is the last visible one, so the editor panels
        // are hidden and emptied.
        if (CountVisibleRows() <= 1) {
            pHotkey.Visible = false;
            pSettings.Visible = false;
            ClearEditor();
        }
    }

    /// <summary>
    /// ClearEditor runs first, then the check boxes are set with events active: turning one on
    /// makes its handler pick the anchor and mode radios, whose handlers fill in the values. A
    /// hidden built-in entry leaves the editor empty.
    /// </summary>
    private void ShowEntry(WindowSnapper snapper)
    {
        if (snapper == null) return;
        ClearEditor();
        if (snapper.BuiltIn && !mShowBuiltIn.Checked) return;

        pHotkey.Visible = true;
        tHotkey.SetHotkeyCode(snapper.HotkeyCode);
        if (snapper.HotkeyCode == 0) {
            tHotkey.SetText(localizer.GetText(StringTable.GetString(422718959), false));
        } else {
            tHotkey.SetText(snapper.HotkeyText);
        }
        // The placement panel is visible only for custom entries and editable only for user
        // entries.
        if (snapper.Action == WindowSnapper.SnapAction.Custom) {
            pSettings.Visible = true;
        } else {
            pSettings.Visible = false;
        }
        pSettings.Enabled = !snapper.BuiltIn;
        cbUseX.Checked = snapper.UseX;
        cbUseY.Checked = snapper.UseY;
        cbUseWidth.Checked = snapper.UseWidth;
        cbUseHeight.Checked = snapper.UseHeight;
        cbTracking.Checked = snapper.TrackingEnabled;
    }

    /// <summary>
    /// The hotkey goes through ApplyHotkey first; anchors are read only where the matching Use box
    /// is checked, and a value is copied only when its mode radio is selected.
    /// </summary>
    private void StoreEditor(ref WindowSnapper snapper)
    {
        if (snapper == null) return;
        ApplyHotkey(ref snapper, tHotkey.GetHotkeyCode(), tHotkey.GetSavedText());
        if (cbUseX.Checked) {
            if (rXCenter.Checked) {
                snapper.XAnchor = WindowSnapper.Anchor.Top;
            } else if (rXLeft.Checked) {
                snapper.XAnchor = WindowSnapper.Anchor.Left;
            } else {
                snapper.XAnchor = WindowSnapper.Anchor.Right;
            }
        }
        if (cbUseY.Checked) {
            if (rYTop.Checked) {
                snapper.YAnchor = WindowSnapper.Anchor.Top;
            } else if (rYBottom.Checked) {
                snapper.YAnchor = WindowSnapper.Anchor.Bottom;
            } else {
                snapper.YAnchor = WindowSnapper.Anchor.Left;
            }
        }
        if (rXPixels.Checked) currentSnapper.XOffset = (int)nXPixels.Value;
        if (rYPixels.Checked) currentSnapper.YOffset = (int)nYPixels.Value;
        if (rWidthPixels.Checked) currentSnapper.Width = (int)nWidthPixels.Value;
        if (rHeightPixels.Checked) currentSnapper.Height = (int)nHeightPixels.Value;
        if (rXPercent.Checked) currentSnapper.XPercent = nXPercent.Value;
        if (rYPercent.Checked) currentSnapper.YPercent = nYPercent.Value;
        if (rWidthPercent.Checked) currentSnapper.WidthPercent = nWidthPercent.Value;
        if (rHeightPercent.Checked) currentSnapper.HeightPercent = nHeightPercent.Value;
        if (rXStep.Checked) currentSnapper.XStep = (int)nXStep.Value;
        if (rYStep.Checked) currentSnapper.YStep = (int)nYStep.Value;
        if (rWidthStep.Checked) currentSnapper.WidthStep = (int)nWidthStep.Value;
        if (rHeightStep.Checked) currentSnapper.HeightStep = (int)nHeightStep.Value;
        snapper.TrackingEnabled = cbTracking.Checked;
    }

    /// <summary>
    /// The new code is registered before the old one is released, so a refused code keeps the
    /// entry's previous binding. Example: entry on code A, user types B that is taken: Register
    /// fails, false is returned and A stays. Code 0 releases the binding; an unchanged code returns
    /// false without any change.
    /// </summary>
    private bool ApplyHotkey(ref WindowSnapper snapper, int hotkeyCode, string hotkeyText)
    {
        if (snapper == null) return false;
        if (snapper.HotkeyCode != hotkeyCode) {
            if (hotkeyCode != 0) {
                if (hotKeys.Register(hotkeyCode, snapper)) {
                    hotKeys.Unregister(snapper.HotkeyCode);
                    snapper.HotkeyCode = hotkeyCode;
                    snapper.HotkeyText = hotkeyText;
                    return true;
                }
                return false;
            }
            hotKeys.Unregister(snapper.HotkeyCode);
            snapper.HotkeyCode = hotkeyCode;
            snapper.HotkeyText = hotkeyText;
            return true;
        }
        return false;
    }

    private void ClearEditor()
    {
        // Every control change below would otherwise run a handler writing into currentSnapper;
        // the flag is cleared again at the end. cbTracking is left alone and set by ShowEntry.
        suppressEditorEvents = true;
        tHotkey.SetHotkey(localizer.GetText(StringTable.GetString(422718959), false), false);
        lWarning.Text = string.Empty;
        cbUseX.Checked = false;
        cbUseY.Checked = false;
        cbUseWidth.Checked = false;
        cbUseHeight.Checked = false;
        rXLeft.Checked = false;
        rXCenter.Checked = false;
        rXRight.Checked = false;
        rYCenter.Checked = false;
        rYTop.Checked = false;
        rYBottom.Checked = false;
        rXPixels.Checked = false;
        rYPixels.Checked = false;
        rWidthPixels.Checked = false;
        rHeightPixels.Checked = false;
        rXPercent.Checked = false;
        rYPercent.Checked = false;
        rWidthPercent.Checked = false;
        rHeightPercent.Checked = false;
        rXStep.Checked = false;
        rYStep.Checked = false;
        rWidthStep.Checked = false;
        rHeightStep.Checked = false;
        pX.Enabled = false;
        pY.Enabled = false;
        pWidth.Enabled = false;
        pHeight.Enabled = false;
        lXHint.Enabled = false;
        lYHint.Enabled = false;
        nXPixels.Text = string.Empty;
        nYPixels.Text = string.Empty;
        nWidthPixels.Text = string.Empty;
        nHeightPixels.Text = string.Empty;
        nXPercent.Text = string.Empty;
        nYPercent.Text = string.Empty;
        nWidthPercent.Text = string.Empty;
        nHeightPercent.Text = string.Empty;
        nXStep.Text = string.Empty;
        nYStep.Text = string.Empty;
        nWidthStep.Text = string.Empty;
        nHeightStep.Text = string.Empty;
        nXPixels.Enabled = false;
        nYPixels.Enabled = false;
        nWidthPixels.Enabled = false;
        nHeightPixels.Enabled = false;
        nXPercent.Enabled = false;
        nYPercent.Enabled = false;
        nWidthPercent.Enabled = false;
        nHeightPercent.Enabled = false;
        nXStep.Enabled = false;
        nYStep.Enabled = false;
        nWidthStep.Enabled = false;
        nHeightStep.Enabled = false;
        lXLeft.ForeColor = SystemColors.ControlDark;
        lXCenter.ForeColor = SystemColors.ControlDark;
        lXRight.ForeColor = SystemColors.ControlDark;
        lYTop.ForeColor = SystemColors.ControlDark;
        lYCenter.ForeColor = SystemColors.ControlDark;
        lYBottom.ForeColor = SystemColors.ControlDark;
        lXPixelsUnit.Enabled = false;
        lYPixelsUnit.Enabled = false;
        lWidthPixelsUnit.Enabled = false;
        lHeightPixelsUnit.Enabled = false;
        lXPercentUnit.Enabled = false;
        lYPercentUnit.Enabled = false;
        lWidthPercentUnit.Enabled = false;
        lHeightPercentUnit.Enabled = false;
        lXStepUnit.Enabled = false;
        lYStepUnit.Enabled = false;
        lWidthStepUnit.Enabled = false;
        lHeightStepUnit.Enabled = false;
        suppressEditorEvents = false;
    }

    /// <summary>
    /// FindNextRow and FindPreviousRow skip built-in entries and return null when no user
    /// entry lies in that direction.
    /// </summary>
    private DataGridViewRow FindNextRow(int index)
    {
        // Starts one row after index and scans downward.
        for (int i = index + 1; i < dataGridView.Rows.Count; i++) {
            WindowSnapper snapper = (WindowSnapper)dataGridView.Rows[i].Tag;
            if (!snapper.BuiltIn) {
                return dataGridView.Rows[i];
            }
        }
        return null;
    }

    private DataGridViewRow FindPreviousRow(int index)
    {
        for (int i = index - 1; i >= 0; i--) {
            WindowSnapper snapper = (WindowSnapper)dataGridView.Rows[i].Tag;
            if (!snapper.BuiltIn) {
                return dataGridView.Rows[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts rows with Visible set, so built-in rows hidden by the option do not count.
    /// </summary>
    private int CountVisibleRows()
    {
        int count = 0;
        foreach (DataGridViewRow row in dataGridView.Rows) {
            if (row.Visible) count++;
        }
        return count;
    }

    /// <summary>
    /// Matches by reference; making the row current raises SelectionChanged, which loads the entry.
    /// </summary>
    private bool SelectEntry(WindowSnapper snapper)
    {
        foreach (DataGridViewRow row in dataGridView.Rows) {
            WindowSnapper rowSnapper = (WindowSnapper)row.Tag;
            if ((object)rowSnapper == (object)snapper) {
                dataGridView.CurrentCell = row.Cells[0];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Switches every visible text to the current language.
    /// </summary>
    private void ApplyLanguage()
    {
        localizer.SetLanguage(AppSettings.language);
        // CancelEdit before EndEdit discards an open name edit, so it is not stored under the new
        // language index.
        dataGridView.CancelEdit();
        dataGridView.EndEdit();
        localizer.TranslateControls(this.Controls);
        localizer.TranslateToolStripItems(MainMenu.Items);
        localizer.TranslateToolStripItems(contextMenuStrip_List.Items);
        appTitle = localizer.GetText(StringTable.GetString(422716722), false);
        this.Text = appTitle;
        lWarning.Text = string.Empty;
        dataGridView.Columns[0].HeaderText = localizer.GetText(StringTable.GetString(422717773), false);
        dataGridView.Columns[1].HeaderText = localizer.GetText(StringTable.GetString(422721532), false);
        foreach (DataGridViewRow row in dataGridView.Rows) {
            WindowSnapper snapper = (WindowSnapper)row.Tag;
            row.Cells[0].Value = snapper.Names[AppSettings.language];
            // Only rows with no hotkey get new text; a set hotkey keeps its key-name text.
            if (snapper.HotkeyCode == 0) {
                row.Cells[1].Value = localizer.GetText(StringTable.GetString(422718959), false);
            }
        }
        if (tHotkey.GetHotkeyCode() == 0) {
            tHotkey.SetText(localizer.GetText(StringTable.GetString(422718959), false));
        }
        // Both child forms must exist here, which is why MainForm_Shown checks the language item
        // only after creating them.
        licenseForm.ApplyLanguage(localizer.GetLanguageIndex());
        updateReminder.ApplyLanguage(localizer.GetLanguageIndex());
    }

    private bool VerifyFiles()
    {
        // Both files must match their expected hashes; the second is checked only if the first
        // passes.
        if (VerifyFileHash(StringTable.GetString(422711237), StringTable.GetString(422711284)) && VerifyFileHash(StringTable.GetString(422710289), StringTable.GetString(422710282))) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the window's real extended style and copies the topmost bit into the menu check, the
    /// setting and the TopMost property.
    /// </summary>
    private void SyncTopMost()
    {
        NativeMethods.WINDOWINFO info = default(NativeMethods.WINDOWINFO);
        info.cbSize = (uint)Marshal.SizeOf(info);
        NativeMethods.GetWindowInfo(this.Handle, ref info);
        // WS_EX_TOPMOST
        if ((info.dwExStyle & 8u) == 8u) {
            mAlwaysOnTop.Checked = true;
            AppSettings.alwaysOnTop = 1;
            TopMost = true;
            return;
        }
        mAlwaysOnTop.Checked = false;
        AppSettings.alwaysOnTop = 0;
        TopMost = false;
    }

    private void dataGridView_SizeChanged(object sender, EventArgs e)
    {
        // Keeps the current row scrolled to the top after resizing; the setter throws when that
        // row cannot be displayed first, which is ignored.
        if (dataGridView.CurrentRow == null) return;
        try {
            dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.CurrentRow.Index;
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Brings another window to the foreground, doing nothing if it already is. Input of its thread
    /// is attached to the foreground thread around SetForegroundWindow and detached afterwards; if
    /// attaching fails, nothing is done.
    /// </summary>
    public static void ActivateWindow(IntPtr wnd, bool restore) {
        IntPtr foreground = NativeMethods.GetForegroundWindow();
        if (foreground == wnd) return;
        uint foregroundThread = NativeMethods.GetWindowThreadProcessId(foreground, IntPtr.Zero);
        uint windowThread = NativeMethods.GetWindowThreadProcessId(wnd, IntPtr.Zero);
        if (NativeMethods.AttachThreadInput(windowThread, foregroundThread, true)) {
            NativeMethods.SetForegroundWindow(wnd);
            if (restore) {
                // 9 = SW_RESTORE
                NativeMethods.ShowWindow(wnd, 9); NativeMethods.BringWindowToTop(wnd);
            }
            NativeMethods.AttachThreadInput(windowThread, foregroundThread, false);
        }
	}

    /// <summary>
    /// Hashes the whole file under the startup directory with RIPEMD-160 and compares the Base64
    /// text with the expected value; any read error yields false.
    /// </summary>
    public static bool VerifyFileHash(string filename, string pattern) {
        try {
        	using (FileStream inStream = File.OpenRead(Application.StartupPath + StringTable.GetString(422710359) + filename)) {
        		byte[] data = new byte[inStream.Length];
        		inStream.Read(data, 0, (int)inStream.Length);
        		inStream.Close();
        		RIPEMD160Managed crypto = new RIPEMD160Managed();
        		string filehash = Convert.ToBase64String(crypto.ComputeHash(data));
        		if (filehash == pattern) {
        		    return true;
        		}
        		return false;
        	}
        } catch (Exception) {
            return false;
        }
    }
}
