using System;
using UnityEngine;

/// <summary>
/// The quiz board: a question and choices the player taps on the field (TouchController passes
/// each tapped object to CheckTap). A tap on a choice sounds right or wrong and closes the board.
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
        SoundManager.GetInstance().Play(index == sOpened.m_Answer ? SoundManager.SE.QuizCorrect : SoundManager.SE.QuizUncorrect);
        sOpened.gameObject.SetActive(false);
    }
}
