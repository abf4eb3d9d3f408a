/*
 * Attribute carrying a friendly display name, fixed by its constructor and read back through
 * FriendlyName.
 */
using System;

namespace JaltaVan
{
	public class USequencerFriendlyNameAttribute : Attribute
	{
		string friendlyName = null;
		
		public USequencerFriendlyNameAttribute(string myFriendlyName)
		{
			friendlyName = myFriendlyName;
		}
		
		public string FriendlyName
		{
			get
			{
				return friendlyName;
			}
		}
	}
}
