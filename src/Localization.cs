/*
 * Singleton that owns the fixed language list and the active language, shared statically through
 * current. On first access the constructor may replace the saved language with the system
 * language, then loads it. ChangeLanguage unloads the old language, loads the new one and saves
 * its id. It then raises LanguageChanged and, unless a handler reports the work done, re-fonts and
 * refreshes every SpriteText through UpdateTextStrings. Language ids are indexes into languages.
 */
using UnityEngine;
using System;

public class Localization {
	
	//Singleton variable
	private static Localization instance;
	
	public static Language current;
	
	private int prevLang;
	
	/// <summary>
	/// Entries must stay in LanguageID order, because ids from prefs and GetSystemLanguage index
	/// this array directly.
	/// </summary>
	public Language[] languages = new Language[]{
		new Language(LanguageID.English, "English", "_EN", "en-GB", "ddd, MMM d, HH:mm", false, "font_eu", "font_eu_0"),
		new Language(LanguageID.German, "German", "_DE", "de-DE", "ddd, MMM d, HH:mm", false, "font_eu", "font_eu_0"),
		new Language(LanguageID.Espaniol, "Espaniol", "_ES", "es-ES", "ddd, MMM d, HH:mm", false, "font_eu", "font_eu_0"),
		new Language(LanguageID.French, "French", "_FR", "fr-FR", "ddd, MMM d, HH:mm", false, "font_eu", "font_eu_0"),
		new Language(LanguageID.Italian, "Italian", "_IT", "it-IT", "ddd, MMM d, HH:mm", false, "font_eu", "font_eu_0"),
		new Language(LanguageID.Russian, "Russian", "_RU", "ru-RU", "ddd, MMM d, HH:mm", false, "ru", "ru_0"),
		new Language(LanguageID.Polish, "Polski", "_PL", "pl-Pl", "ddd, MMM d yyyy, HH:mm", false, "font_eu", "font_eu_0"),
		new Language(LanguageID.Japanise, "Japanise", "_JP", "jp-JP", "ddd, MMM d, HH:mm", true, "jp", "jp_0"),
		new Language(LanguageID.Chinese, "Chinese", "_CH", "ch-CH", "ddd, MMM d, HH:mm", false, "ch", "ch_0")
		};
	
		public Localization() 
		{
			// When the forced flag is set, the system language replaces the stored one; the flag
			// is cleared and committed, so later starts keep the saved choice.
			if (GamePlayerPrefs.LanguageForced)
			{
				// Get system language
				int systemLanguage = GetSystemLanguage();
				if (systemLanguage != GamePlayerPrefs.LanguageID)
				{
					GamePlayerPrefs.LanguageID = systemLanguage;
				}
				GamePlayerPrefs.LanguageForced = false;
				GamePlayerPrefs.CommitGameData();
			}
			
			// The saved id must be 0 to 8, or indexing throws.
			current = languages[GamePlayerPrefs.LanguageID];
			
			current.Load();
		}
		
		
		//Event
		public event LanguaugeChangedEventHandler LanguageChanged;
		
		public static Localization Instance {
			get {
				if (instance == null) {
					instance = new Localization();	
				}
				
				return instance;
			}
		}
		
		// ==================================================================================================================
		// Event launcher, call it whenever you change language
		// ==================================================================================================================
		protected void OnLanguageChanged(LanguageChangedArgs args)
		{
			if (LanguageChanged != null)
				LanguageChanged(args);
		}
		
		// ==================================================================================================================
		// Change language and call update event
		// ==================================================================================================================
		public void ChangeLanguage(int languageID)
		{
			// Unload old language, load new
			if (current != null) 
			{
				// prevLang records the language being replaced, or 0 when none was active.
				prevLang = current.languageId;
				current.Unload();
			} else {
				prevLang = 0;
			}
			
			// Only stored in GamePlayerPrefs here; this method commits nothing.
			GamePlayerPrefs.LanguageID = languageID;
			
			current = languages[languageID];
		
			current.Load();
			
			// Handlers receive the new language and can set spriteTextUpdated, which starts false,
			// to skip the built-in label refresh below.
			LanguageChangedArgs args = new LanguageChangedArgs(current);
			OnLanguageChanged(args);
			
			// Update text messages
			if (!args.spriteTextUpdated)
			{
				UpdateTextStrings(languageID);				
			}
		}
		
		//I don't know whether it's necessary to refresh text :(
		private bool NeedRefreshFonts()
		{
			// Always true, so UpdateTextStrings always rebuilds fonts before refreshing strings.
			return true;
		}
		
		// Macaroni method to update all labels - they need to use other fonts and textures
		public void UpdateTextStrings(int langId)
		{
			// FindObjectsOfTypeAll is not limited to active scene objects, so inactive labels are
			// included.
			SpriteText[] objects = Resources.FindObjectsOfTypeAll(typeof(SpriteText)) as SpriteText[]; 
			
			if (NeedRefreshFonts())
			{
				// Find new font assets
				TextAsset asset = Resources.Load(String.Format("Fonts/Normal/{0}", current.fontName), typeof(TextAsset)) as TextAsset;
				
				if (asset == null)
				{
					if (DebugType.Exception)
						Debug.LogWarning("Font asset not found! " + current.fontName);
					return;
				}
				
				for (int i = 0; i < objects.Length; i ++) 
				{
					// Number fonts, the credits material and objects tagged NotUpdate keep their
					// own font; these checks match the second loop, so every material cleared here
					// is refilled there.
					if (objects[i].font.name == "font_numbers" || objects[i].font.name == "font_numbers_outline" || objects[i].font.name == "BonusScore")
						continue;
					
					if (objects[i].renderer.sharedMaterial.name == "font_credits_green")
						continue;
					
					if (objects[i].tag == "NotUpdate")
						continue;
					
					// Detaching the old texture from the shared materials lets UnloadUnusedAssets
					// below release it before the new texture is loaded.
					objects[i].renderer.sharedMaterial.mainTexture = null;	
				}
				
				Resources.UnloadUnusedAssets();
				
				Texture texture = Resources.Load(String.Format("Fonts/Normal/{0}", current.texName), typeof(Texture)) as Texture;
				
				if (texture == null)
				{
					if (DebugType.Exception)
						Debug.LogWarning("Font texture not found! " + current.texName);
					// Returning here leaves the materials cleared by the first loop without a
					// texture.
					return;
				}
				
				for (int i = 0; i < objects.Length; i ++) 
				{
					if (objects[i].font.name == "font_numbers" || objects[i].font.name == "font_numbers_outline" || objects[i].font.name == "BonusScore")
						continue;
					
					if (objects[i].renderer.sharedMaterial.name == "font_credits_green")
						continue;
					
					if (objects[i].tag == "NotUpdate")
						continue;
					
					objects[i].renderer.sharedMaterial.mainTexture = texture;
					
					// Awake runs before SetFont, and SetFont receives the shared material that now
					// carries the new texture.
					objects[i].Awake();
					
					objects[i].SetFont(asset, objects[i].renderer.sharedMaterial);
					
					// Russian text is drawn with 0.8 character spacing; every other language
					// resets it to 1.
					if (langId == LanguageID.Russian)
					{
						objects[i].characterSpacing = 0.8f;	
					} else {
						objects[i].characterSpacing = 1f;	
					}
				}
			}
			
			// This function is causing a delay!
			for (int i = 0; i < objects.Length; i ++)
			{
				// Covers every label not tagged NotUpdate, including the number fonts skipped
				// above, so their strings still follow the new language.
				if (objects[i].tag == "NotUpdate")
					continue;
				
				objects[i].UpdateLocalizedString();
			}
		}
		
		
		// ==================================================================================================================
		// Return index of system's language
		// ==================================================================================================================
		public static int GetSystemLanguage()
		{
			// Maps the device language to an id; English, and any language without a case here,
			// give English.
			switch (Application.systemLanguage)
			{
				case SystemLanguage.German: return LanguageID.German;
				case SystemLanguage.French: return LanguageID.French;
				case SystemLanguage.Italian: return LanguageID.Italian;
				case SystemLanguage.Spanish: return LanguageID.Espaniol;
				case SystemLanguage.Russian: return LanguageID.Russian;
				case SystemLanguage.Japanese: return LanguageID.Japanise;
				case SystemLanguage.Polish: return LanguageID.Polish;
				case SystemLanguage.Chinese: return LanguageID.Chinese;
				
				default : return LanguageID.English;
			}
		}
		
		//EVENT HANDLER DECLARATION
		public delegate void LanguaugeChangedEventHandler(LanguageChangedArgs args);
		
		public static class LanguageID
		{
			public const int English = 0;
			public const int German = 1;
			public const int Espaniol = 2;
			public const int French = 3;
			public const int Italian = 4;
			public const int Russian = 5;
			public const int Polish = 6;
			public const int Japanise = 7;
			public const int Chinese = 8;
		}
		
		public class LanguageChangedArgs {
			
			public Language current;
			public bool spriteTextUpdated;
			
			public LanguageChangedArgs(Language current)
			{
				this.current = current;
				spriteTextUpdated = false;
			}
		}
	
}
