/*
 * Checks the stored license and activation codes for one product and version. It also validates a
 * new license on a background thread by requesting an activation code from a license server.
 * Activate reads the License and Activation values from the user's registry key and checks each in
 * turn. ValidateAsync starts ValidateThread, which saves a changed license, clears the old
 * activation, sends a signed request, maps the reply to a status, stores any returned activation
 * code and reports through the status callbacks. An activation is accepted when its distance from
 * a freshly generated code is 3 or less.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Win32;

public sealed class LicenseManager
{
	public delegate void LicenseStatusCallback(LicenseForm.LicenseStatus _status);
	/// <summary>
	/// Subscribers are called on the worker thread, not on the caller's thread.
	/// </summary>
	private event LicenseStatusCallback OnSetLicense;

	private string MyProductString;
	private string MyRequestSalt = @"<REQUEST_SALT>";
	private string MyUserKeyPath;

	private LicenseKey MyLicenseCode;
	private ActivationCode MyActivationCode;

	/// <summary>
	/// Sent as the creator parameter of the request.
	/// </summary>
	private bool MessageFlag;
	/// <summary>
	/// Set by ValidateAsync and cleared at the end of ValidateThread. Calls made while it is set
	/// are ignored.
	/// </summary>
	private bool LicenseThreadRunning = false;
	private bool IsCreator;

	private uint _ProductID;
	private uint _VersionID;

	private int MyDiff;

	private LicenseForm.LicenseMode MyMode;

	/// <summary>
	/// Every mode except AlphaRelease uses the creator salt. The product string becomes the mode
	/// parameter of the request.
	/// </summary>
	public LicenseManager(uint _ProductID, uint _VersionID, string _UserKeyPath, LicenseForm.LicenseMode _Mode)
	{
		this._ProductID = _ProductID;
		this._VersionID = _VersionID;

		MyUserKeyPath = _UserKeyPath;
		MyMode = _Mode;

		IsCreator = true;

		if(_Mode == LicenseForm.LicenseMode.AlphaRelease)
		{
			MyProductString = @"The Alpha Release";
			IsCreator = false;
			return;
		}

		if(_Mode == LicenseForm.LicenseMode.LiveTest)
		{
			MyProductString = @"The Live Test";
			return;
		}

		MyProductString = @"";
	}

	public void AddStatusChanged(LicenseStatusCallback _callback)
	{
		OnSetLicense += _callback;
	}

	public void RemoveStatusChanged(LicenseStatusCallback _callback)
	{
		OnSetLicense -= _callback;
	}

	/// <summary>
	/// Checks in order and stops at the first failure: missing license, failing license, missing
	/// activation, then the activation check. Both stored objects are reset first, so after a
	/// failure only the ones reached are set.
	/// </summary>
	public LicenseForm.LicenseStatus Activate()
	{
		MyLicenseCode = null;
		MyActivationCode = null;

		string
			license_code = (string) Registry.GetValue(@"HKEY_CURRENT_USER\" + MyUserKeyPath, @"License", null);

		if(string.IsNullOrEmpty(license_code))
			return LicenseForm.LicenseStatus.NoLicenseCode;

		MyLicenseCode = new LicenseKey(license_code, IsCreator);

		LicenseForm.LicenseStatus
			status = CheckLicenseKey(MyLicenseCode);

		if(status != LicenseForm.LicenseStatus.Ok)
			return status;

		string
			activation_code = (string) Registry.GetValue(@"HKEY_CURRENT_USER\" + MyUserKeyPath, @"Activation", null);

		if(string.IsNullOrEmpty(activation_code))
			return LicenseForm.LicenseStatus.NoActivationCode;

		MyActivationCode = new ActivationCode(activation_code, IsCreator);

		return CheckActivationCode(MyActivationCode);
	}

	/// <summary>
	/// Returns at once, and the result arrives through the status callbacks.
	/// </summary>
	public void ValidateAsync(string license_code, bool isActivate)
	{
		if(LicenseThreadRunning)
			return;
		LicenseThreadRunning = true;
		MessageFlag = isActivate;
		new Thread(new ParameterizedThreadStart(ValidateThread)).Start(license_code);
	}

	private void ValidateThread(object licenseCode)
	{
		LicenseKey _licenseCode = new LicenseKey((string) licenseCode, IsCreator);
		LicenseForm.LicenseStatus _status = CheckLicenseKey(_licenseCode);
		// The key is opened even when the license check fails, and it is closed before the
		// callbacks run.
		RegistryKey _CurrentUser = Registry.CurrentUser.CreateSubKey(MyUserKeyPath);

		if(_status == LicenseForm.LicenseStatus.Ok)
		{
			string
				current = (string) Registry.GetValue(@"HKEY_CURRENT_USER\" + MyUserKeyPath, @"License", null);

			// A different license replaces the stored one and deletes the stored activation, so a
			// later Activate does not pair the new license with the old activation.
			if(current != _licenseCode.ToString())
			{
				MyLicenseCode = _licenseCode;
				MyActivationCode = null;

				_CurrentUser.SetValue(@"License", _licenseCode);
				_CurrentUser.DeleteValue(@"Activation", false);
			}

			NativeHelper.dy();

			// A zero from NativeHelper.TitleList.abw() is reported as FailedToGetHardwareID, and
			// no request is sent.
			if(NativeHelper.TitleList.abw() == 0)
				_status = LicenseForm.LicenseStatus.FailedToGetHardwareID;
			else
			{
				string
					Result = null;
				string
					RequestParam = string.Format(@"?sid={0}&vid={1}", _ProductID, _VersionID);

				// The signature covers the customer id, the sid and vid query, NativeHelper.dz(),
				// the product key, the mode number, fixed text and MyRequestSalt, all hashed with
				// LicenseForm.ComputeHash.
				string
					RequestSignature = LicenseForm.ComputeHash(string.Format(@"{0:d}{1}{2}{3}{4:d}PLC3{5}IS.ALIVE",
						MyLicenseCode.GetCustomerId(),
						RequestParam,
						NativeHelper.dz(),
						LicenseForm.GetProductKey(),
						Convert.ToInt16(MyMode),
						MyRequestSalt));

				string
					RequestString = string.Format(
						@"http://minezo.net/plc/l.php?mode={0}&sidn={1}{2}&crypt={3}&creator={4}&signature={5}&status={6}&hash={7}",
						MyProductString,
						MyLicenseCode.GetCustomerId(),
						RequestParam,
						NativeHelper.dz(),
						Convert.ToInt16(MessageFlag),
						LicenseForm.GetProductKey(),
						Convert.ToInt16(MyMode),
						RequestSignature);

				HttpWebRequest
					HttpWebRequest = null;
				HttpWebResponse
					HttpWebResponse = null;

				// Any exception while creating or sending the request, including an HTTP error
				// status, becomes FailedToConnectLicenseServer.
				try
				{
					HttpWebRequest = (HttpWebRequest) WebRequest.Create(RequestString);
					HttpWebResponse = (HttpWebResponse) HttpWebRequest.GetResponse();
				}
				catch(Exception)
				{
					_status = LicenseForm.LicenseStatus.FailedToConnectLicenseServer;
					HttpWebResponse = null;
				}

				if(HttpWebResponse != null)
				{
					try
					{
						StreamReader StreamReader = new StreamReader(HttpWebResponse.GetResponseStream());
						Result = StreamReader.ReadToEnd();

						HttpWebResponse.Close();
						StreamReader.Close();

						// Replies shorter than two characters count as invalid, because the code
						// below reads the first two characters.
						if(Result == null || Result.Length < 2)
							throw new Exception();
					}
					catch(Exception)
					{
						_status = LicenseForm.LicenseStatus.InvalidResponseFromLicenseServer;
						Result = null;
					}
				}

				if(Result != null)
				{
					// A leading ! marks a status reply, and its second character picks the status.
					// Values 1 to 5 are server-side errors. Value 6 carries an activation code
					// from index 12 and a ten-character note at index 2, and any other value gives
					// UnknownStatus. Any reply without ! is taken as the activation code itself.
					if(Result[0] == '!')
					{
						if(Result[1] == '1')
							_status = LicenseForm.LicenseStatus.InvalidRequestSignature;
						else if(Result[1] == '2')
							_status = LicenseForm.LicenseStatus.UnsupportedLicenseManagerBuildNumber;
						else if(Result[1] == '3')
							_status = LicenseForm.LicenseStatus.FailedToConnectDatabase;
						else if(Result[1] == '4')
							_status = LicenseForm.LicenseStatus.FailedToRetreiveLicenseRecordInDb;
						else if(Result[1] == '5')
							_status = LicenseForm.LicenseStatus.FailedToUpdateLicenseRecordInDb;
						else if(Result[1] == '6')
						{
							try
							{
								// The code is stored before it is checked, so a reply that fails
								// the check still replaces the saved activation. That case is
								// reported as NoMoreReactivation, with the note attached.
								MyActivationCode = new ActivationCode(Result.Substring(12), IsCreator);

								_CurrentUser.SetValue(@"Activation", MyActivationCode.GetCodeText(true));
								if(CheckActivationCode(MyActivationCode) == LicenseForm.LicenseStatus.Ok)
									_status = LicenseForm.LicenseStatus.Ok;
								else
								{
									_status = LicenseForm.LicenseStatus.NoMoreReactivation;
									MyActivationCode.SetNote(Result.Substring(2, 10));
								}
							} catch(Exception)
							{
								_status = LicenseForm.LicenseStatus.InvalidResponseFromLicenseServer;
							}
						} else
							_status = LicenseForm.LicenseStatus.UnknownStatus;
					}
					else
					{
						_CurrentUser.SetValue(@"Activation", Result);
						MyActivationCode = new ActivationCode(Result, IsCreator);
						_status = CheckActivationCode(MyActivationCode);
					}
				}
			}
		}

		_CurrentUser.Close();

		// Callbacks run before the running flag clears, so a ValidateAsync call made from inside a
		// callback is ignored.
		if(OnSetLicense != null)
			OnSetLicense(_status);

		LicenseThreadRunning = false;
	}

	public LicenseKey GetLicenseKey()
	{
		return MyLicenseCode;
	}

	public ActivationCode GetActivationCode()
	{
		return MyActivationCode;
	}

	public int GetActivationDifference()
	{
		return MyDiff;
	}

	/// <summary>
	/// Checks in order that the key is present, that its digest is valid, and that its product id
	/// and version id match the ids given to the constructor.
	/// </summary>
	private LicenseForm.LicenseStatus CheckLicenseKey(LicenseKey input)
	{
		if(input == null)
			return LicenseForm.LicenseStatus.NoLicenseCode;

		// Check License
		if(!input.IsValid())
			return LicenseForm.LicenseStatus.InvalidLicenseCode;

		// Check ProductID
		if(input.GetProductId() != _ProductID)
			return LicenseForm.LicenseStatus.InvalidProductID;

		// Check VersionID
		if(input.GetVersionId() != _VersionID)
			return LicenseForm.LicenseStatus.InvalidVersionID;

		return LicenseForm.LicenseStatus.Ok;
	}

	/// <summary>
	/// Re-checks the current license, because the generated comparison code uses its customer id.
	/// The input's blocks are measured against the generated ones. A differing base code (1) plus
	/// one of four product blocks missing (1) gives 2 and is accepted. Any value above 3, including
	/// 8 when the comparison threw, fails.
	/// </summary>
	private LicenseForm.LicenseStatus CheckActivationCode(ActivationCode input)
	{
		if(input == null)
			return LicenseForm.LicenseStatus.NoActivationCode;

		// Check License
		if(!input.IsValid())
			return LicenseForm.LicenseStatus.InvalidActivationCode;

		// Check Component Difference
		LicenseForm.LicenseStatus
			check = CheckLicenseKey(MyLicenseCode);
		if(check != LicenseForm.LicenseStatus.Ok)
			return check;

		ActivationCode
			hashcode = new ActivationCode();
		hashcode.Generate(MyLicenseCode.GetCustomerId(), _ProductID, _VersionID);

		MyDiff = input - hashcode;

		if(MyDiff > 3)
			return LicenseForm.LicenseStatus.ActivationCodeFailed;

		return LicenseForm.LicenseStatus.Ok;
	}
}
