using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Finds the edges that a window can be moved or sized to.
/// </summary>
public sealed class SnapManager
{
	public enum SnapAxis
	{
		Forward,
		Backward
	}

	private List<SnapCandidate> edges = new List<SnapCandidate>();

	/// <summary>
	/// Gathers the edges of the other visible top-level windows, and the working areas' borders as
	/// walls facing inwards.
	/// </summary>
	public void CollectWindows(nint hWnd)
	{
		edges.Clear();
		NativeMethods.EnumWindows(delegate(IntPtr window, IntPtr lParam)
		{
			Rectangle rect;
			if (window != (IntPtr)hWnd && NativeMethods.IsWindowVisible(window) && NativeMethods.GetWindowRect(window, out rect))
			{
				// Width and Height hold right and bottom; edges are inclusive pixels.
				AddRectangle(window, rect.X, rect.Y, rect.Width - 1, rect.Height - 1, false);
			}
			return true;
		}, IntPtr.Zero);

		foreach (Screen screen in Screen.AllScreens)
		{
			Rectangle area = screen.WorkingArea;
			AddRectangle(IntPtr.Zero, area.Left - 1, area.Top - 1, area.Right, area.Bottom, true);
		}
	}

	private void AddRectangle(nint window, int left, int top, int right, int bottom, bool isWall)
	{
		// A wall around a working area faces inwards, so its left border acts as a right edge.
		edges.Add(new SnapCandidate(window, isWall ? SnapCandidate.SnapSide.Right : SnapCandidate.SnapSide.Left, new Point(left, top), new Point(left, bottom), 0));
		edges.Add(new SnapCandidate(window, isWall ? SnapCandidate.SnapSide.Left : SnapCandidate.SnapSide.Right, new Point(right, top), new Point(right, bottom), 0));
		edges.Add(new SnapCandidate(window, isWall ? SnapCandidate.SnapSide.Bottom : SnapCandidate.SnapSide.Top, new Point(left, top), new Point(right, top), 0));
		edges.Add(new SnapCandidate(window, isWall ? SnapCandidate.SnapSide.Top : SnapCandidate.SnapSide.Bottom, new Point(left, bottom), new Point(right, bottom), 0));
	}

	public SnapCandidate FindVerticalSnap(SnapAxis axis, SnapCandidate edge, bool includeSameSide, bool strictlyBeyond)
	{
		return FindSnap(axis, edge, includeSameSide, strictlyBeyond, true);
	}

	public SnapCandidate FindHorizontalSnap(SnapAxis axis, SnapCandidate edge, bool includeSameSide, bool strictlyBeyond)
	{
		return FindSnap(axis, edge, includeSameSide, strictlyBeyond, false);
	}

	/// <summary>
	/// The nearest edge beyond the given one in the axis' direction whose span overlaps the edge's
	/// span. Moves pass includeSameSide, to line up with edges of the same side too, and
	/// strictlyBeyond, to leave an edge they already touch: one at the same position, or a facing
	/// edge one pixel beyond (edges are inclusive pixels). Fills stop at the facing edges they touch.
	/// </summary>
	private SnapCandidate FindSnap(SnapAxis axis, SnapCandidate edge, bool includeSameSide, bool strictlyBeyond, bool vertical)
	{
		int position = edge.GetPosition();
		SnapCandidate best = null;
		foreach (SnapCandidate candidate in edges)
		{
			bool isVertical = candidate.Side == SnapCandidate.SnapSide.Left || candidate.Side == SnapCandidate.SnapSide.Right;
			if (isVertical != vertical || (!includeSameSide && candidate.Side == edge.Side))
				continue;

			int start = vertical ? candidate.Start.Y : candidate.Start.X;
			int end = vertical ? candidate.End.Y : candidate.End.X;
			if (start > (vertical ? edge.End.Y : edge.End.X) || end < (vertical ? edge.Start.Y : edge.Start.X))
				continue;

			int distance = axis == SnapAxis.Forward ? candidate.GetPosition() - position : position - candidate.GetPosition();
			bool facing = candidate.Side != edge.Side && (edge.Side == SnapCandidate.SnapSide.Right || edge.Side == SnapCandidate.SnapSide.Bottom) == (axis == SnapAxis.Forward);
			if (distance < 0 || (strictlyBeyond && (distance == 0 || (distance == 1 && facing))))
				continue;

			if (best == null || distance < best.Distance)
				best = new SnapCandidate(candidate.Handle, candidate.Side, candidate.Start, candidate.End, distance);
		}
		return best;
	}

	public static bool IsRectOnScreen(Rectangle rect)
	{
		foreach (Screen screen in Screen.AllScreens)
		{
			if (screen.WorkingArea.IntersectsWith(rect))
				return true;
		}
		return false;
	}
}
