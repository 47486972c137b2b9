/*
 * Reads the mute state of the speaker destination line through the winmm mixer API and changes the
 * wave-out volume. GetMuteState opens the first mixer, finds the speakers line, then its mute
 * control, and reads that control's value for one channel. It frees the unmanaged buffers and
 * closes the mixer in a finally block. ChangeVolume reads the left channel's level, adds whole
 * steps and writes the result to both channels.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The speakers' volume and mute state, through winmm.
/// </summary>
public static class Platform
{
	private const int MIXERLINE_COMPONENTTYPE_DST_SPEAKERS = 4;
	private const int MIXER_GETLINEINFOF_COMPONENTTYPE = 3;
	private const int MIXER_GETLINECONTROLSF_ONEBYTYPE = 2;
	private const int MIXERCONTROL_CONTROLTYPE_MUTE = 0x20010002;
	/// <summary>
	/// Bytes reserved for the one MIXERCONTROL record that mixerGetLineControls writes into the
	/// control buffer.
	/// </summary>
	private const int MIXERCONTROL_SIZE = 148;
	private const int VolumeStep = 2;

	/// <summary>
	/// Pack = 1 and the Ansi strings match the A-suffixed entry points; cbStruct is set from
	/// Marshal.SizeOf before each call.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
	private struct MIXERLINE
	{
		public int cbStruct, dwDestination, dwSource, dwLineID, fdwLine;
		public IntPtr dwUser;
		public int dwComponentType, cChannels, cConnections, cControls;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string szShortName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szName;
		public int dwType, dwDeviceID;
		public short wMid, wPid;
		public int vDriverVersion;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szPname;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	private struct MIXERLINECONTROLS
	{
		public int cbStruct, dwLineID, dwControlType, cControls, cbmxctrl;
		public IntPtr pamxctrl;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	private struct MIXERCONTROLDETAILS
	{
		public int cbStruct, dwControlID, cChannels;
		public IntPtr cMultipleItems;
		public int cbDetails;
		public IntPtr paDetails;
	}

	[DllImport("winmm.dll")]
	private static extern int waveOutGetVolume(IntPtr hwo, out uint dwVolume);
	[DllImport("winmm.dll")]
	private static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);
	[DllImport("winmm.dll")]
	private static extern int mixerOpen(out IntPtr phmx, uint uMxId, IntPtr dwCallback, IntPtr dwInstance, uint fdwOpen);
	[DllImport("winmm.dll")]
	private static extern int mixerClose(IntPtr hmx);
	[DllImport("winmm.dll", EntryPoint = "mixerGetLineInfoA")]
	private static extern int mixerGetLineInfo(IntPtr hmxobj, ref MIXERLINE pmxl, uint fdwInfo);
	[DllImport("winmm.dll", EntryPoint = "mixerGetLineControlsA")]
	private static extern int mixerGetLineControls(IntPtr hmxobj, ref MIXERLINECONTROLS pmxlc, uint fdwControls);
	[DllImport("winmm.dll", EntryPoint = "mixerGetControlDetailsA")]
	private static extern int mixerGetControlDetails(IntPtr hmxobj, ref MIXERCONTROLDETAILS pmxcd, uint fdwDetails);

	/// <summary>
	/// 1 when the speakers are muted, 0 when not, -1 when it can't be read.
	/// </summary>
	public static int GetMuteState()
	{
		IntPtr mixer;
		// Opens mixer 0 with no callback; a nonzero result means there is no mixer to read,
		// reported as -1.
		if (mixerOpen(out mixer, 0, IntPtr.Zero, IntPtr.Zero, 0) != 0)
			return -1;

		// Both buffers are allocated before the try, so the finally block frees them, and closes
		// the mixer, on every return path after opening.
		IntPtr control = Marshal.AllocHGlobal(MIXERCONTROL_SIZE);
		IntPtr value = Marshal.AllocHGlobal(4);
		try
		{
			MIXERLINE line = new MIXERLINE();
			line.cbStruct = Marshal.SizeOf(line);
			line.dwComponentType = MIXERLINE_COMPONENTTYPE_DST_SPEAKERS;
			// Looks the line up by component type, which fills dwLineID for the next call.
			if (mixerGetLineInfo(mixer, ref line, MIXER_GETLINEINFOF_COMPONENTTYPE) != 0)
				return -1;

			MIXERLINECONTROLS controls = new MIXERLINECONTROLS();
			controls.cbStruct = Marshal.SizeOf(controls);
			controls.dwLineID = line.dwLineID;
			controls.dwControlType = MIXERCONTROL_CONTROLTYPE_MUTE;
			controls.cControls = 1;
			controls.cbmxctrl = MIXERCONTROL_SIZE;
			controls.pamxctrl = control;
			// ONEBYTYPE asks for the single mute control on that line and writes it into the
			// control buffer.
			if (mixerGetLineControls(mixer, ref controls, MIXER_GETLINECONTROLSF_ONEBYTYPE) != 0)
				return -1;

			MIXERCONTROLDETAILS details = new MIXERCONTROLDETAILS();
			details.cbStruct = Marshal.SizeOf(details);
			// dwControlID follows cbStruct in MIXERCONTROL.
			details.dwControlID = Marshal.ReadInt32(control, 4);
			details.cChannels = 1;
			// A mute value is one 4-byte boolean for one channel.
			details.cbDetails = 4;
			details.paDetails = value;
			// Flags 0 reads the control's current value into the value buffer.
			if (mixerGetControlDetails(mixer, ref details, 0) != 0)
				return -1;

			return Marshal.ReadInt32(value) != 0 ? 1 : 0;
		}
		finally
		{
			Marshal.FreeHGlobal(control);
			Marshal.FreeHGlobal(value);
			mixerClose(mixer);
		}
	}

	/// <summary>
	/// Moves the volume by the given number of steps and returns the new level, 0 to 100.
	/// </summary>
	public static int ChangeVolume(int step)
	{
		uint volume;
		waveOutGetVolume(IntPtr.Zero, out volume);
		// The low word holds the left channel, from 0 to 0xFFFF, scaled to a percentage; a volume
		// of 0x8000 gives round(50.0008) = 50, and step 1 adds 2 to make 52.
		int level = (int)Math.Round((volume & 0xFFFF) * 100.0 / 0xFFFF) + step * VolumeStep;
		// Clamped to 0 to 100, so step -100 at level 50 gives 0 rather than a negative level.
		level = Math.Max(0, Math.Min(100, level));
		// Back to the 0..0xFFFF range: 52 gives round(52 * 65535 / 100) = round(34078.2) = 34078.
		uint channel = (uint)Math.Round(level * 0xFFFF / 100.0);
		// The same value fills both halves, so left and right end up equal even if they differed
		// before.
		waveOutSetVolume(IntPtr.Zero, channel | (channel << 16));
		return level;
	}
}
