/*
 * Builds a table from the Config/StringTable XML resource, mapping each RECORD key to one string
 * per language, and returns the entry for the current language. Load takes the language from
 * GameData.lang, and SetLang switches it later without reloading.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;

public class StringTable
{
	static Dictionary<string, string[]> stringList = new Dictionary<string, string[]>();
	static LangType lang;

	public static void Load()
	{
		stringList.Clear();
		lang = GameData.lang;

		string filename = "Config/StringTable";
		SecurityParser sp = new SecurityParser();
		string u = Resources.Load(filename).ToString();
		sp.LoadXml(u);
		SecurityElement se = sp.ToXml();

		foreach (SecurityElement re in se.Children)
		{
			if (re.Tag.Equals("RECORD"))
			{
				string[] data = new string[(int)LangType.Count];
				string key = re.Attribute("key");
				data[(int)LangType.cn] = re.Attribute("value_cn");
				data[(int)LangType.en] = re.Attribute("value_en");
				// If a key appears twice, the later record replaces the earlier one.
				stringList[key] = data;
			}
		}
	}

	public static void SetLang(LangType v)
	{
		lang = v;
	}

	public static string GetString(string key)
	{
		string[] data = null;
		// An unknown key gives an empty string rather than an error.
		if (!stringList.TryGetValue(key, out data)) return string.Empty;
		return data[(int)lang];
	}
}
