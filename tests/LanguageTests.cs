using UnityEngine;
using Xunit;

/// <summary>
/// A language change as the options make it: Localization.ChangeLanguage relabels the labels.
/// </summary>
public class LanguageTests
{
	static SpriteText Label(string name, string text, string localizedId)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "font_eu" };
		SpriteText label = go.AddComponent<SpriteText>();
		label.font = Resources.Load("Fonts/Normal/font_eu", typeof(TextAsset)) as TextAsset;
		label.Text = text;
		label.localizedId = localizedId;
		return label;
	}

	[Fact]
	public void ChangeRelabelsLocalizedLabelsAndMissingFileFallsBack()
	{
		TestWorld.FreshSaves();
		GamePlayerPrefs.CheckVersion();
		SpriteText title = Label("Title", "", "M_Level");
		SpriteText score = Label("Score", "1234", null);

		Localization.Instance.ChangeLanguage(Localization.LanguageID.German);

		Assert.Equal("Stufe", title.Text);
		Assert.Equal("1234", score.Text);

		// There is no messages_FR: French shows the unsuffixed (English) messages.
		Localization.Instance.ChangeLanguage(Localization.LanguageID.French);

		Assert.Equal("Level", title.Text);
		Assert.Equal("French", Localization.current.name);
		Assert.Equal("Start!", Localization.current["M_Start"]);
	}

	[Fact]
	public void TheDeviceLanguageIsTakenOnTheFirstStartOnlyThoughItMatchesTheSave()
	{
		TestWorld.FreshSaves();
		GamePlayerPrefs.CheckVersion();
		Application.systemLanguage = SystemLanguage.English;

		// The first start on an English device, then the player picks German; the next start keeps it.
		new Localization().ChangeLanguage(Localization.LanguageID.German);
		GamePlayerPrefs.CommitGameData();
		GamePlayerPrefs.LoadGamePlayerPrefs();
		new Localization();

		Assert.Equal("German", Localization.current.name);
	}
}
