using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;

namespace GemBox.Drawing.Text.Formatting
{
	/// <summary>
	/// Represents glyphs that use the same font and have the same &#8220;grapheme&#8221; direction.
	/// The &#8220;grapheme&#8221; direction is determined by reordering bidirectional characters according to Unicode Bidirectional Algorithm.
	/// </summary>
	readonly struct GlyphRun
	{
		/// <summary>
		/// Gets the properties.
		/// </summary>
		public GlyphRunProperties Properties { get; }

		/// <summary>
		/// The buffer that contains glyph data.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly GlyphRunBuffer buffer;

		// Buffer ranges.

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int offsetToFirstChar;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int charCount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int offsetToFirstGlyph;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int glyphCount;

		/// <summary>
		/// The run does not copy its data. It is a window over buffer's char range and glyph range,
		/// and it stays valid only while the buffer keeps that data.
		/// </summary>
		internal GlyphRun(GlyphRunProperties properties, int offsetToFirstChar, int charCount, int offsetToFirstGlyph, int glyphCount, GlyphRunBuffer buffer)
		{
			this.Properties = properties;
			this.offsetToFirstChar = offsetToFirstChar;
			this.charCount = charCount;
			this.offsetToFirstGlyph = offsetToFirstGlyph;
			this.glyphCount = glyphCount;
			this.buffer = buffer;
		}

		/// <summary>
		/// Gets the size of the glyph run.
		/// </summary>
		public GlyphRunSize Size => new GlyphRunSize(this.charCount, this.glyphCount);

		/// <summary>
		/// Gets all cluster sizes of the glyph run.
		/// </summary>
		public ClusterEnumerator ClusterSizes => new ClusterEnumerator(this);

		/// <summary>
		/// Gets all cluster sizes of the glyph run in a reversed enumeration order compared to enumeration by <see cref="ClusterSizes"/>.
		/// </summary>
		public ReversedClusterEnumerator ReversedClusterSizes => new ReversedClusterEnumerator(this);

		/// <summary>
		/// Gets characters of the glyph run, as an <see cref="ArrayListSegment{T}"/>.
		/// </summary>
		public ArrayListSegment<char> Characters => this.buffer.GetCharacters(this.offsetToFirstChar, this.charCount);

		ArrayListSegment<int> ClusterMap => this.buffer.GetClusterMap(this.offsetToFirstChar, this.charCount);


		/// <summary>
		/// Gets glyph indices of the glyph run, as an <see cref="ArrayListSegment{T}"/>.
		/// </summary>
		public ArrayListSegment<int> Indices => this.buffer.GetIndices(this.offsetToFirstGlyph, this.glyphCount);

		/// <summary>
		/// Gets glyph advances of the glyph run, as an <see cref="ArrayListSegment{T}"/>.
		/// </summary>
		public ArrayListSegment<int> Advances => this.buffer.GetAdvances(this.offsetToFirstGlyph, this.glyphCount);

		/// <summary>
		/// Gets glyph offsets of the glyph run, as an <see cref="ArrayListSegment{T}"/>.
		/// </summary>
		public ArrayListSegment<GlyphOffset> Offsets => this.buffer.GetOffsets(this.offsetToFirstGlyph, this.glyphCount);

		/// <summary>
		/// Gets the glyph flags of the glyph run, as an <see cref="ArrayListSegment{T}"/>.
		/// </summary>
		internal ArrayListSegment<GlyphFlags> Flags => this.buffer.GetFlags(this.offsetToFirstGlyph, this.glyphCount);

		/// <summary>
		/// Gets the glyph run advance.
		/// </summary>
		internal double Advance => this.buffer.GetAdvance(this.offsetToFirstGlyph, this.glyphCount) * this.Properties.Font.Scale;

		internal int GetGlyphOffset(int charOffset)
		{
			// The cluster map stores absolute buffer glyph indices, so the run's glyph start is
			// subtracted.
			return this.ClusterMap[charOffset] - this.offsetToFirstGlyph;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return new string(this.Characters.ToArray());
		}

		/// <summary>
		/// Only runs that are adjacent in the same buffer and have equal properties can merge.
		/// Merging just widens the window.
		/// </summary>
		internal bool CanAppend(ref GlyphRun value)
		{
			return
				value.Properties == this.Properties &&
				value.buffer == this.buffer &&
				value.offsetToFirstChar == this.offsetToFirstChar + this.charCount &&
				value.offsetToFirstGlyph == this.offsetToFirstGlyph + this.glyphCount;
		}

		internal GlyphRun Append(ref GlyphRun value)
		{
			return new GlyphRun(this.Properties, this.offsetToFirstChar, this.charCount + value.charCount, this.offsetToFirstGlyph, this.glyphCount + value.glyphCount, this.buffer);
		}

		/// <summary>
		/// Gets the <paramref name="count"/> amount of glyph advances starting from the specified <paramref name="index"/> in the glyph run.
		/// </summary>
		internal double GetAdvance(int index, int count)
		{
			double scale = this.Properties.Font.Scale;
			int start = this.offsetToFirstGlyph + index;

			return this.buffer.GetAdvance(start, count) * scale;
		}

		/// <summary>
		/// Increments the <paramref name="count"/> amount of glyph advances starting from the specified <paramref name="index"/> in the glyph run.
		/// </summary>
		internal void IncrementAdvance(int index, int count, double value)
		{
			// Round to ensure glyph advance is an integer unit.
			double scale = this.Properties.Font.Scale;
			int start = this.offsetToFirstGlyph + index;

			// The buffer stores integer font units, so the value is scaled back and rounded. With
			// a scale of 0.01, 1.234 becomes 123.
			this.buffer.IncrementAdvance(start, count, NumberUtility.Round(value / scale));
		}

		/// <summary>
		/// Increments the <paramref name="count"/> amount of glyph offsets starting from the specified <paramref name="index"/> in the glyph run.
		/// </summary>
		internal void IncrementOffset(int index, int count, double valueX, double valueY)
		{
			// Round to ensure glyph offset is an integer unit.
			double scale = this.Properties.Font.Scale;
			int start = this.offsetToFirstGlyph + index;

			this.buffer.IncrementOffset(start, count, NumberUtility.Round(valueX / scale), NumberUtility.Round(valueY / scale));
		}

		internal GlyphRun Slice(int charStart, int charLength, int glyphStart, int glyphLength)
		{
			return new GlyphRun(this.Properties, this.offsetToFirstChar + charStart, charLength, this.offsetToFirstGlyph + glyphStart, glyphLength, this.buffer);
		}


		/// <summary>
		/// Yields clusters in logical order as (charCount, glyphCount) pairs. A cluster is a
		/// maximal group of consecutive chars that share one cluster-map value. This assumes map
		/// values never decrease.
		/// </summary>
		public struct ClusterEnumerator : IEnumerable<GlyphRunSize>, IEnumerator<GlyphRunSize>
		{
			readonly ArrayListSegment<int> clusterMap;
			readonly int offsetToAfterLastGlyph;

			GlyphRunSize current;
			int nextClusterIndex;

			internal ClusterEnumerator(GlyphRun glyphRun)
			{
				this.clusterMap = glyphRun.ClusterMap;
				this.offsetToAfterLastGlyph = glyphRun.offsetToFirstGlyph + glyphRun.glyphCount;

				this.current = default;
				this.nextClusterIndex = 0;
			}

			/// <inheritdoc/>
			public ClusterEnumerator GetEnumerator() => this;

			#region "Explicit interface implementation"

			/// <inheritdoc/>
			readonly IEnumerator<GlyphRunSize> IEnumerable<GlyphRunSize>.GetEnumerator() => this;
			/// <inheritdoc/>
			readonly IEnumerator IEnumerable.GetEnumerator() => this;

			/// <inheritdoc/>
			public GlyphRunSize Current => this.current;
			/// <inheritdoc/>
			readonly object IEnumerator.Current => this.Current;

			#endregion

			/// <inheritdoc/>
			public bool MoveNext()
			{
				int index = this.nextClusterIndex;

				if (index < this.clusterMap.Count)
				{
					int charCount = 1;

					// Valid default as there can't be more than totalGlyphCount glyphs.
					int glyphCount = 1;

					int startMapValue = this.clusterMap[this.nextClusterIndex++];

					while (this.nextClusterIndex < this.clusterMap.Count)
					{
						int currentMapValue = this.clusterMap[this.nextClusterIndex];

						if (currentMapValue == startMapValue)
							charCount++;
						else
						{
							// The glyph count is the gap to the next cluster's first glyph. For
							// example, the map 5,5,7 gives (2,2) and then (1, end−7).
							glyphCount = (currentMapValue - startMapValue);
							this.current = new GlyphRunSize(charCount, glyphCount);
							return true;
						}

						this.nextClusterIndex++;
					}

					// The last cluster extends to the run's last glyph.
					glyphCount = this.offsetToAfterLastGlyph - startMapValue;
					this.current = new GlyphRunSize(charCount, glyphCount);
					return true;
				}

				this.current = default;
				return false;
			}

			/// <inheritdoc/>
			void IEnumerator.Reset()
			{
				this.current = default;
				this.nextClusterIndex = 0;
			}

			/// <inheritdoc/>
			void System.IDisposable.Dispose() { }
		}

		/// <summary>
		/// Yields the same clusters as ClusterEnumerator from last to first.
		/// previousClusterMapValue holds the first glyph of the cluster yielded before, which ends
		/// the current one.
		/// </summary>
		public struct ReversedClusterEnumerator : IEnumerable<GlyphRunSize>, IEnumerator<GlyphRunSize>
		{
			readonly ArrayListSegment<int> clusterMap;
			readonly int offsetToAfterLastGlyph;

			GlyphRunSize current;
			int nextClusterIndex;
			int previousClusterMapValue;

			internal ReversedClusterEnumerator(GlyphRun glyphRun)
			{
				this.clusterMap = glyphRun.ClusterMap;
				this.offsetToAfterLastGlyph = glyphRun.offsetToFirstGlyph + glyphRun.glyphCount;

				this.current = default;
				this.nextClusterIndex = this.clusterMap.Count - 1;
				this.previousClusterMapValue = this.offsetToAfterLastGlyph;
			}

			/// <inheritdoc/>
			public ReversedClusterEnumerator GetEnumerator() => this;

			#region "Explicit interface implementation"

			/// <inheritdoc/>
			readonly IEnumerator<GlyphRunSize> IEnumerable<GlyphRunSize>.GetEnumerator() => this;
			/// <inheritdoc/>
			readonly IEnumerator IEnumerable.GetEnumerator() => this;

			/// <inheritdoc/>
			public GlyphRunSize Current => this.current;
			/// <inheritdoc/>
			readonly object IEnumerator.Current => this.Current;

			#endregion

			/// <inheritdoc/>
			public bool MoveNext()
			{
				if (this.nextClusterIndex >= 0)
				{
					int charCount = 1;
					int glyphCount = 1;
					int startMapValue = this.clusterMap[this.nextClusterIndex--];

					while (this.nextClusterIndex >= 0)
					{
						int previousMapValue = this.clusterMap[this.nextClusterIndex];

						if (previousMapValue == startMapValue)
							charCount++;
						else
						{
							// For example, with the map 5,5,7 and the end at 9, this yields (1,2)
							// and then (2,2).
							glyphCount = (this.previousClusterMapValue - startMapValue);
							this.current = new GlyphRunSize(charCount, glyphCount);
							this.previousClusterMapValue = startMapValue;

							return true;
						}

						this.nextClusterIndex--;
					}

					glyphCount = (this.previousClusterMapValue - startMapValue);
					this.current = new GlyphRunSize(charCount, glyphCount);
					this.previousClusterMapValue = startMapValue;

					return true;
				}

				this.current = default;
				return false;
			}

			/// <inheritdoc/>
			void IEnumerator.Reset()
			{
				this.current = default;
				this.nextClusterIndex = this.clusterMap.Count - 1;
				this.previousClusterMapValue = this.offsetToAfterLastGlyph;
			}

			/// <inheritdoc/>
			void System.IDisposable.Dispose() { }
		}
	}
}
