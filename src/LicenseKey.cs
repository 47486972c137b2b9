/*
 * Validates a license code made of seven dash-separated groups: three numeric ids, then four
 * groups that must equal a RIPEMD-160 digest of the first three plus a salt, written in a
 * 32-character alphabet. Parse stores the code, checks the digest and only then reads the
 * customer, product and version ids. Any exception leaves the key invalid with all ids at 0.
 * Reload runs the same parse on a new code.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public sealed class LicenseKey
{
	private string MyLicenseCode;
	private uint MyCustomerID;
	private uint MyProductID;
	private uint MyVersionID;
	private bool MyLicenseCodeOk;
	private string MySalt = @"plc";

	/// <summary>
	/// isCreator extends the salt, so the expected digest differs between the two settings.
	/// </summary>
	public LicenseKey(string license_code, bool isCreator)
	{
		if(isCreator)
			MySalt += @"bat";

		Parse(license_code);
	}

	private void Parse(string license_code)
	{
		MyLicenseCode = license_code;
		MyCustomerID = MyProductID = MyVersionID = 0;

		try
		{
			string[]
				fragments = license_code.Split(new char[] { '-' });

			// The body is rebuilt from the fragments. A code with fewer than seven groups throws
			// here or on the next line and ends up invalid, while groups beyond the seventh are
			// ignored.
			string
				body = string.Format(@"{0}-{1}-{2}", fragments[0], fragments[1], fragments[2]);

			string
				hash = string.Format(@"{0}-{1}-{2}-{3}", fragments[3], fragments[4], fragments[5], fragments[6]);

			RIPEMD160Managed p = new RIPEMD160Managed();
			byte[] hash_text = p.ComputeHash(Encoding.ASCII.GetBytes(body + MySalt));

			if(Encode(hash_text, @"-", 8) == hash)
				MyLicenseCodeOk = true;
			else
			{
				MyLicenseCodeOk = false;
				return;
			}

			// uint.Parse throws on non-numeric ids, which lands in the catch and marks the key
			// invalid even though the digest matched.
			MyCustomerID = uint.Parse(fragments[0]);
			MyProductID = uint.Parse(fragments[1]);
			MyVersionID = uint.Parse(fragments[2]);
		}
		catch(Exception)
		{
			MyLicenseCodeOk = false;
		}
	}

	/// <summary>
	/// Writes the bytes five bits at a time, most significant bit first, using an alphabet without
	/// I, O, 0 and 1. Because i counts bits, interval 8 puts a separator at bits 40, 80 and 120,
	/// which is after every eight characters. A 20-byte digest has 160 bits, giving 32 characters
	/// in four groups, which is why the hash spans four fragments.
	/// </summary>
	private string Encode(byte[] data, string separator, int interval)
	{
		char[] alphabet = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '2', '3', '4', '5', '6', '7', '8', '9' };
		int[] weights = new int[] { 16, 8, 4, 2, 1 };
		string result = string.Empty;
		BitArray bits = new BitArray(data);

		// Reverse the bit order within each byte
		for(int i=0; i<bits.Length; i+=8)
		{
			for(int j=0; j<=3; j++)
			{
				bool temp = bits[i + j];
				bits[i + j] = bits[i + 7 - j];
				bits[i + 7 - j] = temp;
			}
		}

		for(int i=0; i<bits.Length; i+=5)
		{
			if(separator != string.Empty && i != 0 && i % interval == 0)
				result += separator;

			int value = 0;
			for(int j=0; j<=4; j++)
			{
				if(bits[i + j])
					value += weights[j];
			}

			result += alphabet[value];
		}

		return result;
	}

	public string GetCode()
	{
		return MyLicenseCode;
	}

	public void Reload(string license_code)
	{
		Parse(license_code);
	}

	public uint GetCustomerId()
	{
		return MyCustomerID;
	}

	public uint GetProductId()
	{
		return MyProductID;
	}

	public uint GetVersionId()
	{
		return MyVersionID;
	}

	public bool IsValid()
	{
		return MyLicenseCodeOk;
	}

	public override string ToString()
	{
		return MyLicenseCode;
	}
}
