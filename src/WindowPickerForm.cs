/*
 * Offers the custom entries of the main grid in a list and, on OK, passes the chosen entry
 * together with a stored window handle to every handler added through AddSelectionHandler. The
 * caller sets the window with SetTargetWindow and then shows the form. Each time the form becomes
 * visible the list is rebuilt from the grid rows, so one hidden instance can be shown again and
 * again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Lists the entries that take a window's geometry; the chosen one is handed on with the window
/// that was in front when the picker was called.
/// </summary>
public sealed class WindowPickerForm : Form
{
    private DataGridView entries;
    /// <summary>
    /// Handed unchanged to the handlers on OK; it keeps its last value until SetTargetWindow is
    /// called again.
    /// </summary>
    private IntPtr targetWindow;
    private SelectionHandler selectionDel;

    private ListBox lbxEntries;
    private Button btnSelect;

    public delegate void SelectionHandler(WindowSnapper snapper, IntPtr window);

    public WindowPickerForm(DataGridView entryList)
    {
        InitializeComponent();

        entries = entryList;
        // StartPosition is Manual, so the bounds read from AppSettings are kept when the form is
        // shown.
        this.Bounds = new Rectangle(AppSettings.dialogLeft, AppSettings.dialogTop, AppSettings.dialogWidth, AppSettings.dialogHeight);
    }

    private void InitializeComponent()
    {
        this.lbxEntries = new ListBox();
        this.btnSelect = new Button();
        this.SuspendLayout();
        // 
        // lbxEntries
        // 
        this.lbxEntries.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.lbxEntries.IntegralHeight = false;
        this.lbxEntries.Location = new Point(6, 6);
        this.lbxEntries.Name = "lbxEntries";
        this.lbxEntries.Size = new Size(240, 480);
        this.lbxEntries.TabIndex = 0;
        // 
        // btnSelect
        // 
        this.btnSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnSelect.Location = new Point(171, 492);
        this.btnSelect.Name = "btnSelect";
        this.btnSelect.Size = new Size(75, 23);
        this.btnSelect.TabIndex = 1;
        this.btnSelect.Text = "OK";
        this.btnSelect.UseVisualStyleBackColor = true;
        this.btnSelect.Click += new EventHandler(this.btnSelect_Click);
        // 
        // WindowPickerForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(252, 521);
        this.Controls.Add(this.lbxEntries);
        this.Controls.Add(this.btnSelect);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "WindowPickerForm";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.Text = Application.ProductName;
        this.FormClosing += new FormClosingEventHandler(this.WindowPickerForm_FormClosing);
        this.VisibleChanged += new EventHandler(this.WindowPickerForm_VisibleChanged);
        this.ResumeLayout(false);
    }

    public void AddSelectionHandler(SelectionHandler action)
    {
        selectionDel += action;
    }

    public void SetTargetWindow(IntPtr window)
    {
        targetWindow = window;
    }

    private void WindowPickerForm_VisibleChanged(object sender, EventArgs e)
    {
        if (!this.Visible)
            return;

        // The list is read anew each time, in the language now chosen.
        lbxEntries.Items.Clear();
        foreach (DataGridViewRow row in entries.Rows)
        {
            WindowSnapper snapper = row.Tag as WindowSnapper;
            // Rows whose Tag holds no WindowSnapper, and entries with any action other than
            // Custom, are left out.
            if (snapper != null && snapper.Action == WindowSnapper.SnapAction.Custom)
                lbxEntries.Items.Add(new Entry(snapper));
        }
        // Preselecting the first entry lets OK work at once; with no entries nothing is selected
        // and OK does nothing.
        if (lbxEntries.Items.Count > 0)
            lbxEntries.SelectedIndex = 0;
        lbxEntries.Focus();
    }

    private void btnSelect_Click(object sender, EventArgs e)
    {
        Entry entry = lbxEntries.SelectedItem as Entry;
        if (entry == null)
            return;

        this.Hide();
        if (selectionDel != null)
            selectionDel(entry.Snapper, targetWindow);
    }

    private void WindowPickerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // MainForm keeps this window for its whole run, so a user close only hides it.
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            this.Hide();
        }
    }

    private sealed class Entry
    {
        public WindowSnapper Snapper;

        public Entry(WindowSnapper snapper)
        {
            Snapper = snapper;
        }

        public override string ToString()
        {
            // The language setting is an index into Names, and the list box shows this text for
            // each entry.
            return Snapper.Names[AppSettings.language];
        }
    }
}
