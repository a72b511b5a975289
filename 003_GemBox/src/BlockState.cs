/*
 * Keeps the layout state of one block: an ordered list of PageLayout3 entries, plus open and
 * restricted flags that answer the capability queries overridden from CapabilityBase. Entries are
 * appended, merged from another BlockState, or replaced and removed at the tail, so several edits
 * act only on the newest entry. The remaining fields are plain get/set slots that this class never
 * reads itself.
 */
using System.Collections.Generic;

internal sealed class BlockState : CapabilityBase {

	public bool OpenStart;
	public bool OpenEnd;
	public bool Restricted;
	public bool Flagged;
	public bool Dirty;
	List<PageLayout3> entries = new List<PageLayout3>();
	PageKey owner;
	int level;
	Shape anchor;
	double weight;
	IDictionary<fgz, DrawItem> mapping;
	Shape tail;

	public BlockState() {}


	public PageKey GetOwner() {

		return this.owner;
	}

	public void SetOwner(PageKey value) {

		this.owner = value;
	}

	public int GetLevel() {

		return this.level;
	}

	public void SetLevel(int value) {

		this.level = value;
	}

	public Shape GetAnchor() {

		return this.anchor;
	}

	public void SetAnchor(Shape value) {

		this.anchor = value;
	}

	public double GetWeight() {

		return this.weight;
	}

	public void SetWeight(double value) {

		this.weight = value;
	}

	public IDictionary<fgz, DrawItem> Mapping {get => this.mapping; set => this.mapping = value;}

	public Shape GetTail() {

		return this.tail;
	}

	public void SetTail(Shape value) {

		this.tail = value;
	}


	public override bool __n94c04056add05fbed89f464a() {

		return this.OpenStart;
	}

	public override bool IsClosed() {

		return this.OpenEnd;
	}

	public override bool IsComplete() {

		// True only when both OpenStart (through __n94c04056add05fbed89f464a) and OpenEnd (through
		// IsClosed) are set.
		return this.__n94c04056add05fbed89f464a() && this.IsClosed();
	}

	public override bool __n0ad7e8c5fffeb7cac77ed18c() {

		// When Restricted, this is true if the block is complete, or if OpenStart is set and there
		// are at least two entries. When not restricted, it simply mirrors OpenStart.
		return this.Restricted ? this.IsComplete() || this.__n94c04056add05fbed89f464a() && this.entries.Count >= 2 : this.__n94c04056add05fbed89f464a();
	}

	/// <summary>
	/// Requires IsClosed first. Unrestricted blocks then pass at once. Restricted ones pass when
	/// complete, when they hold two or more entries, or when their single entry's apqa is not a
	/// CharsetDetector, and a null apqa also counts as not one.
	/// </summary>
	public override bool CanCollapse() {
		if (!this.IsClosed()) {
			return false;
		}

		if (!this.Restricted) {
			return true;
		}

		if (this.IsComplete()) {
			return true;
		}

		if (this.entries.Count >= 2) {
			return true;
		}

		if (this.entries.Count == 1 && !(this.entries[0].apqa is CharsetDetector)) {
			return true;
		}

		return false;
	}

	public override bool IsEmpty() {

		return this.entries.Count == 0;
	}

	public override bool IsMarked() {

		return this.Flagged;
	}

	public int EntryCount() {

		return this.entries.Count;
	}

	public PageLayout3 GetEntry(int index) {

		return this.entries[index];
	}

	public PageLayout3 FindLast(bool requireSource) {
		// Walks from the newest entry backwards. With requireSource, entries whose apqa is null
		// are skipped. An empty list or no match returns the default PageLayout3.
		for (int i = this.EntryCount()-1; i >= 0; i--) {
			PageLayout3 v = this.entries[i];
			if (requireSource == false || v.apqa != null) {
				return v;
			}
		}

		return default;
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException when the list is empty, as ReplaceLast and RemoveLast
	/// also do.
	/// </summary>
	public PageLayout3 First() {

		return this.entries[0];
	}

	public void Append(PageLayout3 entry) {

		this.entries.Add(entry);
	}

	public void ReplaceLast(Interval scheme) {
		int i = this.entries.Count - 1;

		PageLayout3 v = this.entries[i];
		// Builds a new PageLayout3 that copies every field of the last entry except the scheme,
		// which becomes the given one.
		this.entries[i] = new PageLayout3(v.apqa, v.apqb, v.OriginX, v.OriginY, v.SheetIndex, scheme, v.Items, v.IsVisible, v.apqj, v.IsLocked);
	}

	public void RemoveLast() {

		this.entries.RemoveAt(this.entries.Count-1);
	}

	public void AppendFrom(CapabilityBase other) {

		// The cast throws InvalidCastException when other is a different CapabilityBase subtype.
		var state = (BlockState)other;
		this.entries.AddRange(state.entries);
	}

	public double MaxDepth() {
		// Starting at 0 means an empty list, or entries whose OriginY values are all negative,
		// yield 0.
		double d = 0d;
		for (int i = 0; i < this.entries.Count; i++) {
			var v = this.entries[i];
			if (v.OriginY > d) {
				d = v.OriginY;
			}
		}

		return d;
	}

	public void SetRange(double start, double end) {

		this.bwem(start);
		this.bweo(end);
	}

	public void ClampLastEntry(List<DrawItem> items) {
		// Acts only on the newest entry whose apqa is non-null, and returns after rebuilding it.
		for (int i = this.entries.Count-1; i >= 0; i--) {
			PageLayout3 entry = this.entries[i];
			if (entry.apqa != null) {
				var cell = entry.apqb;
				// Starting from apqb, follows afel() while the cell passes
				// __n3dc74a86970d744070fd1df5. The walk stops early at the first cell that some
				// item's trn() returns.
				for (; cell != null && cell.__n3dc74a86970d744070fd1df5(); cell = cell.afel()) {
					bool found = false;

					for (int j = items.Count-1; j >= 0; j--) {
						if (items[j].trn() == cell) {
							found = true;
							break;
						}
					}
					if (found) {
						break;
					}
				}
				// The entry keeps the cell where the walk stopped, or apqa when the walk ran off
				// the end to null.
				this.entries[i] = new PageLayout3(entry.apqa, cell ?? entry.apqa, entry.OriginX, entry.OriginY, entry.SheetIndex, entry.Scheme, entry.Items, entry.IsVisible, entry.apqj, entry.IsLocked);
				return;
			}
		}
	}
}
