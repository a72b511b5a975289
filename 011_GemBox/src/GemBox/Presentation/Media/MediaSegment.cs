/*
 * A mutable start and end pair of TimeOffset values used for trim and fade; Clone copies both ends
 * into a new segment.
 */
using System.Diagnostics;

namespace GemBox.Presentation.Media
{
	public sealed class MediaSegment
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TimeOffset start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TimeOffset end;

		internal MediaSegment()
		{
		}

		public TimeOffset Start { get => this.start; set => this.start = value; }

		public TimeOffset End { get => this.end; set => this.end = value; }

		internal MediaSegment Clone() => new()
		{
			Start = this.Start,
			End = this.End,
		};
	}
}
