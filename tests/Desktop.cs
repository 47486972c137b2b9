using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: real key presses on the X server (XTEST), the message loop, windows to act on.
/// </summary>
static class Desktop
{
    public const int ControlKey = 0xffe3, AltKey = 0xffe9, ShiftKey = 0xffe1, LeftKey = 0xff51, F7Key = 0xffc4, F8Key = 0xffc5;

    [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
    [DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
    [DllImport("libX11.so.6")] static extern int XFlush(IntPtr display);
    [DllImport("libXtst.so.6")] static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool isPress, UIntPtr delay);

    static IntPtr display = XOpenDisplay(IntPtr.Zero);

    /// <summary>
    /// Presses the keys in order and releases them in reverse.
    /// </summary>
    public static void Press(params int[] keysyms)
    {
        foreach (int key in keysyms)
            XTestFakeKeyEvent(display, XKeysymToKeycode(display, (IntPtr)key), true, UIntPtr.Zero);
        for (int i = keysyms.Length - 1; i >= 0; i--)
            XTestFakeKeyEvent(display, XKeysymToKeycode(display, (IntPtr)keysyms[i]), false, UIntPtr.Zero);
        XFlush(display);
    }

    /// <summary>
    /// Runs the message loop until the condition holds or the time is up.
    /// </summary>
    public static bool Pump(Func<bool> until, int milliseconds = 3000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!until())
        {
            if (watch.ElapsedMilliseconds > milliseconds)
                return false;
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    public static void Pump(int milliseconds)
    {
        Pump(() => false, milliseconds);
    }

    public static Form ShowWindow(Rectangle bounds)
    {
        Form form = new Form();
        form.StartPosition = FormStartPosition.Manual;
        form.Bounds = bounds;
        form.Show();
        Pump(300);
        return form;
    }

    /// <summary>
    /// The window's normal rectangle as the program reads it, with Width and Height as sizes.
    /// </summary>
    public static Rectangle Bounds(IntPtr window)
    {
        NativeMethods.WindowPlacement placement = new NativeMethods.WindowPlacement();
        placement.Length = Marshal.SizeOf(placement);
        NativeMethods.GetWindowPlacement(window, ref placement);
        Rectangle r = placement.NormalPosition;
        return new Rectangle(r.X, r.Y, r.Width - r.X, r.Height - r.Y);
    }

    public static int ShowCmd(IntPtr window)
    {
        NativeMethods.WindowPlacement placement = new NativeMethods.WindowPlacement();
        placement.Length = Marshal.SizeOf(placement);
        NativeMethods.GetWindowPlacement(window, ref placement);
        return placement.ShowCmd;
    }

    /// <summary>
    /// A main window with what MainForm_Shown joins to it after the file check, where the start
    /// stops: the localizer, the hotkeys and the licence and update windows.
    /// </summary>
    public static MainForm JoinedMainForm()
    {
        MainForm main = new MainForm(false);
        main.Shown -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "MainForm_Shown");
        MainForm.localizer = new ControlTextLocalizer(StringTable.GetString(422720102));
        Field("hotKeys").SetValue(main, new HotKeyRegistry(main.Handle));
        Field("licenseForm").SetValue(main, new LicenseForm(1, 1, 1, new Version(2, 0, 0), @"SOFTWARE\WindowSnapperTests\" + Guid.NewGuid().ToString("N"), main, LicenseForm.LicenseMode.Live));
        Field("updateReminder").SetValue(main, new UpdateReminderForm(1, 1, new Version(2, 0, 0), "WindowSnapper", "http://127.0.0.1:" + FreePort() + "/version/", main, LicenseForm.LicenseMode.Live));
        return main;
    }

    public static FieldInfo Field(string name)
    {
        return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }

    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
