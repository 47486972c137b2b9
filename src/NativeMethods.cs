/*
 * Declares the user32 functions, constants and structures the program uses for hot keys, window
 * placement, z-order, window enumeration and session actions. Two private imports are wrapped by
 * public overloads that take typed enums or a fixed argument. Structures passed by reference need
 * their size field set by the caller before the call.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The program's calls into user32.
/// </summary>
public static class NativeMethods
{
	/// <summary>
	/// Message id that the window which registered a hot key receives when that key is pressed.
	/// </summary>
	public const int WM_HOTKEY = 0x0312;

	/// <summary>
	/// Modifier flags for the fsModifiers argument of RegisterHotKey; they combine with OR, so
	/// ModControl | ModShift gives 0x0006.
	/// </summary>
	public const int ModAlt = 0x0001;
	public const int ModControl = 0x0002;
	public const int ModShift = 0x0004;
	public const int ModWin = 0x0008;

	/// <summary>
	/// Values for hWndInsertAfter; the negative ones become the special handles -1 and -2 once cast
	/// to IntPtr.
	/// </summary>
	public enum ZOrderTarget
	{
		Top = 0,
		TopMost = -1,
		NoTopMost = -2
	}

	/// <summary>
	/// Flags for SetWindowPos; NoSize keeps the current size and ignores cx and cy, and NoMove
	/// keeps the position and ignores X and Y.
	/// </summary>
	[Flags]
	public enum SwpOptions : uint
	{
		NoSize = 0x0001,
		NoMove = 0x0002,
		ShowWindow = 0x0040
	}

	/// <summary>
	/// WINDOWPLACEMENT. The rectangles are RECTs, so their Width and Height hold right and bottom.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct WindowPlacement
	{
		/// <summary>
		/// Must hold the structure's size, from Marshal.SizeOf, before GetWindowPlacement is
		/// called.
		/// </summary>
		public int Length;
		public int Flags;
		public int ShowCmd;
		public Point MinPosition;
		public Point MaxPosition;
		/// <summary>
		/// Maps onto RECT's four ints: X and Y, then right and bottom in Width and Height.
		/// </summary>
		public Rectangle NormalPosition;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct WINDOWINFO
	{
		/// <summary>
		/// Must hold the structure's size before GetWindowInfo is called.
		/// </summary>
		public uint cbSize;
		public Rectangle rcWindow;
		public Rectangle rcClient;
		public uint dwStyle;
		public uint dwExStyle;
		public uint dwWindowStatus;
		public uint cxWindowBorders;
		public uint cyWindowBorders;
		public ushort atomWindowType;
		public ushort wCreatorVersion;
	}

	/// <summary>
	/// Callback for EnumWindows; returning false stops the enumeration early.
	/// </summary>
	public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

	[DllImport("user32.dll")]
	public static extern IntPtr GetForegroundWindow();

	[DllImport("user32.dll")]
	public static extern bool SetForegroundWindow(IntPtr hWnd);

	[DllImport("user32.dll")]
	public static extern bool BringWindowToTop(IntPtr hWnd);

	[DllImport("user32.dll")]
	public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

	[DllImport("user32.dll")]
	public static extern bool GetWindowPlacement(IntPtr hWnd, ref WindowPlacement lpwndpl);

	[DllImport("user32.dll")]
	public static extern bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO pwi);

	/// <summary>
	/// GetWindowRect; as in WindowPlacement, Width and Height hold right and bottom.
	/// </summary>
	[DllImport("user32.dll")]
	public static extern bool GetWindowRect(IntPtr hWnd, out Rectangle lpRect);

	[DllImport("user32.dll")]
	public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

	[DllImport("user32.dll")]
	public static extern bool IsWindowVisible(IntPtr hWnd);

	[DllImport("user32.dll")]
	public static extern bool IsWindow(IntPtr hWnd);

	/// <summary>
	/// The second argument receives the process id; passing IntPtr.Zero skips it, and only the
	/// thread id is returned.
	/// </summary>
	[DllImport("user32.dll")]
	public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);

	[DllImport("user32.dll")]
	public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

	[DllImport("user32.dll")]
	public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

	[DllImport("user32.dll")]
	public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

	[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
	private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

	public static bool SetWindowPos(IntPtr hWnd, ZOrderTarget insertAfter, int X, int Y, int cx, int cy, SwpOptions options)
	{
		// Casting through int makes the negative enum values sign-extend, so they reach the call
		// as the handle values -1 and -2.
		return SetWindowPos(hWnd, (IntPtr)(int)insertAfter, X, Y, cx, cy, (uint)options);
	}

	[DllImport("user32.dll", EntryPoint = "FlashWindow")]
	private static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

	public static bool FlashWindow(IntPtr hWnd)
	{
		// bInvert true flips the window's caption between active and inactive once per call.
		return FlashWindow(hWnd, true);
	}

	[DllImport("user32.dll")]
	public static extern bool LockWorkStation();

	[DllImport("user32.dll")]
	public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

	[DllImport("user32.dll")]
	public static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

	[DllImport("user32.dll")]
	public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

	[DllImport("user32.dll")]
	public static extern int ToAscii(uint uVirtKey, uint uScanCode, byte[] lpKeyState, StringBuilder lpChar, uint uFlags);
}
