using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The computer key: identifiers of this computer, each reduced to a 4-character block.
/// </summary>
public static class NativeHelper
{
	private static string baseCode = string.Empty;
	private static List<string> adapterBlocks = new List<string>();
	private static List<string> driveBlocks = new List<string>();

	/// <summary>
	/// Gathers the identifiers: the machine name, the network adapters and the fixed drives.
	/// </summary>
	public static void dy()
	{
		List<string> adapters = new List<string>();
		List<string> drives = new List<string>();
		try
		{
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				string address = adapter.GetPhysicalAddress().ToString();
				if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Trim('0').Length > 0)
					adapters.Add(Block(address));
			}
		}
		catch (Exception)
		{}
		try
		{
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				if (drive.DriveType == DriveType.Fixed && drive.IsReady)
					drives.Add(Block(drive.Name + drive.TotalSize.ToString()));
			}
		}
		catch (Exception)
		{}

		adapters.Sort();
		drives.Sort();
		// One digit counts the blocks of each kind in the key.
		adapterBlocks = adapters.GetRange(0, Math.Min(9, adapters.Count));
		driveBlocks = drives.GetRange(0, Math.Min(9, drives.Count));
		baseCode = string.IsNullOrEmpty(Environment.MachineName) ? string.Empty : Block(Environment.MachineName);
	}

	/// <summary>
	/// The key as ActivationCode reads it: the base code, the adapter count and blocks, the drive
	/// count and blocks.
	/// </summary>
	public static string dz()
	{
		return (baseCode.Length == 0 ? Block(string.Empty) : baseCode) + adapterBlocks.Count.ToString() + string.Concat(adapterBlocks.ToArray()) + driveBlocks.Count.ToString() + string.Concat(driveBlocks.ToArray());
	}

	public static void LoadHardwareId()
	{
		dy();
		StateHolder.hardwareId = dz();
	}

	public static string GetAssignmentName()
	{
		return Environment.MachineName;
	}

	private static string Block(string text)
	{
		byte[] hash = new RIPEMD160Managed().ComputeHash(Encoding.UTF8.GetBytes(text));
		return BitConverter.ToString(hash, 0, 2).Replace("-", string.Empty);
	}

	public static class TitleList
	{
		/// <summary>
		/// How many identifiers dy() found.
		/// </summary>
		public static int abw()
		{
			return (baseCode.Length == 0 ? 0 : 1) + adapterBlocks.Count + driveBlocks.Count;
		}
	}

	public static class StateHolder
	{
		internal static string hardwareId = string.Empty;

		public static string GetHardwareIdString()
		{
			return hardwareId;
		}
	}
}
