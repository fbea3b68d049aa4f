/*
 * Persists a few client values in Unity PlayerPrefs: the two mute flags, a first-run marker, the
 * last login type, and login and password strings for two login kinds. Every setter writes through
 * SetAndSaveInt or SetAndSaveString, which call PlayerPrefs.Save right away. Every getter reads
 * PlayerPrefs directly with a default, so nothing is cached except the fact that the first-run
 * check has happened.
 */
using System;
using UnityEngine;

/// <summary>
/// Сервис для сохранения/восстановления клиентских настроек в локальном хранилище.
/// </summary>
public class LocalClientSettingsService : Singleton<LocalClientSettingsService>
{
    private const String MUTE_SOUND = "MUTE_SOUND";
    private const String MUTE_MUSIC = "MUTE_MUSIC";
    private const String IS_FIRST_RUN = "IS_FIRST_RUN";
    private const String LAST_LOGIN_TYPE = "LAST_LOGIN_TYPE";
    private const String GARVOTIA_LOGIN = "GARVOTIA_LOGIN";
    private const String GARVOTIA_PASS = "GARVOTIA_PASS";
    private const String GUEST_LOGIN = "GUEST_LOGIN";
    private const String GUEST_PASS = "GUEST_PASS";

    // Отметка о том, что первый запуск настроек проверен.
    private bool _firstRunChecked;

    public Boolean MuteSound
    {
        // Booleans are stored as 1 or 0; a missing key reads as 0, so the default is not muted.
        get { return PlayerPrefs.GetInt(MUTE_SOUND, 0) == 1; }
        set { SetAndSaveInt(MUTE_SOUND, value ? 1 : 0); }
    }

    public Boolean MuteMusic
    {
        get { return PlayerPrefs.GetInt(MUTE_MUSIC, 0) == 1; }
        set { SetAndSaveInt(MUTE_MUSIC, value ? 1 : 0); }
    }

    /// <summary>
    /// Проверка на то, впервые ли запускается игра.
    /// </summary>
    public Boolean IsFirstRun
    {
        get
        {
            // After the first check in this process, the stored value is returned as is. On a
            // first launch every later call in the same session therefore still returns true.
            if (_firstRunChecked)
            {
                return PlayerPrefs.GetInt(IS_FIRST_RUN) == 1;
            }

            // The first check decides by key presence. With no key it writes 1 and reports a first
            // run; with any existing key it writes 0, so from the next launch on the answer is
            // false.
            if (PlayerPrefs.HasKey(IS_FIRST_RUN))
            {
                _firstRunChecked = true;
                SetAndSaveInt(IS_FIRST_RUN, 0);
                return false;
            }
            else
            {
                _firstRunChecked = true;
                SetAndSaveInt(IS_FIRST_RUN, 1);
                return true;
            }
        }
    }

    /// <summary>
    /// Тип последнего успешного входа.
    /// </summary>
    public LoginType LastLoginType
    {
        // The enum is stored as its integer value; a missing key gives the LoginType with value 0.
        get { return (LoginType) PlayerPrefs.GetInt(LAST_LOGIN_TYPE, 0); }
        set { SetAndSaveInt(LAST_LOGIN_TYPE, (int) value); }
    }

    /// <summary>
    /// Логин для входа через GarvoTia
    /// </summary>
    public String GarvotiaLogin
    {
        get { return PlayerPrefs.GetString(GARVOTIA_LOGIN, String.Empty); }
        set { SetAndSaveString(GARVOTIA_LOGIN, value); }
    }

    /// <summary>
    /// Пароль для входа через GarvoTia
    /// </summary>
    public String GarvotiaPass
    {
        get { return PlayerPrefs.GetString(GARVOTIA_PASS, String.Empty); }
        set { SetAndSaveString(GARVOTIA_PASS, value); }
    }

    /// <summary>
    /// Логин гостя
    /// </summary>
    public String GuestLogin
    {
        get { return PlayerPrefs.GetString(GUEST_LOGIN, String.Empty); }
        set { SetAndSaveString(GUEST_LOGIN, value); }
    }

    /// <summary>
    /// Пароль гостя
    /// </summary>
    public String GuestPass
    {
        get { return PlayerPrefs.GetString(GUEST_PASS, String.Empty); }
        set { SetAndSaveString(GUEST_PASS, value); }
    }

    private static void SetAndSaveInt(String key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    private static void SetAndSaveString(String key, String value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
