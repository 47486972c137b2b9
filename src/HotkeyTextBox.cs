/*
 * A text box that records a key combination instead of typed text. KeyDown builds a label such as
 * Ctrl + Shift + A and a packed code. KeyUp asks any registered validators to accept it, then
 * either saves it as the last accepted value or restores the saved one. Leaving the box with
 * incomplete text also restores the saved value. An unmodified Return or Escape calls the enter
 * handlers instead, and the caret is kept at the end of the text.
 */
using System;
using System.Windows.Forms;
using System.Text;

public sealed class HotkeyTextBox : TextBox
{
	public delegate bool KeyChangeValidator(int key, string text);
	public delegate void EnterPressedHandler();

	public HotkeyTextBox()
	{
		KeyDown += new KeyEventHandler(HandleKeyDown);
		KeyUp += new KeyEventHandler(HandleKeyUp);
		GotFocus += new EventHandler(HandleGotFocus);
		Leave += new EventHandler(HandleLeave);
		MouseDown += new MouseEventHandler(HandleMouseDown);
	}

	/// <summary>
	/// When several validators are subscribed, invoking the event returns only the last one's
	/// result.
	/// </summary>
	private event KeyChangeValidator OnCheckText = null;
	private event EnterPressedHandler OnHotKeyEnter = null;

	public void AddValidator(KeyChangeValidator validator)
	{
		OnCheckText += validator;
	}

	public void RemoveValidator(KeyChangeValidator validator)
	{
		OnCheckText -= validator;
	}

	public void AddEnterHandler(EnterPressedHandler handler)
	{
		OnHotKeyEnter += handler;
	}

	public void RemoveEnterHandler(EnterPressedHandler handler)
	{
		OnHotKeyEnter -= handler;
	}

	/// <summary>
	/// MyCurrent is the code from the latest key press. MyLast and MyLastText hold the last
	/// accepted code and label, which RestoreSavedText returns to.
	/// </summary>
	private int MyCurrent;
	private int MyLast;

	public int GetHotkeyCode()
	{
		return MyLast;
	}

	public void SetHotkeyCode(int value)
	{
		MyCurrent = MyLast = value;
	}

	private string MyLastText;

	public string GetSavedText()
	{
		return MyLastText;
	}

	public void SetText(string value)
	{
		MyLastText = value;
		Text = value;
	}

	/// <summary>
	/// Clears both codes to 0 and sets the label. When asked to, it also tells the validators,
	/// passing code 0.
	/// </summary>
	public void SetHotkey(string text, bool notifyValidator)
	{
		MyCurrent = 0;
		MyLast = 0;
		MyLastText = Text = text;
		if(notifyValidator && this.OnCheckText != null)
			this.OnCheckText(MyCurrent, Text);
	}

	public void RestoreSavedText()
	{
		MyCurrent = MyLast;
		Text = MyLastText;
		SelectionStart = Text.Length;
	}

	/// <summary>
	/// Scratch buffer and key-state array passed to NativeMethods.ToAscii when labelling digit and
	/// Oem keys.
	/// </summary>
	private StringBuilder _result = new StringBuilder(2);
	private byte[] _keyState = new byte[256];

	/// <summary>
	/// A label ending in a space, such as Ctrl + with no main key yet, counts as incomplete.
	/// </summary>
	public bool HasValidText()
	{
		if (TextLength != 0 && Text[TextLength-1] != ' ')
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Tracked by hand because KeyEventArgs modifiers do not include Win. It is set on Win key down
	/// and cleared on Win key up.
	/// </summary>
	private bool IsWinPressed = false;

	private void HandleKeyDown(object sender, KeyEventArgs e)
	{
		string
			keyString = string.Empty;

		if ((e.KeyCode == Keys.LWin) || (e.KeyCode == Keys.RWin))
		{
			IsWinPressed = true;
			e.SuppressKeyPress = true;
		}

		// A bare key with no modifier and no Win leaves the label empty, and its typed character
		// is suppressed.
		if ((e.Modifiers.ToString() == @"None") && !IsWinPressed)
		{
			if(!e.Alt)
				e.SuppressKeyPress = true;
		}
		else
		{
			// Convert e.KeyCode, which is in Virtual Key, to corresponding ASCII code
			if (e.Control)
				keyString += @"Ctrl + ";

			if (e.Alt)
				keyString += @"Alt + ";

			if (e.Shift)
				keyString += @"Shift + ";

			if (IsWinPressed)
				keyString += @"Win + ";

			if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu || e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
			{
				;
			}
			else
			{
				string
					keyName;

				keyName = e.KeyCode.ToString();
				// Two-character digit names such as D1, and names starting with Oem, go through
				// NativeMethods.ToAscii and show its first character in upper case. Other keys, or
				// a result of -1, show the Keys name.
				if(( (keyName.Length == 2 && keyName[0] == 'D') || (keyName.Length > 3 && keyName.Substring(0, 3) == @"Oem") )
					&& NativeMethods.ToAscii(((uint) e.KeyCode), 0, _keyState, _result, 0) != -1)
					keyString += char.ToUpper(_result[0]);
				else
					keyString += e.KeyCode.ToString();
			}
		}

		Text = keyString;
		// Packs the modifiers into bits from 16 up (Shift 1, Ctrl 2, Alt 4, Win 8) on top of the
		// key code. Ctrl + A gives (2 << 16) + 65 = 131137. Only an unmodified Return or Escape
		// equals the bare Keys value checked next.
		MyCurrent = ((Convert.ToUInt16(e.Shift)
			+ Convert.ToUInt16(e.Control) * 2
			+ Convert.ToUInt16(e.Alt) * 4
			+ Convert.ToUInt16(IsWinPressed) * 8) << 16)
			+ Convert.ToUInt16(e.KeyCode);

		if(MyCurrent == (int)Keys.Return || MyCurrent == (int)Keys.Escape)
		{
			if(OnHotKeyEnter != null)
			{
				OnHotKeyEnter();
				e.Handled = true;
				return;
			}
		}

		SelectionStart = Text.Length;

		if (e.Control || e.Shift || IsWinPressed)
			e.SuppressKeyPress = true;
	}

	private void HandleKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
			IsWinPressed = false;

		if (HasValidText() == true)
		{
			// Validators run only when the code or label changed since the last accepted one. With
			// no validator subscribed, the new value stays on screen but is not saved as the last
			// value.
			if(MyCurrent != MyLast || MyLastText != Text)
			{
				if (this.OnCheckText != null)
				{
					if (OnCheckText(MyCurrent, Text))
					{
						MyLast = MyCurrent;
						MyLastText = Text;
					}
					else
						RestoreSavedText();
				}
			}

			e.SuppressKeyPress = true;
			e.Handled = true;
		}
		else
			RestoreSavedText();
	}

	private void HandleGotFocus(object sender, EventArgs e)
	{
		SelectionStart = Text.Length;
	}

	private void HandleLeave(object sender, EventArgs e)
	{
		if (HasValidText() == false)
			RestoreSavedText();
	}

	private void HandleMouseDown(object sender, MouseEventArgs e)
	{
		SelectionStart = Text.Length;
	}
}
