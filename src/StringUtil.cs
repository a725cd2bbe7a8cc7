/*
 * Checks a word against a newline-separated list loaded from the swearWords text resource, after
 * trimming and lowercasing the input.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Text;

public class StringUtil
{
	public static bool IsSwearWord(string word)  
	{
		if (word == null)
			return false;
		TextAsset file = Resources.Load<TextAsset>("swearWords");
		string wordsFull = Encoding.ASCII.GetString(file.bytes);
		// Splits on both CRLF and LF, so either line ending works.
		string[] words = wordsFull.Split (new string[] {"\r\n", "\n"}, System.StringSplitOptions.None);
		List<string> wordsList = new List<string> (words);
		return wordsList.Contains (word.Trim ().ToLower ());
	}
}
