/*
 * Loads the rows of a CSV text resource into a dictionary keyed by each row's Id, and fills the
 * row objects by reflection. LoadCSV reads the header line to find one public field of TYPE per
 * column, then passes each data line to ParseObj, which converts every cell according to its
 * field's type. A subclass such as RoleTable passes its row type and itself as the type arguments,
 * and calls a loader from its constructor. Lookups then go through the indexer or GetAll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Reflection;
using UnityEngine;
public class ConfigRow
{
    public string Id;
    public string Name;
}
public class ConfigTable<TYPE, T> : Singleton<T> where TYPE : ConfigRow, new()
                                                 where T : Singleton<T>, new()
{
    /// <summary>
    /// Returns null for a missing key, because TryGetValue leaves value at its default.
    /// </summary>
    public TYPE this[string key]
    {
        get
        {
            TYPE value = null;
            _confCache.TryGetValue(key, out value);
            return value;
        }
    }

    /// <summary>
    /// Returns the cache itself, so a caller that changes it also changes the table.
    /// </summary>
    public Dictionary<string, TYPE> GetAll() { return _confCache; }
    protected void LoadCSV(string path, string encoding = "gb2312")
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        // If the resource is missing, the method returns without an error and the cache stays
        // empty.
        if (!text)
        {
            return;
        }
        using (StreamReader stream = new StreamReader(new MemoryStream(text.bytes), Encoding.GetEncoding(encoding)))
        {
            //第一行描述信息
            stream.ReadLine();
            // Column names must match public field names of TYPE, for example
            // "Id,Name,Label,Numbers".
            string[] values = stream.ReadLine().Split(',');

            FieldInfo[] fieldList = new FieldInfo[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                fieldList[i] = typeof(TYPE).GetField(values[i]);
            }
            string line = null;
            while ((line = stream.ReadLine()) != null)
            {
                TYPE obj = new TYPE();
                ParseObj(obj, fieldList, line);

                // A later row with the same Id replaces the earlier one.
                _confCache[obj.Id] = obj;
            }
        }
    }
    protected void LoadTxt(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        if (!text)
        {
            return;
        }
        var lines = text.text.Split(Environment.NewLine.ToCharArray());
    }

    protected void LoadSO(string path)
    {

    }

    /// <summary>
    /// Cells are split on plain commas with no quoting, so a value cannot contain a comma; cell i
    /// goes to fields[i].
    /// </summary>
    protected virtual void ParseObj(TYPE obj, FieldInfo[] fields, string meta)
    {
        string[] values = meta.Split(',');
        for (int i = 0; i < values.Length; i++)
        {
            FieldInfo field = fields[i];
            string value = values[i];
            if (field.FieldType == typeof(string))
            {
                field.SetValue(obj, value);
            }
            else if (field.FieldType == typeof(int))
            {
                field.SetValue(obj, int.Parse(value));
            }
            else if (field.FieldType == typeof(float))
            {
                // Invariant culture makes "1.5" parse the same way under any device locale.
                field.SetValue(obj, float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (field.FieldType == typeof(bool))
            {
                field.SetValue(obj, bool.Parse(value));
            }
            else if (field.FieldType == typeof(List<int>))
            {
                // "3-5-8" becomes the list [3, 5, 8].
                string[] strs = value.Split('-');
                List<int> ids = new List<int>(strs.Length);
                foreach (var item in strs)
                {
                    ids.Add(int.Parse(item));
                }
                field.SetValue(obj, ids);
            }
            else if (field.FieldType == typeof(string[]))
            {
            }
            else if (field.FieldType == typeof(Type))
            {
                Type type = Type.GetType(value);
                field.SetValue(obj, type);
            }
        }
    }

    /// <summary>
    /// Field initializers run before a subclass constructor body, so this cache already exists when
    /// RoleTable calls LoadCSV.
    /// </summary>
    protected Dictionary<string, TYPE> _confCache = new Dictionary<string, TYPE>();
}
public class RoleConfig : ConfigRow
{
    public string Label;
    public List<int> Numbers;

    public override string ToString()
    {
        return $"ID-{Id}, Name-{Name},TmpList-{Numbers.Count}";
    }
}
public class RoleTable : ConfigTable<RoleConfig, RoleTable>
{
    public RoleTable()
    {
        LoadCSV("Config/csv/Role");
    }
}
