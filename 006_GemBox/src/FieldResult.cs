internal sealed partial class FieldResult {
	internal FieldResult(GemBox.Document.Field field, ElementCollection elements, int index, global::System.Nullable<int> value) {
		// When a value is present, a copy over the same akli is built so the caller's array keeps
		// its entries. An index outside the array leaves the copy unchanged.
		if (value.HasValue) {
			beo[] original = elements.aklj;
			elements = new ElementCollection(elements.akli);
			for (global::System.Int32 i = 0; i < original.Length; ++i) {
				elements.aklj[i] = original[i];
			}

			if (index >= 0 && index < elements.aklj.Length) {
				ref beo entry = ref elements.aklj[index];
				// The new beo keeps only vzr, which is null for an empty slot, so the old entry
				// object is not altered.
				entry = new beo() { vzr = entry?.vzr };
				entry.vzq = value;
			}
		}

		asrb = field;
		ftq result = new ftq();
		result.bepd(elements);
		result.bepb(new global::System.Nullable<global::System.Int32>(index));
		result.axmj(((ElementCollection) elements).akli.bhop);
		asrc = result;
		asrc.adda();
	}
}
