/*
 * Wraps a PDF dictionary as a typed object and exposes its entries through static
 * PdfEntryDescriptor keys. Each descriptor gives an entry's name, the object type its value must
 * have and a PDF version. Every accessor reads or writes the wrapped dictionary held in agtp
 * through GetEntry and SetEntry, and casts the result to the descriptor's type. Instances come
 * from CreateEmpty or from the Factory delegate that the static constructor registers with
 * PdfBasicCollection. Both paths go through the private constructor, which also stores the wrapper
 * in the dictionary's State.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System;


internal sealed partial class PdfCatalogEntry : PdfObject
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly PdfName TypeKey = PdfName.bosv(ResourceStrings.ResolveString(1898135578));
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor TitleEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898283251), PdfObjectType2.String, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor AuthorEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898154060), PdfObjectType2.String, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor NameEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135564), PdfObjectType2.Name, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor LinksEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898382087), PdfObjectType2.Array, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor KidsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135578), PdfObjectType2.Array, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor ExtraDictionaryEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137950), PdfObjectType2.Dictionary, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor FirstExtraArrayEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153950), PdfObjectType2.Array, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor SecondExtraArrayEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135612), PdfObjectType2.Array, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor ExtraNameEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135600), PdfObjectType2.Name, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor ThirdExtraArrayEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135591), PdfObjectType2.Array, 238, PdfVersion.PDF_1_0, PdfRequirement.Optional);
	
	/// <summary>
	/// Tagged PDF_1_6, while every other descriptor here is tagged PDF_1_0.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor LaterArrayEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135638), PdfObjectType2.Array, 239, PdfVersion.PDF_1_6, PdfRequirement.Optional);
	
	static PdfCatalogEntry()
	{
		// Runs once, before the type is first used, and hands PdfBasicCollection a delegate that
		// wraps a PdfDictionary in a new instance through Factory.Instance.Create.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfCatalogEntry>(new Func<PdfDictionary, PdfCatalogEntry>(Factory.Instance.Create)));
	}
	
	private PdfCatalogEntry(PdfDictionary source)
	{
		agtp = source;
		// Stores the wrapper on the dictionary, so the two are linked in both directions.
		source.State = this;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	
	internal override PdfDictionary GetDictionary()
	{
		return agtp;
	}
	
	internal override PdfBasicCollection Source
	{
		get
		{
			return agtp;
		}
	}

	internal static PdfCatalogEntry CreateEmpty()
	{
		// Wraps a newly created dictionary instead of one that already exists.
		return new PdfCatalogEntry(PdfDictionary.Create());
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	
	public string Title
	{
		get
		{
			// The cast throws InvalidCastException if the stored value is not a PdfString, and the
			// null-conditional turns a null entry into a null title.
			return ((PdfString)agtp.GetEntry(TitleEntry))?.ToString();
		}
		
		set
		{
			// Converts the text with PdfString.bowh before storing it under the Title key.
			agtp.SetEntry(TitleEntry, PdfString.bowh(value));
		}
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	
	public string Author
	{
		get
		{
			return ((PdfString)agtp.GetEntry(AuthorEntry))?.ToString();
		}
		
		set
		{
			agtp.SetEntry(AuthorEntry, PdfString.bowh(value));
		}
	}

	internal PdfName GetNameEntry()
	{
		// Direct casts like this one throw if the entry holds another object type and pass a null
		// entry through unchanged.
		return (PdfName)agtp.GetEntry(NameEntry);
	}
	
	internal void SetNameEntry(PdfName value)
	{
		agtp.SetEntry(NameEntry, value);
	}
	
	internal PdfArray GetLinks()
	{
		return (PdfArray)agtp.GetEntry(LinksEntry);
	}
	
	internal void SetLinks(PdfArray value)
	{
		agtp.SetEntry(LinksEntry, value);
	}
	
	internal PdfArray GetKids()
	{
		return (PdfArray)agtp.GetEntry(KidsEntry);
	}
	
	internal void SetKids(PdfArray value)
	{
		agtp.SetEntry(KidsEntry, value);
	}
			
	public override string ToString()
	{
		// Uses the title when there is one, otherwise the base implementation's text.
		return Title ?? base.ToString();
	}
	
	[System.Serializable]
	
	private sealed class Factory
	{
		/// <summary>
		/// Single shared instance whose Create method becomes the delegate that the static
		/// constructor registers.
		/// </summary>
		public static readonly Factory Instance = new Factory();

		public Factory()
		{
		}
		
		internal PdfCatalogEntry Create(PdfDictionary B)
		{
			return new PdfCatalogEntry(B);
		}
	}
}
