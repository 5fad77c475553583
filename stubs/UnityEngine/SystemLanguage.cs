// Stands in for the Unity engine: UnityEngine.SystemLanguage (the values the files name).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
    }
}
