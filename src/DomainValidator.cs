/*
 * Checks whether a string is a valid domain. A regex pass sends each match to EncodeHost, which
 * converts its host group to ASCII with IdnMapping and sets a static flag when conversion fails.
 * The rewritten string must then match a second pattern, ignoring case.
 */
using System;

public static class DomainValidator
{
	#region punycode-validity-check
	// Test for valid punycode encoding in hostname
	private static bool invalidHost;

	public static Boolean IsValidDomain(string address)
	{
		if (String.IsNullOrEmpty(address))
			return false;

		// Reset before every Replace so that a failure from an earlier call cannot reject this
		// address.
		invalidHost = false;
		address = System.Text.RegularExpressions.Regex.Replace(address, StringTable.GetString(422717160), EncodeHost);
		if (invalidHost)
			return false;

		return System.Text.RegularExpressions.Regex.IsMatch(address, StringTable.GetString(422717209), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}

	private static string EncodeHost(System.Text.RegularExpressions.Match m)
	{
		System.Globalization.IdnMapping idn = new System.Globalization.IdnMapping();
		string domain = m.Groups[2].Value;
		try
		{
			domain = idn.GetAscii(domain);
		}
		catch (ArgumentException)
		{
			invalidHost = true;
		}

		// Group 1 is kept in front of the host. On failure the unconverted host is returned, but
		// the flag already rejects the address.
		return m.Groups[1].Value + domain;
	}
	#endregion
}
