using UnityEngine;

/// <summary>
/// Saves the game through SaveDataManager on the frame after a request; several requests in one
/// frame save once. Nothing is saved before the save data has been loaded.
/// </summary>
public class AutoSave : MonoBehaviour
{
    private static AutoSave sInstance;
    private int m_RequestFrame = -1;

    public static void SaveWhenNextFrame()
    {
        if (sInstance == null)
        {
            sInstance = new GameObject("AutoSave").AddComponent<AutoSave>();
        }
        sInstance.m_RequestFrame = Time.frameCount;
    }

    void Update()
    {
        if (m_RequestFrame < 0 || Time.frameCount <= m_RequestFrame)
        {
            return;
        }
        m_RequestFrame = -1;
        if (SaveDataManager.GetLoadFinishFlag())
        {
            SaveDataManager.Save();
            PlayerPrefs.Save();
        }
    }
}
