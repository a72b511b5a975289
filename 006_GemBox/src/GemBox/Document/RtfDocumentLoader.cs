/*
 * Builds a loader over an RtfSource, a DocumentModel and RtfLoadOptions by handing all three to
 * RtfLoaderBase and then giving itself a new jiw in amdx. It also nests empty reader-state
 * classes, a StyleSpec that bundles a style with optional integers and a flag, and an
 * InstanceHolder that creates one shared instance of itself.
 */
namespace GemBox.Document
{
	using System;
	using System.Buffers;
	using System.Runtime;

	#region Internal Classes
	internal sealed partial class RtfDocumentLoader : GemBox.Document.RtfLoaderBase
	{
		/// <summary>
		/// The base constructor runs first with the three arguments, so amdx is assigned only after
		/// it returns.
		/// </summary>
		public RtfDocumentLoader(GemBox.Document.RtfSource source, GemBox.Document.DocumentModel document, GemBox.Document.RtfLoadOptions options) : base(source, document, options)
		{
			this.amdx = new GemBox.Document.jiw();
		}

		/// <summary>
		/// None of the RtfReaderState classes is partial, and each declares only an empty
		/// parameterless constructor, so its instances hold no data.
		/// </summary>
		private sealed class RtfReaderStateOne
		{
			public RtfReaderStateOne() : base()
			{
			}
		}

		private sealed class RtfReaderStateTwo
		{
			public RtfReaderStateTwo() : base()
			{
			}
		}

		private sealed class RtfReaderStateThree
		{
			public RtfReaderStateThree() : base()
			{
			}
		}

		private sealed class RtfReaderStateFour
		{
			public RtfReaderStateFour() : base()
			{
			}
		}

		private sealed class RtfReaderStateFive
		{
			public RtfReaderStateFive() : base()
			{
			}
		}

		private sealed class RtfReaderStateSix
		{
			public RtfReaderStateSix() : base()
			{
			}
		}

		private sealed class RtfReaderStateSeven
		{
			public RtfReaderStateSeven() : base()
			{
			}
		}

		private sealed class RtfReaderStateEight
		{
			public RtfReaderStateEight() : base()
			{
			}
		}

		private sealed class RtfReaderStateNine
		{
			public RtfReaderStateNine() : base()
			{
			}
		}

		private sealed class RtfReaderStateTen
		{
			public RtfReaderStateTen() : base()
			{
			}
		}

		private sealed class RtfReaderStateEleven
		{
			public RtfReaderStateEleven() : base()
			{
			}
		}

		private sealed class RtfReaderStateTwelve
		{
			public RtfReaderStateTwelve() : base()
			{
			}
		}

		private sealed class RtfReaderStateThirteen
		{
			public RtfReaderStateThirteen() : base()
			{
			}
		}

		private sealed class RtfReaderStateFourteen
		{
			public RtfReaderStateFourteen() : base()
			{
			}
		}

		private sealed class RtfReaderStateFifteen
		{
			public RtfReaderStateFifteen() : base()
			{
			}
		}

		private sealed class RtfReaderStateSixteen
		{
			public RtfReaderStateSixteen() : base()
			{
			}
		}
		private sealed partial class StyleSpec
		{
			/// <summary>
			/// Chains to the full constructor with a null extraValue and a false flag, so
			/// StyleSpec(s, 3) matches StyleSpec(s, 3, null, false).
			/// </summary>
			public StyleSpec(GemBox.Document.Style style, System.Nullable<System.Int32> value) : this(style, value, default(System.Nullable<System.Int32>), default(System.Boolean))
			{
			}

			/// <summary>
			/// Each argument is passed on in order, with amoa overloads picked by type; extraValue
			/// shares its type with value, so it goes through amob instead.
			/// </summary>
			public StyleSpec(GemBox.Document.Style style, System.Nullable<System.Int32> value, System.Nullable<System.Int32> extraValue, System.Boolean flag) : base()
			{
				this.amoa(style);
				this.amoa(value);
				this.amob(extraValue);
				this.amoa(flag);
			}
		}

		[System.SerializableAttribute()]
		private sealed partial class InstanceHolder
		{
			/// <summary>
			/// The runtime runs this type initializer once, before the type is first used, so amoe
			/// holds a single instance.
			/// </summary>
			static InstanceHolder()
			{
				GemBox.Document.RtfDocumentLoader.InstanceHolder.amoe = new GemBox.Document.RtfDocumentLoader.InstanceHolder();
			}

			public InstanceHolder() : base()
			{
			}
		}

		private sealed class RtfReaderStateEighteen
		{
			public RtfReaderStateEighteen() : base()
			{
			}
		}

		private sealed class RtfReaderStateNineteen
		{
			public RtfReaderStateNineteen() : base()
			{
			}
		}
	}
	#endregion
}
