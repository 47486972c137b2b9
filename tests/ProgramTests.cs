/*
 * Checks three program-level pieces: VerifyFileHash against a Base64 RIPEMD-160 digest of a file
 * placed beside the program, AppSettings values carried through SaveSettings and LoadSettings
 * together with the Run value, and menu translation over a tool strip that mixes kinds of item.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void VerifyFileHashComparesTheFilesDigest()
    {
        string name = "verify-" + Guid.NewGuid().ToString("N") + ".dat";
        string path = Application.StartupPath + StringTable.GetString(422710359) + name;
        byte[] content = new byte[] { 1, 2, 3, 4, 5 };
        File.WriteAllBytes(path, content);
        try
        {
            string digest = Convert.ToBase64String(new RIPEMD160Managed().ComputeHash(content));
            Assert.True(MainForm.VerifyFileHash(name, digest));

            File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 6 });
            // Changing one byte changes the digest, so the check fails.
            Assert.False(MainForm.VerifyFileHash(name, digest));
        }
        finally
        {
            File.Delete(path);
        }
        // Once the file is deleted, the same digest no longer passes.
        Assert.False(MainForm.VerifyFileHash(name, Convert.ToBase64String(new RIPEMD160Managed().ComputeHash(content))));
    }

    [Fact]
    public void SavedSettingsAreLoadedBack()
    {
        // Loading first fills in every setting the test does not set, so saving writes current
        // values for those settings.
        AppSettings.LoadSettings();
        AppSettings.windowWidth = 901;
        AppSettings.windowTop = 37;
        AppSettings.dialogHeight = 433;
        AppSettings.language = 2;
        AppSettings.showHotkeys = 0;
        AppSettings.startWithWindows = 1;
        AppSettings.SaveSettings();
        // Start with Windows runs the program itself.
        Assert.Equal(Application.ExecutablePath, Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "WindowSnapper", null));

        // Each value is set to -1, so the assertions pass only if loading overwrote it.
        AppSettings.windowWidth = AppSettings.windowTop = AppSettings.dialogHeight = AppSettings.language = AppSettings.showHotkeys = -1;
        AppSettings.LoadSettings();

        Assert.Equal(901, AppSettings.windowWidth);
        Assert.Equal(37, AppSettings.windowTop);
        Assert.Equal(433, AppSettings.dialogHeight);
        Assert.Equal(2, AppSettings.language);
        Assert.Equal(0, AppSettings.showHotkeys);
    }

    [Fact]
    public void MenusAreTranslatedPastToolStripItemsThatAreNoMenus()
    {
        ToolStripMenuItem update = new ToolStripMenuItem("update");
        update.Name = "btnUpdate";
        ToolStrip strip = new ToolStrip(new ToolStripLabel("label"), new ToolStripTextBox() { Text = "text" }, update);

        TextLocalizer localizer = new TextLocalizer("UpdateReminder");
        localizer.SetLanguage(1);
        // The label and the text box are not menu items; translation steps past them and still
        // renders the menu item named btnUpdate in language 1.
        localizer.TranslateToolStripItems(strip.Items);
        Assert.Equal("更新", update.Text);
        // This second pass over the same mixed items must not throw.
        new ControlTextLocalizer(StringTable.GetString(422720102)).TranslateToolStripItems(strip.Items);
    }
}
