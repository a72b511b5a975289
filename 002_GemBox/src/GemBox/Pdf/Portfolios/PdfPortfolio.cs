namespace GemBox.Pdf.Portfolios;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents a PDF portfolio.
/// </summary>
public sealed partial class PdfPortfolio : PdfObject
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor InitialFileFilter = new("A", PdfObjectType.String, 379, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor ViewTypeNameFilter = new("V", PdfObjectType.Name, 379, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor NavigatorFilter = new("Navigator", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor FolderFilter = new("D", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor UIFilter = new("UI", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor DOMFilter = new("DOM", PdfObjectType.NameOrArray, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor SplitDirectionFilter = new("SplitDir", PdfObjectType.Name, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor PositionFilter = new("SplitPos", PdfObjectType.Number, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfName HiddenViewType = PdfName.Get("H");

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfPortfolioFolder folder;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfPortfolioFieldDictionary fields;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfPortfolioColors colors;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfPortfolioSortLevelCollection sortLevels;

	#endregion

	#region Constructors

	static PdfPortfolio()
	{
		// Registers how a dictionary is wrapped as a PdfPortfolio. This runs once before the type
		// is first used.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfPortfolio>(dictionary => new PdfPortfolio(dictionary)));
	}

	PdfPortfolio(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		// State links the dictionary back to this wrapper. GetDocument reads the same link on the
		// containing dictionary.
		this.dictionary.State = this;
	}

	#endregion

	#region Properties

	internal override PdfBasicCollection Source
	{
		get => this.dictionary;
	}

	#endregion

	#region Methods

	internal override PdfDictionary GetDictionary() => this.dictionary;

	internal static PdfPortfolio CreateWithRootFolder()
	{
		// Capacity 0 only sizes the new indirect dictionary. The root folder then adds the D
		// entry.
		var portfolio = new PdfPortfolio(PdfDictionary.CreateIndirect(0));
		portfolio.Folder_Set(PdfPortfolioFolder.CreateRoot());

		return portfolio;
	}

	/// <summary>
	/// Null while the portfolio dictionary has no containing dictionary. Otherwise the container's
	/// State must be the PdfDocument, or the cast throws.
	/// </summary>
	PdfDocument GetDocument() => (PdfDocument)this.dictionary.ContainingDictionary?.State;

	void Folder_Set(PdfPortfolioFolder value)
	{
		this.dictionary.SetEntry(FolderFilter, value?.GetDictionary().GetWritable(false));
	}

	internal void DetachFolder()
	{
		var folder = this.GetFolder();

		// Acts only when GetFolder returned the cached instance. Its dictionary is written back as
		// the D entry before the cached reference is cleared.
		if (ReferenceEquals(folder, this.folder))
		{
			this.Folder_Set(folder);
			this.folder = null;
		}
	}

	/// <summary>
	/// Gets the fields defined for the parent collection.
	/// </summary>
	public PdfPortfolioFieldDictionary Fields
	{
		// Created on first access and cached, so every call returns the same instance. Colors and
		// SortLevels follow the same rule.
		get => this.fields ??= new PdfPortfolioFieldDictionary(this);
	}

	/// <summary>
	/// Gets or sets the name of an entry in the Files dictionary (<see cref="PdfDocument.EmbeddedFiles"/>)) identifying
	/// the initial document to be presented by the PDF portfolio viewer application.
	/// </summary>
	/// <remarks>
	/// If the value of this field is not supplied, the viewer application may begin in its own initial state.
	/// </remarks>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfString InitialFileName
	{
		get => (PdfString)this.dictionary.GetEntry(InitialFileFilter);
		set => this.dictionary.SetEntry(InitialFileFilter, value);
	}

	/// <summary>
	/// Gets or sets the portfolio's initial document to be presented by the PDF portfolio viewer application.
	/// </summary>
	/// <remarks>
	/// If the value of this field is not supplied, the viewer application may begin in its own initial state.
	/// </remarks>
	public PdfFileSpecification InitialFile
	{
		get
		{
			var initialFile = this.InitialFileName;

			if (initialFile == null)
				return null;

			if (this.GetDocument() is not { } document)
				return null;

			if (!document.EmbeddedFiles.TryGetValue(initialFile, out var file))
				return null;

			return file;
		}

		set
		{
			PdfString initialFileName = null;
			// When no document contains the portfolio, the embedded-files lookup is skipped and
			// initialFileName stays null. The stored name is then cleared even for a non-null
			// value. With a document, a file not registered in EmbeddedFiles throws and leaves the
			// stored name unchanged.
			if (value != null && this.GetDocument() is { } document && !document.EmbeddedFiles.TryGetName(value, out initialFileName))
				throw new ArgumentException(FormatHelpers.FormatInvariant("The portfolio file '{0}' must be added to the 'PdfDocument.EmbeddedFiles' before it can be used in 'PdfPortfolio.InitialFile'.", new object[] { value.Name }), nameof(value));

			this.InitialFileName = initialFileName;
		}
	}

	/// <summary>
	/// Gets or sets the type of view to use to display the portfolio. By default, <see cref="PdfPortfolioViewType.Details"/> is used.
	/// </summary>
	/// <remarks>
	/// If specified, this value alone overrides the view mode set in the <see cref="Colors"/>.
	/// </remarks>
	public PdfPortfolioViewType ViewType
	{
		get => this.GetViewTypes()[0];
		set => this.SetViewTypes(new PdfPortfolioViewType[] { value });
	}

	internal void SetViewTypes(PdfPortfolioViewType[] viewTypes)
	{
		// Unknown values are dropped and duplicates removed, keeping first-seen order. For
		// example, {Unknown, Tile, Tile, Details} becomes {Tile, Details}.
		PdfPortfolioViewType[] viewTypes2 = viewTypes?.Where(f => f is not PdfPortfolioViewType.Unknown).Distinct().ToArray();

		// Details is the default, so null, an empty list or Details alone leaves neither V nor
		// Navigator in the dictionary.
		if (viewTypes2 == null ||
			viewTypes2.Length == 0 ||
			viewTypes2.Length == 1 && viewTypes2[0] == PdfPortfolioViewType.Details)
		{
			this.dictionary.Remove(ViewTypeNameFilter.GetPdfName());
			this.dictionary.Remove(NavigatorFilter.GetPdfName());
		}
		else if (viewTypes2.Length == 1
			&& viewTypes2[0] is PdfPortfolioViewType.Tile or PdfPortfolioViewType.Hidden)
		{
			// Reached only when a single type is requested and it is Tile or Hidden. That type is
			// written to V and any navigator is dropped.
			this.dictionary.SetEntry(ViewTypeNameFilter, EnumHelper.ToName(viewTypes2[0]));
			this.dictionary.Remove(NavigatorFilter.GetPdfName());
		}
		else
		{
			// Any other combination sets V to H and lists the requested types in the navigator's
			// DOM entry. That entry is a single name for one type and an array otherwise, in
			// request order.
			this.dictionary.SetEntry(ViewTypeNameFilter, HiddenViewType);
			var dictionary = PdfDictionary.Create(1);
			if (viewTypes2.Length == 1)
			{
				dictionary.Add(DOMFilter.GetPdfName(), EnumHelper.ToName(viewTypes2[0]));
			}
			else
			{
				var array = PdfArray.Create(viewTypes2.Length);
				for (int i = 0; i < viewTypes2.Length; i++)
					array.Add(EnumHelper.ToName(viewTypes2[i]));

				dictionary.Add(DOMFilter.GetPdfName(), array);
			}

			// Each call stores a new indirect navigator object, replacing the previous one.
			this.dictionary.SetEntry(NavigatorFilter, PdfIndirectObject.Create(dictionary));
		}
	}

	/// <summary>
	/// Gets the colors defined for the parent collection.
	/// </summary>
	public PdfPortfolioColors Colors
	{
		get => this.colors ??= new PdfPortfolioColors(this);
	}

	/// <summary>
	/// Gets the sort levels defined for the parent collection.
	/// </summary>
	public PdfPortfolioSortLevelCollection SortLevels
	{
		get => this.sortLevels ??= new PdfPortfolioSortLevelCollection(this);
	}

	/// <summary>
	/// Gets the files defined for the parent collection.
	/// </summary>
	public PdfPortfolioFileCollection Files
	{
		// Files and Folders both come from the folder returned by GetFolder.
		get => this.GetFolder().Files;
	}

	/// <summary>
	/// Gets the subfolders defined for the parent collection.
	/// </summary>
	public PdfPortfolioFolderCollection Folders
	{
		get => this.GetFolder().Folders;
	}

	/// <summary>
	/// Gets or sets the default direction of the split between items and preview sections when a preview is available.
	/// </summary>
	public PdfPortfolioSplitDirection? SplitDirection
	{
		set
		{
			var ui = (PdfDictionary)this.dictionary.GetEntry(UIFilter);
			if (value == null)
			{
				if (ui == null)
					return;

				// Removing the last UI key also removes UI itself, so no empty dictionary remains.
				// Clearing when UI is absent changes nothing.
				if (ui.Remove(SplitDirectionFilter.GetPdfName()) && ui.Count == 0)
					this.dictionary.Remove(UIFilter.GetPdfName());
			}
			else
			{
				// Create only on set.
				if (ui == null)
					this.dictionary.SetEntry(UIFilter, ui = PdfDictionary.Create(1));
				ui.SetEntry(SplitDirectionFilter, EnumHelper.ToName(value.Value));
			}
		}
	}

	/// <summary>
	/// <para>
	/// Gets or sets the percentage of the divided space that is occupied by the PDF documents in the portfolio, split by items or optional preview section.
	/// </para>
	/// <para>
	/// By default, 50% of the available space is used for PDF documents, with valid values between 0 and 100.
	/// </para>
	/// </summary>
	/// <remarks>
	/// If there is no specific preview document or the file type is not presentable, the same amount is displayed in primary sections.
	/// </remarks>
	public double? SplitPosition
	{
		// Null when either the UI dictionary or its SplitPos entry is absent.
		get => ((PdfNumber)((PdfDictionary)this.dictionary.GetEntry(UIFilter))?.GetEntry(PositionFilter))?.Value;

		set
		{
			var ui = (PdfDictionary)this.dictionary.GetEntry(UIFilter);
			if (value == null)
			{
				if (ui == null)
					return;

				// Same cleanup as SplitDirection: an emptied UI dictionary is removed.
				if (ui.Remove(PositionFilter.GetPdfName()) && ui.Count == 0)
					this.dictionary.Remove(UIFilter.GetPdfName());
			}
			else
			{
				// Bounds are inclusive, so 0 and 100 are accepted. The check runs before the UI
				// dictionary is created, so a rejected value adds nothing.
				if (value is < 0 or > 100)
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatPairValues(0, 100));

				// Create only on set.
				if (ui == null)
					this.dictionary.SetEntry(UIFilter, ui = PdfDictionary.Create(1));
				ui.SetEntry(PositionFilter, PdfNumber.Create(value.Value));
			}
		}
	}

	#endregion
}
