namespace GemBox.Pdf.Forms
{
	using GemBox.Pdf.Actions;
	using GemBox.Pdf.Objects;

	/// <summary>Represents a <see cref="PdfField" /> action collection.</summary>
	public sealed class PdfFieldActionCollection : PdfActionCollection
	{
		#region Fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		PdfActionCollection mouseDown, mouseEnter, mouseExit, focus, blur;

		#endregion

		#region Constructors

		internal PdfFieldActionCollection(PdfField annotation) : base(annotation)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Action entries are read from the annotation's own dictionary, not from the shared field
		/// dictionary.
		/// </summary>
		private PdfDictionary GetFieldDictionary() =>
			((PdfField)this.Annotation).GetDictionary();

		#endregion

		#region Properties

		/// <summary>Gets the mouse down action collection.</summary>
		/// <value>The mouse down action collection.</value>
		public PdfActionCollection MouseDown
		{
			// Each trigger collection is created on first access and cached, so repeated reads
			// return the same instance.
			get
			{
				// Mouse down actions are bound to the down trigger key of the field dictionary.
				return this.mouseDown ?? (this.mouseDown =
					new PdfActionCollection(new ActionDictionaryInfo(this.GetFieldDictionary(),
						ActionDictionaryInfo.DownTypeInfo)));
			}
		}

		/// <summary>Gets the mouse enter action collection.</summary>
		/// <value>The mouse enter action collection.</value>
		public PdfActionCollection MouseEnter
		{
			get
			{
				return this.mouseEnter ?? (this.mouseEnter =
					new PdfActionCollection(new ActionDictionaryInfo(this.GetFieldDictionary(),
						ActionDictionaryInfo.EnterTypeInfo)));
			}
		}

		/// <summary>Gets the mouse exit action collection.</summary>
		/// <value>The mouse exit action collection.</value>
		public PdfActionCollection MouseExit
		{
			get
			{
				return this.mouseExit ?? (this.mouseExit =
					new PdfActionCollection(new ActionDictionaryInfo(this.GetFieldDictionary(),
						ActionDictionaryInfo.ExitTypeInfo)));
			}
		}

		/// <summary>Gets the on focus action collection.</summary>
		/// <value>The on focus action collection.</value>
		public PdfActionCollection OnFocus
		{
			get
			{
				// Focus and blur use separate trigger keys, and each is cached independently of
				// the mouse triggers.
				return this.focus ?? (this.focus =
					new PdfActionCollection(new ActionDictionaryInfo(this.GetFieldDictionary(),
						ActionDictionaryInfo.FocusTypeInfo)));
			}
		}

		/// <summary>Gets the on blur action collection.</summary>
		/// <value>The on blur action collection.</value>
		public PdfActionCollection OnBlur
		{
			get
			{
				return this.blur ?? (this.blur =
					new PdfActionCollection(new ActionDictionaryInfo(this.GetFieldDictionary(),
						ActionDictionaryInfo.BlurTypeInfo)));
			}
		}

		#endregion
	}
}
