using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Pinyin of Chinese characters, looked up in the table Resources/Data/Pinyin (a line per
/// character: the character, a space, its pinyin with tone marks). A character not in the table
/// stays as it is.
/// </summary>
public class ChineseConverter : Singleton<ChineseConverter>
{
    private const string PINYIN_TABLE = "Data/Pinyin";

    private Dictionary<char, string> mPinyin;

    private string GetPinyin(char c)
    {
        if (mPinyin == null)
        {
            mPinyin = new Dictionary<char, string>();
            foreach (string line in Resources.Load<TextAsset>(PINYIN_TABLE).text.Split('\n'))
            {
                string[] parts = line.Trim().Split(' ');
                if (parts.Length == 2 && parts[0].Length == 1)
                {
                    mPinyin[parts[0][0]] = parts[1];
                }
            }
        }
        return mPinyin.TryGetValue(c, out string pinyin) ? pinyin : c.ToString();
    }

    /// <summary>
    /// The pinyin of each character, separated by spaces: 一心一意 gives "yī xīn yī yì".
    /// </summary>
    public string StrConvertToPinyin(string str)
    {
        List<string> syllables = new List<string>();
        foreach (char c in str)
        {
            syllables.Add(GetPinyin(c));
        }
        return string.Join(" ", syllables);
    }

    /// <summary>
    /// The upper-case first letter of the pinyin, without its tone mark: 一心一意 gives 'Y'.
    /// </summary>
    public char GetInitialsByPinYin(string str)
    {
        string first = GetPinyin(str[0]).Normalize(NormalizationForm.FormD);
        return char.ToUpper(first[0], CultureInfo.InvariantCulture);
    }
}
