/*
 * Stores the music and sound on/off flags under two public keys through the helper from
 * GetES3Helper; both default to on. The Change methods update only the in-memory flag, so nothing
 * persists until Save runs. InitData must run first, or both flags read false, the bool default.
 */
using BrameTo;
using BrameToUtil;

public class UserSettingData : UserDataBase
{
    // user game setting properties
    public const string QUAVETO_SETTING_MUISC = "QUAVETO_SETTING_MUISC"; //背景音乐开关状态
    public const string QUAVETO_SETTING_SOUND = "QUAVETO_SETTING_SOUND"; //音效开关状态


    //背景音乐开关状态
    public bool IsMusicOn
    {
        get;
        // The private setter means outside code can change the flags only through ChangeMusicState
        // and ChangeSoundState.
        private set;

    }

    //音效开关状态
    public bool IsSoundOn
    {
        get;
        private set;
    }

    //初始化数据
    public void InitData()
    {
        Load();
    }

    //保存数据 ; Save Local Storage
    public override void Save()
    {
        SaveData(QUAVETO_SETTING_MUISC, IsMusicOn);
        SaveData(QUAVETO_SETTING_SOUND, IsSoundOn);
    }

    private void SaveData<T>(string key, T value)
    {
        Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(key, value);
    }

    //加载数据 ; Load Local Storage
    protected override void Load()
    {
        // True is used only when the key is absent, so a stored false survives reloads.
        IsMusicOn = LoadData(QUAVETO_SETTING_MUISC, true);
        IsSoundOn = LoadData(QUAVETO_SETTING_SOUND, true);

    }

    private T LoadData<T>(string key, T defaultValue)
    {
        return Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<T>(key, defaultValue);
    }


    /// <summary>
    /// 修改音乐开关
    /// </summary>
    /// <param name="isOn"></param>
    public void ChangeMusicState(bool isOn)
    {
        // In memory only; call Save to keep the choice across sessions.
        IsMusicOn = isOn;
    }

    /// <summary>
    /// 修改音效开关
    /// </summary>
    /// <param name="isOn"></param>
    public void ChangeSoundState(bool isOn)
    {
        IsSoundOn = isOn;
    }

}
