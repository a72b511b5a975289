/*
 * A position on an audio CD: a 1-based track number and a non-negative time, ordered by track
 * first and then by time. The track is stored zero-based and shifted back on read, so
 * default(AudioCDTime) reads as track 1, time 0.
 */
using System;
using System.Diagnostics;

namespace GemBox.Presentation.Media
{
	public struct AudioCDTime : IComparable<AudioCDTime>, IEquatable<AudioCDTime>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int track;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int time;

		public AudioCDTime(int track)
			: this(track, 0)
		{
		}

		public AudioCDTime(int track, int time)
		{
			// Track must be at least 1 and time at least 0. For example, new AudioCDTime(3, 20)
			// stores 2 and Track returns 3.
			if (track < 1)
				throw new ArgumentOutOfRangeException(LocalizedText.Get(-1326448368), StringJoiner.ValueMustBeAtLeast(1));

			if (time < 0)
				throw new ArgumentOutOfRangeException(LocalizedText.Get(-1326448377), StringJoiner.ValueMustBeAtLeast(0));

			this.track = track - 1;
			this.time = time;
		}

		public readonly int Time => this.time;

		public int Track => this.track + 1;

		public int CompareTo(AudioCDTime other)
		{
			// Time is compared only when tracks are equal, so (2, 90) sorts before (3, 0).
			var trackCompareTo = this.track - other.track;
			if (trackCompareTo < 0)
				return -1;

			if (trackCompareTo > 0)
				return 1;

			return Math.Sign(this.Time - other.Time);
		}

		/// <summary>
		/// Equality uses the same two values as GetHashCode, which keeps equal values hashing
		/// alike.
		/// </summary>
		public bool Equals(AudioCDTime other) => (this.track == other.track) && (this.Time == other.Time);

		public override bool Equals(object? obj) => obj is AudioCDTime other && this.Equals(other);

		public override int GetHashCode() => HashCode.Combine(this.track, this.Time);

		public override string ToString() => string.Format(null, LocalizedText.Get(-1326448374), this.Track, this.Time);

		public static bool operator ==(AudioCDTime first, AudioCDTime second) => first.Equals(second);

		public static bool operator !=(AudioCDTime first, AudioCDTime second) => !(first == second);

		public static bool operator <(AudioCDTime first, AudioCDTime second) => first.CompareTo(second) < 0;

		public static bool operator <=(AudioCDTime first, AudioCDTime second) => first.CompareTo(second) <= 0;

		public static bool operator >(AudioCDTime first, AudioCDTime second) => first.CompareTo(second) > 0;

		public static bool operator >=(AudioCDTime first, AudioCDTime second) => first.CompareTo(second) >= 0;
	}
}
