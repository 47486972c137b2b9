/*
 * Each test opens real windows, brings one to the front through Front, and runs entries on it
 * through Snap, which also pumps messages so the move has settled before Desktop.Bounds or ShowCmd
 * reads it back. Entries come from Entry, which gives each a new Generation, and from Pixels,
 * which sets all four values in pixels from the left and top. The cases cover percent, pixel and
 * step placement, stepping back on a repeated entry, maximize, minimize and top-most toggles,
 * magnetic moves between neighbour windows, volume and mute, and saved positions.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Entries' actions on a real window, through WindowSnapper.Snap() as MainForm calls it once the
/// licence check has let it.
/// </summary>
public class SnapTests
{
    /// <summary>
    /// Each entry made here takes the next value, so no two share a Generation; only the repeat
    /// test reuses one object.
    /// </summary>
    static uint generation = 100;

    static WindowSnapper Entry(WindowSnapper.SnapAction action)
    {
        WindowSnapper snapper = new WindowSnapper();
        snapper.Action = action;
        snapper.Generation = generation++;
        return snapper;
    }

    static Form Front(Rectangle bounds)
    {
        Form form = Desktop.ShowWindow(bounds);
        NativeMethods.SetForegroundWindow(form.Handle);
        // As MainForm_Shown joins them.
        WindowSnapper.OwnerControl = form;
        MainForm.localizer = new ControlTextLocalizer(StringTable.GetString(422720102));
        return form;
    }

    static void Snap(WindowSnapper snapper)
    {
        snapper.Snap();
        // 100 ms of pumping lets the window handle the move before its bounds are read.
        Desktop.Pump(100);
    }

    static WindowSnapper Pixels(int x, int y, int width, int height)
    {
        WindowSnapper snapper = Entry(WindowSnapper.SnapAction.Custom);
        snapper.UseX = snapper.UseY = snapper.UseWidth = snapper.UseHeight = true;
        snapper.XAnchor = WindowSnapper.Anchor.Left;
        snapper.YAnchor = WindowSnapper.Anchor.Top;
        snapper.XOffset = x;
        snapper.YOffset = y;
        snapper.Width = width;
        snapper.Height = height;
        return snapper;
    }

    [Fact]
    public void CustomEntryPlacesTheWindowByPercentPixelsAndSteps()
    {
        using (Form form = Front(new Rectangle(50, 50, 200, 150)))
        {
            WindowSnapper percent = Entry(WindowSnapper.SnapAction.Custom);
            percent.UseX = percent.UseY = percent.UseWidth = percent.UseHeight = true;
            percent.XOffsetMode = percent.YOffsetMode = percent.WidthMode = percent.HeightMode = WindowSnapper.OffsetMode.Percent;
            percent.XPercent = percent.YPercent = percent.WidthPercent = 50;
            percent.HeightPercent = 25;
            // Centre anchors: Top for X, Left for Y.
            percent.XAnchor = WindowSnapper.Anchor.Top;
            percent.YAnchor = WindowSnapper.Anchor.Left;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Snap(percent);
            // With a 1920×1040 work area the window is 960×260 and centred at (960, 520), so its
            // corner lands at (480, 390).
            Assert.Equal(new Rectangle(area.Width / 2 - area.Width / 4, area.Height / 2 - area.Height / 8, area.Width / 2, area.Height / 4), Desktop.Bounds(form.Handle));

            Snap(Pixels(100, 60, 400, 300));
            Assert.Equal(new Rectangle(100, 60, 400, 300), Desktop.Bounds(form.Handle));

            WindowSnapper step = Entry(WindowSnapper.SnapAction.Custom);
            step.UseX = step.UseY = step.UseWidth = true;
            step.XOffsetMode = step.YOffsetMode = step.WidthMode = WindowSnapper.OffsetMode.Step;
            step.XStep = 10;
            step.YStep = -20;
            step.WidthStep = 30;
            Snap(step);
            // Steps add to the current rectangle: x is 100+10 = 110, y is 60−20 = 40 and width is
            // 400+30 = 430, while height is not used and stays at 300.
            Assert.Equal(new Rectangle(110, 40, 430, 300), Desktop.Bounds(form.Handle));
        }
    }

    [Fact]
    public void SameEntryOnTheUnchangedWindowStepsBack()
    {
        using (Form form = Front(new Rectangle(70, 80, 220, 160)))
        {
            Rectangle before = Desktop.Bounds(form.Handle);
            WindowSnapper entry = Pixels(300, 200, 350, 250);
            Snap(entry);
            Assert.Equal(new Rectangle(300, 200, 350, 250), Desktop.Bounds(form.Handle));
            // The same entry run again, with the window still where it put it, returns the window
            // to its bounds from before the first run.
            Snap(entry);
            Assert.Equal(before, Desktop.Bounds(form.Handle));
        }
    }

    [Fact]
    public void MaximizeMinimizeAndTopMostToggle()
    {
        using (Form other = Desktop.ShowWindow(new Rectangle(900, 20, 100, 100)))
        using (Form form = Front(new Rectangle(60, 40, 240, 180)))
        {
            Rectangle before = Desktop.Bounds(form.Handle);
            WindowSnapper maximize = Entry(WindowSnapper.SnapAction.Maximize);
            Snap(maximize);
            // ShowCmd 3 is maximized, 1 is normal and 2 is minimized; a second maximize restores
            // the window with its earlier bounds.
            Assert.Equal(3, Desktop.ShowCmd(form.Handle));
            Snap(maximize);
            Assert.Equal(1, Desktop.ShowCmd(form.Handle));
            Assert.Equal(before, Desktop.Bounds(form.Handle));

            Snap(Entry(WindowSnapper.SnapAction.Minimize));
            Assert.Equal(2, Desktop.ShowCmd(form.Handle));
            // Another window takes the front, and restoring still brings the minimized form back
            // to normal at its earlier bounds.
            NativeMethods.SetForegroundWindow(other.Handle);
            Snap(Entry(WindowSnapper.SnapAction.RestoreMinimized));
            Assert.Equal(1, Desktop.ShowCmd(form.Handle));
            Assert.Equal(before, Desktop.Bounds(form.Handle));

            NativeMethods.SetForegroundWindow(form.Handle);
            WindowSnapper topMost = Entry(WindowSnapper.SnapAction.TopMost);
            Snap(topMost);
            // The value 8 in the extended style is WS_EX_TOPMOST; the style may change after Snap
            // returns, so the loop is pumped until the change shows.
            Desktop.Pump(() => (ExStyle(form.Handle) & 8u) == 8u);
            Assert.Equal(8u, ExStyle(form.Handle) & 8u);
            Snap(topMost);
            Desktop.Pump(() => (ExStyle(form.Handle) & 8u) == 0u);
            Assert.Equal(0u, ExStyle(form.Handle) & 8u);
        }
    }

    internal static uint ExStyle(IntPtr window)
    {
        NativeMethods.WINDOWINFO info = new NativeMethods.WINDOWINFO();
        // GetWindowInfo needs cbSize set to the size of the structure.
        info.cbSize = (uint)Marshal.SizeOf(info);
        NativeMethods.GetWindowInfo(window, ref info);
        return info.dwExStyle;
    }

    [Fact]
    public void MagneticMoveStopsAtTheNeighbourAndFillSpansTheGap()
    {
        // Both neighbours span y 550 to 850, which covers the form's rows from 600 to 700, and the
        // form sits between them at x 300 to 400.
        using (Form left = Desktop.ShowWindow(new Rectangle(100, 550, 100, 300)))
        using (Form right = Desktop.ShowWindow(new Rectangle(700, 550, 100, 300)))
        using (Form form = Front(new Rectangle(300, 600, 100, 100)))
        {
            Rectangle start = Desktop.Bounds(form.Handle);
            Rectangle leftBounds = Desktop.Bounds(left.Handle);
            Rectangle rightBounds = Desktop.Bounds(right.Handle);

            Snap(Entry(WindowSnapper.SnapAction.SnapMoveRight));
            // The right edge touches the neighbour's left edge.
            Assert.Equal(new Rectangle(rightBounds.Left - start.Width, start.Top, start.Width, start.Height), Desktop.Bounds(form.Handle));
            // Pressed again, it leaves the edge it touches and lines the right edges up.
            Snap(Entry(WindowSnapper.SnapAction.SnapMoveRight));
            // With the neighbour at x 700 to 800 and a form width of 100, the first move puts the
            // form at x 600 and this one puts it at 700.
            Assert.Equal(new Rectangle(rightBounds.Right - start.Width, start.Top, start.Width, start.Height), Desktop.Bounds(form.Handle));
            // Back to the left, touching the neighbour again, for the fill.
            Snap(Entry(WindowSnapper.SnapAction.SnapMoveLeft));
            // Moving left from x 700 stops again at 600, where the form's right edge touches the
            // neighbour's left edge.
            Assert.Equal(new Rectangle(rightBounds.Left - start.Width, start.Top, start.Width, start.Height), Desktop.Bounds(form.Handle));

            Snap(Entry(WindowSnapper.SnapAction.SnapFillWidth));
            // The fill keeps the top and bottom and spans from the left neighbour's right edge at
            // 200 to the right neighbour's left edge at 700.
            Assert.Equal(Rectangle.FromLTRB(leftBounds.Right, start.Top, rightBounds.Left, start.Bottom), Desktop.Bounds(form.Handle));
        }
    }

    [Fact]
    public void VolumeEntriesChangeTheLevelAndMute()
    {
        using (Form form = Front(new Rectangle(40, 300, 200, 100)))
        {
            // A change of 0 reads the level without changing it.
            int level = Platform.ChangeVolume(0);
            Snap(Entry(WindowSnapper.SnapAction.VolumeUp));
            // One VolumeUp raises the level by 2, and one VolumeDown lowers it by 2.
            Assert.Equal(level + 2, Platform.ChangeVolume(0));
            Snap(Entry(WindowSnapper.SnapAction.VolumeDown));
            Assert.Equal(level, Platform.ChangeVolume(0));

            // The test expects the sound to be unmuted at the start.
            Assert.Equal(0, Platform.GetMuteState());
            Snap(Entry(WindowSnapper.SnapAction.ToggleMute));
            Assert.Equal(1, Platform.GetMuteState());
            // Turning the volume up unmutes first.
            Snap(Entry(WindowSnapper.SnapAction.VolumeUp));
            Assert.Equal(0, Platform.GetMuteState());
            // This VolumeDown takes the level back to where it began.
            Snap(Entry(WindowSnapper.SnapAction.VolumeDown));
        }
    }

    [Fact]
    public void RestorePositionPutsTheWindowWhereItWasSaved()
    {
        using (Form form = Front(new Rectangle(20, 20, 150, 150)))
        {
            Snap(Pixels(120, 110, 300, 200));
            // The saved position is the rectangle that the pixel entry just set.
            Snap(Entry(WindowSnapper.SnapAction.SavePosition));
            Snap(Pixels(500, 400, 260, 180));
            Assert.Equal(new Rectangle(500, 400, 260, 180), Desktop.Bounds(form.Handle));
            Snap(Entry(WindowSnapper.SnapAction.RestorePosition));
            Assert.Equal(new Rectangle(120, 110, 300, 200), Desktop.Bounds(form.Handle));
        }
    }
}
