/*
 * Holds time slots and returns the first slot containing a given moment, or the current local time
 * by default.
 */
using System;
using System.Collections.Generic;

public sealed class ScheduleList : List<TimeSlot>
{
	public TimeSlot FindSlot(DateTime time)
	{
		foreach (TimeSlot slot in this)
		{
			// Both ends are inclusive, and with overlapping slots the earliest slot in list order
			// wins.
			if (time >= slot.Start && time <= slot.End)
			{
				return slot;
			}
		}
		return null;
	}

	public TimeSlot FindCurrentSlot()
	{
		return FindSlot(DateTime.Now);
	}
}
