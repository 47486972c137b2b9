/// <summary>
/// Where the last licence check took its answer from.
/// </summary>
public enum LicenseState
{
	Unknown,
	LicenseClient,
	Trial,
	Profile
}
