/*
 * ReadLines splits a text asset into rows of cells, dropping blank lines and trailing carriage
 * returns. LoadTable uses reflection to match header names to fields of V, fills a new V from each
 * row, and keys the dictionary by the keyColumn field converted to K. GetTableRow looks a key up
 * and returns default(V) when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// Reads Resources/Table/<name>.txt: tab separated, first line the column names (public fields of
// the row class), later lines the rows. Missing columns and empty cells keep the initialisers.
public class DataReader
{
	public static List<string[]> ReadLines(string tableName)
	{
		List<string[]> lines = new List<string[]>();
		TextAsset asset = Resources.Load<TextAsset>("Table/" + tableName);
		if (asset == null)
		{
			Debug.LogWarning("Table not found: " + tableName);
			// A missing asset gives an empty list, so LoadTable returns an empty dictionary.
			return lines;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			string trimmed = line.TrimEnd('\r');
			if (trimmed.Length > 0)
			{
				lines.Add(trimmed.Split('\t'));
			}
		}
		return lines;
	}

	public static Dictionary<K, V> LoadTable<K, V>(string tableName, string keyColumn) where V : new()
	{
		Dictionary<K, V> dict = new Dictionary<K, V>();
		List<string[]> lines = ReadLines(tableName);
		if (lines.Count == 0) return dict;
		string[] header = lines[0];
		FieldInfo[] fields = new FieldInfo[header.Length];
		for (int i = 0; i < header.Length; i++)
		{
			// A header with no matching public field leaves a null entry, and that column is
			// skipped.
			fields[i] = typeof(V).GetField(header[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
		}
		FieldInfo keyField = typeof(V).GetField(keyColumn, BindingFlags.Public | BindingFlags.Instance);
		for (int row = 1; row < lines.Count; row++)
		{
			V data = new V();
			string[] cells = lines[row];
			// Short rows leave the remaining fields at their defaults, and extra cells are
			// ignored.
			for (int i = 0; i < fields.Length && i < cells.Length; i++)
			{
				if (fields[i] != null && cells[i].Length > 0)
				{
					fields[i].SetValue(data, ParseValue(cells[i], fields[i].FieldType));
				}
			}
			// keyColumn must name a public field. The key comes from the parsed value or the
			// default, and a later row with the same key replaces an earlier one.
			K key = (K)Convert.ChangeType(keyField.GetValue(data), typeof(K), CultureInfo.InvariantCulture);
			dict[key] = data;
		}
		return dict;
	}

	public static V GetTableRow<K, V>(Dictionary<K, V> table, K key)
	{
		V row;
		table.TryGetValue(key, out row);
		return row;
	}

	private static object ParseValue(string text, Type type)
	{
		if (type == typeof(string)) return text;
		// Enum.Parse takes either a member name or a numeric string.
		if (type.IsEnum) return Enum.Parse(type, text.Trim());
		// Only "1" or "true" in any letter case gives true, so "yes" gives false.
		if (type == typeof(bool)) return text.Trim() == "1" || text.Trim().ToLowerInvariant() == "true";
		// Invariant culture makes "1.5" parse the same under any locale. Text that does not
		// convert throws.
		return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
	}
}
