/*
 * Holds the idiom shown in a translation view and answers queries about it. SetIdiom must run
 * before the getters, since they all read the stored field.
 */
using LitJson;
using BrameTo;

public class TranslationViewController : Singleton<TranslationViewController>
{
    private string idiom;

    public void InitController()
    {
    }


    public void SetIdiom(string text)
    {
        idiom = text;
    }

    public string GetIdiom()
    {
       return idiom;
    }

    public string GetChinesePinYin()
    {
        return Singleton<ChineseConverter>.Instance.StrConvertToPinyin(idiom);

    }

    public string GetIdiomTranslation()
    {
        string translation =  Singleton<LevelController>.Instance.GetTranslationByIdiom(idiom);

        // Null or empty from the level data triggers a lookup in the idiom book, whose result is
        // returned as it is.
        if (translation == null || translation == "")
        {
            translation = Singleton<IdiomBookViewController>.Instance.GetIdiomTranslationByIdiom(idiom);
        }
        return translation;
    }


    public void AddToIdiomBook(string idiom)
    {

        // The Contains check keeps duplicates out; saving and the idiom-book refresh happen only
        // when a new idiom is actually added.
        if (!Singleton<UserDataController>.Instance.BackpackData.UserIdiom.Contains(idiom))
        {
            Singleton<UserDataController>.Instance.BackpackData.UserIdiom.Add(idiom);
            Singleton<UserDataController>.Instance.Save();
            Singleton<IdiomBookViewController>.Instance.SetIdiomGroup();
        }

    }
}
