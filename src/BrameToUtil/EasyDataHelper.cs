/*
 * Keeps values by key and writes them to one JSON file. Save serialises each value to JSON text
 * and keeps it in memory, Load deserialises it back as the type asked for, and nothing reaches
 * disk until WriteFile or SaveAllToFile runs. The single ES3Helper is built on first use from the
 * file under persistentDataPath, so values written in an earlier run come back then.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BrameToUtil
{
    /// <summary>
    /// Local storage: values are kept by key as JSON, and SaveAllToFile writes them all to one file
    /// under Application.persistentDataPath, which the next start reads back.
    /// </summary>
    public class EasyDataHelper : Singleton<EasyDataHelper>
    {
        private const string SAVE_FILE = "EasyData.json";

        private ES3Helper mHelper;

        public ES3Helper GetES3Helper()
        {
            if (mHelper == null)
            {
                mHelper = new ES3Helper(Path.Combine(Application.persistentDataPath, SAVE_FILE));
            }
            return mHelper;
        }

        public void SaveAllToFile()
        {
            GetES3Helper().WriteFile();
        }
    }

    public class ES3Helper
    {
        /// <summary>
        /// IncludeFields serialises public fields as well as properties, so plain data classes that
        /// use fields round-trip.
        /// </summary>
        private static readonly JsonSerializerOptions mOptions = new JsonSerializerOptions { IncludeFields = true };

        private readonly string mPath;
        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

        public ES3Helper(string path)
        {
            mPath = path;
            if (File.Exists(path))
            {
                mValues = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            }
        }

        public void Save<T>(string key, T value)
        {
            mValues[key] = JsonSerializer.Serialize(value, mOptions);
        }

        /// <summary>
        /// A key never saved gives the default.
        /// </summary>
        public T Load<T>(string key, T defaultValue)
        {
            if (!mValues.TryGetValue(key, out string json))
            {
                return defaultValue;
            }
            return JsonSerializer.Deserialize<T>(json, mOptions);
        }

        public void WriteFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(mPath));
            // The file is a flat object mapping each key to JSON text, so each value sits in it as
            // an escaped string. CreateDirectory makes a missing folder first and does nothing if
            // the folder already exists.
            File.WriteAllText(mPath, JsonSerializer.Serialize(mValues));
        }
    }
}
