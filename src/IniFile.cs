/*
 * Reads and writes values in an INI file through the Windows private-profile string functions,
 * addressed by section and key. Every typed read goes through ReadString with an empty default,
 * then converts the text. When conversion fails it returns the caller's default. CreateEmptyFile
 * replaces the file with one that holds only a UTF-16 byte order mark.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

public sealed class IniFile
{
	private string INIFileName;
	/// <summary>
	/// Buffer of 1024 characters that every read reuses. Values longer than the buffer come back
	/// cut short.
	/// </summary>
	private StringBuilder ReturnedString;

	[DllImport(@"kernel32", EntryPoint=@"WritePrivateProfileStringW", CharSet=CharSet.Unicode)]
	private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);
	[DllImport(@"kernel32", EntryPoint=@"GetPrivateProfileStringW", CharSet=CharSet.Unicode)]
	private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

	public IniFile(string path)
	{
		INIFileName = path;
		ReturnedString = new StringBuilder(1024);
	}

	/// <summary>
	/// File.Delete does nothing when the file is missing, so this also works for a new path.
	/// </summary>
	public void CreateEmptyFile()
	{
		File.Delete(INIFileName);

		FileStream
			fileStream = File.Create(INIFileName);

		StreamWriter
			streamWriter = new StreamWriter(fileStream, Encoding.Unicode);

		streamWriter.Close();
		fileStream.Close();
	}

	public void WriteString(string Section, string Key, string Value)
	{
		WritePrivateProfileString(Section, Key, Value, INIFileName);
	}

	public void WriteBool(string Section, string Key, bool Value)
	{
		WritePrivateProfileString(Section, Key, Value.ToString(), INIFileName);
	}

	public void WriteInt(string Section, string Key, int Value)
	{
		WritePrivateProfileString(Section, Key, Value.ToString(), INIFileName);
	}

	/// <summary>
	/// Always writes two decimals in the current culture's format, so 3.5 is written as 3.50, or
	/// 3,50 where the comma is the decimal separator.
	/// </summary>
	public void WriteDecimal(string Section, string Key, decimal Value)
	{
		string ConvertedString = Value.ToString(@"0.00");
		if(ConvertedString == string.Empty)
			ConvertedString = @"0";

		WritePrivateProfileString(Section, Key, ConvertedString, INIFileName);
	}

	public string ReadString(string Section, string Key, string Default)
	{
		GetPrivateProfileString(Section, Key, Default, ReturnedString, 1024, INIFileName);
		return ReturnedString.ToString();
	}

	/// <summary>
	/// A missing key reads as empty text, which Convert.ToBoolean rejects, so Default is returned.
	/// True and False are accepted in any letter case.
	/// </summary>
	public bool ReadBool(string Section, string Key, bool Default)
	{
		bool result = Default;
		try
		{
			result = Convert.ToBoolean(ReadString(Section, Key, string.Empty));
		}
		catch(Exception)
		{}

		return result;
	}

	public uint ReadUInt(string Section, string Key, uint Default)
	{
		uint result = Default;

		try
		{
			result = Convert.ToUInt32(ReadString(Section, Key, string.Empty));
		}
		catch(Exception)
		{}

		return result;
	}

	public int ReadInt(string Section, string Key, int Default)
	{
		int result = Default;

		try
		{
			result = Convert.ToInt32(ReadString(Section, Key, string.Empty));
		}
		catch(Exception)
		{}

		return result;
	}

	public decimal ReadDecimal(string Section, string Key, decimal Default)
	{
		decimal result = Default;

		try
		{
			// Parsed with the current culture, which matches how WriteDecimal formats the value.
			result = Convert.ToDecimal(ReadString(Section, Key, string.Empty));
		}
		catch(Exception)
		{}

		return result;
	}

	public string GetPath()
	{
		return INIFileName;
	}
}
