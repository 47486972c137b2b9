/// <summary>
/// The values an entry stores as numbers in the registry and in exported files.
/// </summary>
public sealed partial class WindowSnapper
{
	public enum SnapAction
	{
		Custom = 0,
		Maximize,
		Minimize,
		RestoreMinimized,
		Move,
		Resize,
		TopMost,
		BringToFront,
		SendToBack,
		VolumeUp,
		VolumeDown,
		ToggleMute,
		LaunchProgram,
		SavePosition,
		RestorePosition,
		ScreenSaver,
		LockWorkstation,
		Sleep,
		LogOff,
		HelperModeOne,
		HelperModeTwo,
		ShowMainWindow,
		AddWindow,
		PickWindow,
		// The magnetic actions stay one run at the end: Snap() tests SnapMoveLeft..SnapFill.
		SnapMoveLeft,
		SnapMoveRight,
		SnapMoveUp,
		SnapMoveDown,
		SnapExpandLeft,
		SnapShrinkLeft,
		SnapExpandRight,
		SnapShrinkRight,
		SnapExpandTop,
		SnapShrinkTop,
		SnapExpandBottom,
		SnapShrinkBottom,
		SnapFillWidth,
		SnapFillHeight,
		SnapFill
	}

	public enum Anchor
	{
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3
	}

	public enum OffsetMode
	{
		Pixels = 0,
		Percent = 1,
		Step = 2,
		Absolute = Pixels
	}
}
