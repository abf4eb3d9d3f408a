/*
 * Breaks a string into lines that fit a width, measuring characters through NGUI, and returns them
 * joined by line breaks. GetWrappedStr calls StringCompos, which loads the text into the static
 * m_charArr and calls FindNextLine until it returns -1. Each call gives the current line's last
 * index and the next line's start. FindNextLine sums widths up to the limit or a line feed, then
 * walks back to a spot CanBreakLineAt accepts. Every helper reads m_charArr, so only one wrap may
 * run at a time.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// One row of the break table: a character with flags saying it may not start a line and may not
/// end one.
/// </summary>
internal class BreakInfo
{
	public char ch;
	public bool isNotBeginningChar;
	public bool isNotEndingChar;

	public BreakInfo(char ch, bool isNotBeginningChar, bool isNotEndingChar)
	{
		this.ch = ch;
		this.isNotBeginningChar = isNotBeginningChar;
		this.isNotEndingChar = isNotEndingChar;
	}
}

public class WordwrapUtil
{
	/// <summary>
	/// 以下字符不会出现在每行的起始 ）〉］  .
	/// 以下字符不会出现在每行的末尾 （〈［
	/// </summary>
	static BreakInfo[] breakInfos = new BreakInfo[]
	{
		new BreakInfo(Convert.ToChar(33), true, false),
		new BreakInfo(Convert.ToChar(34), true, true),
		new BreakInfo(Convert.ToChar(36), false, true),
		new BreakInfo(Convert.ToChar(37), true, false),
		new BreakInfo(Convert.ToChar(39), true, true),
		new BreakInfo(Convert.ToChar(40), false, true),
		new BreakInfo(Convert.ToChar(41), true, false),
		new BreakInfo(Convert.ToChar(44), true, false),
		new BreakInfo(Convert.ToChar(46), true, false),
		new BreakInfo(Convert.ToChar(47), true, true),
		new BreakInfo(Convert.ToChar(58), true, false),
		new BreakInfo(Convert.ToChar(59), true, false),
		new BreakInfo(Convert.ToChar(63), true, false),
		new BreakInfo(Convert.ToChar(91), false, true),
		new BreakInfo(Convert.ToChar(92), false, true),
		new BreakInfo(Convert.ToChar(93), true, false),
		new BreakInfo(Convert.ToChar(123), false, true),
		new BreakInfo(Convert.ToChar(125), true, false),
		new BreakInfo(Convert.ToChar(163), false, true),
		new BreakInfo(Convert.ToChar(165), false, true),
		new BreakInfo(Convert.ToChar(167), false, true),
		new BreakInfo(Convert.ToChar(176), true, false),
		new BreakInfo(Convert.ToChar(183), true, false),
		new BreakInfo(Convert.ToChar(8211), true, false),
		new BreakInfo(Convert.ToChar(8212), true, false),
		new BreakInfo(Convert.ToChar(8216), false, true),
		new BreakInfo(Convert.ToChar(8217), true, false),
		new BreakInfo(Convert.ToChar(8220), false, true),
		new BreakInfo(Convert.ToChar(8221), true, false),
		new BreakInfo(Convert.ToChar(8229), true, false),
		new BreakInfo(Convert.ToChar(8230), true, false),
		new BreakInfo(Convert.ToChar(8231), true, false),
		new BreakInfo(Convert.ToChar(8242), true, false),
		new BreakInfo(Convert.ToChar(8243), true, false),
		new BreakInfo(Convert.ToChar(8245), false, true),
		new BreakInfo(Convert.ToChar(8451), true, false),
		new BreakInfo(Convert.ToChar(9588), true, false),
		new BreakInfo(Convert.ToChar(9839), false, true),
		new BreakInfo(Convert.ToChar(12289), true, false),
		new BreakInfo(Convert.ToChar(12290), true, false),
		new BreakInfo(Convert.ToChar(12293), true, false),
		new BreakInfo(Convert.ToChar(12296), false, true),
		new BreakInfo(Convert.ToChar(12297), true, false),
		new BreakInfo(Convert.ToChar(12298), false, true),
		new BreakInfo(Convert.ToChar(12299), true, false),
		new BreakInfo(Convert.ToChar(12300), false, true),
		new BreakInfo(Convert.ToChar(12301), true, false),
		new BreakInfo(Convert.ToChar(12302), false, true),
		new BreakInfo(Convert.ToChar(12303), true, false),
		new BreakInfo(Convert.ToChar(12304), false, true),
		new BreakInfo(Convert.ToChar(12305), true, false),
		new BreakInfo(Convert.ToChar(12306), false, true),
		new BreakInfo(Convert.ToChar(12308), false, true),
		new BreakInfo(Convert.ToChar(12309), true, false),
		new BreakInfo(Convert.ToChar(12317), false, true),
		new BreakInfo(Convert.ToChar(12318), true, false),
		new BreakInfo(Convert.ToChar(12319), true, false),
		new BreakInfo(Convert.ToChar(12353), true, false),
		new BreakInfo(Convert.ToChar(12355), true, false),
		new BreakInfo(Convert.ToChar(12357), true, false),
		new BreakInfo(Convert.ToChar(12359), true, false),
		new BreakInfo(Convert.ToChar(12361), true, false),
		new BreakInfo(Convert.ToChar(12387), true, false),
		new BreakInfo(Convert.ToChar(12419), true, false),
		new BreakInfo(Convert.ToChar(12421), true, false),
		new BreakInfo(Convert.ToChar(12423), true, false),
		new BreakInfo(Convert.ToChar(12430), true, false),
		new BreakInfo(Convert.ToChar(12443), true, false),
		new BreakInfo(Convert.ToChar(12444), true, false),
		new BreakInfo(Convert.ToChar(12445), true, false),
		new BreakInfo(Convert.ToChar(12446), true, false),
		new BreakInfo(Convert.ToChar(12449), true, false),
		new BreakInfo(Convert.ToChar(12451), true, false),
		new BreakInfo(Convert.ToChar(12453), true, false),
		new BreakInfo(Convert.ToChar(12455), true, false),
		new BreakInfo(Convert.ToChar(12457), true, false),
		new BreakInfo(Convert.ToChar(12483), true, false),
		new BreakInfo(Convert.ToChar(12515), true, false),
		new BreakInfo(Convert.ToChar(12517), true, false),
		new BreakInfo(Convert.ToChar(12519), true, false),
		new BreakInfo(Convert.ToChar(12526), true, false),
		new BreakInfo(Convert.ToChar(12533), true, false),
		new BreakInfo(Convert.ToChar(12534), true, false),
		new BreakInfo(Convert.ToChar(12539), true, false),
		new BreakInfo(Convert.ToChar(12540), true, false),
		new BreakInfo(Convert.ToChar(12541), true, false),
		new BreakInfo(Convert.ToChar(12542), true, false),
		new BreakInfo(Convert.ToChar(65104), true, false),
		new BreakInfo(Convert.ToChar(65105), true, false),
		new BreakInfo(Convert.ToChar(65106), true, false),
		new BreakInfo(Convert.ToChar(65108), true, false),
		new BreakInfo(Convert.ToChar(65109), true, false),
		new BreakInfo(Convert.ToChar(65110), true, false),
		new BreakInfo(Convert.ToChar(65111), true, false),
		new BreakInfo(Convert.ToChar(65113), false, true),
		new BreakInfo(Convert.ToChar(65114), true, false),
		new BreakInfo(Convert.ToChar(65115), false, true),
		new BreakInfo(Convert.ToChar(65116), true, false),
		new BreakInfo(Convert.ToChar(65117), false, true),
		new BreakInfo(Convert.ToChar(65118), true, false),
		new BreakInfo(Convert.ToChar(65281), true, false),
		new BreakInfo(Convert.ToChar(65284), false, true),
		new BreakInfo(Convert.ToChar(65285), true, false),
		new BreakInfo(Convert.ToChar(65288), false, true),
		new BreakInfo(Convert.ToChar(65289), true, false),
		new BreakInfo(Convert.ToChar(65292), true, false),
		new BreakInfo(Convert.ToChar(65294), true, false),
		new BreakInfo(Convert.ToChar(65306), true, false),
		new BreakInfo(Convert.ToChar(65307), true, false),
		new BreakInfo(Convert.ToChar(65311), true, false),
		new BreakInfo(Convert.ToChar(65312), false, true),
		new BreakInfo(Convert.ToChar(65339), false, true),
		new BreakInfo(Convert.ToChar(65341), true, false),
		new BreakInfo(Convert.ToChar(65371), false, true),
		new BreakInfo(Convert.ToChar(65373), true, false),
		new BreakInfo(Convert.ToChar(65504), true, true),
		new BreakInfo(Convert.ToChar(65505), false, true),
		new BreakInfo(Convert.ToChar(65509), false, true),
		new BreakInfo(Convert.ToChar(65510), false, true)
	};

	/// <summary>
	/// Width of one character, in the units of the wrap width; FindNextLine sums these.
	/// </summary>
	public delegate int GetWordWidth(char ch, UIFont uiFont);

	/// <summary>
	/// Bit that enables the breakInfos lookups; the WW_NOHANGULWRAP bit makes IsEastAsianChar
	/// reject three of its code ranges.
	/// </summary>
	const int WW_PROHIBITION = 1;
	const int WW_NOHANGULWRAP = 2;

	/// <summary>
	/// Text being wrapped; StringCompos sets it before any helper runs, and every index below
	/// points into it.
	/// </summary>
	static char[] m_charArr;
	/// <summary>
	/// No member reassigns this, so the table lookups stay on and the WW_NOHANGULWRAP test stays
	/// off.
	/// </summary>
	static int g_iOption = WordwrapUtil.WW_PROHIBITION;
	/// <summary>
	/// Valid because static fields initialise in text order and breakInfos is declared above.
	/// </summary>
	static int g_iNumBreakCharacters = WordwrapUtil.breakInfos.Length;

	static bool IsWhiteSpace(char c)
	{
		switch (c)
		{
			case '\t':
			case '\r':
			case ' ':
			case '\u3000':
				return true;
		}
		return false;
	}
	static bool IsLineFeed(char c)
	{
		// '|' counts as a line break just like '\n', both when measuring and when trimming.
		return c == '\n' || c == '|';
	}
	static bool IsNonBeginningChar(char c)
	{
		if ((WordwrapUtil.g_iOption & WordwrapUtil.WW_PROHIBITION) == 0)
		{
			return false;
		}
		// Binary search, correct only while breakInfos stays in ascending character order; a
		// character not in the table may begin a line.
		int num = 0;
		int i = WordwrapUtil.g_iNumBreakCharacters - 1;
		int num2 = 0;
		while (num <= i)
		{
			// Midpoint without adding the bounds: num 0 and i 9 give 4.
			num2 = (i - num) / 2 + num;
			if (WordwrapUtil.breakInfos[num2].ch == c)
			{
				return WordwrapUtil.breakInfos[num2].isNotBeginningChar;
			}
			if (c < WordwrapUtil.breakInfos[num2].ch)
			{
				i = num2 - 1;
			}
			else
			{
				num = num2 + 1;
			}
		}
		return false;
	}
	static bool IsNonEndingChar(char c)
	{
		if ((WordwrapUtil.g_iOption & WordwrapUtil.WW_PROHIBITION) == 0)
		{
			return false;
		}
		// Same search as IsNonBeginningChar, returning the line-ending flag instead.
		int num = 0;
		int i = WordwrapUtil.g_iNumBreakCharacters - 1;
		int num2 = 0;
		while (num <= i)
		{
			num2 = (i - num) / 2 + num;
			if (WordwrapUtil.breakInfos[num2].ch == c)
			{
				return WordwrapUtil.breakInfos[num2].isNotEndingChar;
			}
			if (c < WordwrapUtil.breakInfos[num2].ch)
			{
				i = num2 - 1;
			}
			else
			{
				num = num2 + 1;
			}
		}
		return false;
	}
	static bool IsEastAsianChar(char c)
	{
		if ((WordwrapUtil.g_iOption & WordwrapUtil.WW_NOHANGULWRAP) != 0 && ((4352 <= c && c <= 4607) || (12592 <= c && c <= 12687) || (44032 <= c && c <= 55203)))
		{
			return false;
		}
		bool result;
		// True only when c lies outside all of 4352–4607, 12288–55215, 63744–64255 and
		// 65280–65500, so 'A' (65) gives false and 12289 gives true.
		if ((4352 > c || c > 4607) && ((12288 > c || c > 55215) && (63744 > c || c > 64255)) && (65280 > c || c > 65500))
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}
	/// <summary>
	/// Asks whether a line may break just before index pwsz, so that pwsz becomes the next line's
	/// first character.
	/// </summary>
	static bool CanBreakLineAt(int pwsz, int pwszStart)
	{
		// A break at the line's own start would leave an empty line; refusing it also stops pwsz -
		// 1 from reading before the line.
		if (pwsz == pwszStart)
		{
			return false;
		}
		// A spot is a candidate if the next character is whitespace, if either neighbour is in the
		// East Asian ranges, or if the previous one is '-'. In "well-known", the spot before 'k'
		// is a candidate.
		bool isBreakPoint = WordwrapUtil.IsWhiteSpace(WordwrapUtil.m_charArr[pwsz])
			|| WordwrapUtil.IsEastAsianChar(WordwrapUtil.m_charArr[pwsz])
			|| WordwrapUtil.IsEastAsianChar(WordwrapUtil.m_charArr[pwsz - 1])
			|| WordwrapUtil.m_charArr[pwsz - 1] == '-';
		// The table can still veto a candidate: the next character must be allowed to start a line
		// and the previous one to end it.
		bool nextMayBeginLine = !WordwrapUtil.IsNonBeginningChar(WordwrapUtil.m_charArr[pwsz]);
		bool prevMayEndLine = !WordwrapUtil.IsNonEndingChar(WordwrapUtil.m_charArr[pwsz - 1]);
		return isBreakPoint && nextMayBeginLine && prevMayEndLine;
	}
	static int FindWithNoWhiteSpaceAtBegin(int pwsz)
	{
		// This stops at the end of the array if the text ends in whitespace, and then gives -1, as
		// no line is left.
		while (pwsz < WordwrapUtil.m_charArr.Length && WordwrapUtil.IsWhiteSpace(WordwrapUtil.m_charArr[pwsz]))
		{
			pwsz++;
		}
		// At most one line feed is consumed, so two in a row leave the second to start an empty
		// line of its own.
		if (pwsz < WordwrapUtil.m_charArr.Length && WordwrapUtil.IsLineFeed(WordwrapUtil.m_charArr[pwsz]))
		{
			pwsz++;
		}
		return pwsz < WordwrapUtil.m_charArr.Length ? pwsz : -1;
	}
	/// <summary>
	/// Walks back from pwsz over whitespace and line feeds, never past pwszSource, and returns the
	/// last visible index, so a line's trailing blanks are dropped.
	/// </summary>
	static int FindWithNonWhiteSpaceAtEnd(int pwsz, int pwszSource)
	{
		while (pwsz >= pwszSource && (WordwrapUtil.IsWhiteSpace(WordwrapUtil.m_charArr[pwsz]) || WordwrapUtil.IsLineFeed(WordwrapUtil.m_charArr[pwsz])))
		{
			pwsz--;
		}
		int result;
		if (pwsz >= pwszSource)
		{
			result = pwsz;
		}
		else
		{
			// A line made only of whitespace gives the index just before this line, so it is empty.
			result = pwszSource - 1;
		}
		return result;
	}

	/// <summary>
	/// Returns where the next line starts, or -1 when none is left. Sets ppwszEOL to the inclusive
	/// last index of the line starting at pwszSource; pwszSource - 1 means an empty line.
	/// </summary>
	static int FindNextLine(int pwszSource, int iWidth, GetWordWidth wordWidthDlgt, UIFont uiFont, out int ppwszEOL)
	{
		int i = pwszSource;
		int num = 0;
		// Measures until a line feed, the end of text, or the first character that pushes the sum
		// over iWidth; in that last case i stays on that character, which does not fit.
		while (i < WordwrapUtil.m_charArr.Length && !WordwrapUtil.IsLineFeed(WordwrapUtil.m_charArr[i]))
		{
			num += wordWidthDlgt(WordwrapUtil.m_charArr[i], uiFont);
			if (num > iWidth)
			{
				break;
			}
			i++;
		}
		int result;
		// Nothing was measured: the text is used up, the line starts with a line feed, or the
		// first character alone is too wide.
		if (pwszSource == i)
		{
			if (i >= WordwrapUtil.m_charArr.Length)
			{
				ppwszEOL = i - 1;
				result = -1;
				return result;
			}
			// A leading line feed gives an empty line; a single over-wide visible character
			// becomes a line by itself, so the wrap always moves forward.
			ppwszEOL = WordwrapUtil.FindWithNonWhiteSpaceAtEnd(i, pwszSource);
			result = WordwrapUtil.FindWithNoWhiteSpaceAtBegin(i + 1);
		}
		else
		{
			if (i < WordwrapUtil.m_charArr.Length && WordwrapUtil.IsLineFeed(WordwrapUtil.m_charArr[i]))
			{
				i++;
			}
			if (num <= iWidth)
			{
				ppwszEOL = WordwrapUtil.FindWithNonWhiteSpaceAtEnd(i - 1, pwszSource);
				// After an explicit line feed, the next line starts right after it and keeps any
				// leading spaces.
				if (i - 1 >= pwszSource && WordwrapUtil.IsLineFeed(WordwrapUtil.m_charArr[i - 1]))
				{
					result = i;
					return result;
				}
				if (i >= WordwrapUtil.m_charArr.Length)
				{
					result = -1;
					return result;
				}
				result = WordwrapUtil.FindWithNoWhiteSpaceAtBegin(i);
			}
			else
			{
				int num2 = i;
				while (i > pwszSource)
				{
					if (WordwrapUtil.IsWhiteSpace(WordwrapUtil.m_charArr[i]))
					{
						ppwszEOL = WordwrapUtil.FindWithNonWhiteSpaceAtEnd(i, pwszSource);
						if (i >= WordwrapUtil.m_charArr.Length)
						{
							result = WordwrapUtil.FindWithNoWhiteSpaceAtBegin(i + 1);
							return result;
						}
						// On whitespace, jump to the start of its run, just after the last visible
						// character, and test the break there.
						i = ppwszEOL + 1;
					}
					if (WordwrapUtil.CanBreakLineAt(i, pwszSource))
					{
						break;
					}
					i--;
				}
				// No break point found, so cut hard before the overflowing character. With width
				// 10, three per character and "abcd efg", 'd' reaches 12 and no earlier spot
				// qualifies, so the line is "abc".
				if (i <= pwszSource)
				{
					ppwszEOL = num2 - 1;
					result = num2;
				}
				else
				{
					// Break found: the line ends just before i and the next line skips leading
					// whitespace. With "ab cd" under the same widths, 'c' overflows and the walk
					// reaches the space at 2, giving "ab" and "cd".
					ppwszEOL = i - 1;
					result = WordwrapUtil.FindWithNoWhiteSpaceAtBegin(i);
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns null for null input. Otherwise each line, including the one found when FindNextLine
	/// returns -1, is added with AppendLine, so the result also ends with a line break.
	/// </summary>
	static string StringCompos(string str, int wrapWith, GetWordWidth wordWidthDlgt, UIFont uiFont)
	{
		string result;
		if (str == null)
		{
			result = str;
		}
		else
		{
			WordwrapUtil.m_charArr = str.ToCharArray();
			int lineEnd = 0;
			int lineStart = 0;
			int nextLineStart = 0;
			StringBuilder stringBuilder = new StringBuilder();
			while (nextLineStart != -1)
			{
				nextLineStart = WordwrapUtil.FindNextLine(lineStart, wrapWith, wordWidthDlgt, uiFont, out lineEnd);
				// For an empty string FindNextLine gives an empty line and -1; skipping the append
				// makes the result empty instead of a lone line break.
				if (!string.IsNullOrEmpty(str))
				{
					stringBuilder.AppendLine(str.Substring(lineStart, lineEnd - lineStart + 1));
					lineStart = nextLineStart;
				}
			}
			result = stringBuilder.ToString();
		}
		return result;
	}

	static int CalculateChWidthInNGUI(char ch, UIFont uiFont)
	{
		// Each character is measured alone, so spacing between pairs is not counted; the cast
		// drops fractions, e.g. 7.8 becomes 7.
		return (int)NGUIText.CalculatePrintedSize(ch.ToString()).x;
	}

	/// <summary>
	/// 得到折行字符串（处理标点符号和间隔符）
	/// </summary>
	/// <param name="str">需要折行的字符串</param>
	/// <param name="uiFont">字符串对应的字体</param>
	/// <param name="wrapWidth">折行的宽度，以英文字符宽度为基准</param>
	/// <returns>被折行处理后的字符串</returns>
	public static string GetWrappedStr(string str, UIFont uiFont, int wrapWidth)
	{
		string result = null;
		try
		{
			GetWordWidth wordWidthDlgt = new GetWordWidth(CalculateChWidthInNGUI);

			result = WordwrapUtil.StringCompos(str, wrapWidth, wordWidthDlgt, uiFont);
		}
		catch (System.Exception ex)
		{
			// Any exception during wrapping is logged and the original text is returned unwrapped.
			LogFile.Instance.LogError(ex);
			return str;
		}

		return result;
	}

	public static void WrappedUILabel(UILabel label, string str)
	{
		if (label != null)
		{
			label.text = str;
		}
	}
}
