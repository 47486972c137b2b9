/*
 * Builds WinForms windows directly in xUnit tests, runs their message loop through Desktop.Pump,
 * and reaches controls or private handlers by lookup and reflection. The picker test fills a grid
 * whose row tags hold snappers, then checks which entries the list shows and what the button
 * passes to the selection handler. The update test serves a fixed version string from a loopback
 * HttpListener and reads the reminder form's status label for three server outcomes.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class WindowTests
{
    [Fact]
    public void PickerOffersCustomEntriesAndHandsOnTheChosenOne()
    {
        AppSettings.language = 0;
        DataGridView grid = new DataGridView();
        grid.Columns.Add("name", "name");
        WindowSnapper left = new WindowSnapper(), maximize = new WindowSnapper(), right = new WindowSnapper();
        left.Names[0] = "Left half";
        maximize.Names[0] = "Maximize";
        // Only this entry is built-in with a maximize action, and the list assertion below expects
        // it to be left out.
        maximize.Action = WindowSnapper.SnapAction.Maximize;
        maximize.BuiltIn = true;
        right.Names[0] = "Right half";
        foreach (WindowSnapper snapper in new[] { left, maximize, right })
            grid.Rows[grid.Rows.Add()].Tag = snapper;

        using (WindowPickerForm picker = new WindowPickerForm(grid))
        {
            WindowSnapper picked = null;
            IntPtr pickedWindow = IntPtr.Zero;
            picker.AddSelectionHandler((snapper, window) => { picked = snapper; pickedWindow = window; });
            // The handler must get back this same handle together with the chosen snapper.
            picker.SetTargetWindow((IntPtr)1234);
            picker.Show();
            Desktop.Pump(200);

            ListBox list = picker.Controls.OfType<ListBox>().Single();
            Assert.Equal(new[] { "Left half", "Right half" }, list.Items.Cast<object>().Select(item => item.ToString()));

            // Index 1 is "Right half" in the list checked above, so the handler should receive the
            // right snapper.
            list.SelectedIndex = 1;
            picker.Controls.OfType<Button>().Single().PerformClick();
            Assert.Same(right, picked);
            Assert.Equal((IntPtr)1234, pickedWindow);
            Assert.False(picker.Visible);
        }
    }

    /// <summary>
    /// Answers every request on 127.0.0.1 with a version.
    /// </summary>
    sealed class VersionServer : IDisposable
    {
        HttpListener listener = new HttpListener();
        public string Url;

        public VersionServer(string version)
        {
            // HttpListener prefixes must end with a slash, and the port comes from
            // Desktop.FreePort.
            Url = "http://127.0.0.1:" + Desktop.FreePort() + "/version/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Background thread, so a blocked GetContext cannot keep the test process alive.
            new Thread(() =>
            {
                try
                {
                    // Answers each request with the ASCII version text until Dispose closes the
                    // listener. GetContext then throws, and the empty catch ends the thread.
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] body = Encoding.ASCII.GetBytes(version);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// The reminder is built with current version 2.0.0. It waits up to 10000 ms for the status to
    /// stop saying "Checking", then pumps 100 ms more before reading whether the update-requested
    /// handler ran.
    /// </summary>
    static string Check(string url, out bool requested)
    {
        bool raised = false;
        using (Form owner = new Form())
        using (UpdateReminderForm form = new UpdateReminderForm(1, 1, new Version(2, 0, 0), "WindowSnapper", url, owner, LicenseForm.LicenseMode.Live))
        {
            form.AddUpdateRequestedHandler(() => raised = true);
            Label status = (Label)form.Controls.Find("lblStatus", true)[0];
            Desktop.Pump(() => !status.Text.Contains("Checking"), 10000);
            Desktop.Pump(100);
            requested = raised;
            return status.Text;
        }
    }

    [Fact]
    public void AlwaysOnTopStaysOnWhenTheOptionsMenuOpens()
    {
        using (MainForm main = Desktop.JoinedMainForm())
        {
            main.Show();
            Assert.True(Desktop.Pump(() => NativeMethods.IsWindowVisible(main.Handle)));
            ToolStripMenuItem item = (ToolStripMenuItem)Desktop.Field("mAlwaysOnTop").GetValue(main);

            foreach (bool on in new[] { true, false })
            {
                // Each invocation flips the option, so the two passes expect on and then off.
                typeof(MainForm).GetMethod("mAlwaysOnTop_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { item, EventArgs.Empty });
                // Bit 8 is WS_EX_TOPMOST in the window's extended style.
                Desktop.Pump(() => (SnapTests.ExStyle(main.Handle) & 8u) == (on ? 8u : 0u));
                // What opening the Options menu runs.
                typeof(MainForm).GetMethod("mOptions_DropDownOpening", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { null, EventArgs.Empty });
                // After the menu-opening handler runs, the check mark, TopMost and the saved
                // setting must all still match.
                Assert.Equal(on, item.Checked);
                Assert.Equal(on, main.TopMost);
                Assert.Equal(on ? 1 : 0, AppSettings.alwaysOnTop);
            }
        }
    }

    [Fact]
    public void UpdateIsOfferedOnlyForANewerVersion()
    {
        bool requested;
        using (VersionServer server = new VersionServer("2.1.0"))
        {
            // 2.1.0 is newer than 2.0.0, so the status names it and the handler fires.
            Assert.Contains("2.1.0", Check(server.Url, out requested));
            Assert.True(requested);
        }
        using (VersionServer server = new VersionServer("2.0.0"))
        {
            Assert.Contains("This is the newest version.", Check(server.Url, out requested));
            Assert.False(requested);
        }
        // A fresh free port with no listener makes the request fail.
        Assert.Contains("The check for updates failed.", Check("http://127.0.0.1:" + Desktop.FreePort() + "/version/", out requested));
        Assert.False(requested);
    }
}
