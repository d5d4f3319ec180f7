/*
 * Holds one CSV row as a dictionary from header name to field value.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSVRecord
{
    private Dictionary<string, string> m_record = new Dictionary<string, string>();

    public CSVRecord()
    {
        this.Initialize();
    }

    public void Initialize()
    {
    }

    public void Execution()
    {
    }

    public void AddField(string t_header, string t_field)
    {
        // A repeated header keeps its first value, and later values are ignored.
        if (!m_record.ContainsKey(t_header))
        {
            m_record.Add(t_header, t_field);
        }
    }

    public string GetField(string t_header)
    {
        // An unknown header returns null rather than throwing.
        if (m_record.ContainsKey(t_header))
        {
            return m_record[t_header];
        }
        return null;
    }

    public override string ToString()
    {
        string result = "";
        // Each pair is appended as " [key  value ]", in the dictionary's enumeration order.
        foreach (KeyValuePair<string, string> kvp in m_record)
        {
            result += string.Format(" [{0}  {1} ]", kvp.Key, kvp.Value);
        }

        return result;
    }
}
