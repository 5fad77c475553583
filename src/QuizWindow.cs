using System;
using UnityEngine;

/// <summary>
/// The quiz board: a question and choices the player taps on the field (TouchController passes
/// each tapped object to CheckTap). A right choice sounds right and closes the board; a wrong one sounds
/// wrong and leaves the board for another try.
/// </summary>
public class QuizWindow : MonoBehaviour
{
    static QuizWindow sOpened;

    public TextMeshHelper m_Question;
    public TextMeshHelper[] m_Choices;

    int m_Answer;

    /// <summary>Shows quiz n with its right choice (choice 0 of the table) at a random place.</summary>
    public void Open(int quiz)
    {
        m_Question.SetTextByKeyString("QUIZ_" + quiz);
        int count = m_Choices.Length;
        m_Answer = UnityEngine.Random.Range(0, count);
        for (int i = 0; i < count; i++)
        {
            m_Choices[i].SetTextByKeyString("QUIZ_" + quiz + "_" + (i - m_Answer + count) % count);
        }
        gameObject.SetActive(true);
        sOpened = this;
    }

    void OnDisable()
    {
        if (sOpened == this) sOpened = null;
    }

    public static void CheckTap(GameObject hitObj)
    {
        if (sOpened == null) return;
        int index = Array.FindIndex(sOpened.m_Choices, c => c.gameObject == hitObj);
        if (index < 0) return;
        bool right = index == sOpened.m_Answer;
        SoundManager.GetInstance().Play(right ? SoundManager.SE.QuizCorrect : SoundManager.SE.QuizUncorrect);
        if (right) sOpened.gameObject.SetActive(false);
    }
}
