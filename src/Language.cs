/*
 * Holds one language's settings and its message table, and resolves localized resource paths for
 * it. The constructor derives dirSuffix and the culture; Load fills messages from a MessageAsset
 * found by path, and Unload empties the table. Lookups return an empty string for unknown ids. The
 * resource loaders try the suffixed name first and fall back to the plain one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Language
{
	//Static variables
	private static readonly string MESSAGES = "MessagesAssets/messages{0}";

	//Public fields
	public string name;
	public string suffix;
	
	// Directory suffix
	public string dirSuffix;
	public System.Globalization.CultureInfo cultureInfo;
	public string dateFormat;
	public bool invertYesNo;
	public int languageId;
	
	public string fontName;
	public string texName;
	
	public Dictionary<string, string> messages;
	
	public Language(int langid, string name, string suffix, string culInfo, string dateFormat, 
		bool invertYesNo, string fontName, string texName)
	{
		languageId = langid;
		this.name = name;
		this.suffix = suffix;
		this.dateFormat = dateFormat;
		this.invertYesNo = invertYesNo;
		this.fontName = fontName;
		this.texName = texName;
		
		// dirSuffix is suffix without a leading underscore: _EN gives EN, EN stays EN, and null or
		// empty gives empty.
		if (String.IsNullOrEmpty(suffix))
			dirSuffix = String.Empty;
		else if (suffix[0] == '_')
			dirSuffix = suffix.Substring(1, suffix.Length - 1);
		else
			dirSuffix = suffix;
		
		// An unknown culture name throws here; the exception is swallowed and the current culture
		// is used instead.
		try {
			cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(culInfo);
		} catch { // Fall back to current culture if culInfo is unknown
		}
		
		if (cultureInfo == null)
			cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
		
		messages = new Dictionary<string, string>();
	}
	
	public string GetLocalizedPath(string path)
	{
		// Loads the suffixed asset only to test that it exists; if it is missing, the pattern is
		// filled with an empty string, giving MessagesAssets/messages.
		if (Resources.Load(String.Format(path, suffix)) as MessageAsset == null)
		{
			return String.Format(path, String.Empty);
		}
		
		return String.Format(path, suffix);
	}

	
	public void Load()
	{
		// Clearing first keeps entries from an earlier load out of the table.
		messages.Clear();
		
		string translatePath = GetLocalizedPath(MESSAGES);
		
		MessageAsset asset = Resources.Load(translatePath) as MessageAsset;
		
		if (asset == null)
		{
		   Debug.Log("IS NULL  " + translatePath);	
		}
		
		// A missing asset or list leaves the table empty; a duplicate id makes Add throw, keeping
		// only the entries added before it.
		if (asset != null && asset.Messages != null)
			for (int i = 0; i < asset.Messages.Count; i ++)
				messages.Add(asset.Messages[i].id, asset.Messages[i].msg);
	}
	
	public void Unload()
	{
		messages.Clear();
	}
	
	public string this[string id] 
	{
		get {
			return GetMessage(id);	
		}
	}
	
	public string GetMessage(string id)
	{
		// Unknown ids, and every id while nothing is loaded, give an empty string rather than
		// null.
		if (messages.ContainsKey(id))
			return messages[id];
		return string.Empty;
	}
	
	// ==================================================================================================================
	// Return localized version of game object
	// ==================================================================================================================
	public UnityEngine.Object LoadLocalizedResource(string prefabName, Type type)
	{
		UnityEngine.Object obj = null;
		
		// With suffix _DE a name X is tried as X_DE first; an empty suffix goes straight to the
		// plain name.
		if (!String.IsNullOrEmpty(suffix))
		{
			string loadName = prefabName + suffix;
			obj = Resources.Load(loadName, type);
			
			if (obj != null)
				return obj;
		}
		
		// The unsuffixed fallback is loaded as the type requested.
		obj = Resources.Load(prefabName, type);
		
		if (obj == null)
			Debug.LogWarning(String.Format("Localized resource \"{0}\" not found.", prefabName));
		
		return obj;
	}
	
	// ==================================================================================================================
	// Return localized version of font in menu
	// ==================================================================================================================
	public TextAsset LoadMenuFontAsset()
	{
		TextAsset result = null;
		
		if (!String.IsNullOrEmpty(dirSuffix))
		{
			// With dirSuffix DE this loads Fonts/MenuDE/font_menu; if that is absent, the plain
			// Fonts/Menu folder below is used.
			result = Resources.Load(String.Format("Fonts/Menu{0}/font_menu", dirSuffix), typeof(TextAsset)) as TextAsset;
		}
		
		if (result == null)
		{
			result = Resources.Load("Fonts/Menu/font_menu", typeof(TextAsset)) as TextAsset;
		}
		
		return result;
	}
	
	// ==================================================================================================================
	// Return localized version of texture in menu
	// ==================================================================================================================
	public Texture2D LoadMenuTexture()
	{
		Texture2D result = null;
		
		if (!String.IsNullOrEmpty(dirSuffix))
		{
			// Same folder rule as LoadMenuFontAsset, applied to the font_menu_0 texture.
			result = Resources.Load(String.Format("Fonts/Menu{0}/font_menu_0", dirSuffix), typeof(Texture2D)) as Texture2D;
		}
		
		if (result == null)
		{
			result = Resources.Load("Fonts/Menu/font_menu_0", typeof(Texture2D)) as Texture2D;
		}
		
		return result;
	}
}
