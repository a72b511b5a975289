/*
 * Enumerates the nodes that sit exactly at one depth under a reader, skipping anything deeper and
 * ending for good once the reader moves above that depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal struct SubtreeEnumerator : IEnumerator<ElementReader2> {
	private AttributeSource reader;
	private readonly int depth;
	private readonly bool includeOther;

	public SubtreeEnumerator(AttributeSource reader, int depth, bool includeOther = false) {
		this.reader = reader;
		this.depth = depth;
		this.includeOther = includeOther;
	}

	/// <summary>
	/// Each read of Current builds a new ElementReader2 over the same shared reader, so it reflects
	/// wherever MoveNext last stopped.
	/// </summary>
	public ElementReader2 Current => new ElementReader2(reader);
	object IEnumerator.Current => Current;

	/// <summary>
	/// Yields elements at the given depth, or other nodes accepted by asze when includeOther is
	/// set; at the first shallower node it calls aszg and drops the reader, so every later call
	/// returns false.
	/// </summary>
	public bool MoveNext() {
		while (reader != null && reader.aszi()) {
			var depthDifference = reader.aszb() - depth;

			if (depthDifference == 0) {
				if (reader.asza() == XmlNodeType.Element || includeOther && reader.asze()) {
					return true;
				}
			} else if (depthDifference < 0) {
				reader.aszg();
				reader = null;
				break;
			}
		}

		return false;
	}

	public void Dispose() { }
	public void Reset() => throw new NotSupportedException();
}
