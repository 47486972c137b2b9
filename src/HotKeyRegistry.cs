/*
 * Maps Win32 hot key registrations on one window to caller objects and fans key presses out to a
 * multicast delegate. Register splits a packed id into modifiers and key code and registers it
 * natively, then stores the caller's object under that id. When the owner window sees a hot key,
 * it calls Dispatch with the id, and every handler receives the stored object. Dispatch does
 * nothing until SetEnabled(true) is called.
 */
using System;
using System.Collections.Generic;

public sealed class HotKeyRegistry
{
	public delegate void HotKeyHandler(object data);

	#region Member Variables
	private nint windowHandle;
	private Dictionary<Int32, object> hotKeyData;
	private Boolean isEnabled;
	private HotKeyHandler hotKeyPressed;
	#endregion

	#region Constructor/Destructor
	public HotKeyRegistry(nint hwnd)
	{
		windowHandle = hwnd;
		hotKeyData = new Dictionary<Int32, object>(); // Local array so we can pass object parameter to keyboard event.
	}
	#endregion

	#region Global Methods
	//========================
	// Register delegate
	//========================
	public void AddHandler(HotKeyHandler hotkeyPress)
	{
		// Lock-free add: take the current delegate, build the combined one, and swap it in only if
		// no other thread replaced the field meanwhile. Otherwise retry with the value
		// CompareExchange returned.
		HotKeyHandler hotkeyEvent = hotKeyPressed;
		HotKeyHandler hotkeyComparand;
		do
		{
			hotkeyComparand = hotkeyEvent;
			HotKeyHandler hotkeyCombined = (HotKeyHandler)Delegate.Combine(hotkeyComparand, hotkeyPress);
			hotkeyEvent = System.Threading.Interlocked.CompareExchange(ref hotKeyPressed, hotkeyCombined, hotkeyComparand);
		} while (hotkeyEvent != hotkeyComparand);
	}

	//==========================
	// UnRegister delegate
	//==========================
	public void RemoveHandler(HotKeyHandler hotkeyPress)
	{
		HotKeyHandler hotkeyEvent = hotKeyPressed;
		HotKeyHandler hotkeyComparand;
		do
		{
			hotkeyComparand = hotkeyEvent;
			// Same retry loop as AddHandler. Delegate.Remove leaves the list unchanged when the
			// handler was never added.
			HotKeyHandler hotkeyCombined = (HotKeyHandler)Delegate.Remove(hotkeyComparand, hotkeyPress);
			hotkeyEvent = System.Threading.Interlocked.CompareExchange(ref hotKeyPressed, hotkeyCombined, hotkeyComparand);
		} while (hotkeyEvent != hotkeyComparand);
	}

	//==========================
	// Hotkey was pressed, do event - call registered objects
	//==========================
	public void Dispatch(Int32 id)
	{
		if (!isEnabled)
			return;

		// Copy to a local so a concurrent RemoveHandler cannot null the field between the check
		// and the call. An id that was never registered makes the dictionary indexer throw.
		HotKeyHandler handler = hotKeyPressed;
		if (handler != null)
			handler(hotKeyData[id]);
	}

	//=========================
	// Register Hotkey
	//=========================
	public Boolean Register(Int32 id, object obj)
	{
		try
		{
			uint modifiers, key;
			SplitHotKey(id, out modifiers, out key);
			// A failed native registration returns false before anything is stored. A duplicate id
			// makes Add throw, and the catch turns that into false.
			if (!NativeMethods.RegisterHotKey(windowHandle, id, modifiers, key))
				return false;
			hotKeyData.Add(id, obj);
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}

	//==========================
	// UnRegister Hotkey
	//==========================
	public void Unregister(Int32 id)
	{
		NativeMethods.UnregisterHotKey(windowHandle, id);
		// Removing an id that is not present is a no-op for the dictionary.
		hotKeyData.Remove(id);
	}
	#endregion

	#region Private Miscellaneous Methods
	//====================================
	// Enabled state
	//====================================
	public Boolean IsEnabled()
	{
		return isEnabled;
	}

	public void SetEnabled(Boolean enabled)
	{
		isEnabled = enabled;
	}

	//====================================
	// Get modifier and key from lparam
	//====================================
	private void SplitHotKey(Int32 flags, out uint modifiers, out uint key)
	{
		modifiers = 0;

		// The modifier bits sit above the 16-bit key code as HotkeyTextBox packs them: 0x10000
		// Shift, 0x20000 Control, 0x40000 Alt, 0x80000 Win.
		if ((flags & 0x10000) == 0x10000) // Shift
			modifiers = modifiers | (uint)NativeMethods.ModShift;

		if ((flags & 0x20000) == 0x20000) // Control
			modifiers = modifiers | (uint)NativeMethods.ModControl;

		if ((flags & 0x40000) == 0x40000) // Alt
			modifiers = modifiers | (uint)NativeMethods.ModAlt;

		if ((flags & 0x80000) == 0x80000) // Win
			modifiers = modifiers | (uint)NativeMethods.ModWin;

		// Example: id 0x30041 has bits 0x10000 and 0x20000 set, giving Shift|Control, and key
		// 0x41.
		key = (uint)(flags & 0xFFFF);
	}
	#endregion
}
