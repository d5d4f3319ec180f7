/*
 * Collects a CSV file's header names and row records in the order CSVLoader adds them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSVTable
{
    /// <summary>
    /// Headers and Records hand out the internal lists themselves, so changes made by callers alter
    /// the table.
    /// </summary>
    public List<string> Headers
    {
        get { return m_headers; }
    }
    public List<CSVRecord> Records
    {
        get { return m_records; }
    }

    private List<string> m_headers = new List<string>();
    private List<CSVRecord> m_records = new List<CSVRecord>();

    public CSVTable()
    {
        this.Initialize();
    }

    public void Initialize()
    {
    }

    public void Execution()
    {
    }

    public void AddHeaders(string t_header)
    {
        m_headers.Add(t_header);
    }

    public void AddRecord(CSVRecord t_record)
    {
        m_records.Add(t_record);
    }

    public CSVRecord GetRecord(int t_record_number)
    {
        // The index is zero-based, and any value outside 0 to Count-1 throws
        // ArgumentOutOfRangeException.
        return m_records[t_record_number];
    }
}
