/*
 * The tests run MainForm's private methods by name through Call, after setting by reflection the
 * fields that MainForm_Shown would set. One test writes a custom entry and a built-in entry to a
 * file and imports them back, checking each field. The other deletes the only visible entry and
 * answers the confirmation box from a timer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Editing, export and import of the list, through MainForm's own methods, with its pieces joined
/// as MainForm_Shown joins them.
/// </summary>
public class ListTests
{
    static object Call(MainForm form, string method, params object[] arguments)
    {
        // Only non-public instance methods are found; an exception thrown inside the method
        // arrives wrapped in TargetInvocationException.
        return typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, arguments);
    }

    [Fact]
    public void ExportedListIsImportedBack()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
        using (MainForm form = new MainForm(false))
        {
            MainForm.localizer = new ControlTextLocalizer(StringTable.GetString(422720102));
            // Language 1 selects the second of the three names, which the grid later shows in its
            // first cell.
            AppSettings.language = 1;
            typeof(MainForm).GetField("hotKeys", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, new HotKeyRegistry(form.Handle));
            DataGridView grid = (DataGridView)typeof(MainForm).GetField("dataGridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

            WindowSnapper custom = new WindowSnapper();
            custom.Names = new[] { "Left third", "左三分之一", "左三分之一" };
            custom.HotkeyCode = 0x20000 | 0x10000 | (int)Keys.F9;
            custom.HotkeyText = "Ctrl + Shift + F9";
            // X is measured from the right edge of the area at 33.33 percent and the width is 640
            // pixels, while Y and height stay unused.
            custom.UseX = custom.UseWidth = true;
            custom.XAnchor = WindowSnapper.Anchor.Right;
            custom.XOffsetMode = WindowSnapper.OffsetMode.Percent;
            custom.XPercent = 33.33m;
            custom.Width = 640;
            WindowSnapper maximize = new WindowSnapper();
            maximize.Action = WindowSnapper.SnapAction.Maximize;
            maximize.BuiltIn = true;
            Call(form, "InsertRow", custom, 0);
            Call(form, "InsertRow", maximize, 1);

            Call(form, "ExportToFile", path);
            // The import returns 1, and afterwards the grid still holds two rows, with a new
            // object at row 0 that carries the exported values.
            Assert.Equal(1, Call(form, "ImportFromFile", path, true, 1u, uint.MaxValue, 0));
            File.Delete(path);

            Assert.Equal(2, grid.Rows.Count);
            WindowSnapper imported = (WindowSnapper)grid.Rows[0].Tag;
            Assert.NotSame(custom, imported);
            Assert.Equal(custom.Names, imported.Names);
            Assert.Equal("左三分之一", grid.Rows[0].Cells[0].Value);
            Assert.Equal(custom.HotkeyCode, imported.HotkeyCode);
            Assert.Equal(custom.HotkeyText, imported.HotkeyText);
            // UseY was never set, so it comes back false.
            Assert.True(imported.UseX && imported.UseWidth && !imported.UseY);
            Assert.Equal(WindowSnapper.Anchor.Right, imported.XAnchor);
            Assert.Equal(WindowSnapper.OffsetMode.Percent, imported.XOffsetMode);
            Assert.Equal(33.33m, imported.XPercent);
            Assert.Equal(640, imported.Width);
            WindowSnapper builtIn = (WindowSnapper)grid.Rows[1].Tag;
            Assert.Equal(WindowSnapper.SnapAction.Maximize, builtIn.Action);
            Assert.True(builtIn.BuiltIn);
        }
    }

    [Fact]
    public void DeletingTheLastShownEntryHidesTheEditor()
    {
        using (MainForm form = Desktop.JoinedMainForm())
        {
            form.Show();
            WindowSnapper custom = new WindowSnapper(), builtIn = new WindowSnapper();
            builtIn.Action = WindowSnapper.SnapAction.Maximize;
            builtIn.BuiltIn = true;
            Call(form, "InsertRow", custom, 0);
            Call(form, "InsertRow", builtIn, 1);
            // Built-in entries are hidden.
            Call(form, "ApplyBuiltInVisibility");
            DataGridView grid = (DataGridView)Desktop.Field("dataGridView").GetValue(form);
            // With the custom entry current, both the hotkey panel and the settings panel are
            // shown.
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Panel hotkey = (Panel)Desktop.Field("pHotkey").GetValue(form), settings = (Panel)Desktop.Field("pSettings").GetValue(form);
            Assert.True(hotkey.Visible && settings.Visible);

            // The delete item's handler, with Yes in the box that asks.
            using (Timer timer = new Timer())
            {
                timer.Interval = 300;
                // The delete handler opens a modal box and does not return until the box closes;
                // the box's own message loop runs this timer, which finds the box as the last open
                // form and clicks its accept button.
                timer.Tick += (sender, e) =>
                {
                    Form box = Application.OpenForms[Application.OpenForms.Count - 1];
                    // Until the box opens, the last form is the main window, which is not modal,
                    // so the timer keeps ticking.
                    if (box.Modal)
                    {
                        timer.Stop();
                        ((Button)box.AcceptButton).PerformClick();
                    }
                };
                timer.Start();
                Call(form, "mDelete_Click", null, EventArgs.Empty);
            }

            Assert.Equal(1, grid.Rows.Count);
            // Only the hidden built-in row is left, so no entry is shown and both editor panels
            // hide.
            Assert.False(hotkey.Visible || settings.Visible);
        }
    }
}
