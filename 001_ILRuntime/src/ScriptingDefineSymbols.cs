/*
 * Answers whether a symbol is listed in Values, using a set built from that array on the first
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using System;
public static class ScriptingDefineSymbols
{
    public static readonly string[] Values = new string[]{"NOT_USE_FAST_STREAM"};

    private static HashSet<string> _Values = null;
    public static bool IsDefined( string symbol )
    {
        if( _Values == null )
        {
            _Values = new HashSet<string>();
            for( int i = 0; i < Values.Length; i++ )
            {
                _Values.Add( Values[i] );
            }
        }
        // Null or empty symbols return false before the set is consulted.
        return !string.IsNullOrEmpty( symbol ) && _Values.Contains( symbol );
    }
}
