using System;

/// <summary>
/// Immutable span of time; both ends are set once in the constructor.
/// </summary>
public sealed class TimeSlot
{
	public readonly DateTime Start;

	public readonly DateTime End;

	public TimeSlot(DateTime start, DateTime end)
	{
		Start = start;
		End = end;
	}
}
