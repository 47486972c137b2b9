/*
 * Looks up localized strings in an embedded resource set by key plus an underscore and the
 * language index. It applies them to controls and tool-strip items, recursing into child controls
 * and drop-down menus. GetText returns an empty string for a missing key, so its callers never
 * receive null.
 */
using System.Resources;
using System.Windows.Forms;

public sealed class TextLocalizer
{
	private ResourceManager MyResourceManager;
	private string ResourceSuffix;

	private int MyIndex;
	/// <summary>
	/// The array position is the language index used in the suffix. SetLanguage accepts any int,
	/// but GetLanguageName handles only 0 to 2.
	/// </summary>
	private string[] languageNames = new string[] { @"En_US", @"Zh_CN", @"Zh_HK" };

	public TextLocalizer(string resourceName)
	{
		MyResourceManager = new ResourceManager(resourceName, System.Reflection.Assembly.GetExecutingAssembly());
		SetLanguage(0);
	}

	public void TranslateControls(Control.ControlCollection myControls)
	{
		string ConvertText;

		foreach(Control ControlItem in myControls)
		{
			// Only controls that already show text are translated, but their children are visited
			// either way.
			if(ControlItem.Text.Length > 0)
			{
				ConvertText = MyResourceManager.GetString(ControlItem.Name + ResourceSuffix);

				if(ConvertText != null)
					ControlItem.Text = ConvertText;
			}

			if(ControlItem.Controls.Count > 0)
				TranslateControls(ControlItem.Controls);
		}
	}

	public void TranslateToolStripItems(ToolStripItemCollection myControls)
	{
		string ConvertText;
		ToolStripMenuItem menuItem;

		foreach(ToolStripItem ControlItem in myControls)
		{
			if(ControlItem.Text.Length > 0)
			{
				ConvertText = MyResourceManager.GetString(ControlItem.Name + ResourceSuffix);

				if(ConvertText != null)
					ControlItem.Text = ConvertText;

				// Drop-down items are visited only when their parent item has text.
				menuItem = ControlItem as ToolStripMenuItem;
				if(menuItem != null && menuItem.DropDownItems.Count > 0)
					TranslateToolStripItems(menuItem.DropDownItems);
			}
		}
	}

	public string GetText(string key, bool isMenuCaption)
	{
		string output = MyResourceManager.GetString(key + ResourceSuffix);

		if(output == null)
			output = string.Empty;

		// Turns the literal two-character sequences backslash-t and backslash-n from the resource
		// into a tab and a newline.
		if(isMenuCaption)
		{
			output = output.Replace(@"\t", "\t");
			output = output.Replace(@"\n", "\n");
		}

		return output;
	}

	public int GetLanguageIndex()
	{
		return MyIndex;
	}

	/// <summary>
	/// Setting index 2 makes every lookup use keys ending in _2, so GetText with the key Title
	/// reads Title_2.
	/// </summary>
	public void SetLanguage(int index)
	{
		MyIndex = index;
		ResourceSuffix = @"_" + MyIndex.ToString();
	}

	public string GetLanguageName()
	{
		return languageNames[MyIndex];
	}
}
