/*
 * Drives three pieces with real input and real files: the hotkey registry through MainForm's
 * window messages, the hotkey text box through key presses sent by Desktop.Press, and IniFile
 * through a temporary file. The key tests pump the message loop with Desktop.Pump until the
 * expected callback has run or the time is up.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class DesktopTests
{
    [Fact]
    public void HotKeyRegistryDispatchesRegisteredCombinations()
    {
        // MainForm's own WndProc hands WM_HOTKEY to the registry that MainForm_Shown binds to its handle.
        using (MainForm form = new MainForm(false))
        {
            HotKeyRegistry registry = new HotKeyRegistry(form.Handle);
            typeof(MainForm).GetField("hotKeys", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, registry);
            object received = null;
            // The handler gets the data registered with the combination, so received becomes the
            // registered string once the hotkey fires.
            registry.AddHandler(data => received = data);
            registry.SetEnabled(true);

            // Ctrl+Shift+F7, packed as HotkeyTextBox packs it.
            int code = 0x20000 | 0x10000 | (int)Keys.F7;
            // Keys.Control is 0x20000 and Keys.Shift is 0x10000, so the code is 0x30000 plus the
            // F7 key code; Register returns true while the combination is free.
            Assert.True(registry.Register(code, "entry"));
            Desktop.Press(Desktop.ControlKey, Desktop.ShiftKey, Desktop.F7Key);
            Assert.True(Desktop.Pump(() => received != null));
            Assert.Equal("entry", received);

            // A second registry on the same window cannot take a combination that the first one
            // holds.
            Assert.False(new HotKeyRegistry(form.Handle).Register(code, "other"));

            received = null;
            // While disabled, the registry passes nothing on, so after 300 ms of pumping the
            // handler has still not run.
            registry.SetEnabled(false);
            Desktop.Press(Desktop.ControlKey, Desktop.ShiftKey, Desktop.F7Key);
            Desktop.Pump(300);
            Assert.Null(received);

            registry.Unregister(code);
            // After Unregister the combination can be taken again; the last call frees it so it is
            // not left held.
            Assert.True(registry.Register(code, "again"));
            registry.Unregister(code);
        }
    }

    [Fact]
    public void HotkeyTextBoxTakesOnlyCombinationsWithModifiers()
    {
        using (Form form = Desktop.ShowWindow(new Rectangle(100, 100, 300, 120)))
        {
            HotkeyTextBox box = new HotkeyTextBox();
            form.Controls.Add(box);
            int checkedCode = 0;
            string checkedText = null;
            box.AddValidator((key, text) => { checkedCode = key; checkedText = text; return true; });
            // The key presses must reach the box, so the form is brought to the front first and
            // the loop is pumped for the focus to settle.
            NativeMethods.SetForegroundWindow(form.Handle);
            form.Activate();
            box.Focus();
            Desktop.Pump(200);

            Desktop.Press(Desktop.ControlKey, Desktop.AltKey, Desktop.LeftKey);
            Assert.True(Desktop.Pump(() => checkedText != null));
            Assert.Equal("Ctrl + Alt + Left", checkedText);
            // Keys.Alt is 0x40000, so Ctrl+Alt+Left gives 0x60000 plus the Left key code.
            Assert.Equal(0x20000 | 0x40000 | (int)Keys.Left, checkedCode);
            Assert.Equal(checkedCode, box.GetHotkeyCode());

            checkedText = null;
            // F8 without a modifier is not taken: the validator is not called, and the earlier
            // text and code stay.
            Desktop.Press(Desktop.F8Key);
            Desktop.Pump(300);
            Assert.Null(checkedText);
            Assert.Equal("Ctrl + Alt + Left", box.Text);
            Assert.Equal(0x20000 | 0x40000 | (int)Keys.Left, box.GetHotkeyCode());
        }
    }

    [Fact]
    public void IniFileReadsBackWhatItWrote()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
        IniFile ini = new IniFile(path);
        ini.CreateEmptyFile();
        try
        {
            ini.WriteString("1", "Name", "first");
            ini.WriteString("2", "Name", "二");
            ini.WriteInt("1", "Code", 393253);
            ini.WriteDecimal("1", "Percent", 33.333m);
            ini.WriteBool("1", "Enabled", true);
            // Writing a key a second time replaces its value.
            ini.WriteString("1", "Name", "renamed");

            Assert.Equal("renamed", ini.ReadString("1", "Name", string.Empty));
            // The key is read as "name" but was written as "Name", so lookup ignores case.
            Assert.Equal("二", ini.ReadString("2", "name", string.Empty));
            Assert.Equal(393253, ini.ReadInt("1", "Code", 0));
            // 33.333 comes back as 33.33, kept to two decimal places.
            Assert.Equal(33.33m, ini.ReadDecimal("1", "Percent", 0m));
            Assert.True(ini.ReadBool("1", "Enabled", false));

            // A missing key, an absent section and a present section without the key all give back
            // the default passed in.
            Assert.Equal(7, ini.ReadInt("1", "Missing", 7));
            Assert.Equal(50m, ini.ReadDecimal("3", "Percent", 50m));
            Assert.True(ini.ReadBool("2", "Enabled", true));
            Assert.Equal("default", ini.ReadString("1", "Missing", "default"));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
