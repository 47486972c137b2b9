/*
 * Holds an activation code of the form body-hash, checks the trailing hash against the body plus a
 * salt, and splits the body into a four-character base code followed by counted lists of
 * four-character product and version blocks. Generate fills the same structure from the code
 * string returned by NativeHelper.dz after NativeHelper.dy. It then replaces each piece with a
 * short RIPEMD-160 digest bound to the service, product and version ids, and repacks the result.
 * The minus operator then compares two instances block by block. Both the checking constructor and
 * Generate rely on ParseCode reading the layout that Repack writes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public sealed class ActivationCode
{
	private bool MyCodeOk;
	private string MyCode = string.Empty;
	private string MyUploadCode = string.Empty;
	/// <summary>
	/// Appended to the body before its hash is checked. The constructor extends it when isCreator
	/// is set, so the expected hash differs between the two settings.
	/// </summary>
	private string MySalt = @"plc";
	private string MyHashSalt = @"bat";

	private string MyBaseCode = string.Empty;
	private string MyNote = string.Empty;

	private List<string> MyProductBlocks = new List<string>();
	private List<string> MyVersionBlocks = new List<string>();

	public ActivationCode()
	{}

	/// <summary>
	/// Splits at the last dash: text before it is the body and text after it is the hash. With no
	/// dash, LastIndexOf gives -1, Substring throws, the catch swallows the exception and IsValid
	/// stays false. Blocks are parsed only after the hash matches.
	/// </summary>
	public ActivationCode(string ac, bool isCreator)
	{
		MyUploadCode = ac;

		if (isCreator)
			MySalt += @"bat";

		try
		{
			int index = ac.LastIndexOf('-');

			MyCode = ac.Substring(0, index);
			string hash = ac.Substring(index+1);

			if(hash == LicenseForm.ComputeHash(MyCode + MySalt))
				MyCodeOk = true;
			else
			{
				MyCodeOk = false;
				return;
			}

			ParseCode();
		}
		catch(Exception)
		{}
	}

	/// <summary>
	/// Each base, product and version piece becomes Hash(prefix + piece + MyHashSalt). The prefix
	/// is the service id and the product id as eight lowercase hex digits each, then the decimal
	/// version id: ids 1, 2 and 3 give 00000001000000023. Any exception is swallowed and leaves the
	/// instance partly filled.
	/// </summary>
	public void Generate(uint _ServiceID, uint _ProductID, uint _VersionID)
	{
		try
		{
			NativeHelper.dy();
			MyCode = NativeHelper.dz();

			ParseCode();

			string prefix = string.Format(@"{0:x8}{1:x8}{2}", _ServiceID, _ProductID, _VersionID);

			MyBaseCode = Hash(prefix + MyBaseCode + MyHashSalt);

			for(int i=0; i<MyProductBlocks.Count; i++)
				MyProductBlocks[i] = Hash(prefix + MyProductBlocks[i] + MyHashSalt);

			for(int i=0; i<MyVersionBlocks.Count; i++)
				MyVersionBlocks[i] = Hash(prefix + MyVersionBlocks[i] + MyHashSalt);

			Repack();
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// One point if the base codes differ, plus 0 to 3 from each block list, so results run from 0
	/// to 7. The value 8 means the comparison threw. CompareBlocks measures x's blocks against y's,
	/// so the order of the operands matters.
	/// </summary>
	public static int operator - (ActivationCode x, ActivationCode y)
	{
		try
		{
			int result = 0;

			if(x.GetBaseCode() != y.GetBaseCode())
				result++;

			result += CompareBlocks(x.GetProductBlocks(), y.GetProductBlocks());
			result += CompareBlocks(x.GetVersionBlocks(), y.GetVersionBlocks());

			return result;
		}
		catch(Exception)
		{
			return 8;
		}
	}

	/// <summary>
	/// Scores the share of A's blocks missing from B. None missing gives 0, under half gives 1,
	/// half or more but not all gives 2, and all gives 3. For example, 1 of 4 missing is 0.25 and
	/// scores 1, while 2 of 4 is 0.5 and scores 2. An empty A scores 0 against an empty B and 3
	/// otherwise.
	/// </summary>
	private static int CompareBlocks(List<string> A, List<string> B)
	{
		int result = 0;

		for(int x=0; x<A.Count; x++)
			if(!B.Contains(A[x]))
				result++;

		double fRate;
		if(A.Count == 0) {
			if(B.Count == 0)
				fRate = 0;
			else
				fRate = 1;
		} else
			fRate = ((double) result)/((double) A.Count);

		if(fRate > 0 && fRate < 0.5)
			return 1;

		if(fRate >= 0.5 && fRate < 1.0)
			return 2;

		if(fRate == 1.0)
			return 3;

		return 0;
	}

	/// <summary>
	/// Reads four base characters, then a count character, then that many four-character product
	/// blocks, then a second count and the version blocks. With one product block, the version
	/// count sits at index 5 + 4 = 9. Each count is a single character minus '0'. Blocks are
	/// appended to whatever the lists already hold.
	/// </summary>
	private void ParseCode()
	{
		MyBaseCode = MyCode.Substring(0, 4);

		int
			n = (int) (((byte) MyCode[4]) - 48),
			i;

		for(i=0; i<n; i++)
			MyProductBlocks.Add(MyCode.Substring(5 + 4*i, 4));

		int r = 5 + 4*n;

		n = (int) (((byte) MyCode[r]) - 48);

		for(i=0; i<n; i++)
			MyVersionBlocks.Add(MyCode.Substring(r + 1 + 4*i, 4));
	}

	private void Repack()
	{
		MyCode = MyBaseCode;

		MyCode += MyProductBlocks.Count.ToString();
		foreach (string content in MyProductBlocks)
		{
			MyCode += content;
		}

		MyCode += MyVersionBlocks.Count.ToString();
		foreach (string content in MyVersionBlocks)
		{
			MyCode += content;
		}
	}

	/// <summary>
	/// Keeps only the first four Base64 characters of the RIPEMD-160 digest of the ASCII bytes,
	/// which matches the four-character block width ParseCode reads.
	/// </summary>
	private string Hash(string text)
	{
		RIPEMD160Managed p = new RIPEMD160Managed();
		byte[] hash_text = p.ComputeHash(System.Text.Encoding.ASCII.GetBytes(text));

		return System.Convert.ToBase64String(hash_text).Substring(0, 4);
	}

	public string GetBaseCode()
	{
		return MyBaseCode;
	}

	public List<string> GetProductBlocks()
	{
		return MyProductBlocks;
	}

	public List<string> GetVersionBlocks()
	{
		return MyVersionBlocks;
	}

	/// <summary>
	/// Product blocks are labelled W1, W2 and so on, and version blocks H1, H2 and so on. The
	/// strings are verbatim, so each entry ends with the two characters backslash and n.
	/// </summary>
	public string ToDisplayString()
	{
		string result = @"ACT:\n" + MyBaseCode;

		for(int i=0; i<MyProductBlocks.Count; i++)
			result += string.Format(@"(W{0}) {1}\n", i+1, MyProductBlocks[i]);

		for(int i=0; i<MyVersionBlocks.Count; i++)
			result += string.Format(@"(H{0}) {1}\n", i+1, MyVersionBlocks[i]);

		return result;
	}

	public bool IsValid()
	{
		return MyCodeOk;
	}

	public string GetNote()
	{
		return MyNote;
	}

	public void SetNote(string value)
	{
		MyNote = value;
	}

	/// <summary>
	/// With isUpload set, returns the exact text given to the constructor, hash included. Otherwise
	/// returns the body, which Generate rebuilds through Repack.
	/// </summary>
	public string GetCodeText(bool isUpload)
	{
		if(isUpload)
			return MyUploadCode;
		return MyCode;
	}
}
