using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text label over the engine's TextMesh: plain or localized text (GameString keys), colour and
/// alpha. TextMeshes on child objects are its outline: they show the same text in OutlineColor.
/// The line spacing is scaled by the current language's entry in GameString.lineSpacings.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TextMeshHelper : MonoBehaviour
{
    // Language line-spacing rate, read from GameString once; ResetStaticValues reads it again.
    static float sLineSpacingRate = -1;

    // Line spacing before the language rate, kept so a copied label is not scaled twice.
    [SerializeField] float m_BaseLineSpacing;
    TextMesh m_TextMesh;

    TextMesh Mesh
    {
        get
        {
            if (m_TextMesh == null)
            {
                m_TextMesh = GetComponent<TextMesh>();
                if (m_TextMesh == null)
                {
                    m_TextMesh = gameObject.AddComponent<TextMesh>();
                }
                if (m_BaseLineSpacing <= 0)
                {
                    m_BaseLineSpacing = m_TextMesh.lineSpacing;
                }
                m_TextMesh.lineSpacing = m_BaseLineSpacing * LineSpacingRate();
            }
            return m_TextMesh;
        }
    }

    public string text
    {
        get { return Mesh.text; }
        set
        {
            Mesh.text = value;
            foreach (TextMesh outline in Outlines())
            {
                outline.text = value;
            }
        }
    }

    public Color OutlineColor
    {
        get
        {
            List<TextMesh> outlines = Outlines();
            return outlines.Count > 0 ? outlines[0].color : Color.clear;
        }
        set
        {
            foreach (TextMesh outline in Outlines())
            {
                outline.color = value;
            }
        }
    }

    /// <summary>TextMeshes of the direct children that are not labels of their own.</summary>
    List<TextMesh> Outlines()
    {
        List<TextMesh> outlines = new List<TextMesh>();
        foreach (Transform child in transform)
        {
            TextMesh mesh = child.GetComponent<TextMesh>();
            if (mesh != null && child.GetComponent<TextMeshHelper>() == null)
            {
                outlines.Add(mesh);
            }
        }
        return outlines;
    }

    public Color Color
    {
        get { return Mesh.color; }
        set { Mesh.color = value; }
    }

    public static void ResetStaticValues()
    {
        sLineSpacingRate = -1;
    }

    static float LineSpacingRate()
    {
        if (sLineSpacingRate < 0)
        {
            GameString strings = EL_Singleton<GameString>.GetInstance();
            int index = GameString.GetIndex();
            bool known = strings != null && strings.lineSpacings != null && index < strings.lineSpacings.Length && strings.lineSpacings[index] > 0;
            sLineSpacingRate = known ? strings.lineSpacings[index] : 1;
        }
        return sLineSpacingRate;
    }

    public void SetText(string value)
    {
        text = value;
    }

    /// <summary>Shows the GameString text of key (furigana form when useKana); an unknown key shows itself.</summary>
    public void SetTextByKeyString(string key, bool useKana = false)
    {
        string value = GameString.GetString(key, useKana);
        text = value != null ? value : key;
    }

    public void SetColor(Color color)
    {
        Color = color;
    }

    /// <summary>Sets the alpha of the text and of its outline.</summary>
    public void SetAlpha(float alpha)
    {
        Color c = Color;
        c.a = alpha;
        Color = c;
        foreach (TextMesh outline in Outlines())
        {
            Color o = outline.color;
            o.a = alpha;
            outline.color = o;
        }
    }

    /// <summary>Number of lines shown: 0 for empty text.</summary>
    public int GetTextLineCount()
    {
        string value = text;
        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }
        return value.Replace("\r\n", "\n").Split('\n').Length;
    }
}
