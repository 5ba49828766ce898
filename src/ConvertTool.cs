using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 转换工具
/// </summary>
public static class ConvertTool
{
    /// <summary>
    /// Splits str by separator and converts each non-empty part to T.
    /// </summary>
    public static T[] StringToAnyTypeArray<T>(string str, char separator)
    {
        string[] parts = str.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        T[] result = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = (T)Convert.ChangeType(parts[i].Trim(), typeof(T), CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// Reads a CSV table under Resources into its rows by the id in the first column; the first line
    /// holds the column names.
    /// </summary>
    public static Dictionary<int, string[]> LoadTable(string name)
    {
        Dictionary<int, string[]> rows = new Dictionary<int, string[]>();
        string[] lines = Resources.Load<TextAsset>(name).text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length > 0)
            {
                string[] cells = lines[i].Trim().Split(',');
                rows[int.Parse(cells[0])] = cells;
            }
        }
        return rows;
    }
}
