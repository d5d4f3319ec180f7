/*
 * Button handlers that flip the music or sound setting by passing the negation of its current
 * stored value to SoundController.
 */
using BrameTo;

public class SettingViewController : Singleton<SettingViewController>
{
    public void OnMusicButton()
    {
        SoundController.ChangeMusicState(!Singleton<UserDataController>.Instance.SettingData.IsMusicOn);
    }

    public void OnSoundButton()
    {
        SoundController.ChangeSoundState(!Singleton<UserDataController>.Instance.SettingData.IsSoundOn);
    }
}
