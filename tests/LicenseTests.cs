/*
 * Runs the licence check, the licence manager, the computer key and the trial against a registry
 * key made fresh for each test under HKEY_CURRENT_USER, where no licence is stored. The form test
 * pumps messages until the status box shows the server failure, while the manager's asynchronous
 * check is awaited on an event instead.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// The licence check as it stands on a computer with no licence; no valid key is made here.
/// </summary>
public class LicenseTests
{
    static string NewKeyPath()
    {
        return @"SOFTWARE\WindowSnapperTests\" + Guid.NewGuid().ToString("N");
    }

    [Fact]
    public void CheckWithoutLicenceShowsTheTrialsFailureInTheChosenLanguage()
    {
        using (Form owner = new Form())
        {
            owner.Text = "Owner";
            LicenseForm form = new LicenseForm(1, 1, 1, new Version(2, 0, 0), NewKeyPath(), owner, LicenseForm.LicenseMode.Live);
            // Reading Handle creates the form's window, without showing it, before the check
            // starts.
            IntPtr handle = form.Handle;
            TextBox status = (TextBox)form.Controls.Find(StringTable.GetString(422710435), true)[0];

            form.StartLicenseCheck();

            // Waits up to 20 seconds for the connection failure text; the status text is passed as
            // the message, so a failed assertion shows what the box said.
            Assert.True(Desktop.Pump(() => status.Text.Contains("无法连接许可证服务器"), 20000), status.Text);
            Assert.StartsWith("试用模式", status.Text);
            Assert.False(form.IsLicensed());
        }
    }

    [Fact]
    public void LicenseManagerRefusesMissingMalformedAndWronglyHashedLicences()
    {
        string path = NewKeyPath();
        LicenseManager manager = new LicenseManager(1, 1, path, LicenseForm.LicenseMode.Live);
        Assert.Equal(LicenseForm.LicenseStatus.NoLicenseCode, manager.Activate());

        // Registry.SetValue takes a full path, so the root is put in front of the relative key the
        // manager was given.
        Registry.SetValue(@"HKEY_CURRENT_USER\" + path, "License", "not a licence");
        Assert.Equal(LicenseForm.LicenseStatus.InvalidLicenseCode, manager.Activate());

        // Shaped like a licence but with blocks that do not match, this value is still refused.
        Registry.SetValue(@"HKEY_CURRENT_USER\" + path, "License", "1-1-1-AAAAAAAA-AAAAAAAA-AAAAAAAA-AAAAAAAA");
        Assert.Equal(LicenseForm.LicenseStatus.InvalidLicenseCode, manager.Activate());

        LicenseForm.LicenseStatus reported = LicenseForm.LicenseStatus.None;
        ManualResetEvent done = new ManualResetEvent(false);
        // The handler sets the event and the test blocks on it for up to 10 seconds instead of
        // pumping messages, so the report cannot depend on this thread's message loop.
        manager.AddStatusChanged(status => { reported = status; done.Set(); });
        manager.ValidateAsync("1-1-1-BBBBBBBB-BBBBBBBB-BBBBBBBB-BBBBBBBB", false);
        Assert.True(done.WaitOne(10000));
        Assert.Equal(LicenseForm.LicenseStatus.InvalidLicenseCode, reported);
    }

    [Fact]
    public void ComputerKeyIsReadBackByTheActivationCode()
    {
        NativeHelper.dy();
        string key = NativeHelper.dz();
        // The digit at index 4 counts one group of four-character blocks and the digit right after
        // them counts a second group; with counts 2 and 1, the second digit sits at index 13 and
        // the key is 4+1+8+1+4 = 18 characters long.
        int adapters = key[4] - '0';
        int drives = key[5 + 4 * adapters] - '0';
        Assert.Equal(4 + 1 + 4 * adapters + 1 + 4 * drives, key.Length);
        Assert.Equal(1 + adapters + drives, NativeHelper.TitleList.abw());

        ActivationCode first = new ActivationCode();
        first.Generate(1, 1, 1);
        ActivationCode second = new ActivationCode();
        second.Generate(1, 1, 1);
        Assert.Equal(adapters, first.GetProductBlocks().Count);
        Assert.Equal(drives, first.GetVersionBlocks().Count);
        // Two codes generated on the same computer differ by 0.
        Assert.Equal(0, first - second);
    }

    [Fact]
    public void TrialAsksTheServerAndStopsAfterALicenceTookOver()
    {
        UpdateChecker trial = new UpdateChecker(1, 1, 0, new Version(2, 0, 0), NewKeyPath(), LicenseForm.LicenseMode.Live);
        Assert.True(trial.TrialLicenseChecking());
        // No server answers, so the trial evaluation ends in the connection failure and usage is
        // not counted.
        Assert.Equal(LicenseForm.LicenseStatus.FailedToConnectLicenseServer, trial.ExecuteTrailingEvaluation(false));
        Assert.False(trial.IsUsageCounting());

        trial.CleanTrial(false);
        Assert.False(trial.TrialLicenseChecking());
        trial.CleanTrial(true);
        Assert.True(trial.TrialLicenseChecking());
    }
}
