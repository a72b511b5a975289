using System.Diagnostics;
using GemBox.Pdf.Content.Marked;
#pragma warning disable CS1591

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Defines marked content mark.
	/// </summary>
	public sealed class PdfContentMark : PdfContentElement
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentMarkTag tag;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentMarkProperties properties;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfContentMarkType markType;

		internal PdfContentMark(PdfContentElementCollection container, PdfContentMarkType markType)
			: base(container)
			=> this.markType = markType;

		/// <summary>
		/// Gets the content element type.
		/// </summary>
		public override PdfContentElementType ElementType
			=> PdfContentElementType.Mark;

		/// <summary>
		/// Gets the marked content mark type.
		/// </summary>
		public PdfContentMarkType MarkType
			=> markType;

		/// <summary>
		/// Gets or sets the marked content mark tag.
		/// </summary>
		public PdfContentMarkTag Tag
		{
			// Start and End marks share one tag stored on the Start mark, so reads through an End
			// mark see the same value as the Start mark.
			get => GetStartMark().tag;
			set
			{
				// Writes also go to the Start mark; if no matching Start mark is found, this is
				// null and the setter throws.
				var @this = GetStartMark();
				@this.blng(ref @this.tag, value);
			}
		}

		/// <summary>
		/// Gets or sets the marked content mark properties.
		/// </summary>
		/// <remarks>
		/// When getting the value, this member returns the internal modifiable <see cref="PdfContentMarkProperties"/> backing instance.
		/// The modifications that you do, will affect marked content until document is saved and re-loaded.
		/// </remarks>
		public PdfContentMarkProperties Properties
		{
			// A mark with no stored properties returns a shared fallback instance rather than
			// null.
			get => GetStartMark().properties ?? PdfContentMarkProperties.bkwu;
			set
			{
				var @this = GetStartMark();
				// The given value is copied before it is stored, so later changes to the caller's
				// instance do not reach this mark; a null value clears the properties.
				var copy = value?.bkxv(CopyMode.bllq);
				// Assigning the same stored instance again changes nothing and does not raise the
				// change notification.
				if (!ReferenceEquals(@this.properties, copy))
				{
					@this.properties = copy;
					@this.blnh();
				}
			}
		}

		/// <summary>
		/// Gets the internal modifiable <see cref="PdfContentMarkProperties"/> instance
		/// that can be carried over to <see cref="Properties"/>.
		/// </summary>
		/// <remarks>
		/// This method will return new instance only if the current value was not set, was not a dictionary, or was backed by readonly PDF object.
		/// The modifications that you do, will affect marked content until document is saved and re-loaded.
		/// </remarks>
		public PdfContentMarkProperties GetEditableProperties()
		{
			var @this = GetStartMark();
			var result = @this.properties;
			// A new instance is made when nothing is stored, when the stored object is not a
			// dictionary, or when it is read-only; otherwise the stored instance is returned as
			// is.
			if (result is null)
				@this.properties = result = PdfContentMarkProperties.bkxe(false);
			else if (result.bkxc.ObjectType is not GemBox.Pdf.Objects.PdfBasicObjectType.Dictionary)
				@this.properties = result = PdfContentMarkProperties.bkxe(false);
			else if (result.bkxc.IsReadOnly)
				@this.properties = result = result.bkxw();
			// Notification is raised on every call, even when the existing instance is returned
			// unchanged.
			@this.blnh();
			return result;
		}

		/// <summary>
		/// Gets the file associated with the last marked content element, or <see langword="null"/> if the file is not associated.
		/// </summary>
		/// <remarks>This property is only applicable on the <see cref="PdfContentMarkType.Start"/> and <see cref="PdfContentMarkType.End"/> elements.</remarks>
		public PdfAssociatedFileCollection AssociatedFiles
		{
			get
			{
				// Point marks have no Start/End pair to hold associated files, so they get none.
				if (MarkType is PdfContentMarkType.Point)
					return null;

				return new PdfAssociatedFileCollection(new PropertiesArrayAdapter(GetStartMark()));
			}
		}

		internal FlaggedObject GetPropertySet()
			=> Properties.bkxh();

		internal void SetPropertySet(FlaggedObject value)
			=> Properties = value?.wvv();

		/// <summary>
		/// An End mark resolves to its matching Start mark; Start and Point marks resolve to
		/// themselves.
		/// </summary>
		internal PdfContentMark GetStartMark()
			=> MarkType is PdfContentMarkType.End ? FindStartMark() : this;

		internal PdfContentMark GetEndMark()
			=> MarkType is PdfContentMarkType.Start ? FindEndMark() : this;

		/// <summary>
		/// Returns the string that represents this instance.
		/// </summary>
		/// <returns>The string that represents this instance.</returns>
		public override string ToString()
			=> ElementType + ", " + MarkType + ", " + (MarkType is not PdfContentMarkType.End ? tag.ToString() : string.Empty);

		/// <summary>
		/// Walks the elements from this End mark toward earlier ones and skips nested pairs: each
		/// End seen raises the depth and each Start lowers it, so the first Start met at depth zero
		/// closes this pair. Returns null when the sequence has no matching Start.
		/// </summary>
		private PdfContentMark FindStartMark()
		{
			var nestLevel = 0;

			foreach (var element in blne())
			{
				if (element.ElementType is not PdfContentElementType.Mark)
					continue;

				var mark = (PdfContentMark)element;

				switch (mark.MarkType)
				{
					case PdfContentMarkType.Start:
						if (nestLevel > 0)
							nestLevel--;
						else
							return mark;
						break;

					case PdfContentMarkType.End:
						nestLevel++;
						break;
				}
			}

			return null;
		}

		/// <summary>
		/// The mirror of FindStartMark: walks toward later elements, where a Start raises the depth
		/// and an End at depth zero is the match.
		/// </summary>
		private PdfContentMark FindEndMark()
		{
			var nestLevel = 0;

			foreach (var element in blnf())
			{
				if (element.ElementType is not PdfContentElementType.Mark)
					continue;

				var mark = (PdfContentMark)element;

				switch (mark.MarkType)
				{
					case PdfContentMarkType.Start:
						nestLevel++;
						break;

					case PdfContentMarkType.End:
						if (nestLevel > 0)
							nestLevel--;
						else
							return mark;
						break;
				}
			}

			return null;
		}

		private protected override PdfContentElement CloneElement(PdfContentElementCollection container, PdfDocumentCopier clone)
			=> CreateCopy(container, clone);

		internal PdfContentMark CreateCopy(PdfContentElementCollection container, PdfDocumentCopier clone)
			=> new PdfContentMark(container, MarkType)
			{
				tag = tag,
				properties = properties?.bkxv(clone != null ? clone.GetTarget() : container.bloa.blmx.bllq)
			};

		/// <summary>
		/// Exposes the Start mark's properties as the array that the associated-file collection
		/// reads and writes.
		/// </summary>
		private sealed class PropertiesArrayAdapter : AnnotationHost
		{
			private readonly PdfContentMark mark;

			internal PropertiesArrayAdapter(PdfContentMark content)
				=> mark = content;

			public GemBox.Pdf.Objects.PdfArray GetArray()
				=> mark.properties?.bkxc as GemBox.Pdf.Objects.PdfArray;

			public void SetArray(GemBox.Pdf.Objects.PdfArray value)
			{
				if (value is not null)
				{
					// The array is made indirect before it is stored, so it can be referenced as
					// an indirect object.
					if (!value.HasIndirect())
						GemBox.Pdf.Objects.PdfIndirectObject.Create(value);

					mark.properties = PdfContentMarkProperties.bkxf(value);
				}
				else
				{
					var array = GetArray();

					// Clearing an empty array that is already stored keeps it; otherwise a new
					// empty indirect array replaces what was stored.
					if (array is not null && array.Count is 0)
						return;

					array = GemBox.Pdf.Objects.PdfArray.Create();
					GemBox.Pdf.Objects.PdfIndirectObject.Create(array);
					mark.properties = PdfContentMarkProperties.bkxf(array);
				}
			}
		}
	} // PdfContentMark
} // GemBox.Pdf.Content
