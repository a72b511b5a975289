/*
 * Represents one marked-content element of a content stream, which is a start, an end or a point
 * mark. The tag and property list are stored on the start mark, and every accessor goes through
 * Start. For an end mark, Start walks backwards and counts nested start/end pairs to find the
 * matching start. Changes are reported through OnChanged on the start mark. The property source
 * can be a dictionary, or an array that backs the associated-file collection.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfContentMark : PdfContentElement
	{
		/// <summary>
		/// Read through Tag only on the start mark, so an end mark's own field is not used by Tag.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentMarkTag tag;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentMarkProperties properties;

		internal PdfContentMark(PdfContentElementCollection collection, PdfContentMarkType markType)
			: base(collection)
		{
			MarkType = markType;
		}

		public override PdfContentElementType ElementType => PdfContentElementType.Mark;

		public PdfContentMarkType MarkType { get; }

		public PdfContentMarkTag Tag
		{
			get => Start.tag;
			set => Start.Set(ref Start.tag, value);
		}

		public PdfContentMarkProperties Properties
		{
			// Falls back to a shared read-only empty list, so the getter never returns null even
			// when no properties were set.
			get => Start.properties ?? PdfContentMarkProperties.EmptyReadOnly;
			set
			{
				var start = Start;
				// The value is cloned into this content's document when needed, and null clears
				// the list; OnChanged fires only when the stored reference actually changes.
				var newProperties = value?.CloneIfNeeded(content.document);

				if (!ReferenceEquals(start.properties, newProperties))
				{
					start.properties = newProperties;
					start.OnChanged();
				}
			}
		}

		/// <summary>
		/// Gets mark properties that can be modified or creates it if not already created.
		/// </summary>
		public PdfContentMarkProperties GetEditableProperties()
		{
			// Handles three cases: no list gives a new one, a read-only dictionary gives a copy,
			// and a non-dictionary source is replaced by a new empty dictionary.
			var startMark = Start;
			var markProperties = startMark.properties;

			if (markProperties == null)
			{
				// Create property list if it doesn't exist.
				startMark.properties = markProperties = PdfContentMarkProperties.Create(false);
			}
			else
			{
				var source = markProperties.source;
				// A source that is not a dictionary, such as an associated-files array, is dropped
				// rather than converted.
				if (source.ObjectType == PdfBasicObjectType.Dictionary)
				{
					// Create copy of property list if it is read only.
					if (source.IsReadOnly)
						startMark.properties = markProperties = markProperties.Clone();
				}
				else
				{
					// Create new property list dictionary if old one is invalid.
					startMark.properties = markProperties = PdfContentMarkProperties.Create(false);
				}
			}

			// Raised even when nothing was replaced, because the caller is expected to edit the
			// returned list.
			startMark.OnChanged();
			return markProperties;
		}

		public PdfAssociatedFileCollection AssociatedFiles
		{
			get
			{
				// Point marks return null; start and end marks share one provider that is bound to
				// the start mark.
				switch (MarkType)
				{
					case PdfContentMarkType.Point:
						return null;

					default:
						var provider = new AssociatedFilesArrayProvider(Start);
						return new PdfAssociatedFileCollection(provider);
				}
			}
		}

		/// <summary>
		/// Exposes the start mark's property source as an array, and gives null when that source is
		/// a dictionary.
		/// </summary>
		private sealed class AssociatedFilesArrayProvider : IPdfArrayProvider
		{
			private readonly PdfContentMark startMark;

			internal AssociatedFilesArrayProvider(PdfContentMark startMark)
			{
				this.startMark = startMark;
			}

			public PdfArray Array
			{
				get => startMark.properties?.source as PdfArray;
				set
				{
					if (value != null)
					{
						// The array is made indirect before it is stored, so the properties refer
						// to an indirect object.
						if (!value.IsValueOfIndirect)
							PdfIndirectObject.Create(value);

						startMark.properties = PdfContentMarkProperties.FromDictionaryOrArray(value);
					}
					else
					{
						// Setting null does not remove the properties. An existing empty array is
						// kept; otherwise a new indirect empty array replaces the current source.
						var array = Array;
						if (array == null || array.Count != 0)
						{
							// Create new empty array if it doesn't exist or isn't empty.
							array = PdfArray.Create();
							PdfIndirectObject.Create(array);
							startMark.properties = PdfContentMarkProperties.FromDictionaryOrArray(array);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets optional content in mark.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfOptionalContent OptionalContent
		{
			get => Properties.OptionalContent;
			// Assigning replaces the whole property list, so tag-independent entries already in it
			// are lost; null clears it.
			set => Properties = value?.AsContentMarkProperties();
		}

		/// <summary>
		/// Gets Content Mark start element.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentMark Start => MarkType == PdfContentMarkType.End ? FindStart() : this;

		/// <summary>
		/// Gets Content Mark end element.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentMark End => MarkType == PdfContentMarkType.Start ? FindEnd() : this;

		/// <summary>
		/// End marks leave out the tag because their own tag field is not read.
		/// </summary>
		public override string ToString() => $"{ElementType} {MarkType} {(MarkType != PdfContentMarkType.End ? tag.ToString() : string.Empty)}";

		private PdfContentMark FindStart()
		{
			// Given S1 S2 E2 E1 and starting from E1: E2 raises nested to 1, S2 lowers it to 0,
			// and S1 is returned. Point marks are ignored, and null means no unmatched start
			// precedes this mark.
			var nested = 0;
			foreach (var item in GetAllPrevious())
			{
				if (item.ElementType != PdfContentElementType.Mark)
					continue;

				var mark = (PdfContentMark) item;
				switch (mark.MarkType)
				{
					case PdfContentMarkType.Start:
						if (nested > 0)
							--nested;
						else
							return mark;
						break;

					case PdfContentMarkType.End:
						++nested;
						break;
				}
			}

			return null;
		}

		private PdfContentMark FindEnd()
		{
			// Mirrors FindStart going forward, where starts open a nesting level and ends close
			// one.
			var nested = 0;
			foreach (var item in GetAllNext())
			{
				if (item.ElementType != PdfContentElementType.Mark)
					continue;

				var mark = (PdfContentMark) item;
				switch (mark.MarkType)
				{
					case PdfContentMarkType.Start:
						++nested;
						break;

					case PdfContentMarkType.End:
						if (nested > 0)
							--nested;
						else
							return mark;
						break;
				}
			}

			return null;
		}

		private protected override PdfContentElement CloneCore(PdfContentElementCollection collection, PdfCloneContext context)
			=> Clone(collection, context);

		/// <summary>
		/// The tag reference is copied as is. Properties are cloned for the context's destination
		/// document, or for the target collection's document when there is no context.
		/// </summary>
		internal PdfContentMark Clone(PdfContentElementCollection collection, PdfCloneContext context)
			=> new PdfContentMark(collection, MarkType)
			{
				tag = tag,
				properties = properties?.CloneIfNeeded(
					context != null ? context.DestinationDocument : collection.parent.content.document)
			};
	}
}
