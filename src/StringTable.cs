// The program's own strings are hidden behind these numbers. They are neither decoded nor
// replaced here: each number stands for itself.
public static class StringTable
{
	public static string GetString(int id)
	{
		return id.ToString();
	}
}
