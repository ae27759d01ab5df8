// Stand-in for uSequencer (WellFired): the attributes that name an event in the sequencer editor's menu.
using System;

namespace WellFired
{
	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerEventAttribute : Attribute
	{
		public USequencerEventAttribute(string pEventPath)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerFriendlyNameAttribute : Attribute
	{
		public USequencerFriendlyNameAttribute(string pFriendlyName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class USequencerEventHideDurationAttribute : Attribute
	{
	}
}
