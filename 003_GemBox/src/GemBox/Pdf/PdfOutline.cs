using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Diagnostics;

namespace GemBox.Pdf
{
	internal sealed class PdfOutline : PdfObject, IPdfActionProvider, IPdfDestinationOrActionsProvider
	{
		#region Static

		/// <summary>Gets the required Title entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo TitleEntryInfo
			= new PdfDictionaryEntryInfo("Title", PdfValueTypes.String, 376, PdfVersion.PDF_1_0, PdfValueOptions.Required);

		/// <summary>Creates a new instance of the <see cref="PdfOutline"/> class.</summary>
		internal static PdfOutline Create()
		{
			var outline = new PdfOutline(PdfDictionary.Create());
			// Initialize runs after construction so the new dictionary is already attached to this
			// wrapper.
			outline.Initialize();

			return outline;
		}

		#endregion

		#region Instance

		#region Fields

		/// <summary>Gets the Parent entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ParentEntryInfo
			= new PdfDictionaryEntryInfo("Parent", PdfValueTypes.Dictionary, 376, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);
		/// <summary>Gets the additional Prev entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PrevEntryInfo
			= new PdfDictionaryEntryInfo("Prev", PdfValueTypes.Dictionary, 376, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);
		/// <summary>Gets the additional Next entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NextEntryInfo
			= new PdfDictionaryEntryInfo("Next", PdfValueTypes.Dictionary, 376, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);
		/// <summary>Gets the additional Dest entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DestEntryInfo
			= new PdfDictionaryEntryInfo("Dest", PdfValueTypes.Name | PdfValueTypes.String | PdfValueTypes.Array, 377, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		/// <summary>Gets the additional A entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo AEntryInfo
			= new PdfDictionaryEntryInfo("A", PdfValueTypes.Dictionary, 377, PdfVersion.PDF_1_1, PdfValueOptions.Optional);
		/// <summary>Gets the additional C entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo CEntryInfo
			= new PdfDictionaryEntryInfo("C", PdfValueTypes.Array, 377, PdfVersion.PDF_1_4, PdfValueOptions.Optional);
		/// <summary>Gets the additional F entry information.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FEntryInfo
			= new PdfDictionaryEntryInfo("F", PdfValueTypes.Number, 377, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		/// <summary>Stores the source dictionary.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;
		/// <summary>Stores the associated <see cref="PdfOutlineCollection"/> object.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfOutlineCollection outlines;
		/// <summary>Stores the associated <see cref="PdfActionCollection"/> object.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfActionCollection actions;

		#endregion

		#region Constructors

		static PdfOutline()
		{
			// Registering the factory lets outline dictionaries read from a file be wrapped as
			// PdfOutline objects when first accessed.
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfOutline(dictionary)));
		}

		/// <summary>Initializes a new instance of the <see cref="PdfOutline"/> class.</summary>
		private PdfOutline(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			// Attaching this wrapper means later lookups through GetOrCreateAttachedObject return
			// this same instance instead of a new one.
			this.dictionary.AttachedObject = this;
		}

		#endregion

		#region Properties

		#region ISourceItem impl

		/// <inheritdoc/>
		internal override PdfBasicCollection Source
			=> dictionary;
		/// <inheritdoc/>
		internal override PdfDictionary Dictionary
			=> dictionary;

		#endregion

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool HasOutlines
			=> PdfOutlineCollection.HasDescendants(dictionary);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionary ParentDictionary
			=> (PdfDictionary) dictionary[ParentEntryInfo];

		/// <summary>Gets the collection that contains this outline item.</summary>
		public PdfOutlineCollection ParentCollection
		{
			get
			{
				var parentDictionary = ParentDictionary;
				if (parentDictionary == null)
					return null;

				switch (parentDictionary.AttachedObject)
				{
					case PdfOutlineCollection collection:
						return collection;
					case PdfOutline outline:
						// A parent outline item exposes its children through its own Outlines
						// collection, which is the collection holding this item.
						return outline.Outlines;
					default:
						// A parent dictionary whose attached object is neither a collection nor an
						// outline is treated as an invalid tree state.
						throw new InvalidOperationException();
				}
			}
			internal set => dictionary[ParentEntryInfo] = value?.Dictionary;
		}

		/// <summary>Gets the parent outline item, or <see langword="null"/> if this is a top-level item.</summary>
		public PdfOutline Parent
			=> ParentCollection?.Parent;

		/// <summary>Gets an object that provides access to child outline items.</summary>
		public PdfOutlineCollection Outlines
		{
			get
			{
				// The collection is created lazily over this item's own dictionary, so child
				// entries live in that dictionary.
				if (outlines == null)
					outlines = new PdfOutlineCollection(dictionary);

				return outlines;
			}
		}

		/// <summary>Gets or sets the text displayed for the outline item.</summary>
		public string Title
		{
			// Title is required, so the cast assumes the entry exists. A missing title makes this
			// throw.
			get => ((PdfString) dictionary[TitleEntryInfo]).ToString();
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				dictionary[TitleEntryInfo] = PdfString.Create(value);
			}
		}

		/// <summary>Gets the previous outline item at the same level.</summary>
		public PdfOutline Previous
		{
			get
			{
				var value = dictionary.GetValue<PdfDictionary>(PrevEntryInfo);
				return value?.GetOrCreateAttachedObject<PdfOutline>();
			}
			internal set => dictionary[PrevEntryInfo] = value?.Dictionary;
		}

		/// <summary>Gets the next outline item at the same level.</summary>
		public PdfOutline Next
		{
			get
			{
				var value = dictionary.GetValue<PdfDictionary>(NextEntryInfo);
				return value?.GetOrCreateAttachedObject<PdfOutline>();
			}
			internal set => dictionary[NextEntryInfo] = value?.Dictionary;
		}

		/// <summary>Gets or sets the <see cref="PdfDestination"/> defining the display location of the outline item.</summary>
		public PdfDestination Destination
		{
			get
			{
				var value = dictionary[DestEntryInfo];
				switch (value?.ObjectType)
				{
					case PdfBasicObjectType.Name:
					case PdfBasicObjectType.String:
						// Named destinations are resolved through the owning document. When the
						// dictionary has no root, a null document is passed on.
						var document = (PdfDocument) dictionary.Root?.AttachedObject;
						return PdfDestination.FromNameOrString(value, document);
					case PdfBasicObjectType.Array:
						return PdfDestination.FromArray((PdfArray) value);
					default:
						return null;
				}
			}
			set
			{
				if (value != null)
				{
					dictionary[DestEntryInfo] = value.array.AsSettable(true);
					// Dest and A are kept mutually exclusive: setting a destination removes any
					// action, and the action setter below removes Dest in turn.
					dictionary[AEntryInfo] = null;
				}
				else
					dictionary[DestEntryInfo] = null;
			}
		}

		/// <summary>Gets or sets the name of the <see cref="PdfDestination"/> defining the display location of the outline item.</summary>
		public string DestinationName
		{
			get
			{
				var value = dictionary[DestEntryInfo];
				switch (value?.ObjectType)
				{
					case PdfBasicObjectType.Name:
						return value.ToString();
					case PdfBasicObjectType.String:
						return ((PdfString) value).ToString(PdfEncoding.Byte);
					default:
						return null;
				}
			}
			set
			{
				if (value != null)
				{
					// Names are always written back as byte-encoded literal strings, even when the
					// entry was read as a PDF name.
					dictionary[DestEntryInfo] = PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal);
					// A named destination replaces any action, as with Destination.
					dictionary[AEntryInfo] = null;
				}
				else
					dictionary[DestEntryInfo] = null;
			}
		}

		/// <summary>Gets the actions performed when the outline item is activated.</summary>
		public PdfActionCollection Actions
		{
			get
			{
				if (actions == null)
					actions = new PdfActionCollection(this);

				return actions;
			}
		}

		/// <summary>Gets or sets a value specifying whether children are displayed when parent is displayed.</summary>
		/// <remarks>If the outline item has no children, this value is undefined.</remarks>
		public bool Closed
		{
			// A negative visible count encodes a closed item. An item without children reports
			// false here because zero is not negative.
			get => Outlines.VisibleCount < 0;
			set
			{
				int totalOpenCount = Outlines.VisibleCount;
				// Zero means no visible descendants, so there is no sign to flip and the request
				// is ignored. The value also changes only when the current sign disagrees with the
				// requested state.
				if (totalOpenCount != 0 && (totalOpenCount < 0) != value)
				{
					// Flipping the sign toggles open/closed without changing the magnitude, e.g. 3
					// open descendants becomes -3. The parent collection is then given the new
					// value so its own visible count can follow; when nothing is visible any more
					// the value passed is negative.
					Outlines.VisibleCount = totalOpenCount = -totalOpenCount;
					ParentCollection?.UpdateVisibleCount(totalOpenCount);
				}
			}
		}

		/// <summary>Gets or sets an additional property to be used by <see cref="Clone(PdfCloneContext)"/>.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray CEntry
		{
			get => (PdfArray) dictionary.GetValue(CEntryInfo);
			set
			{
				// An all-zero colour array is dropped rather than stored, so the entry only
				// appears when it differs from zero. This expects at least three elements.
				if (value != null && PdfInteger.Zero.Equals(value[0]) && PdfInteger.Zero.Equals(value[1]) && PdfInteger.Zero.Equals(value[2]))
					value = null;

				dictionary[CEntryInfo] = value?.AsSettable(true);
			}
		}

		/// <summary>Gets or sets an additional property to be used by <see cref="Clone(PdfCloneContext)"/>.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfInteger FEntry
		{
			get => dictionary.GetValue<PdfInteger>(FEntryInfo);
			// Zero flags and null are both stored as an absent entry.
			set => dictionary[FEntryInfo] = value == null || value.Value == 0 ? null : value;
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDictionary IPdfActionProvider.First
		{
			get => (PdfDictionary) dictionary[AEntryInfo];
			set
			{
				dictionary[AEntryInfo] = value?.AsSettable(false);
				if (value != null)
					dictionary[DestEntryInfo] = null;
			}
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfBasicObject IPdfDestinationOrActionsProvider.DestEntry
		{
			get => dictionary[DestEntryInfo];
			set => dictionary[DestEntryInfo] = value;
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfBasicObject IPdfDestinationOrActionsProvider.AEntry
		{
			get => dictionary[AEntryInfo];
			set => dictionary[AEntryInfo] = value;
		}

		#endregion

		#region Public methods

		/// <summary>Sets <see cref="Destination"/> to point to specified page with specified view type and parameters.</summary>
		public PdfDestination SetDestination(PdfPage page, PdfDestinationViewType viewType, params double?[] parameters)
		{
			var destination = PdfDestination.Create();
			destination.Page = page;
			destination.SetView(viewType, parameters);
			Destination = destination;

			return destination;
		}

		/// <summary>Returns the value of the <see cref="Title"/>.</summary>
		public override string ToString()
			=> Title;

		#endregion

		#region Internal

		/// <summary>Clones the associated <see cref="PdfOutline"/> object and its child <see cref="PdfOutline"/> objects.</summary>
		internal PdfOutline Clone(PdfCloneContext context)
		{
			var outline = Create();
			outline.Title = Title;

			// Destination or actions are copied through the shared provider helper, which uses the
			// given clone context.
			outline.CloneDestinationOrActions(this, context, false);

			// Colour and flags go through the normalising setters, so default values are not
			// written to the copy.
			outline.CEntry = CEntry;
			outline.FEntry = FEntry;

			// Checking the dictionary first avoids creating a child collection on the source when
			// it has no descendants.
			if (HasOutlines)
			{
				foreach (var childOutline in Outlines)
					outline.Outlines.Add(childOutline.Clone(context));

				// The open state is copied only after all children are added, because Closed flips
				// the sign of the visible count and does nothing while that count is zero.
				outline.Closed = Closed;
			}

			return outline;
		}

		#endregion

		#endregion
	}
}
