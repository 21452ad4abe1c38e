using UnityEngine;

/// <summary>
/// Paths and prefabs asset used to locate balance files, prefabs and scenes.
/// </summary>
public class AssetConfig : ScriptableObject
{
    /// <summary>
    /// Путь до конфигурационного файла с показателями оружия.
    /// </summary>
    public string gunBalanceFile;

    /// <summary>
    /// Префабы оружия - бомбы, снаряды, мины.
    /// </summary>
    public string gunPrefabsFolder;

    /// <summary>
    /// Конфигурационные файлы с параметрами уровней
    /// </summary>
    public string levelsBalanceFolder;

    /// <summary>
    /// Префабы с конфигурацией для разных уровней.
    /// </summary>
    public string levelsPrefabsFolder;

    /// <summary>
    /// Папка со всеми сценами уровней.
    /// </summary>
    public string levelsScenesFolder;

    /// <summary>
    /// Префабы существ.
    /// </summary>
    public string creepsPrefabsFolder;

    /// <summary>
    /// Сцена, с которой запускается игра.
    /// </summary>
    public string projectEntryScenePath;

    /// <summary>
    /// Префаб финальной бомбы.
    /// </summary>
    public ArgelliumMine argelliumMinePrefab;

    public CameraControl cameraControlPrefab;
}
