/*
 * Reports the running platform from Application.platform: mobile is true on Android and iPhone
 * players, windows on the Windows player, editor and web player, both worked out afresh on each
 * read.
 */
using UnityEngine;

/// <summary>
/// Свойства ОС
/// </summary>
public static class GameApplication
{
    /// <summary>
    /// Запущено мобильное приложение?
    /// </summary>
    public static bool mobile
    {
        get
        {
            return Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }

    public static bool windows
    {
        get
        {
            return Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsWebPlayer;
        }
    }
}
