/// <summary>
/// Says whether something occurs multiple times, exactly, or at least a given number of times.
/// </summary>
internal enum OccurrenceRule
{
	Multiple,
	Exactly,
	AtLeast
}
