/*
 * Routes named game audio clips to HQSound and SoundManager, gating each call on the saved
 * settings in UserDataController. Static methods preload clips, toggle music and sound, and start
 * or stop background music, while instance methods play effects. The toggles update the setting,
 * set the audio layer's mute flag and then save. Effects are skipped while sound is off, and music
 * only starts while music is on.
 */
using BrameToUtil;
using UnityEngine;
using UnityEngine.Audio;

public class SoundController : Singleton<SoundController>
{
    public static void PreloadAll()
    {
        HQSound.PreloadAudioClip(GameBgMusic);
        HQSound.PreloadAudioClip(ButtonTap);
        HQSound.PreloadAudioClip(LevelClear);
        HQSound.PreloadAudioClip(VictoryFirework);
        HQSound.PreloadAudioClip(Star);
        // Preloads piano_key_1 through piano_key_12, the same range PlayPianoKey clamps to.
        for (int i = 1; i <= 12; i++)
        {
            HQSound.PreloadAudioClip(Key + i);
        }
        // Preloads combo_1 through combo_8, matching PlayCombo's clamp.
        for (int i = 1; i <= 8; i++)
        {
            HQSound.PreloadAudioClip(Combo + i);
        }
        HQSound.PreloadAudioClip(Coin);
        HQSound.PreloadAudioClip(NotMatch);
    }

    public static void ChangeMusicState(bool isOn)
    {
        // Read before the change so that music restarts only on an off-to-on switch; turning it on
        // while it is already on leaves the current track alone.
        var isOldMusicOn = Singleton<UserDataController>.Instance.SettingData.IsMusicOn;
        Singleton<UserDataController>.Instance.SettingData.ChangeMusicState(isOn);
        HQSound.setMusicMute(!isOn);
        if (!isOn)
        {
            SoundManager.StopAllMusic();
        }
        else
        {
            if (!isOldMusicOn)
            {
                PlayGameBgMusic();
            }
        }
        Singleton<UserDataController>.Instance.Save();
    }
    public static void ChangeSoundState(bool isOn)
    {
        Singleton<UserDataController>.Instance.SettingData.ChangeSoundState(isOn);
        // Unlike music, nothing already playing is stopped here; PlaySound checks the saved flag
        // on each call.
        HQSound.setSoundMute(!isOn);
        Singleton<UserDataController>.Instance.Save();
    }

    /// <summary>
    /// Returns HQSound's id, or -1 without calling HQSound when sound is off.
    /// </summary>
    private static int PlaySound(string soundName, bool loop = false, float volume = 1f, bool ignoreDup = false)
    {
        if (Singleton<UserDataController>.Instance.SettingData.IsSoundOn)
        {
            return HQSound.PlaySound(soundName, loop, volume, ignoreDup);
        }
                    
        return -1;
    }

    public static void PlayGameBgMusic()
    {
        if (Singleton<UserDataController>.Instance.SettingData.IsMusicOn)
        {
            SoundManager.StopAllMusic();
                        
            var id = HQSound.PlayMusic(GameBgMusic, 1.0f, true);
            SoundManager.GetMusicAudio(id).SetVolume(1, 2f);
        }
    }

    public static void StopGameBgMusic()
    {
        if (Singleton<UserDataController>.Instance.SettingData.IsMusicOn)
        {
            SoundManager.StopAllMusic();
        }
    }
    
    public const string  GameBgMusic = "background_music";
    public const string ButtonTap = "button_tap";
    public const string LevelClear = "victory";
    public const string VictoryFirework = "victory_fireworks";
    public const string Star = "star";
    public const string Key = "piano_key_";
    public const string Combo = "combo_";
    public const string Coin = "coin";
    public const string NotMatch = "not_match";
    
    public void PlayButtonClick()
    {
        PlaySound(ButtonTap);
    }

    public void PlayLevelCompleted()
    {
        PlaySound(LevelClear);
        PlaySound(VictoryFirework);
    }

    public void PlayStar()
    {
        PlaySound(Star);
    }

    public void PlayPianoKey(int idx)
    {
        var soundIdx = idx;
        // Indices below 1 play nothing; above 12 they clamp to the last key, e.g. 15 plays
        // piano_key_12.
        if (idx < 1) return;
        if (idx > 12)
        {
            soundIdx = 12;
        }
        PlaySound(Key + soundIdx);
    }

    public void PlayCombo(int idx)
    {
        var soundIdx = idx;
        // Same clamping with a ceiling of 8: 0 is silent, 9 plays combo_8.
        if (idx < 1) return;
        if (idx > 8)
        {
            soundIdx = 8;
        }
        PlaySound(Combo + soundIdx);
    }
    
    public void PlayCoin()
    {
        PlaySound(Coin);
    }
    
    public void PlayNotMatch()
    {
        PlaySound(NotMatch);
    }
    
}
