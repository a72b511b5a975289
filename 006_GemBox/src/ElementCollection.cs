internal sealed partial class ElementCollection : mb {
	private sealed partial class ElementRange {

		/// <summary>
		/// Records the owning collection and a position in it; the index is not range-checked here.
		/// </summary>
		public ElementRange(ElementCollection owner, int index) {
			akmc = owner;
			akmd = index;
		}

		[global::System.Serializable]
		internal sealed partial class EmptyElementFactory {
			/// <summary>
			/// Fills akmf once, before the type is first used.
			/// </summary>
			static EmptyElementFactory() {
				akmf = new ElementCollection.ElementRange.EmptyElementFactory();
			}

			public EmptyElementFactory() {
			}
		}

		[global::System.Serializable]
		internal sealed partial class CachedSelector<T0> {
			/// <summary>
			/// This runs once per closed type, so each T0 gets its own akmo instance.
			/// </summary>
			static CachedSelector() {
				CachedSelector<T0>.akmo = new CachedSelector<T0>();
			}

			public CachedSelector() {
			}

			/// <summary>
			/// Returns the ElementKey that oio() reports for the item.
			/// </summary>
			internal ElementKey SelectKey(aeh item) {
				return item.oio();
			}
		}

		[global::System.Serializable]
		internal sealed partial class CachedSectionSelector<T0> {
			/// <summary>
			/// As with CachedSelector, each closed T0 gets its own akmr instance.
			/// </summary>
			static CachedSectionSelector() {
				CachedSectionSelector<T0>.akmr = new CachedSectionSelector<T0>();
			}

			public CachedSectionSelector() {
			}

			/// <summary>
			/// Returns the fry body that oiq() reports for the item.
			/// </summary>
			internal fry SelectSectionBody(aeh item) {
				return item.oiq();
			}
		}

		internal sealed class ElementHelperOne {
			public ElementHelperOne() {
			}
		}

		internal sealed class ElementHelperTwo {
			public ElementHelperTwo() {
			}
		}
	}
}
