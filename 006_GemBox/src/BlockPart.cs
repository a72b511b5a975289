internal sealed partial class BlockPart : OwnedNode<BlockPart> {
	/// <summary>
	/// Null body and key arguments are replaced by fresh empty instances before they are stored; a
	/// null index is stored as it is.
	/// </summary>
	public BlockPart(ElementKey key, fry body, global::System.Nullable<int> index) {
		// This is computed from the argument before the fallback on the next line, so asen is
		// false when no body was passed, even though a fresh fry is still stored.
		asen = body != null;
		ases(body  ?? new fry());
		aseu(key  ?? new ElementKey());
		asew(index);
	}

	[global::System.Serializable]
	private sealed partial class BlockPartMarker {
		static BlockPartMarker() {
			asex = new BlockPart.BlockPartMarker();
		}

		public BlockPartMarker() {
		}
	}

	private sealed class BlockPartHelper {
		public BlockPartHelper() {
		}
	}
}
