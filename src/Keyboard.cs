using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class Keyboard : MonoBehaviour {

	[Serializable]
	public class OpenInfo{
		public iPhoneKeyboardType type;
		public bool secure = false;
		public int text_length_max = 1;
		/// <summary>
		/// The shown text is cut to size - 1 characters plus an ellipsis.
		/// </summary>
		public int text_trimming_size;	/// <summary>input trimming string size = total - 1</summary>
	}

	public enum RESULT
	{
		SUCCESS = 1,
		ERROR_SPACE_ONLY = -1,
	}
	public OpenInfo info;
	public string InputText;
	private System.Action<RESULT,string> m_OnCompleteHandle;
	private TextMesh m_cachedTextMesh;
	
	
	public void Start()
	{
		m_cachedTextMesh = GetComponentInChildren<TextMesh>();
    }
	
	public void Open( System.Action<RESULT,string> onCompleteHandle )
	{
		m_OnCompleteHandle = onCompleteHandle;
		StartCoroutine( InputInviteCode() );
    }

	private IEnumerator InputInviteCode() 
	{
		// Polls once per frame until done. The result is always SUCCESS.
		iPhoneKeyboard key = iPhoneKeyboard.Open(InputText, info.type, autocorrection:false, multiline:false, secure:info.secure );
		while( !key.done ) {
			yield return new WaitForEndOfFrame();
		}
		Close( key.text );
	}
	
    /// <summary>
	/// サロゲートペア文字を置換する
    /// </summary>
    /// <param name="source"></param>
    /// <param name="newValue"></param>
    /// <returns></returns>
    string ReplaceSurrogateChar(string source,string newValue)
    {
        for (int i = 0; i < source.Length; ++i)
        {
            if (char.IsSurrogate(source, i))
            {
                // A pair is two UTF-16 units. The scan restarts after each replacement.
                source = source.Remove(i, 2);
                source = source.Insert(i, newValue);
                return ReplaceSurrogateChar(source, newValue);
            }

        }
        return source;
    }

    /// <summary>
    /// 終了
    /// </summary>
    /// <param name="text"></param>
	public void Close(string text) 
	{
		// Trim first, then strip pairs, then cap, so text_length_max counts UTF-16 units left
		// after stripping.
		text = text.Trim();
		text = ReplaceSurrogateChar(text, string.Empty);
        text = text.Substring(0, Mathf.Min(text.Length, info.text_length_max));
		RESULT result = RESULT.SUCCESS;
		InputText = text;

		if( m_cachedTextMesh != null ) {
			// Secure input shows one asterisk per character.
			m_cachedTextMesh.text = (info.secure) ? new string('*', text.Length) : InputText;
		}
        if (info.text_trimming_size > 0 && info.text_trimming_size < text.Length)
        {
            // For example, size 5 and 8 characters show the first 4 characters plus "…".
            this.m_cachedTextMesh.text = this.m_cachedTextMesh.text.Substring(0, info.text_trimming_size - 1);
            this.m_cachedTextMesh.text += "…";
        }
		if( m_OnCompleteHandle != null ) {
		    m_OnCompleteHandle(result,text);
			// The handler is cleared, so it fires at most once per Open.
			m_OnCompleteHandle = null;
		}
	}

    public bool IsEmpty()
    {
        // This and the checks below measure the displayed text, which may be asterisks or trimmed.
        return ( m_cachedTextMesh.text.Length == 0 )? true :false ;
    }

    public bool IsCheckLength()
    {
        return (m_cachedTextMesh.text.Length == 0) ? true : false;
    }

    public bool CheckLength(int min,int max=-1)
    {
        if (max == -1)
        {
            max = min;
        }

        // True means the length is out of range. max -1 means the length must be exactly min.
        return !(min <= m_cachedTextMesh.text.Length && m_cachedTextMesh.text.Length <= max);
    }
    //アルファベッドオンリーのみかをCheck
    public bool CheckAlpabet()
    {
        // Only ASCII letters, digits and underscore are allowed; an empty text passes.
        return Regex.IsMatch(m_cachedTextMesh.text, @"^[a-zA-Z0-9_]*$");
    }


	
	public string GetText()
    {
		return InputText;
	}
	
	public void SetText(string text)
	{
		m_cachedTextMesh.text = text;
	}
	
	public void Clear()
	{
		TextMesh textMesh = GetComponentInChildren<TextMesh>();
		if( textMesh != null ) {
			textMesh.text = string.Empty;
		}
		InputText = string.Empty;
	}
}
