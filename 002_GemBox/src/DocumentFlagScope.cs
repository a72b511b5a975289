/*
 * Resolves on/off flags for the document's flagged items for the life of the scope and undoes them
 * on Dispose. Create returns null unless the document's structure is loaded. The constructor
 * attaches the scope to the document and presets unflagged groups, and ResolveFlag computes and
 * caches further flags on demand. Only flags this scope set are recorded and cleared again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class DocumentFlagScope : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<FlaggedObject> touched;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool defaultOn;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GemBox.Pdf.PdfDocument document;

	private DocumentFlagScope(GemBox.Pdf.PdfDocument document)
	{
		touched = new List<FlaggedObject>();
		this.document = document;
		this.document.FlagScope = this;
		PdfCatalogEntry entry = this.document.GetStructure().Catalog;
		// If the catalog name entry equals TypeKey, groups under links start off and other groups
		// default to on; otherwise groups under kids start on.
		defaultOn = PdfCatalogEntry.TypeKey.Equals(entry.GetNameEntry());
		if (defaultOn)
		{
			foreach (ItemGroup2 group in ItemGroup2.Enumerate(entry.GetLinks()))
			{
				if (!group.Flag.HasValue)
				{
					group.Flag = false;
					touched.Add(group);
				}
			}
		}
		else
		{
			foreach (ItemGroup2 group in ItemGroup2.Enumerate(entry.GetKids()))
			{
				if (!group.Flag.HasValue)
				{
					group.Flag = true;
					touched.Add(group);
				}
			}
		}
	}

	public static DocumentFlagScope Create(GemBox.Pdf.PdfDocument document)
	{
		if (!document.HasStructure() || !document.GetStructure().IsLoaded())
		{
			return null;
		}
		return new DocumentFlagScope(document);
	}

	public bool ResolveFlag(FlaggedObject item)
	{
		if (!item.Flag.HasValue)
		{
			item.Flag = ComputeFlag(item);
			touched.Add(item);
		}
		return item.Flag.GetValueOrDefault();
	}

	public bool IsHidden(FlaggedObject item)
	{
		return !ResolveFlag(item);
	}

	private bool ComputeFlag(FlaggedObject item)
	{
		if (item is ItemGroup2)
		{
			return defaultOn;
		}

		if (item is ContentFilter filter)
		{
			// A filter's flag depends on the filter evaluating itself against this same scope.
			return !filter.IsHidden(this);
		}

		return false;
	}

	public void Dispose()
	{
		// A second Dispose does nothing, because the first one clears document.
		if (document == null)
		{
			return;
		}

		document.FlagScope = null;
		document = null;
		foreach (FlaggedObject item in touched)
		{
			item.Flag = null;
		}
		touched.Clear();
	}
}
