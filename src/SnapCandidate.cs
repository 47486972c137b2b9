using System.Drawing;

/// <summary>
/// One edge of a window or of a screen's working area, from start to end.
/// </summary>
public sealed class SnapCandidate
{
	public enum SnapSide
	{
		Left,
		Right,
		Top,
		Bottom
	}

	internal nint Handle;
	internal SnapSide Side;
	internal Point Start;
	internal Point End;
	internal int Distance;

	public SnapCandidate(nint hWnd, SnapSide side, Point start, Point end, int distance)
	{
		Handle = hWnd;
		Side = side;
		Start = start;
		End = end;
		Distance = distance;
	}

	/// <summary>
	/// X of a left or right edge, Y of a top or bottom edge.
	/// </summary>
	public int GetPosition()
	{
		return Side == SnapSide.Left || Side == SnapSide.Right ? Start.X : Start.Y;
	}

	public SnapSide GetSide()
	{
		return Side;
	}
}
