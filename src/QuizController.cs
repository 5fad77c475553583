using UnityEngine;

/// <summary>
/// Asks a quiz in m_Window after a level-up, when the string table has one for the new level:
/// QUIZ_level is the question and QUIZ_level_i its choices, choice 0 being the right one.
/// </summary>
public class QuizController : MonoBehaviour
{
    static QuizController sInstance;

    public QuizWindow m_Window;

    void Awake()
    {
        sInstance = this;
    }

    void OnDestroy()
    {
        if (sInstance == this) sInstance = null;
    }

    /// <summary>Called when the level-up dialog closes.</summary>
    public static void OnLevelUp()
    {
        if (sInstance == null || FriendIslandController.In()) return;
        int level = PlayerController.GetLevel();
        if (GameString.GetString("QUIZ_" + level) != null)
        {
            sInstance.m_Window.Open(level);
        }
    }
}
