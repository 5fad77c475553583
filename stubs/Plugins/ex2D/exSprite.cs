// Stand-in for ex2D's exAtlas, exSprite, exSpriteBorder, exGUIBorder and exSpriteFont: they keep what they are given.
using System;
using UnityEngine;

public class exAtlas : ScriptableObject
{
    [Serializable]
    public class Element
    {
        public string name;
        public float width;
        public float height;
    }

    public Element[] elements = new Element[0];
    public Texture2D touchTexture;    // readable copy of the atlas for the touch alpha test

    public int GetIndexByName(string name)
    {
        return Array.FindIndex(elements, e => e.name == name);
    }
}

public class exSprite : exSpriteBase
{
    public exAtlas atlas;
    public int index = -1;
    public Color color = Color.white;
    public bool customSize;

    // Unless customSize, the size is the atlas element's.
    public override float width
    {
        get { return customSize || element == null ? m_Width : element.width; }
    }

    public override float height
    {
        get { return customSize || element == null ? m_Height : element.height; }
    }

    private exAtlas.Element element
    {
        get { return atlas != null && index >= 0 && index < atlas.elements.Length ? atlas.elements[index] : null; }
    }

    public void SetSprite(exAtlas _atlas, int _index, bool _useSpriteSize = true)
    {
        atlas = _atlas;
        index = _index;
        if (_useSpriteSize)
        {
            customSize = false;
        }
        Commit();
    }
}

// A nine-slice layout asset; its insets only matter for drawing.
public class exGUIBorder : ScriptableObject
{
}

public class exSpriteBorder : exSpriteBase
{
    public exGUIBorder guiBorder;
    public exAtlas atlas;
    public int index = -1;
    public Color color = Color.white;

    public void SetBorder(exGUIBorder _guiBorder, exAtlas _atlas, int _index)
    {
        guiBorder = _guiBorder;
        atlas = _atlas;
        index = _index;
        Commit();
    }
}

public class exSpriteFont : exSpriteBase
{
    public string text = "";
    public Color topColor = Color.white;
    public Color botColor = Color.white;
}
