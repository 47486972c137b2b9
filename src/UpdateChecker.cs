using System;
using System.Globalization;
using System.IO;
using System.Net;
using Microsoft.Win32;

/// <summary>
/// The trial and the usage count. The trial is the licence server's: every evaluation asks it.
/// </summary>
public sealed class UpdateChecker
{
	private uint productID;
	private uint versionID;
	private int languageIndex;
	private Version version;
	private string keyPath;
	private LicenseForm.LicenseMode mode;

	private string trialEnd = string.Empty;
	private bool trialInForce;
	private string usageCount;

	public UpdateChecker(uint pID, uint vID, int language, Version productVersion, string userKeyPath, LicenseForm.LicenseMode runningMode)
	{
		productID = pID;
		versionID = vID;
		languageIndex = language;
		version = productVersion;
		keyPath = userKeyPath;
		mode = runningMode;
	}

	/// <summary>
	/// Whether the trial applies: it does until a licence took over.
	/// </summary>
	public bool TrialLicenseChecking()
	{
		return (string) Registry.GetValue(@"HKEY_CURRENT_USER\" + keyPath, @"Trial", null) != @"0";
	}

	/// <summary>
	/// Asks the licence server about this computer's trial. renew asks for the trial to be renewed.
	/// </summary>
	public LicenseForm.LicenseStatus ExecuteTrailingEvaluation(bool renew)
	{
		trialInForce = false;

		NativeHelper.dy();
		if (NativeHelper.TitleList.abw() == 0)
			return LicenseForm.LicenseStatus.FailedToGetHardwareID;

		string request = string.Format(@"http://minezo.net/plc/t.php?sid={0}&vid={1}&crypt={2}&lang={3}&renew={4}&version={5}&mode={6}",
			productID, versionID, NativeHelper.dz(), languageIndex, Convert.ToInt16(renew), version, Convert.ToInt16(mode));

		HttpWebResponse response;
		try
		{
			response = (HttpWebResponse) WebRequest.Create(request).GetResponse();
		}
		catch (Exception)
		{
			return LicenseForm.LicenseStatus.FailedToConnectLicenseServer;
		}

		string result;
		try
		{
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				result = reader.ReadToEnd().Trim();
			response.Close();
		}
		catch (Exception)
		{
			return LicenseForm.LicenseStatus.InvalidResponseFromLicenseServer;
		}

		if (result.Length >= 2 && result[0] == '!')
		{
			if (result[1] == '1')
				return LicenseForm.LicenseStatus.InvalidRequestSignature;
			if (result[1] == '2')
				return LicenseForm.LicenseStatus.UnsupportedLicenseManagerBuildNumber;
			if (result[1] == '3')
				return LicenseForm.LicenseStatus.FailedToConnectDatabase;
			if (result[1] == '4')
				return LicenseForm.LicenseStatus.FailedToRetreiveLicenseRecordInDb;
			if (result[1] == '5')
				return LicenseForm.LicenseStatus.FailedToUpdateLicenseRecordInDb;
			if (result[1] == '6' && result.Length >= 12)
			{
				// The trial has ended and can't be renewed; its end date follows.
				trialEnd = result.Substring(2, 10);
				return LicenseForm.LicenseStatus.TrialExpiredNoMoreRenewal;
			}
			return LicenseForm.LicenseStatus.UnknownStatus;
		}

		DateTime end;
		if (!DateTime.TryParseExact(result, @"yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
			return LicenseForm.LicenseStatus.InvalidResponseFromLicenseServer;

		trialEnd = result;
		if (end.AddDays(1) <= DateTime.Now)
			return LicenseForm.LicenseStatus.TrialExpired;

		trialInForce = true;
		return LicenseForm.LicenseStatus.Ok;
	}

	public string GetTrialLicenseExpiredTime()
	{
		return trialEnd;
	}

	/// <summary>
	/// Drops what the last evaluation gave. Without reactivation a licence took over and the trial
	/// no longer applies; with it the trial applies again and the next check asks the server anew.
	/// </summary>
	public void CleanTrial(bool reactivate)
	{
		trialEnd = string.Empty;
		trialInForce = false;

		RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath);
		if (reactivate)
			key.DeleteValue(@"Trial", false);
		else
			key.SetValue(@"Trial", @"0");
		key.Close();
	}

	public void ChangeLanguage(int language)
	{
		languageIndex = language;
	}

	/// <summary>
	/// Uses are counted while the trial is in force.
	/// </summary>
	public bool IsUsageCounting()
	{
		return trialInForce;
	}

	public string GetUsageCount()
	{
		if (usageCount == null)
			usageCount = (string) Registry.GetValue(@"HKEY_CURRENT_USER\" + keyPath, @"Usage", string.Empty) ?? string.Empty;
		return usageCount;
	}

	public void SetUsageCount(string count)
	{
		usageCount = count;
	}

	public void SaveUsage()
	{
		if (usageCount == null)
			return;
		RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath);
		key.SetValue(@"Usage", usageCount);
		key.Close();
	}
}
