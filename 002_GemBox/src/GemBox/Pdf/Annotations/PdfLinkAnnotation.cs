/*
 * Wraps a PDF dictionary as a link annotation and reads and writes its destination, action,
 * highlight mode and quad points as dictionary entries described by static property descriptors.
 * Destination and action are kept exclusive by the public setters: storing a non-null destination
 * removes the action entry, and storing a non-null action dictionary removes the destination.
 * Appearance, Actions and Quads are created on first access and cached. Copying from another link
 * annotation runs the base copy first, then copies the highlight mode, quads and destination,
 * using a copier only when the two belong to different documents.
 */
namespace GemBox.Pdf.Annotations
{
	using GemBox.Pdf.Actions;
	using GemBox.Pdf.Content;
	using GemBox.Pdf.Objects;
	using GemBox.Pdf.Text;
	using System;

	/// <summary>
	/// Represents a PDF link annotation.
	/// </summary>
	public sealed class PdfLinkAnnotation :
		PdfAnnotation,
		IActionDictionaryHolder,
		IPdfLinkTarget
	{
		/// <summary>
		/// Each descriptor marks its entry optional and carries the allowed object types and
		/// minimum PDF version.
		/// </summary>
		private static readonly PdfPropertyInfo actionKey;
		private static readonly PdfPropertyInfo destinationKey;
		private static readonly PdfPropertyInfo highlightModeKey;
		private static readonly PdfPropertyInfo quadPointsKey;

		/// <summary>
		/// Created on first read and cached, so later reads return the same wrapper.
		/// </summary>
		private PdfLinkAppearance appearance;
		private PdfActionCollection actions;
		private QuadCollection quads;

		static PdfLinkAnnotation()
		{
			actionKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898418153), PdfObjectType.Dictionary, 402, PdfVersion.PDF_1_1, PdfEntryRequirement.Optional, null);
			destinationKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168246), PdfObjectType.Name | PdfObjectType.String | PdfObjectType.Array, 403, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
			highlightModeKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898421680), PdfObjectType.Name, 403, PdfVersion.PDF_1_2, PdfEntryRequirement.Optional, null);
			quadPointsKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168233), PdfObjectType.Array, 403, PdfVersion.PDF_1_6, PdfEntryRequirement.Optional, null);
			// Lets an existing dictionary be wrapped as a link annotation through the private
			// constructor.
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfLinkAnnotation>(dictionary => new PdfLinkAnnotation(dictionary)));
		}

		private PdfLinkAnnotation(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// The new dictionary starts empty and is filled by Initialize before the annotation is
		/// returned.
		/// </summary>
		internal static PdfLinkAnnotation Create(PdfRectangle bounds)
		{
			var annotation = new PdfLinkAnnotation(PdfDictionary.Create());
			annotation.Initialize(bounds);
			return annotation;
		}

		private protected override void Initialize(PdfRectangle bounds)
		{
			bkit(PdfAnnotationType.Link);
			bkiv(bounds);
		}

		/// <summary>
		/// Gets the type of the annotation.
		/// </summary>
		public override PdfAnnotationType AnnotationType
		{
			get { return PdfAnnotationType.Link; }
		}

		/// <summary>
		/// Gets the appearance of the link annotation.
		/// </summary>
		public PdfLinkAppearance Appearance
		{
			get { return appearance ?? (appearance = new PdfLinkAppearance(this)); }
		}

		/// <summary>
		/// The base class gets its appearance here, so it shares the same cached PdfLinkAppearance
		/// instance as the Appearance property.
		/// </summary>
		private protected override PdfAppearance CreateAppearance()
		{
			return this.Appearance;
		}

		/// <summary>
		/// Gets or sets the destination of the link annotation.
		/// </summary>
		public PdfDestination Destination
		{
			get
			{
				var value = bkip.GetEntry(destinationKey);
				// A missing entry, or any object type other than name, string or array, yields
				// null.
				switch (value?.ObjectType)
				{
					case PdfBasicObjectType.Name:
					case PdfBasicObjectType.String:
						return PdfDestination.boxu(value, bqzi);
					case PdfBasicObjectType.Array:
						return PdfDestination.boxv((PdfArray)value);
					default:
						return null;
				}
			}
			set
			{
				if (value != null)
				{
					// Removing the action keeps just one link target in the dictionary.
					bkip.SetEntry(destinationKey, value.boxr.GetWritable(true));
					bkip.SetEntry(actionKey, null);
				}
				else
					bkip.SetEntry(destinationKey, null);
			}
		}

		/// <summary>
		/// Gets or sets the name of the destination of the link annotation.
		/// </summary>
		public string DestinationName
		{
			get
			{
				var value = bkip.GetEntry(destinationKey);
				// An array destination gives null here, even though Destination returns it.
				switch (value?.ObjectType)
				{
					case PdfBasicObjectType.Name:
						return value.ToString();
					case PdfBasicObjectType.String:
						return ((PdfString)value).ToString(PdfEncoding.Byte);
					default:
						return null;
				}
			}
			set
			{
				if (value != null)
				{
					// A name read back here is written as a byte-encoded literal string, so the
					// stored object type can change.
					bkip.SetEntry(destinationKey, PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal));
					bkip.SetEntry(actionKey, null);
				}
				else
					bkip.SetEntry(destinationKey, null);
			}
		}

		/// <summary>
		/// Sets the destination of the link annotation to the specified page and view.
		/// </summary>
		public PdfDestination SetDestination(PdfPage page, PdfDestinationViewType viewType, params double?[] parameters)
		{
			// Assigning through Destination clears the action; the destination is returned so the
			// caller can change it further.
			var destination = PdfDestination.boxs();
			destination.Page = page;
			destination.SetView(viewType, parameters);
			this.Destination = destination;
			return destination;
		}

		/// <summary>
		/// Gets the actions of the link annotation.
		/// </summary>
		public PdfActionCollection Actions
		{
			get { return actions ?? (actions = new PdfActionCollection(this)); }
		}

		/// <summary>
		/// Gets or sets the visual effect used when the link annotation is activated.
		/// </summary>
		public PdfHighlightMode HighlightMode
		{
			get
			{
				var name = bkip.GetEntry(highlightModeKey);
				// A missing entry, or a name that matches no enum value, falls back to Invert.
				if (name != null)
					foreach (PdfHighlightMode mode in Enum.GetValues(typeof(PdfHighlightMode)))
						if (EnumHelper.ayvo(mode).Equals(name))
							return mode;
				return PdfHighlightMode.Invert;
			}
			set
			{
				// Invert is stored as no entry and Toggle is stored under Push's name, so setting
				// Toggle reads back as Push.
				bkip.SetEntry(highlightModeKey, value != PdfHighlightMode.Invert ? EnumHelper.ayvo(value != PdfHighlightMode.Toggle ? value : PdfHighlightMode.Push) : null);
			}
		}

		/// <summary>
		/// Gets the quadrilaterals that comprise the active area of the link annotation.
		/// </summary>
		public PdfCollection<PdfQuad> Quads
		{
			get { return quads ?? (quads = new QuadCollection(ObjectBackedArrayProperty.Create(this, quadPointsKey), this)); }
		}

		internal PdfRect GetBounds()
		{
			// Goes through Quads, which creates the backing field if it has not been read yet.
			return ((QuadCollection)Quads).GetBoundingRect();
		}

		internal override PdfAnnotation __n27bdad41d2f2891dbea46bf5(PdfRectangle bounds)
		{
			return Create(bounds);
		}

		internal override void __ncaf6871856fb0d02e2b1ec52(PdfAnnotation a)
		{
			base.__ncaf6871856fb0d02e2b1ec52(a);
			__ncaf6871856fb0d02e2b1ec52((PdfLinkAnnotation) a);
		}

		private void __ncaf6871856fb0d02e2b1ec52(PdfLinkAnnotation a)
		{
			this.HighlightMode = a.HighlightMode;
			var document = bqzi;
			// Within one document no copier is needed and the quad array is taken as is; across
			// documents it is copied through the target document's copier.
			var copier = document == a.bqzi ? null : document.bozk;
			var aQuads = (PdfArray) a.bkip.GetEntry(quadPointsKey);
			if (aQuads != null)
				bkip.SetEntry(quadPointsKey, copier == null ? aQuads.GetWritable(true) : copier.CopyCollection(aQuads).GetWritable(false));

			// The destination is copied with the same copier decision as the quads.
			PdfDestinationCopier.CopyDestination(this, a, copier, true);
		}

		PdfDictionary IActionDictionaryHolder.GetActionDictionary()
		{
			return (PdfDictionary) bkip.GetEntry(actionKey);
		}
		void IActionDictionaryHolder.SetActionDictionary(PdfDictionary value)
		{
			// A null value only removes the action and leaves any destination in place.
			bkip.SetEntry(actionKey, value?.GetWritable(false));
			if (value != null)
				bkip.SetEntry(destinationKey, null);
		}

		/// <summary>
		/// These members read and write the raw entries and, unlike the public setters, do not
		/// clear the other target entry.
		/// </summary>
		PdfBasicObject IPdfLinkTarget.__n27fabd2bd496799fe392ea16()
		{
			return bkip.GetEntry(destinationKey);
		}
		void IPdfLinkTarget.__nd46be499aabeec534eb58ca6(PdfBasicObject value)
		{
			bkip.SetEntry(destinationKey, value);
		}

		PdfBasicObject IPdfLinkTarget.GetActionObject()
		{
			return bkip.GetEntry(actionKey);
		}
		void IPdfLinkTarget.__nf5b51cefb85816aeaabf66bb(PdfBasicObject value)
		{
			bkip.SetEntry(actionKey, value);
		}
	}
}
