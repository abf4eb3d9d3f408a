// Stand-in for the project's customized NGUI: NGUIText, the shared print settings and text measuring.
// No font is rasterized: every glyph has a fixed width (half the font size, the full
// size for CJK and full-width characters) and a line is the font size high, so printed sizes
// come out the same everywhere. Markup in [brackets] (colors, [b], [-], [url=...]...) has no
// width when encoding is on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public enum SymbolStyle
    {
        None,
        Normal,
        Colored,
    }

    public static UIFont bitmapFont;
    public static Font dynamicFont;
    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static FontStyle fontStyle = FontStyle.Normal;
    public static Alignment alignment = Alignment.Left;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;
    public static int maxLines = 0;
    public static bool gradient = false;
    public static Color gradientTop = Color.white;
    public static Color gradientBottom = Color.white;
    public static bool encoding = false;
    public static bool premultiply = false;
    public static SymbolStyle symbolStyle = SymbolStyle.None;
    public static float spacingX = 0f;
    public static float spacingY = 0f;

    /// <summary>
    /// The font size in use (fontSize, else the bitmap font's default size) and the height of one
    /// line with spacing and scale; both set by Update.
    /// </summary>
    public static int finalSize = 16;
    public static float finalLineHeight = 16f;

    public static void Update()
    {
        finalSize = fontSize > 0 ? fontSize : (bitmapFont != null ? bitmapFont.defaultSize : 16);
        finalLineHeight = (finalSize + spacingY) * fontScale;
    }

    static bool IsWide(char c)
    {
        return (c >= 0x2E80 && c <= 0x9FFF) || (c >= 0xAC00 && c <= 0xD7AF) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFF60);
    }

    /// <summary>
    /// The width of one glyph (without spacing).
    /// </summary>
    public static float GetGlyphWidth(char ch)
    {
        if (ch == '\n' || ch == '\r') return 0f;
        return (IsWide(ch) ? finalSize : finalSize * 0.5f) * fontScale;
    }

    /// <summary>
    /// The size the text takes when printed: the widest line by the number of lines.
    /// </summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        Update();
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        float spacing = spacingX * fontScale;
        float maxX = 0f, x = 0f;
        int glyphs = 0, lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                if (glyphs > 0) maxX = Mathf.Max(maxX, x - spacing);
                x = 0f;
                glyphs = 0;
                ++lines;
                continue;
            }
            if (ch == '\r') continue;
            if (encoding && ch == '[')
            {
                int index = i;
                if (ParseSymbol(text, ref index)) { i = index - 1; continue; }
            }
            x += GetGlyphWidth(ch) + spacing;
            ++glyphs;
        }
        if (glyphs > 0) maxX = Mathf.Max(maxX, x - spacing);
        return new Vector2(maxX, lines * finalLineHeight - spacingY * fontScale);
    }

    static readonly string[] s_plainSymbols =
    {
        "[-]", "[b]", "[/b]", "[i]", "[/i]", "[u]", "[/u]", "[s]", "[/s]",
        "[sub]", "[/sub]", "[sup]", "[/sup]", "[c]", "[/c]", "[/url]",
    };

    /// <summary>
    /// When a markup symbol starts at index, moves index past it and returns true: [-], [b], [i],
    /// [u], [s], [sub], [sup], [c] and their closing forms, [url=...] and [/url], [RRGGBB] and
    /// [RRGGBBAA] colors.
    /// </summary>
    public static bool ParseSymbol(string text, ref int index)
    {
        if (text == null || index < 0 || index >= text.Length || text[index] != '[') return false;
        foreach (string sym in s_plainSymbols)
        {
            if (string.CompareOrdinal(text, index, sym, 0, sym.Length) == 0)
            {
                index += sym.Length;
                return true;
            }
        }
        if (string.CompareOrdinal(text, index, "[url=", 0, 5) == 0)
        {
            int close = text.IndexOf(']', index + 5);
            if (close < 0) return false;
            index = close + 1;
            return true;
        }
        foreach (int digits in new[] { 6, 8 })
        {
            int close = index + digits + 1;
            if (close < text.Length && text[close] == ']' && IsHex(text, index + 1, digits))
            {
                index = close + 1;
                return true;
            }
        }
        return false;
    }

    static bool IsHex(string text, int offset, int count)
    {
        for (int i = offset; i < offset + count; ++i)
            if (!Uri.IsHexDigit(text[i])) return false;
        return true;
    }

    /// <summary>
    /// "RRGGBB" for an opaque color, "RRGGBBAA" otherwise.
    /// </summary>
    public static string EncodeColor(Color c)
    {
        Color32 c32 = c;
        return c32.a == 255 ? EncodeColor24(c) : EncodeColor24(c) + c32.a.ToString("X2");
    }

    public static string EncodeColor24(Color c)
    {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }

    /// <summary>
    /// The opaque color written as six hex digits at offset.
    /// </summary>
    public static Color ParseColor24(string text, int offset)
    {
        int r = int.Parse(text.Substring(offset, 2), NumberStyles.HexNumber);
        int g = int.Parse(text.Substring(offset + 2, 2), NumberStyles.HexNumber);
        int b = int.Parse(text.Substring(offset + 4, 2), NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
}
