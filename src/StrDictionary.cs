/*
 * Load rebuilds the map from the StrDictionary rows, finding the Key and Value columns by name in
 * the header row. GetDictionaryString needs Load to have run and returns null for a null key.
 */
using System.Collections.Generic;

// Localised strings from table StrDictionary (columns Key, Value); unknown keys are shown as they are.
public class StrDictionary
{
	private static Dictionary<string, string> mDict = new Dictionary<string, string>();

	public static void Load()
	{
		mDict.Clear();
		List<string[]> lines = DataReader.ReadLines("StrDictionary");
		if (lines.Count == 0) return;
		int keyIndex = System.Array.IndexOf(lines[0], "Key");
		int valueIndex = System.Array.IndexOf(lines[0], "Value");
		for (int i = 1; i < lines.Count; i++)
		{
			// Rows too short for either column are skipped, a missing header column skips every
			// row, and a repeated key keeps its last value.
			if (keyIndex >= 0 && valueIndex >= 0 && lines[i].Length > valueIndex && lines[i].Length > keyIndex)
			{
				mDict[lines[i][keyIndex]] = lines[i][valueIndex];
			}
		}
	}

	public static string GetDictionaryString(string key)
	{
		string value;
		if (key != null && mDict.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}
}
