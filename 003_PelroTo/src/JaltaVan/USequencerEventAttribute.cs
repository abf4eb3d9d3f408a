/*
 * Attribute holding an event path string, set through the constructor and exposed read-only as
 * EventPath.
 */
using System;

namespace JaltaVan
{
	public class USequencerEventAttribute : Attribute
	{
		string eventPath = null;
		
		public USequencerEventAttribute(string myEventPath)
		{
			eventPath = myEventPath;
		}
		
		public string EventPath
		{
			get
			{
				return eventPath;
			}
		}
	}
}
