using UnityEngine;
using System;

public static class TextWrap
{
	public static string WrapEnglishText(string text, int width, string newLine = "\n")
	{
		string[] words = text.Split(new char[] { ' ' });
		if(words.Length <= 0)
		{
			return String.Empty;
		}
	 
		// Length counts from the last embedded newline, e.g. "ab\ncd" gives 5 - 2 = 3 rather than
		// cnt + 5.
		Func<int, string, int> getStringLength = (cnt, w) =>
		{
			int length = w.LastIndexOf(newLine);
			return length == -1 ? cnt + w.Length : w.Length - length;
		};
	 
	 
		System.Text.StringBuilder buf = new System.Text.StringBuilder();
	 
		int i = 0;
		int stringCnt = getStringLength(0, words[i]);
		for(; i <= words.Length - 2; i++)
		{
			string w = words[i];
			string nextWord = words[i + 1];
	 
			buf.Append(w);
			stringCnt++;
			stringCnt = getStringLength(stringCnt, nextWord);
	 
			// Breaks before the next word once the line plus space plus that word reaches width; a
			// single word longer than width is never split.
			if(stringCnt >= width)
			{
				buf.Append(newLine);
				stringCnt = nextWord.Length;
			}
			else
			{
				buf.Append(' ');
			}
		}
		//バグ対策。最後の一個だけ処理が入らないのです。
		buf.Append(words[i]);
	 
		return buf.ToString();
	}
}
