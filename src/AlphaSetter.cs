using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades everything drawn under a root object together: SetAlpha(a) gives each sprite, border and
/// label a times the alpha it had at Initialize.
/// </summary>
public class AlphaSetter
{
    List<Action<float>> m_Setters = new List<Action<float>>();

    public void Initialize(GameObject root)
    {
        m_Setters.Clear();
        foreach (exSprite sprite in root.GetComponentsInChildren<exSprite>(true))
        {
            exSprite s = sprite;
            Color c = s.color;
            m_Setters.Add(a => s.color = new Color(c.r, c.g, c.b, c.a * a));
        }
        foreach (exSpriteBorder border in root.GetComponentsInChildren<exSpriteBorder>(true))
        {
            exSpriteBorder b = border;
            Color c = b.color;
            m_Setters.Add(a => b.color = new Color(c.r, c.g, c.b, c.a * a));
        }
        foreach (TextMeshHelper label in root.GetComponentsInChildren<TextMeshHelper>(true))
        {
            TextMeshHelper l = label;
            float alpha = l.Color.a;
            m_Setters.Add(a => l.SetAlpha(alpha * a));
        }
    }

    public void SetAlpha(float alpha)
    {
        foreach (Action<float> set in m_Setters)
        {
            set(alpha);
        }
    }
}
