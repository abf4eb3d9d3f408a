/*
 * Static serializer entry point that pairs with the deserializer. Serialize takes a sequencer and
 * an optional Table handler and yields a string.
 */
using System;
using UnityEngine;
using Ionic.Zlib;
using Common;
using UniLuax;
using static UniLuax.LuaTinker;

namespace JaltaVan
{
	public static class USSequencer_Serializer
	{
		public static void Ensure()
		{
		}

		public static string Serialize(USSequencer seq, Action<Table> externalDataHandler = null)
		{	
			return String.Empty;
		}
	}
}
