/*
 * Wraps a PDF action dictionary whose required destination entry tells a viewer which page and
 * view to show. A static constructor registers a factory so that matching dictionaries are wrapped
 * as this type, and Create builds a new dictionary with its action type set. The destination entry
 * holds either an explicit array or a named destination (a string or a name). Destination reads
 * both forms, while DestinationName reads only the named form. SetDestination builds an explicit
 * destination and stores it through Destination.
 */
namespace GemBox.Pdf.Actions {
	using System;
	using GemBox.Pdf.Objects;
	using GemBox.Pdf.Text;

	/// <summary>
	/// Represents an action for showing an existing page in the document at a given view and magnification.
	/// </summary>
	public sealed class PdfGoToPageViewAction : PdfAction {

		internal static readonly PdfPropertyInfo DestinationProperty = new PdfPropertyInfo(
			PdfResourceStrings.ResolveString(1898417177), PdfObjectType.Destination, 426, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		static PdfGoToPageViewAction() {
			// Registers the factory once for this type, so dictionaries recognized as this action
			// are wrapped through the private constructor.
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfGoToPageViewAction>(dictionary => new PdfGoToPageViewAction(dictionary)));
		}

		private PdfGoToPageViewAction(PdfDictionary dictionary) : base(dictionary) {}


		internal static PdfGoToPageViewAction Create() {
			var action = new PdfGoToPageViewAction(CreateDictionary());
			// Without this the new dictionary would carry no action type, so it would not be
			// recognized as this action when read back.
			action.SetActionType();

			return action;
		}


		internal override void SetActionType() {
			this.SetType(PdfActionType.GoToPageView);
		}


		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override PdfActionType ActionType => PdfActionType.GoToPageView;

		/// <summary>
		/// Gets or sets the target destination to be displayed when an action is triggered.
		/// </summary>
		public PdfDestination Destination {
			get {
				var destinationEntry = this.dictionary.GetEntry(DestinationProperty);

				// An array is an explicit page-and-view destination. A string or name refers to a
				// named destination, which is resolved through the document held in the containing
				// dictionary's state; null is passed when there is no containing dictionary.
				switch (destinationEntry.ObjectType) {
					case PdfBasicObjectType.Array:
						return PdfDestination.FromArray((PdfArray) destinationEntry);
					case PdfBasicObjectType.String:
					case PdfBasicObjectType.Name:
						return PdfDestination.FromName(destinationEntry, (PdfDocument) this.dictionary.ContainingDictionary?.State);
					// Any other entry type yields null rather than throwing.
					default:
						return null;
				}
			}

			[param: System.Diagnostics.CodeAnalysis.DisallowNull]
			set {
				var dictionary = this.dictionary;
				var entry = DestinationProperty;

				if (value == null)
					throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898153528));

				// Stores a writable form of the destination's content, replacing any earlier array
				// or named destination.
				dictionary.SetEntry(entry, value.Content.GetWritable(true));
			}
		}

		/// <summary>
		/// Gets or sets the name of the destination to be displayed when an action is triggered.
		/// </summary>
		/// <remarks>
		/// This property provides the destination name from the PDF if, and only if, the destination is a name or a string, otherwise <see langword="null"/> is returned.
		/// </remarks>
		public string DestinationName {
			get {
				var destinationEntry = this.dictionary.GetEntry(DestinationProperty);

				switch (destinationEntry.ObjectType) {
					case PdfBasicObjectType.Name:
						return destinationEntry.ToString();
					case PdfBasicObjectType.String:
						// Strings are decoded with byte encoding, the same encoding the setter
						// uses, so a stored name reads back through this branch.
						return ((PdfString) destinationEntry).ToString(PdfEncoding.Byte);
					default:
						return null;
				}
			}

			[param: System.Diagnostics.CodeAnalysis.DisallowNull]
			set {
				var dictionary = this.dictionary;
				var entry = DestinationProperty;

				if (value == null)
					throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898153523));

				// A name is always written as a literal byte-encoded string, never as a PDF name
				// object.
				dictionary.SetEntry(entry, PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal));
			}
		}


		/// <summary>
		/// Returns the raw named-destination object when the entry is a string or name, and null
		/// for explicit array destinations or any other type.
		/// </summary>
		internal PdfBasicObject GetDestinationObject() {
			var destinationEntry = this.dictionary.GetEntry(DestinationProperty);

			var type = destinationEntry.ObjectType;
			if (type == PdfBasicObjectType.String || type == PdfBasicObjectType.Name)
				return destinationEntry;

			return null;
		}


		/// <summary>
		/// Sets the destination to display when the action is triggered.
		/// </summary>
		/// <param name="page">The page to display.</param>
		/// <param name="viewType">The view type definition.</param>
		/// <param name="parameters">Any of the view-specific parameters applicable to the specified view type.</param>
		/// <returns>The target destination to be displayed when an action is triggered.</returns>
		/// <seealso cref="Destination"/>
		public PdfDestination SetDestination(PdfPage page,
			PdfDestinationViewType viewType, params double?[] parameters) {
			// The page and view are set on a fresh destination before it is assigned, so the
			// stored entry replaces any existing destination as a whole.
			var destination = PdfDestination.Create();
			destination.Page = page;
			destination.SetView(viewType, parameters);

			this.Destination = destination;
			return destination;
		}
	}
}
