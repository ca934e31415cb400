// Stand-in for EZ GUI's SpriteText: keeps the text it is given and draws nothing.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public TextAsset font;
	public float characterSpacing = 1f;

	/// <summary>
	/// The project's own extension: the message id this label shows in the current language.
	/// </summary>
	public string localizedId;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	// Public in the project's copy of EZ GUI: Localization calls it before SetFont.
	public void Awake()
	{
	}

	public void SetFont(TextAsset newFont, Material fontMaterial)
	{
		font = newFont;
		if (renderer != null)
			renderer.sharedMaterial = fontMaterial;
	}

	/// <summary>
	/// Labels without an id (counters, numbers) keep their text.
	/// </summary>
	public void UpdateLocalizedString()
	{
		if (string.IsNullOrEmpty(localizedId))
			return;
		Text = Localization.current[localizedId];
	}
}
