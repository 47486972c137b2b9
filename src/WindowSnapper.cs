/*
 * Carries out one configured action on the current foreground window each time Snap runs: custom
 * placement, system commands, a topmost toggle, volume and mute tooltips, power actions, saved
 * positions, or edge snapping through SnapManager. Geometry is read from GetWindowPlacement and
 * shifted by the screen's working-area offset. Each window keeps a WindowNode history in a static
 * dictionary shared by all instances. A changed result is pushed with this instance's Generation,
 * so repeating the same action on an unmoved window steps back instead. OwnerControl must be set
 * before any action that shows a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
/// <summary>
/// Carries out window, power and volume actions on the foreground window.
/// </summary>
public sealed partial class WindowSnapper
{
	#region fields

	/// <summary>
	/// Compared with a record's generation, so only the instance that made the last change can undo
	/// it by being triggered again.
	/// </summary>
	public uint Generation;
	public bool BuiltIn;
	public int HotkeyCode;
	public WindowSnapper.SnapAction Action;
	/// <summary>
	/// Each Use flag enables one part of the Custom action; a cleared flag keeps the window's
	/// current value.
	/// </summary>
	public bool UseX;
	public bool UseY;
	public bool UseWidth;
	public bool UseHeight;
	public WindowSnapper.Anchor YAnchor;
	/// <summary>
	/// Absolute uses the fixed value, Percent uses a share of the working area, and any other mode
	/// adds the matching step to the current value.
	/// </summary>
	public WindowSnapper.OffsetMode XOffsetMode;
	public WindowSnapper.OffsetMode YOffsetMode;
	public WindowSnapper.OffsetMode WidthMode;
	public WindowSnapper.OffsetMode HeightMode;
	public int XOffset;
	public int YOffset;
	public int XStep;
	public int YStep;
	public int WidthStep;
	public int HeightStep;

	#endregion fields

	#region fields
	public string[] Names = new string[3];
	public string HotkeyText = StringTable.GetString(422718959);
	/// <summary>
	/// Entry point in a native helper library, called with command 1 or 2 by the two HelperMode
	/// actions.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("Helper.dll", EntryPoint = "X4")]
	private static extern void RunHelper(uint command);
	/// <summary>
	/// ShowTip positions tooltips relative to this control and reads its Left and Top, so it must
	/// be assigned first.
	/// </summary>
	public static System.Windows.Forms.Control OwnerControl;
	/// <summary>
	/// Static scratch results for the snap searches, overwritten on every call.
	/// </summary>
	private static SnapCandidate firstSnap;
	private static SnapCandidate secondSnap;
	private static SnapManager.SnapAxis snapAxis;


	public WindowSnapper.Anchor XAnchor = WindowSnapper.Anchor.Left;
	/// <summary>
	/// Used when the width or height mode is Absolute.
	/// </summary>
	public Int32 Width = 500, Height = 500;
	/// <summary>
	/// Percentages of the screen's working area used in Percent mode; 50 on a 1920-wide area gives
	/// 960.
	/// </summary>
	public decimal XPercent = 50, YPercent = 50, WidthPercent = 50, HeightPercent = 50;
	public bool TrackingEnabled = true;
	#endregion
	#region ctor
	public WindowSnapper()
	{
		Names[0] = StringTable.GetString(422708036);
		Names[1] = Names[2] = StringTable.GetString(422708040);
	}
	#endregion ctor

	#region variables
	// Instance of a class required for positioning and resizing monitoring
	private static Dictionary<nint, WindowNode> windowRecords = new Dictionary<nint, WindowNode>();
	/// <summary>
	/// Used as a stack: Minimize appends and RestoreMinimized takes from the end, so the newest
	/// minimized window comes back first.
	/// </summary>
	private static List<WindowNode> minimizedWindows = new List<WindowNode>();
	// Buffer for the class name of the foreground window
	private static StringBuilder classNameBuffer = new StringBuilder(100);
	private static ToolTip toolTip = new ToolTip();
	private static SnapManager snapManager = new SnapManager();
	#endregion variables

	#region methods

	/// <summary>
	/// Called when initiating actions from hotkeys and button clicks.
	/// </summary>
	public void Snap()
	{
		nint hWnd = NativeMethods.GetForegroundWindow();
		// The buffer capacity matches the 100 characters requested, and the name is lowercased
		// before it is compared.
		NativeMethods.GetClassName(hWnd, classNameBuffer, 100);
		var className = classNameBuffer.ToString().ToLower();
		// For these two window classes, geometry and z-order actions are skipped. Volume, power
		// and launch actions still run.
		if (className == StringTable.GetString(422708089) || className == StringTable.GetString(422708117))
		{
			if (Action == SnapAction.Custom || Action == SnapAction.Maximize || Action == SnapAction.Minimize || Action == SnapAction.Move ||
				Action == SnapAction.Resize || Action == SnapAction.TopMost || Action == SnapAction.BringToFront || Action == SnapAction.SendToBack)
			{
				return;
			}
		}

		NativeMethods.WindowPlacement info = new NativeMethods.WindowPlacement();
		// GetWindowPlacement requires the structure length to be filled in before the call.
		info.Length = System.Runtime.InteropServices.Marshal.SizeOf(info);
		NativeMethods.GetWindowPlacement(hWnd, ref info);
		Screen scn = Screen.FromHandle(hWnd);

		// Inverse offset of the active screen to make the offset onto 0,0.
		int inverseOffsetX = scn.WorkingArea.Left - scn.Bounds.Left;
		int inverseOffsetY = scn.WorkingArea.Top - scn.Bounds.Top;

		// Offset all of the positions by the inverse so that all screens appear positioned at 0,0
		// All of these are 1 then +1 so that the size is not incorrect.
		int offsetLocX = info.NormalPosition.Left + inverseOffsetX;
		int offsetLocY = info.NormalPosition.Top + inverseOffsetY;
		// offsetRight is an inclusive edge: NormalPosition's Width holds the right edge, so left 100
		// and right 600 give Right 700 and, with a zero offset, 599; the +1 below restores a width
		// of 500.
		int offsetRight = info.NormalPosition.Right - info.NormalPosition.Left - 1 + inverseOffsetX;
		// Same inclusive-edge arithmetic as offsetRight, applied to the vertical axis.
		int offsetBottom = info.NormalPosition.Bottom - info.NormalPosition.Top - 1 + inverseOffsetY;
		int offsetWidth = offsetRight - offsetLocX + 1;
		int offsetHeight = offsetBottom - offsetLocY + 1;

		// Region based moving and resizing
		WindowNode wPosRecord;

		// Look up the recorded state of this window.
		try
		{
			// An untracked window makes the indexer throw. The catch then builds a generation-0
			// record, which is stored only by the final push.
			wPosRecord = windowRecords[hWnd];
			// Toggle rule: if this instance made the last change and the window has moved since,
			// push the current state and carry on. If the window is unchanged, restore the
			// previous state and stop.
			if (TrackingEnabled && wPosRecord.GetGeneration() == Generation)
			{
				if (wPosRecord.HasChanged(offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd))
				{
					WindowNode cPos = new WindowNode(hWnd, offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd, 0);
					wPosRecord = wPosRecord.Push(ref cPos);
				}
				else
				{
					// The same action on an unchanged window steps back to the previous state.
					windowRecords[hWnd] = wPosRecord.Restore();
					return;
				}
			}
			// Records the current geometry on the record that the final comparison will use.
			wPosRecord.Update(offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd);
		}
		catch (Exception)
		{
			wPosRecord = new WindowNode(hWnd, offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd, 0);
		}

		if (Action == SnapAction.Custom)
		{
			// ShowCmd 1 is normal. A maximized or minimized window is first restored through
			// WM_SYSCOMMAND/SC_RESTORE so SetWindowPos can size it.
			if (info.ShowCmd != 1)
			{
				NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)0xF120, IntPtr.Zero);
				// A minimized window can restore to maximized first, so a second restore is sent
				// to bring it to normal.
				if (info.ShowCmd == 2)
				{
					NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)0xF120, IntPtr.Zero);
				}
				Thread.Sleep(30);
				// Marks the window as normal so the history pushed at the end stores a normal
				// state.
				info.ShowCmd = 1;
			}

			if (UseWidth)
			{
				if (WidthMode == OffsetMode.Absolute)
				{
					offsetWidth = Width;
				}
				else if (WidthMode == OffsetMode.Percent)
				{
					// The decimal product is truncated by the int cast: 1080 × 33.3 / 100 = 359.64
					// becomes 359.
					offsetWidth = (int)((decimal)Screen.FromHandle(hWnd).WorkingArea.Width * WidthPercent / 100);
				}
				else
				{
					offsetWidth = offsetWidth + WidthStep;
				}
			}

			if (UseHeight)
			{
				if (HeightMode == OffsetMode.Absolute)
				{
					offsetHeight = Height;
				}
				else if (HeightMode == OffsetMode.Percent)
				{
					offsetHeight = (int)((decimal)Screen.FromHandle(hWnd).WorkingArea.Height * HeightPercent / 100);
				}
				else
				{
					offsetHeight = offsetHeight + HeightStep;
				}
			}

			if (UseX)
			{
				if (XOffsetMode == OffsetMode.Absolute)
				{
					offsetLocX = XOffset + inverseOffsetX;
				}
				else if (XOffsetMode == OffsetMode.Percent)
				{
					// Percent is measured from the screen's left bound. On a screen at 0 with a
					// 1920-wide area, 50 percent gives 960 plus the inverse offset.
					offsetLocX = Screen.FromHandle(hWnd).Bounds.Left + (int)((decimal)(Screen.FromHandle(hWnd).WorkingArea.Width) * XPercent / 100) + inverseOffsetX;
				}
				else
				{
					offsetLocX = XStep + offsetLocX;
				}

				// Anchors apply only to Absolute and Percent positions, never to steps. Top or
				// Bottom centres the window on X; Right makes X the right edge. For example, X 960
				// with width 800 and anchor Top gives 560.
				if (XOffsetMode == OffsetMode.Absolute || XOffsetMode == OffsetMode.Percent)
				{
					if (XAnchor == Anchor.Top || XAnchor == Anchor.Bottom)
					{
						offsetLocX = offsetLocX - (offsetWidth / 2);
					}
					else if (XAnchor == Anchor.Right)
					{
						offsetLocX = offsetLocX - offsetWidth;
					}
				}
			}

			if (UseY)
			{
				if (YOffsetMode == OffsetMode.Absolute)
				{
					offsetLocY = YOffset + inverseOffsetY;
				}
				else if (YOffsetMode == OffsetMode.Percent)
				{
					offsetLocY = (Screen.FromHandle(hWnd).Bounds.Top) + (int)((decimal)(Screen.FromHandle(hWnd).WorkingArea.Height) * YPercent / 100) + inverseOffsetY;
				}
				else
				{
					offsetLocY = YStep + offsetLocY;
				}

				// Left or Right anchors centre the window vertically on Y; Bottom makes Y the
				// bottom edge. For example, Y 540, height 400, anchor Left gives 340.
				if (YOffsetMode == OffsetMode.Absolute || YOffsetMode == OffsetMode.Percent)
				{
					if (YAnchor == Anchor.Left || YAnchor == Anchor.Right)
					{
						offsetLocY = offsetLocY - (offsetHeight / 2);
					}
					else if (YAnchor == Anchor.Bottom)
					{
						offsetLocY = offsetLocY - offsetHeight;
					}
				}
			}

			NativeMethods.SetWindowPos(hWnd, NativeMethods.ZOrderTarget.Top, offsetLocX, offsetLocY, offsetWidth, offsetHeight, NativeMethods.SwpOptions.ShowWindow);
		}
		else switch (Action)
		{
			case SnapAction.Maximize:
				{
					UInt32 maximizeBehaviour;
					// SC_MAXIMIZE from normal, otherwise SC_RESTORE. ShowCmd is set to 3 or 9 so
					// the final comparison sees the new state.
					if (info.ShowCmd == 1)
					{
						maximizeBehaviour = 0xF030;
						info.ShowCmd = 3;
					}
					else
					{
						maximizeBehaviour = 0xF120;
						info.ShowCmd = 9;
					}
					NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)maximizeBehaviour, IntPtr.Zero);
					break;
				}

			case SnapAction.Minimize:
				// An already minimized window is left alone.
				if (info.ShowCmd != 2)
				{
					// If the window is not already minimized, remember it and minimize it.
					wPosRecord = new WindowNode(hWnd, offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd, Generation);
					// Two records are chained: the current state, then a minimized one with
					// ShowCmd 6. The chain goes onto the stack for RestoreMinimized.
					WindowNode newWindowPosRecord = new WindowNode(hWnd, offsetLocX, offsetLocY, offsetWidth, offsetHeight, 6, Generation);
					minimizedWindows.Add(wPosRecord.Push(ref newWindowPosRecord));
					NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)0xF020, IntPtr.Zero);
				}
				// Returns before the final push, so windowRecords is not touched by Minimize.
				return;
			case SnapAction.RestoreMinimized:
				// While the loop has not reached the end of the list
				while (minimizedWindows.Count > 0)
				{
					// Take the last minimized window, remove it from the list and check if it's still minimized.
					// If it is minimized, restore it and stop.
					WindowNode tgtWindow = minimizedWindows[minimizedWindows.Count - 1];
					minimizedWindows.RemoveAt(minimizedWindows.Count - 1);
					// Windows that were destroyed, or that the user has already restored, are
					// discarded. The loop continues until it finds one still minimized or the
					// stack is empty.
					if (NativeMethods.IsWindow(tgtWindow.GetHandle()))
					{
						NativeMethods.GetWindowPlacement(tgtWindow.GetHandle(), ref info);
						if (info.ShowCmd == 2)
						{
							tgtWindow.Restore();
							return;
						}
					}
				}
				return;
			case SnapAction.Move:
				// Keyboard move (SC_MOVE) and size (SC_SIZE) modes start only for windows in the
				// normal state.
				if (info.ShowCmd != 1)
				{
					return;
				}
				NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)0xF010, IntPtr.Zero);
				break;
			case SnapAction.Resize:
				if (info.ShowCmd != 1)
				{
					return;
				}
				NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)0xF000, IntPtr.Zero);
				break;
			case SnapAction.TopMost:
				{
					NativeMethods.WINDOWINFO windowInfo = new NativeMethods.WINDOWINFO();
					windowInfo.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(windowInfo);
					NativeMethods.GetWindowInfo(hWnd, ref windowInfo);
					// Bit 8 of the extended style is WS_EX_TOPMOST. The action flips it and shows
					// a tooltip for the new state.
					if ((windowInfo.dwExStyle & 8) == 8)
					{
						NativeMethods.SetWindowPos(hWnd, NativeMethods.ZOrderTarget.NoTopMost, 0, 0, 0, 0, NativeMethods.SwpOptions.NoSize | NativeMethods.SwpOptions.NoMove);
						ShowTip(MainForm.localizer.GetText(StringTable.GetString(422708120), false), scn, offsetLocX, offsetLocY, offsetWidth, info.ShowCmd, 2500);
					}
					else
					{
						NativeMethods.SetWindowPos(hWnd, NativeMethods.ZOrderTarget.TopMost, 0, 0, 0, 0, NativeMethods.SwpOptions.NoSize | NativeMethods.SwpOptions.NoMove);
						ShowTip(MainForm.localizer.GetText(StringTable.GetString(422708158), false), scn, offsetLocX + 20, offsetLocY, offsetWidth, info.ShowCmd, 2500);
					}
				}
				return;
			case SnapAction.VolumeUp:
					// If muted, sends WM_APPCOMMAND with the mute toggle command in the high word
					// to unmute first. The tooltip appends the value ChangeVolume returns.
					if (Platform.GetMuteState() == 1)
					{
						NativeMethods.SendMessage(hWnd, 0x0319, hWnd, (IntPtr)0x80000);
					}
					ShowTip(MainForm.localizer.GetText(StringTable.GetString(422708181), false) + Platform.ChangeVolume(1).ToString(), scn, offsetLocX + 30, offsetLocY, offsetWidth, info.ShowCmd, 2500);
				return;
			case SnapAction.VolumeDown:
				{
					String verboseMessage = String.Empty;
					// Lowering the volume does not unmute; a formatted notice is appended to the
					// tooltip instead.
					if (Platform.GetMuteState() == 1)
					{
						verboseMessage = String.Format(StringTable.GetString(422718132), MainForm.localizer.GetText(StringTable.GetString(422708163), false));
					}
					ShowTip(MainForm.localizer.GetText(StringTable.GetString(422708181), false) + Platform.ChangeVolume(-1).ToString() + verboseMessage, scn, offsetLocX + 30, offsetLocY, offsetWidth, info.ShowCmd, 2500);
				}
				return;
			case SnapAction.ToggleMute:
				// The tooltip reflects the state before the toggle. A state other than 0 or 1
				// shows no tooltip but is still toggled.
				if (Platform.GetMuteState() == 0)
				{
					ShowTip(MainForm.localizer.GetText(StringTable.GetString(422708163), false), scn, offsetLocX + 30, offsetLocY, offsetWidth, info.ShowCmd, 2500);
				}
				else if (Platform.GetMuteState() == 1)
				{
					ShowTip(MainForm.localizer.GetText(StringTable.GetString(422708168), false), scn, offsetLocX + 30, offsetLocY, offsetWidth, info.ShowCmd, 2500);
				}
				NativeMethods.SendMessage(hWnd, 0x0319, hWnd, (IntPtr)0x80000);
				return;
			case SnapAction.LaunchProgram:
				LaunchProgram();
				return;
			case SnapAction.SavePosition:
				// Works only for windows already in windowRecords; a missing key is swallowed. The
				// flash in finally runs in every case as feedback.
				try
				{
					wPosRecord = windowRecords[hWnd];
					windowRecords[hWnd] = wPosRecord.SavePosition(offsetLocX, offsetLocY, offsetWidth, offsetHeight);
				}
				catch (Exception)
				{
				}
				finally
				{
					NativeMethods.FlashWindow(hWnd);
				}
				return;
			case SnapAction.RestorePosition:
				try
				{
					wPosRecord = windowRecords[hWnd];
					windowRecords[hWnd] = wPosRecord.LoadPosition();
				}
				catch (Exception)
				{
				}
				finally
				{
					NativeMethods.FlashWindow(hWnd);
				}
				return;
			case SnapAction.ScreenSaver:
				NativeMethods.SendMessage(hWnd, 0x0112, (IntPtr)0xF140, IntPtr.Zero);
				return;
			case SnapAction.LockWorkstation:
				NativeMethods.LockWorkStation();
				return;
			case SnapAction.Sleep:
				Application.SetSuspendState(PowerState.Suspend, false, false);
				return;
			case SnapAction.LogOff:
				// ExitWindowsEx with flags 0 requests a log off.
				NativeMethods.ExitWindowsEx(0, 0);
				return;
			case SnapAction.HelperModeTwo:
				RunHelper(2);
				return;
			case SnapAction.HelperModeOne:
				RunHelper(1);
				return;
			default:
				// Only normal windows are snapped. The range test depends on the SnapMoveLeft to
				// SnapFill members being declared together.
				if (info.ShowCmd == 1 && Action >= SnapAction.SnapMoveLeft && Action <= SnapAction.SnapFill)
				{
					// Magnetic window functions
					if (Action == SnapAction.SnapMoveRight || Action == SnapAction.SnapMoveDown || Action == SnapAction.SnapShrinkLeft ||
					Action == SnapAction.SnapExpandRight || Action == SnapAction.SnapShrinkTop || Action == SnapAction.SnapExpandBottom)
					{
						// Forward is chosen for actions that move an edge toward larger
						// coordinates (right or down); Backward is chosen for the rest.
						snapAxis = SnapManager.SnapAxis.Forward;
					}
					else
					{
						snapAxis = SnapManager.SnapAxis.Backward;
					}

					// Collect the windows that can be snapped to
					snapManager.CollectWindows(hWnd);

					switch (Action)
					{
						// Move all edges to side of magnetic windows that are near the edges.
						case SnapAction.SnapMoveLeft:
						case SnapAction.SnapMoveRight:
							{
								firstSnap = snapManager.FindVerticalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Left, new Point(offsetLocX, offsetLocY), new Point(offsetLocX, offsetBottom), 0), true, true);
								secondSnap = snapManager.FindVerticalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Right, new Point(offsetRight, offsetLocY), new Point(offsetRight, offsetBottom), 0), true, true);
								// 100000000 marks a candidate as unusable. Either snap can be
								// missing or can push the window off screen.
								int firstPosition = 100000000, secondPosition = 100000000;


								if (firstSnap != null)
								{
									firstPosition = firstSnap.GetPosition();
									// When the found edge is another window's right side, the
									// window starts one pixel past it so the two do not overlap.
									if (firstSnap.GetSide() == SnapCandidate.SnapSide.Right)
									{
										firstPosition++;
									}

									// Checks a one-pixel strip at the window's new right edge. If
									// it falls outside every screen, the candidate is dropped.
									if (!SnapManager.IsRectOnScreen(new Rectangle(firstPosition + offsetWidth - 1, offsetLocY, 1, offsetHeight)))
									{
										firstPosition = 100000000;
									}
								}

								if (secondSnap != null)
								{
									// The left edge that puts the window's right edge on the snap line.
									secondPosition = secondSnap.GetPosition() - offsetWidth;
									if (secondSnap.GetSide() == SnapCandidate.SnapSide.Right)
									{
										secondPosition++;
									}

									if (!SnapManager.IsRectOnScreen(new Rectangle(secondPosition, offsetLocY, 1, offsetHeight)))
									{
										secondPosition = 100000000;
									}
								}

								if (firstPosition == 100000000 && secondPosition == 100000000)
								{
									return;
								}

								// Picks the smaller move. With X 100, first 40 and second 300, the
								// distances are 60 and 200, so X becomes 40. A sentinel always
								// loses to a real position.
								if (Math.Abs(offsetLocX - firstPosition) < Math.Abs(offsetLocX - secondPosition))
								{
									offsetLocX = firstPosition;
								}
								else
								{
									offsetLocX = secondPosition;
								}
								break;
							}

						case SnapAction.SnapMoveUp:
						case SnapAction.SnapMoveDown:
							{
								firstSnap = snapManager.FindHorizontalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Top, new Point(offsetLocX, offsetLocY), new Point(offsetRight, offsetLocY), 0), true, true);
								secondSnap = snapManager.FindHorizontalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Bottom, new Point(offsetLocX, offsetBottom), new Point(offsetRight, offsetBottom), 0), true, true);
								int firstPosition = 100000000, secondPosition = 100000000;
								if (firstSnap != null)
								{
									firstPosition = firstSnap.GetPosition();
									if (firstSnap.GetSide() == SnapCandidate.SnapSide.Bottom)
									{
										firstPosition++;
									}

									if (!SnapManager.IsRectOnScreen(new Rectangle(offsetLocX, firstPosition + offsetHeight - 1, offsetWidth, 1)))
									{
										firstPosition = 100000000;
									}
								}

								if (secondSnap != null)
								{
									secondPosition = secondSnap.GetPosition() - offsetHeight;
									if (secondSnap.GetSide() == SnapCandidate.SnapSide.Bottom)
									{
										secondPosition++;
									}

									if (!SnapManager.IsRectOnScreen(new Rectangle(offsetLocX, secondPosition, offsetWidth, 1)))
									{
										secondPosition = 100000000;
									}
								}

								if (firstPosition == 100000000 && secondPosition == 100000000)
								{
									return;
								}

								if (Math.Abs(offsetLocY - firstPosition) < Math.Abs(offsetLocY - secondPosition))
								{
									offsetLocY = firstPosition;
								}
								else
								{
									offsetLocY = secondPosition;
								}
								break;
							}

						case SnapAction.SnapExpandLeft:
						case SnapAction.SnapShrinkLeft:
							{
								firstSnap = snapManager.FindVerticalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Left, new Point(offsetLocX, offsetLocY), new Point(offsetLocX, offsetBottom), 0), true, true);
								if (firstSnap == null)
								{
									return;
								}

								// The snap must lie left of the right edge. Only the left edge
								// moves; the right edge stays and the width is recomputed.
								if (firstSnap.GetPosition() >= offsetRight)
								{
									return;
								}

								offsetLocX = firstSnap.GetPosition();
								if (firstSnap.GetSide() == SnapCandidate.SnapSide.Right)
								{
									offsetLocX++;
								}

								// With right edge 599 and a snap at 50 on a right side, X becomes
								// 51 and the width 549.
								offsetWidth = offsetRight - offsetLocX + 1;
								break;
							}

						case SnapAction.SnapExpandRight:
						case SnapAction.SnapShrinkRight:
							{
								secondSnap = snapManager.FindVerticalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Right, new Point(offsetRight, offsetLocY), new Point(offsetRight, offsetBottom), 0), true, true);
								if (secondSnap == null)
								{
									return;
								}

								if (secondSnap.GetPosition() <= offsetLocX)
								{
									return;
								}

								// With X 100 and a snap at 700 on a left side, the width is 601,
								// then 600, so the edge stops one pixel before the neighbour.
								offsetWidth = secondSnap.GetPosition() - offsetLocX + 1;
								if (secondSnap.GetSide() == SnapCandidate.SnapSide.Left)
								{
									offsetWidth--;
								}
								break;
							}

						case SnapAction.SnapExpandTop:
						case SnapAction.SnapShrinkTop:
							{
								firstSnap = snapManager.FindHorizontalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Top, new Point(offsetLocX, offsetLocY), new Point(offsetRight, offsetLocY), 0), true, true);
								if (firstSnap == null)
								{
									return;
								}

								if (firstSnap.GetPosition() >= offsetBottom)
								{
									return;
								}

								offsetLocY = firstSnap.GetPosition();
								if (firstSnap.GetSide() == SnapCandidate.SnapSide.Bottom)
								{
									offsetLocY++;
								}

								offsetHeight = offsetBottom - offsetLocY + 1;
								break;
							}

						case SnapAction.SnapExpandBottom:
						case SnapAction.SnapShrinkBottom:
							{
								secondSnap = snapManager.FindHorizontalSnap(snapAxis, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Bottom, new Point(offsetLocX, offsetBottom), new Point(offsetRight, offsetBottom), 0), true, true);
								if (secondSnap == null)
								{
									return;
								}

								if (secondSnap.GetPosition() <= offsetLocY)
								{
									return;
								}

								offsetHeight = secondSnap.GetPosition() - offsetLocY + 1;
								if (secondSnap.GetSide() == SnapCandidate.SnapSide.Top)
								{
									offsetHeight--;
								}
								break;
							}

						case SnapAction.SnapFillWidth:
							{
								// Searches outward on both sides. A missing left snap keeps X, and
								// a missing right snap keeps the current right edge.
								firstSnap = snapManager.FindVerticalSnap(SnapManager.SnapAxis.Backward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Left, new Point(offsetLocX, offsetLocY), new Point(offsetLocX, offsetBottom), 0), false, false);
								secondSnap = snapManager.FindVerticalSnap(SnapManager.SnapAxis.Forward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Right, new Point(offsetRight, offsetLocY), new Point(offsetRight, offsetBottom), 0), false, false);
								if (firstSnap != null)
								{
									offsetLocX = firstSnap.GetPosition();

									if (firstSnap.GetSide() == SnapCandidate.SnapSide.Right)
									{
										offsetLocX++;
									}
								}

								if (secondSnap != null)
								{
									offsetWidth = secondSnap.GetPosition() - offsetLocX + 1;

									if (secondSnap.GetSide() == SnapCandidate.SnapSide.Left)
									{
										offsetWidth--;
									}
								}
								else
								{
									offsetWidth = offsetRight - offsetLocX + 1;
								}
								break;
							}

						case SnapAction.SnapFillHeight:
							{
								firstSnap = snapManager.FindHorizontalSnap(SnapManager.SnapAxis.Backward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Top, new Point(offsetLocX, offsetLocY), new Point(offsetRight, offsetLocY), 0), false, false);
								secondSnap = snapManager.FindHorizontalSnap(SnapManager.SnapAxis.Forward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Bottom, new Point(offsetLocX, offsetBottom), new Point(offsetRight, offsetBottom), 0), false, false);
								if (firstSnap != null)
								{
									offsetLocY = firstSnap.GetPosition();

									if (firstSnap.GetSide() == SnapCandidate.SnapSide.Bottom)
									{
										offsetLocY++;
									}
								}

								if (secondSnap != null)
								{
									offsetHeight = secondSnap.GetPosition() - offsetLocY + 1;

									if (secondSnap.GetSide() == SnapCandidate.SnapSide.Top)
									{
										offsetHeight--;
									}
								}
								else
								{
									offsetHeight = offsetBottom - offsetLocY + 1;
								}
								break;
							}

						case SnapAction.SnapFill:
							{
								firstSnap = snapManager.FindVerticalSnap(SnapManager.SnapAxis.Backward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Left, new Point(offsetLocX, offsetLocY), new Point(offsetLocX, offsetBottom), 0), false, false);
								secondSnap = snapManager.FindVerticalSnap(SnapManager.SnapAxis.Forward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Right, new Point(offsetRight, offsetLocY), new Point(offsetRight, offsetBottom), 0), false, false);
								// Any missing snap ends SnapFill without moving the window.
								if (firstSnap == null || secondSnap == null)
								{
									return;
								}

								int xStart = firstSnap.GetPosition();
								if (firstSnap.GetSide() == SnapCandidate.SnapSide.Right)
								{
									xStart++;
								}

								// xEnd holds a width, not an edge: a snap at 1000 on a left side
								// with xStart 200 gives 801, then 800.
								int xEnd = secondSnap.GetPosition() - xStart + 1;
								if (secondSnap.GetSide() == SnapCandidate.SnapSide.Left)
								{
									xEnd--;
								}

								// First candidate: the horizontal extent is found first, then the
								// vertical extent is searched within that span.
								firstSnap = snapManager.FindHorizontalSnap(SnapManager.SnapAxis.Backward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Top, new Point(xStart, offsetLocY), new Point(xStart + xEnd, offsetLocY), 0), false, false);
								secondSnap = snapManager.FindHorizontalSnap(SnapManager.SnapAxis.Forward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Bottom, new Point(xStart, offsetBottom), new Point(xStart + xEnd, offsetBottom), 0), false, false);
								if (firstSnap == null || secondSnap == null)
								{
									return;
								}

								int yStart = firstSnap.GetPosition();
								if (firstSnap.GetSide() == SnapCandidate.SnapSide.Bottom)
								{
									yStart++;
								}

								int yEnd = secondSnap.GetPosition() - yStart + 1;
								if (secondSnap.GetSide() == SnapCandidate.SnapSide.Top)
								{
									yEnd--;
								}

								// Windows are collected again before the second candidate is
								// searched in the opposite order.
								snapManager.CollectWindows(hWnd);

								// Second candidate: the vertical extent is found first from the
								// current edges, then the horizontal extent within it.
								firstSnap = snapManager.FindHorizontalSnap(SnapManager.SnapAxis.Backward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Top, new Point(offsetLocX, offsetLocY), new Point(offsetRight, offsetLocY), 0), false, false);
								secondSnap = snapManager.FindHorizontalSnap(SnapManager.SnapAxis.Forward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Bottom, new Point(offsetLocX, offsetBottom), new Point(offsetRight, offsetBottom), 0), false, false);
								if (firstSnap == null || secondSnap == null)
								{
									return;
								}

								int topEdge = firstSnap.GetPosition();
								if (firstSnap.GetSide() == SnapCandidate.SnapSide.Bottom)
								{
									topEdge++;
								}

								int bottomEdge = secondSnap.GetPosition() - topEdge + 1;
								if (secondSnap.GetSide() == SnapCandidate.SnapSide.Top)
								{
									bottomEdge--;
								}

								firstSnap = snapManager.FindVerticalSnap(SnapManager.SnapAxis.Backward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Left, new Point(offsetLocX, topEdge), new Point(offsetLocX, topEdge + bottomEdge), 0), false, false);
								secondSnap = snapManager.FindVerticalSnap(SnapManager.SnapAxis.Forward, new SnapCandidate(hWnd, SnapCandidate.SnapSide.Right, new Point(offsetRight, topEdge), new Point(offsetRight, topEdge + bottomEdge), 0), false, false);
								if (firstSnap == null || secondSnap == null)
								{
									return;
								}

								int leftEdge = firstSnap.GetPosition();
								if (firstSnap.GetSide() == SnapCandidate.SnapSide.Right)
								{
									leftEdge++;
								}

								int rightEdge = secondSnap.GetPosition() - leftEdge + 1;
								if (secondSnap.GetSide() == SnapCandidate.SnapSide.Left)
								{
									rightEdge--;
								}

								// The larger area wins, and a tie goes to the second candidate.
								// For example, 800×400 = 320000 loses to 600×600 = 360000.
								if (xEnd * yEnd > rightEdge * bottomEdge)
								{
									offsetLocX = xStart;
									offsetLocY = yStart;
									offsetWidth = xEnd;
									offsetHeight = yEnd;
								}
								else
								{
									offsetLocX = leftEdge;
									offsetLocY = topEdge;
									offsetWidth = rightEdge;
									offsetHeight = bottomEdge;
								}
								break;
							}
					}

					NativeMethods.SetWindowPos(hWnd, NativeMethods.ZOrderTarget.Top, offsetLocX, offsetLocY, offsetWidth, offsetHeight, NativeMethods.SwpOptions.ShowWindow);
				}
				break;
		}

		// Any action that reaches this point and changed geometry or state pushes a record tagged
		// with Generation. This is what lets a repeat of the same action undo it. Actions that
		// return earlier skip this step.
		if (wPosRecord.HasChanged(offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd))
		{
			WindowNode newRecord = new WindowNode(hWnd, offsetLocX, offsetLocY, offsetWidth, offsetHeight, info.ShowCmd, Generation);
			windowRecords[hWnd] = wPosRecord.Push(ref newRecord);
		}
	}

	/// <summary>
	/// Validates if a menu action requires an addition or a removal.
	/// </summary>
	/// <param name="action">Menu action to check who has an enabled setting</param>
	/// <returns>Enabled or disabled</returns>
	public static bool IsSnapAction(WindowSnapper.SnapAction action)
	{
		// The range depends on the enum order, with both ends included.
		if (action >= SnapAction.Maximize && action <= SnapAction.SnapFill)
		{
			return true;
		}
		return false;
	}

	private void ShowTip(String text, Screen scn, int offsetLocX, int offsetLocY, int offsetWidth, int showCmd, int duration)
	{
		int tipX, tipY;
		if (showCmd == 1)
		{
			// Coordinates are made relative to OwnerControl for ToolTip.Show. A normal window gets
			// the tip near its top, 60 pixels left of centre: X 100 and width 500 with the owner
			// at 0 give 290.
			tipX = offsetLocX + offsetWidth / 2 - 60 - OwnerControl.Left;
			tipY = offsetLocY + 4 - OwnerControl.Top;
		}
		else
		{
			// Maximized or minimized windows get the tip at the top centre of the screen's working
			// area.
			tipX = scn.WorkingArea.Left + scn.WorkingArea.Width / 2 - 60 - OwnerControl.Left;
			tipY = scn.WorkingArea.Top - OwnerControl.Top;
		}

		toolTip.Show(text, OwnerControl, tipX, tipY, duration);
	}

	/// <summary>
	/// Starts the program whose command line is read from the registry.
	/// </summary>
	private static void LaunchProgram()
	{
		try
		{
			// Activates the main window before the registry lookup and launch.
			MainForm.ActivateWindow(MainForm.mainWindowHandle, false);

			Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(StringTable.GetString(422708219));
			String keyHolder;
			// If the per-user key is missing, a fixed class name is used instead of the stored
			// value.
			if (reg == null)
			{
				keyHolder = StringTable.GetString(422707287);
			}
			else
			{
				keyHolder = (String)reg.GetValue(StringTable.GetString(422707292));
				reg.Close();
			}

			reg = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyHolder + StringTable.GetString(422707279));
			// A null value name reads the key's default value.
			String command = (String)reg.GetValue(null);
			reg.Close();
			command = command.Replace(StringTable.GetString(422707301), String.Empty);
			int quoteIndex = command.LastIndexOf('"');
			// Keeps everything up to and including the last quote, so "prog.exe" arg becomes
			// "prog.exe". With no quote, the result is empty and Process.Start throws.
			command = command.Substring(0, quoteIndex + 1);
			Process.Start(command);
		}
		catch (Exception)
		{
		}
	}
	#endregion methods
}
