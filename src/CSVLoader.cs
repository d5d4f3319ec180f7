/*
 * Builds a CSVTable from CSV text. The first line becomes the headers, the second line is skipped,
 * and each later line becomes a CSVRecord keyed by header name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSVLoader
{
    public CSVLoader()
    {
        this.Initialize();
    }
    public void Initialize()
    {
    }

    public void Execution()
    {

    }
    public CSVTable LoadCSV(TextAsset csvAsset)
    {
        return this.LoadCSVFromContent(csvAsset.text);
    }

    public CSVTable LoadCSV(string t_csv_path)
    {
        // If nothing at this Resources path loads as a TextAsset, csvAsset is null and reading
        // .text throws.
        TextAsset csvAsset = Resources.Load(t_csv_path) as TextAsset;
        return this.LoadCSVFromContent(csvAsset.text);
    }

    private CSVTable LoadCSVFromContent(string csvContent)
    {
        CSVTable table = new CSVTable();
        // Line endings become single \r characters, and blank lines are dropped, so CRLF, LF and
        // CR text all give one entry per row.
        List<string> lines = new List<string>(csvContent.Replace("\r\n", "\r").Replace('\n', '\r').Trim('\r').Replace("\r\r", "\r").Split('\r'));
        string[] headers = lines[0].Split(',');
        for (int i = 0; i < headers.Length; i++)
        {
            table.AddHeaders(headers[i]);
        }
        // Both removals at index 0 drop the header row and then the row after it, so records start
        // from the third line.
        lines.RemoveAt(0);
        lines.RemoveAt(0);
        foreach (string line in lines)
        {
            string[] fields = line.Split(',');
            table.AddRecord(this.CreateRecord(headers, fields));
        }

        return table;
    }

    private CSVRecord CreateRecord(string[] t_headers, string[] t_fields)
    {
        CSVRecord record = new CSVRecord();
        // Fields are matched to headers by position. A row with fewer fields than headers throws
        // IndexOutOfRangeException, and extra fields are ignored.
        for (int i = 0; i < t_headers.Length; i++)
        {
            record.AddField(t_headers[i], t_fields[i]);
        }

        return record;
    }
}
