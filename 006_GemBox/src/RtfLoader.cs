internal sealed partial class RtfLoader : bmy {
	/// <summary>
	/// Everything except atpx is handed to bmy; each loader starts with its own fresh dle in atpx.
	/// </summary>
	public RtfLoader(vm reader, GemBox.Document.DocumentModel document, GemBox.Document.RtfLoadOptions options) : base(reader, document, options) {
		atpx = new dle();
	}

	[global::System.Serializable]
	private sealed partial class RtfLoaderMarker {
		/// <summary>
		/// Fills atub once, before the marker type is first used.
		/// </summary>
		static RtfLoaderMarker() {
			atub = new RtfLoader.RtfLoaderMarker();
		}

		public RtfLoaderMarker() {
		}
	}

	/// <summary>
	/// This helper and each of the other nested RtfHelper classes here have no members beyond a
	/// public parameterless constructor.
	/// </summary>
	private sealed class RtfHelperH {
		public RtfHelperH() {
		}
	}

	private sealed class RtfHelperI {
		public RtfHelperI() {
		}
	}

	private sealed class RtfHelperJ {
		public RtfHelperJ() {
		}
	}

	private sealed class RtfHelperK {
		public RtfHelperK() {
		}
	}

	private sealed class RtfHelperL {
		public RtfHelperL() {
		}
	}

	private sealed class RtfHelperM {
		public RtfHelperM() {
		}
	}

	private sealed class RtfHelperN {
		public RtfHelperN() {
		}
	}

	private sealed class RtfHelperO {
		public RtfHelperO() {
		}
	}

	private sealed class RtfHelperP {
		public RtfHelperP() {
		}
	}

	private sealed class RtfHelperQ {
		public RtfHelperQ() {
		}
	}

	private sealed partial class RtfStyleState {

		/// <summary>
		/// Chains to the full constructor with a null listId and isList set to false.
		/// </summary>
		public RtfStyleState(GemBox.Document.Style style, global::System.Nullable<int> level) : this(style, level, default(global::System.Nullable<int>), false) {
		}

		/// <summary>
		/// Stores the four values in order through atyl, atyn, atyp and atyr; null values are
		/// passed on unchanged.
		/// </summary>
		public RtfStyleState(GemBox.Document.Style style, global::System.Nullable<int> level, global::System.Nullable<int> listId, bool isList) {
			atyl(style);
			atyn(level);
			atyp(listId);
			atyr(isList);
		}
	}

	private sealed class RtfHelperS {
		public RtfHelperS() {
		}
	}

	private sealed class RtfHelperT {
		public RtfHelperT() {
		}
	}

	private sealed class RtfHelperU {
		public RtfHelperU() {
		}
	}

	private sealed class RtfHelperV {
		public RtfHelperV() {
		}
	}

	private sealed class RtfHelperW {
		public RtfHelperW() {
		}
	}

	private sealed class RtfHelperX {
		public RtfHelperX() {
		}
	}

	private sealed class RtfHelperY {
		public RtfHelperY() {
		}
	}
}
