/*
 * Keeps the application's options and window geometry in static fields, reads them from a per-user
 * registry key named after the product, and writes them back. LoadSettings creates the key when it
 * is missing and supplies a default for each absent value. Any exception stops loading and leaves
 * the remaining fields at their current values. SaveSettings also adds the executable to the
 * current user's Run key, or removes it, according to startWithWindows. Registry value names
 * differ from the field names, so both methods must keep the same pairing.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

public sealed class AppSettings
{
	public static Version AppVersion;

	public AppSettings()
	{}

	/// <summary>
	/// Option fields hold 1 for on and 0 for off, and they are stored as DWORD values.
	/// </summary>
	public static int
		startWithWindows = 1;

	public static int
		alwaysOnTop = 0;
	public static int
		showHotkeys = 1;

	public static int
		showBuiltIn = 1;

	/// <summary>
	/// Main window position. When no position is stored, LoadSettings centres the window on the
	/// primary screen's working area.
	/// </summary>
	public static int windowLeft = 0;
	public static int windowTop = 0;

	public static int windowWidth = 820;
	public static int windowHeight = 560;

	public static int windowState = 0;

	public static int dialogLeft = 0;
	public static int dialogTop = 0;

	public static int dialogWidth = 268;
	public static int dialogHeight = 560;

	public static int language = 0;

	// Registry
	public static string
		registryKeyPath = @"SOFTWARE\sellaro\" + Application.ProductName;

	public static void LoadSettings()
	{
		try {
			RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeyPath);
			if (key == null)
				key = Registry.CurrentUser.CreateSubKey(registryKeyPath);

			// The casts expect DWORD values. A value stored with another type makes its cast
			// throw, and every value after it is skipped.
			startWithWindows = (int) key.GetValue(@"LogOnStart", 1);
			alwaysOnTop = (int) key.GetValue(@"StayOnTop", 0);
			showHotkeys = (int) key.GetValue(@"SaveStats", 1);

			showBuiltIn = (int) key.GetValue(@"ControlPanelScrobbler", 1);

			// The default language follows the current culture: zh-CN gives simplified Chinese,
			// other names starting with zh give traditional Chinese, and anything else gives
			// English.
			MainForm.UiLanguage defaultLanguage;
			CultureInfo CurrentCulture = CultureInfo.CurrentCulture;
			if (CurrentCulture.Name == @"zh-CN")
				defaultLanguage = MainForm.UiLanguage.SimplifiedChinese;
			else if (CurrentCulture.Name.StartsWith(@"zh"))
				defaultLanguage = MainForm.UiLanguage.TraditionalChinese;
			else
				defaultLanguage = MainForm.UiLanguage.English;

			language = (int) key.GetValue(@"SetLanguage", defaultLanguage);

			// Read from the stored string, defaulting to the running product version. SaveSettings
			// always overwrites it with the running version.
			AppVersion = new Version((string) key.GetValue(@"AppVersion", Application.ProductVersion));

			windowWidth = (int) key.GetValue(@"DialogWidth", 820);
			windowHeight = (int) key.GetValue(@"DialogHeight", 560);

			// The default position centres the loaded size. With a working area 1920 wide and a
			// width of 820, the left edge is (1920 - 820) / 2 = 550.
			windowLeft = (int) key.GetValue(@"DialogX", (Screen.PrimaryScreen.WorkingArea.Width - windowWidth) / 2);
			windowTop = (int) key.GetValue(@"DialogY", (Screen.PrimaryScreen.WorkingArea.Height - windowHeight) / 2);

			windowState = (int) key.GetValue(@"DialogState", FormWindowState.Normal);

			dialogWidth = (int) key.GetValue(@"WindowWidth", 268);
			dialogHeight = (int) key.GetValue(@"WindowHeight", 560);

			dialogLeft = (int) key.GetValue(@"WindowX", (Screen.PrimaryScreen.WorkingArea.Width - dialogWidth) / 2);
			dialogTop = (int) key.GetValue(@"WindowY", (Screen.PrimaryScreen.WorkingArea.Height - dialogHeight) / 2);

			key.Close();
		}
		catch(Exception) {}
	}

	/// <summary>
	/// CreateSubKey makes sure the key exists before writing. Unlike LoadSettings, errors here
	/// propagate to the caller, except when removing the Run entry.
	/// </summary>
	public static void SaveSettings()
	{
		RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKeyPath);

		// Registry.CurrentUser converts to its name, HKEY_CURRENT_USER, so the first argument is
		// the full Run key path. The value written there is the executable path.
		if(startWithWindows == 1)
			Registry.SetValue(Registry.CurrentUser + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", Application.ProductName, Application.ExecutablePath);
		else
		{
			// DeleteValue throws when there is no entry to remove, and that exception is ignored.
			try
			{
				using(RegistryKey run = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
					run.DeleteValue(Application.ProductName);
			} catch(Exception) {}
		}

		key.SetValue(@"LogOnStart", startWithWindows, RegistryValueKind.DWord);
		key.SetValue(@"StayOnTop", alwaysOnTop, RegistryValueKind.DWord);
		key.SetValue(@"SaveStats", showHotkeys, RegistryValueKind.DWord);

		key.SetValue(@"ControlPanelScrobbler", showBuiltIn, RegistryValueKind.DWord);

		key.SetValue(@"SetLanguage", language, RegistryValueKind.DWord);

		key.SetValue(@"DialogX", windowLeft, RegistryValueKind.DWord);
		key.SetValue(@"DialogY", windowTop, RegistryValueKind.DWord);

		key.SetValue(@"DialogWidth", windowWidth, RegistryValueKind.DWord);
		key.SetValue(@"DialogHeight", windowHeight, RegistryValueKind.DWord);

		key.SetValue(@"DialogState", windowState, RegistryValueKind.DWord);

		key.SetValue(@"WindowX", dialogLeft, RegistryValueKind.DWord);
		key.SetValue(@"WindowY", dialogTop, RegistryValueKind.DWord);

		key.SetValue(@"WindowWidth", dialogWidth, RegistryValueKind.DWord);
		key.SetValue(@"WindowHeight", dialogHeight, RegistryValueKind.DWord);

		key.SetValue(@"AppVersion", Application.ProductVersion);

		key.Close();
	}
}
