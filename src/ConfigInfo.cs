/*
 * Stores player settings in PlayerPrefs: integer frame rate, resolution and animation levels
 * through static properties, and BGM, SE and voice volumes as floats. Each volume saver writes its
 * value and calls PlayerPrefs.Save at once. Each volume reader returns 1 when its key is absent.
 * Callers read the raw slider value through the Get...ConfigValue methods and the level to apply
 * through the Get...Volume methods, which scale it per channel.
 */
using UnityEngine;

public class ConfigInfo : SingletonBehaviour<ConfigInfo>
{
    public const string KEY_BGM_VOLUME = "ConfigBgmVolume";
    public const string KEY_SE_VOLUME = "ConfigSeVolume";
    public const string KEY_VOICE_VOLUME = "ConfigVoiceVolume";
    public const string KEY_RESOLUTION = "KEY_RESOLUTION";
    public const string KEY_FRAMERATE = "KEY_FRAMERATEe";
    public const string KEY_ANIME = "KEY_ANIME";

    /// <summary>
    /// フレームレートを取得 or 再設定
    /// </summary>
    public static int _FrameRate
    {
        // Returns 3 when the key has never been set. The setter does not call PlayerPrefs.Save, so
        // the value reaches storage only on some later Save.
        get { return PlayerPrefs.GetInt(KEY_FRAMERATE, 3); }
        set { PlayerPrefs.SetInt(KEY_FRAMERATE, value); }
    }
    
    /// <summary>
    /// 解像度を取得 or 再設定
    /// </summary>
    public static int _Resolution
    {
        get { return PlayerPrefs.GetInt(KEY_RESOLUTION, 2); }
        set { PlayerPrefs.SetInt(KEY_RESOLUTION, value); }
    }
    

    
    /// <summary>
    /// アニメの量を取得 or 再設定
    /// </summary>
    public static int _Anime
    {
        get {return PlayerPrefs.GetInt(KEY_ANIME, 2); }
        set { PlayerPrefs.SetInt(KEY_ANIME, value); }
    }

    public static void SaveBgmConfig(float bgmConfigValue)
    {
        PlayerPrefs.SetFloat(KEY_BGM_VOLUME, bgmConfigValue);
        PlayerPrefs.Save();
    }
    public static void SaveSeConfig(float seConfigValue)
    {
        PlayerPrefs.SetFloat(KEY_SE_VOLUME, seConfigValue);
        PlayerPrefs.Save();
    }
    public static void SaveVoiceConfig(float voiceConfigValue)
    {
        PlayerPrefs.SetFloat(KEY_VOICE_VOLUME, voiceConfigValue);
        PlayerPrefs.Save();
    }

    public static float GetBgmConfigValue() { return PlayerPrefs.GetFloat(KEY_BGM_VOLUME, 1f); }
    public static float GetSeConfigValue() { return PlayerPrefs.GetFloat(KEY_SE_VOLUME, 1f); }
    public static float GetVoiceConfigValue() { return PlayerPrefs.GetFloat(KEY_VOICE_VOLUME, 1f); }

    /// <summary>
    /// Scales the stored setting down. A saved 0.9 gives about 0.6 (0.9 × 0.6666666), and the
    /// default 1 gives about 0.667. SE scales by about 0.833, and voice is passed through
    /// unchanged.
    /// </summary>
    public static float GetBgmVolume() { return GetBgmConfigValue() * 0.6666666f; }
    public static float GetSeVolume() { return GetSeConfigValue() * 0.8333333f; }
    public static float GetVoiceVolume() {  return GetVoiceConfigValue() * 1f; }
}
