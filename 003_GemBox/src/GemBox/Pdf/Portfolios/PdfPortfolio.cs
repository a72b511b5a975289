/*
 * Wraps a portfolio dictionary, records itself as that dictionary's attached object, and declares
 * the entry keys the other parts of the class use. The root folder comes from the Folders entry
 * when present. Otherwise a detached root folder is built and cached until AddRootFolderIfNeeded
 * writes it into Folders. Create starts a new indirect dictionary with a root folder already
 * stored. The static constructor registers a factory that wraps dictionaries met while reading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	sealed partial class PdfPortfolio : PdfObject
	{
		#region Constants

		#region Public

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo DEntryInfo =
			new PdfDictionaryEntryInfo("D", PdfValueTypes.String, 379, PdfVersion.PDF_1_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo ViewEntryInfo =
			new PdfDictionaryEntryInfo("View", PdfValueTypes.Name, 379, PdfVersion.PDF_1_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo NavigatorEntryInfo =
			new PdfDictionaryEntryInfo("Navigator", PdfValueTypes.Dictionary, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo FoldersEntryInfo =
			new PdfDictionaryEntryInfo("Folders", PdfValueTypes.Dictionary, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo SplitEntryInfo =
			new PdfDictionaryEntryInfo("Split", PdfValueTypes.Dictionary, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo NavigatorLayoutEntryInfo =
			new PdfDictionaryEntryInfo("Layout", PdfValueTypes.Name | PdfValueTypes.Array, 0, PdfVersion.PDF_2_0, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo SplitDirectionEntryInfo =
			new PdfDictionaryEntryInfo("Direction", PdfValueTypes.Name, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo SplitPositionEntryInfo =
			new PdfDictionaryEntryInfo("Position", PdfValueTypes.Number, 0, PdfVersion.PDF_2_0);

		/// <summary>
		/// Written as the View value whenever a Navigator dictionary describes the layout.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfName CName = PdfName.Intern("C");

		#endregion

		#endregion

		#region Fields

		#region Public

		/// <summary>
		/// All property values live in this dictionary. The other fields only cache wrappers and
		/// the detached root folder.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfDictionary dictionary;

		#endregion

		#region Private

		/// <summary>
		/// Holds the folder built while Folders is absent, so repeated reads return the same folder
		/// until the entry is written.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPortfolioFolder detachedRootFolder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPortfolioFieldDictionary fields;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPortfolioColors colors;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfPortfolioSortLevelCollection sortLevels;

		#endregion

		#endregion

		#region Properties

		#region Public

		internal override PdfBasicCollection Source => dictionary;

		internal override PdfDictionary Dictionary => dictionary;

		#endregion

		#region Private

		/// <summary>
		/// Null when the dictionary has no Root, in which case InitialFile and RootFolder skip
		/// their document lookups.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDocument Document =>
			(PdfDocument)dictionary.Root?.AttachedObject;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPortfolioFolder RootFolder
		{
			get {
				var dict = (PdfDictionary)dictionary[FoldersEntryInfo];
				var rootFolder = dict?.GetOrCreateAttachedObject<PdfPortfolioFolder>();

				// With no folder from Folders, a detached folder is returned and no Folders entry
				// is written, so just reading Files or Folders leaves that entry absent.
				if (rootFolder == null)
				{
					if (detachedRootFolder == null)
					{
						rootFolder = PdfPortfolioFolder.CreateRoot();
						// Registers the new root folder's indirect object with the document, when the
						// portfolio is already inside one, so the folder can reach the document.
						Document?.Dictionary.VerifyOrSetTopmostIndirectDescendantsParent(rootFolder.Dictionary.IndirectParent);
						detachedRootFolder = rootFolder;
					}

					return detachedRootFolder;
				}
				else
				{
					// Once Folders supplies a folder, the cached detached one is dropped so it
					// cannot be returned later.
					detachedRootFolder = null;
					return rootFolder;
				}
			}
			// Assigning null clears the Folders entry.
			private set => dictionary[FoldersEntryInfo] =
				(value != null)
				? value.Dictionary.AsSettable(false)
				: null;
		}

		#endregion

		#endregion

		#region Constructors

		#region Public

		/// <summary>
		/// The root folder is stored at once, so RootFolder on a new portfolio takes the Folders
		/// branch.
		/// </summary>
		internal static PdfPortfolio Create() =>
			new PdfPortfolio(PdfDictionary.CreateIndirect())
			{
				RootFolder = PdfPortfolioFolder.CreateRoot()
			};

		#endregion

		#region Private

		static PdfPortfolio()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfPortfolio(dictionary)));
		}

		PdfPortfolio(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		#endregion

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Reading RootFolder first guarantees a folder exists. It is written into Folders only
		/// when it is the detached one; an existing Folders entry is left as it is.
		/// </summary>
		internal void AddRootFolderIfNeeded()
		{
			var rootFolder = RootFolder;

			if (rootFolder == detachedRootFolder)
			{
				RootFolder = rootFolder;
				detachedRootFolder = null;
			}
		}

		#endregion

		#endregion
	}
}
