/*
 * Builds a character tree of banned words and masks them in text. Words are added by following the
 * deepest existing prefix and appending the rest; removal only clears the end flag. Filtering
 * strips spaces, grows from each position the longest run that is a full path in the tree, masks
 * it up to the last word end with '*', then restores the spaces at their original indexes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordNode
{
    /// <summary>
    /// Depth from the root; root children are level 1, so a node's level equals the length of the
    /// prefix it ends.
    /// </summary>
    public int level;
    public char character;
    public bool isWordEnd;
    /// <summary>
    /// Children may repeat a character, since words added at the root always start a new branch.
    /// </summary>
    public List<WordNode> m_nextNodes = new List<WordNode>();
    public WordNode(char ch, int level)
    {
        this.character = ch;
        this.level = level;
    }
}

/// <summary>
/// 字典树关键词过滤算法
/// </summary>
public class WordFilterTool
{
    //初始化字典树
    public static void AddWordToRoot(WordNode rootNode, string word)
    {
        // Always appends a new branch, even if a root child with the same first character exists;
        // an empty word throws at word[0].
        WordNode node = new WordNode(word[0], 1);
        rootNode.m_nextNodes.Add(node);
        node = rootNode.m_nextNodes[rootNode.m_nextNodes.Count - 1];
        for (int i = 1; i < word.Length; i++)
        {
            WordNode temp = new WordNode(word[i], i + 1);
            node.m_nextNodes.Add(temp);
            node = node.m_nextNodes[node.m_nextNodes.Count - 1];
        }
        node.isWordEnd = true;
    }

    /// <summary>
    /// 字符末端节点加字符
    /// </summary>
    public static void AddWordToNode(WordNode node, string word)
    {
        // The appended characters continue the depth, e.g. a node at level 2 plus "xy" gives
        // levels 3 and 4.
        int level = node.level + 1;
        for (int i = 0; i < word.Length; i++)
        {
            WordNode temp = new WordNode(word[i], level + i);
            node.m_nextNodes.Add(temp);
            node = node.m_nextNodes[node.m_nextNodes.Count - 1];
        }
        node.isWordEnd = true;
    }

    /// <summary>
    /// 寻找到当前词语结尾的节点
    /// </summary>
    public static WordNode FindEndofNode(WordNode node, string word, int wordIndex)
    {
        // Running out of word returns null, so the caller's node becomes the deepest match.
        if (wordIndex == word.Length)
        {
            return null;
        }

        if (node.character != word[wordIndex])
            return null;

        bool isDeepestMatch = false;
        if (node.character == word[wordIndex])
            isDeepestMatch = true;

        WordNode endNode = null;
        // The first child branch that matches wins; later children are not tried.
        for (int i = 0; i < node.m_nextNodes.Count; i++)
        {
            endNode = FindEndofNode(node.m_nextNodes[i],word, wordIndex + 1);
            if (endNode != null)
            {
                isDeepestMatch = false;
                break;
            }
        }

        if (isDeepestMatch == true)
        {
            return node;
        }
        else
        {
            return endNode;
        }
    }

    //添加数据到树内部
    public static void AddWordToTree(WordNode rootNode,string word)
    {
        bool bIsAdd = false;
        for (int i = 0; i < rootNode.m_nextNodes.Count; i++)
        {
            WordNode node = FindEndofNode(rootNode.m_nextNodes[i],word, 0);
            if (node != null)
            {
                // Appends the characters past the matched prefix, e.g. tree abc plus abd adds d
                // under b; a fully matched word leaves an empty rest and just sets the end flag.
                // Every matching root branch gets the word.
                AddWordToNode(node, word.Substring(node.level));
                bIsAdd = true;
            }
        }
        // Single-character words always also get a new root child.
        if (bIsAdd == false || word.Length == 1)
        {
            AddWordToRoot(rootNode, word);
        }
    }

    //在内部树中删除词语
    public static bool RemoveWordToTree(WordNode rootNode,string word)
    {
        for (int i = 0; i < rootNode.m_nextNodes.Count; i++)
        {
            WordNode node = FindEndofNode(rootNode.m_nextNodes[i],word, 0);
            // Only a match covering the whole word counts; its nodes stay in the tree.
            if (node != null && node.level == word.Length)
            {
                node.isWordEnd = false;
                return true;
            }
        }
        return false;
    }
 
    public static string ReplaceKeyWords(string src, bool isNameFilter, WordNode node1, WordNode node2)
    {
        return ReplaceKeyWords(src, isNameFilter?node1:node2);
    }

    // 替换关键词为**
    private static string ReplaceKeyWords(string src, WordNode root)
    {
        bool bIsReplace = false;

        string str = src.Replace(" ", "");  //把字符串中空格处理成空

        WordNode result = root;

        // Matching runs on the space-free copy, so spaces inside a banned word do not stop it
        // being masked.
        char[] _strCharArr = str.ToCharArray();
        char[] _oriCharArr = src.ToCharArray();
        List<int> _spaceIndexArr = new List<int>();

        // 空格对应索引校准；校准源字符串中的空格位置，直接按空格位置添加到字符串中
        if(_strCharArr.Length != _oriCharArr.Length)
        {
            for(int i = 0; i < _oriCharArr.Length; i++)
            {
                if(_oriCharArr[i] == ' ')
                {
                    _spaceIndexArr.Add(i);
                }
            }
        }
        int start = 0;
        int end = 0;
        int lastWordEnd = 0;
        
        while (start < str.Length)
        {
            WordNode endNode = null;
            bool wordEnded = false;
            string tempText = "";
            // Grows the candidate while it is still a full prefix on one branch. lastWordEnd keeps the
            // last index where a whole word ended, so the longest word wins.
            while (true)
            {
                if (end + 1 > str.Length)
                {
                    break;
                }
                else
                {
                    tempText = str.Substring(start, end - start + 1);
                    // Only the first root child whose branch matches a prefix is examined.
                    for (int i = 0; i < result.m_nextNodes.Count; i++)
                    {
                        endNode = FindEndofNode(result.m_nextNodes[i], tempText, 0);
                        if (endNode != null)
                        {
                            break;
                        }
                    }
                    if (endNode != null)
                    {
                        // The whole candidate must lie on one path; a partial match ends the
                        // growth.
                        if (endNode.level == tempText.Length)
                        {
                            if (endNode.isWordEnd == true)
                            {
                                lastWordEnd = end;
                                wordEnded = true;
                            }

                            end++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // If no word matched, lastWordEnd stays at start and start advances by one character.
            if (start != lastWordEnd || wordEnded)
            {
                // wordEnded covers a one-character word, where lastWordEnd still equals start.
                // With the word bad and text "a bad", str is "abad", start 1 grows to index 3, and
                // indexes 1 to 3 become '*'.
                for (int i = start; i < lastWordEnd + 1; i++)
                {
                    _strCharArr[i] = '*';
                    bIsReplace = true;
                }
            }
            // Resumes after the masked word, or one character on when nothing matched.
            start = lastWordEnd + 1;
            lastWordEnd = start;
            end = start;
        }
        string returnStr = new string(_strCharArr);
        if (_spaceIndexArr.Count > 0)
        {
            for (int i = 0; i < _spaceIndexArr.Count; i++)
            {
                // Original indexes are inserted in ascending order and masking keeps the length,
                // so each space lands where it was: "a***" becomes "a ***".
                returnStr = returnStr.Insert(_spaceIndexArr[i], " ");
            }
        }
        if (bIsReplace == false)
        {
            return src;
        }
        else
        {
            return returnStr;
        }
    }
    
    // 是否含有敏感词
    public static bool IsContainsWarningWord(string orgStr,WordNode node)
    {
        string changedStr = ReplaceKeyWords(orgStr,node);
        // True when the filtered text differs from the input.
        return changedStr.CompareTo(orgStr) != 0;
    }

}
