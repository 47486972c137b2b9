using System;

/// <summary>
/// One recorded state of a window, linked to the state before it.
/// </summary>
public sealed class WindowNode
{
	private nint handle;
	private int left, top, width, height, showCmd;
	private uint generation;
	private WindowNode previous;

	private bool hasSaved;
	private int savedLeft, savedTop, savedWidth, savedHeight;

	public WindowNode(nint hWnd, int x, int y, int w, int h, int show, uint gen)
	{
		handle = hWnd;
		generation = gen;
		Update(x, y, w, h, show);
	}

	public nint GetHandle()
	{
		return handle;
	}

	public uint GetGeneration()
	{
		return generation;
	}

	public bool HasChanged(int x, int y, int w, int h, int show)
	{
		return x != left || y != top || w != width || h != height || show != showCmd;
	}

	public void Update(int x, int y, int w, int h, int show)
	{
		left = x;
		top = y;
		width = w;
		height = h;
		showCmd = show;
	}

	/// <summary>
	/// Puts node on top of this one and returns it as the new head.
	/// </summary>
	public WindowNode Push(ref WindowNode node)
	{
		node.previous = this;
		node.CopySaved(this);
		return node;
	}

	/// <summary>
	/// Steps back to the previous state, puts the window there and returns that state.
	/// </summary>
	public WindowNode Restore()
	{
		WindowNode target = previous ?? this;
		target.CopySaved(this);
		target.MoveWindow(target.left, target.top, target.width, target.height, target.showCmd);
		return target;
	}

	public WindowNode SavePosition(int x, int y, int w, int h)
	{
		hasSaved = true;
		savedLeft = x;
		savedTop = y;
		savedWidth = w;
		savedHeight = h;
		return this;
	}

	public WindowNode LoadPosition()
	{
		if (hasSaved)
			MoveWindow(savedLeft, savedTop, savedWidth, savedHeight, 1);
		return this;
	}

	private void CopySaved(WindowNode from)
	{
		hasSaved = from.hasSaved;
		savedLeft = from.savedLeft;
		savedTop = from.savedTop;
		savedWidth = from.savedWidth;
		savedHeight = from.savedHeight;
	}

	private void MoveWindow(int x, int y, int w, int h, int show)
	{
		NativeMethods.WindowPlacement info = new NativeMethods.WindowPlacement();
		info.Length = System.Runtime.InteropServices.Marshal.SizeOf(info);
		NativeMethods.GetWindowPlacement(handle, ref info);

		// A minimized or maximized window is restored first, so the rectangle applies to it.
		if (info.ShowCmd == 2 || (info.ShowCmd == 3 && show != 3))
			NativeMethods.SendMessage(handle, 0x0112, (IntPtr)0xF120, IntPtr.Zero);

		NativeMethods.SetWindowPos(handle, NativeMethods.ZOrderTarget.Top, x, y, w, h, NativeMethods.SwpOptions.ShowWindow);

		if (show == 3)
			NativeMethods.SendMessage(handle, 0x0112, (IntPtr)0xF030, IntPtr.Zero);
	}
}
