namespace GemBox.Pdf
{
	using System.Diagnostics;
	using GemBox.Pdf.Objects;

	/// <summary>
	/// Represents the viewer preferences of the document.
	/// </summary>
	public sealed class PdfViewerPreferences : PdfObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor HideToolbarEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898104965), PdfObjectType2.Boolean, 370, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor HideMenubarEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105015), PdfObjectType2.Boolean, 370, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor HideWindowUIEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898104993), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor FitWindowEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105036), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor CenterWindowEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105084), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor DisplayDocTitleEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105071), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor NonFullScreenPageModeEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105109), PdfObjectType2.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor DirectionEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105145), PdfObjectType2.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor ViewAreaEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105129), PdfObjectType2.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor ViewClipEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105176), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor PrintAreaEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105167), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor PrintClipEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105215), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor PrintScalingEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898105199), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		/// <summary>
		/// Name written for the reading direction entry when DirectionRightToLeft is true; any
		/// other stored name reads back as left to right.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly GemBox.Pdf.Objects.PdfName RightToLeftDirection = GemBox.Pdf.Objects.PdfName.bosv(ResourceStrings.ResolveString(1898105242));
		/// <summary>
		/// Name that turns off print scaling; when the entry is absent, PrintScalingAppDefault
		/// reads as true.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly GemBox.Pdf.Objects.PdfName NoScaling = GemBox.Pdf.Objects.PdfName.bosv(ResourceStrings.ResolveString(1898334462));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CollectionStorage storage;

		#region Constructor

		/// <summary>
		/// Binds this object to the dictionary the storage currently holds, so the property setters
		/// write into that dictionary.
		/// </summary>
		internal PdfViewerPreferences(CollectionStorage storage)
		{
			this.storage = storage;
			GemBox.Pdf.Objects.PdfObjectExtensions.AssignOwner(this, this.storage.__nfc50e34704e42f359d6ac449());
		}

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override CollectionStorage Container
		{
			get { return this.storage; }
		}

		internal override GemBox.Pdf.Objects.PdfBasicCollection Source
		{
			get { return this.storage.__nfc50e34704e42f359d6ac449(); }
		}

		internal override GemBox.Pdf.Objects.PdfDictionary GetDictionary()
		{
			return this.storage.__nfc50e34704e42f359d6ac449();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document's viewer application should hide the toolbar when the document is active.
		/// </summary>
		public bool HideToolbar
		{
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.HideToolbarEntry, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document's viewer application should hide the menu bar when the document is active.
		/// </summary>
		public bool HideMenubar
		{
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.HideMenubarEntry, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document's viewer application should hide user interface elements in the document's window
		/// (such as scroll bars and navigation controls), leaving only the document's contents displayed.
		/// </summary>
		public bool HideWindowUI
		{
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.HideWindowUIEntry, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document's viewer application should resize its window to fit the size of the first displayed page.
		/// </summary>
		public bool FitWindow
		{
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.FitWindowEntry, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document's viewer application should position its window in the center of the screen.
		/// </summary>
		public bool CenterWindow
		{
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.CenterWindowEntry, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the document's viewer application should display the document's title in its title bar.
		/// </summary>
		public bool DisplayDocTitle
		{
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.DisplayDocTitleEntry, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value)); }
		}

		/// <summary>
		/// Gets or sets a value specifying how to display the document on exiting full-screen mode.
		/// Default value: <see cref="PdfPageMode.UseNone"/>.
		/// </summary>
		public PdfPageMode NonFullScreenPageMode
		{
			// Setting the default value removes the entry instead of writing it, so the file only
			// keeps values that differ from the default. The same rule applies to the page
			// boundary setters below.
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.NonFullScreenPageModeEntry, value != PdfPageMode.UseNone ? EnumHelper.ayvo(value) : null); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the predominant reading order of the document's text is right to left.
		/// Default value: <c>false</c>.
		/// </summary>
		public bool DirectionRightToLeft
		{
			get
			{
				GemBox.Pdf.Objects.PdfName? name = GemBox.Pdf.Objects.PdfObjectExtensions.GetOwnedDictionary(this)?.GetEntry(PdfViewerPreferences.DirectionEntry) as GemBox.Pdf.Objects.PdfName;
				// Any stored direction other than the right-to-left name, including a name of the
				// wrong type or a missing entry, reads as false.
				return name != null && name.Equals(PdfViewerPreferences.RightToLeftDirection);
			}
			// false removes the entry, which leaves left to right as the default.
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.DirectionEntry, value ? PdfViewerPreferences.RightToLeftDirection : null); }
		}

		/// <summary>
		/// Gets or sets a value specifying which boundary of the page to display.
		/// Default value: <see cref="PdfPageBoundaryType.CropBox"/>.
		/// </summary>
		public PdfPageBoundaryType ViewArea
		{
			get { return this.GetBoundary(PdfViewerPreferences.ViewAreaEntry); }
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.ViewAreaEntry, value != PdfPageBoundaryType.CropBox ? EnumHelper.ayvo(value) : null); }
		}

		/// <summary>
		/// Gets or sets a value specifying to which boundary of the page the contents are clipped when displayed.
		/// Default value: <see cref="PdfPageBoundaryType.CropBox"/>.
		/// </summary>
		public PdfPageBoundaryType ViewClip
		{
			get { return this.GetBoundary(PdfViewerPreferences.ViewClipEntry); }
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.ViewClipEntry, value != PdfPageBoundaryType.CropBox ? EnumHelper.ayvo(value) : null); }
		}

		/// <summary>
		/// Gets or sets a value specifying which boundary of the page to print.
		/// Default value: <see cref="PdfPageBoundaryType.CropBox"/>.
		/// </summary>
		public PdfPageBoundaryType PrintArea
		{
			get { return this.GetBoundary(PdfViewerPreferences.PrintAreaEntry); }
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.PrintAreaEntry, value != PdfPageBoundaryType.CropBox ? EnumHelper.ayvo(value) : null); }
		}

		/// <summary>
		/// Gets or sets a value specifying to which boundary of the page the contents are clipped when printed.
		/// Default value: <see cref="PdfPageBoundaryType.CropBox"/>.
		/// </summary>
		public PdfPageBoundaryType PrintClip
		{
			get { return this.GetBoundary(PdfViewerPreferences.PrintClipEntry); }
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.PrintClipEntry, value != PdfPageBoundaryType.CropBox ? EnumHelper.ayvo(value) : null); }
		}

		/// <summary>
		/// Gets or sets a value specifying whether the document will be scaled when printed.
		/// Default value: <c>true</c>.
		/// </summary>
		public bool PrintScalingAppDefault
		{
			get
			{
				GemBox.Pdf.Objects.PdfName? name = GemBox.Pdf.Objects.PdfObjectExtensions.GetOwnedDictionary(this)?.GetEntry(PdfViewerPreferences.PrintScalingEntry) as GemBox.Pdf.Objects.PdfName;
				// Only the no-scaling name turns this off. A missing entry or any other name keeps
				// the viewer's own scaling.
				return name == null || !name.Equals(PdfViewerPreferences.NoScaling);
			}
			// true removes the entry, so only the non-default choice is ever stored.
			set { GemBox.Pdf.Objects.PdfObjectExtensions.SetDictionaryEntry(this, PdfViewerPreferences.PrintScalingEntry, !value ? PdfViewerPreferences.NoScaling : null); }
		}

		#endregion

		#region Methods

		public void Clear()
		{
			GemBox.Pdf.Objects.PdfObjectExtensions.ClearContent(this);
		}

		/// <summary>
		/// Printer output uses the print boundary; every other kind uses the view boundary.
		/// </summary>
		internal PdfPageBoundaryType GetAreaFor(BoxKind kind)
		{
			return kind == BoxKind.Printer ? this.PrintArea : this.ViewArea;
		}

		/// <summary>
		/// Same printer-or-view split as GetAreaFor, but for the clipping boundary.
		/// </summary>
		internal PdfPageBoundaryType GetClipFor(BoxKind kind)
		{
			return kind == BoxKind.Printer ? this.PrintClip : this.ViewClip;
		}

		private PdfPageBoundaryType GetBoundary(PdfEntryDescriptor entry)
		{
			GemBox.Pdf.Objects.PdfName? name = GemBox.Pdf.Objects.PdfObjectExtensions.GetOwnedDictionary(this)?.GetEntry(entry) as GemBox.Pdf.Objects.PdfName;
			if (name != null)
				foreach (PdfPageBoundaryType type in System.Enum.GetValues(typeof(PdfPageBoundaryType)))
					if (name.Equals(EnumHelper.ayvo(type)))
						return type;
			return PdfPageBoundaryType.CropBox;
		}

		#endregion
	}
}
