/*
 * Wraps a PdfDictionary as a content host that can belong to at most one AnnotationCollection2 and
 * carries a PlacementInfo holding its position and bounds. Its index in the parent's owner is
 * filled lazily by the parent. While that index is non-negative, the X position is pushed to the
 * owner through adwg on attach, detach and WriteObjectX. Content is built only when the owner
 * exposes a catalog. Each PdfContent construction sets preserveGeometry so that SetGeometry cannot
 * replace geometry that already exists. Changing X or Rectangle first requires content, so an
 * unattached wrapper throws when either value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfObjectWrapper : PdfObject, ContentSource, IPageContentProvider, IContentHost
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDictionary dictionary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AnnotationCollection2 parent;

	/// <summary>
	/// int.MinValue means no index yet; other negative values mean the object has no numeric index.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int objectNumber;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlacementInfo geometry;

	/// <summary>
	/// True only while a PdfContent is being built; SetGeometry then keeps any existing geometry.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool preserveGeometry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfContent content;

	/// <summary>
	/// Registers a factory, so wrappers created through PdfBasicCollection always link their
	/// dictionary back via State.
	/// </summary>
	static PdfObjectWrapper()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfObjectWrapper>(new Func<PdfDictionary, PdfObjectWrapper>(source => new PdfObjectWrapper(source, true))));
	}

	internal PdfObjectWrapper(PdfDictionary dictionary, bool supportAutomaticCatalogUpdate = true)
	{
		this.objectNumber = int.MinValue;
		if (supportAutomaticCatalogUpdate)
		{
			this.dictionary = dictionary;
			this.dictionary.State = this;
			return;
		}
		this.dictionary = dictionary;
	}

	internal override PdfBasicCollection Source
	{
		get
		{
			return this.dictionary;
		}
	}

	internal override PdfDictionary GetDictionary()
	{
		return this.dictionary;
	}

	/// <summary>
	/// The parent's AssignIndices runs only while the number is unset; without a parent,
	/// int.MinValue is returned unchanged.
	/// </summary>
	internal int GetObjectNumber()
	{
		if (this.objectNumber == int.MinValue && this.parent != null)
		{
			this.parent.AssignIndices();
		}
		return this.objectNumber;
	}

	/// <summary>
	/// Builds a throwaway PdfContent so geometry can be supplied through SetGeometry. If none
	/// arrives, an empty PlacementInfo is used, so the result is never null.
	/// </summary>
	internal PlacementInfo GetOrCreateGeometry()
	{
		if (this.geometry == null)
		{
			if (this.Content == null || this.geometry == null)
			{
				new PdfContent(this, null, true);
			}
			if (this.geometry == null)
			{
				this.geometry = new PlacementInfo();
			}
		}
		return this.geometry;
	}

	internal void SetGeometry(PlacementInfo value)
	{
		if (!this.preserveGeometry || this.geometry == null)
		{
			this.geometry = value;
		}
	}

	internal void WriteObjectX()
	{
		int num = this.GetObjectNumber();
		if (num >= 0)
		{
			// The cast keeps only the low 8 bits of the index.
			this.parent.owner.adwg((byte)num, this.GetX());
		}
	}

	internal void ClearGeometry()
	{
		this.geometry = null;
	}

	public bool IsRectangleEmpty()
	{
		return this.GetOrCreateGeometry().GetBounds() == null;
	}

	public double GetX()
	{
		return this.GetOrCreateGeometry().GetPosition().X;
	}

	public void SetX(double value)
	{
		if (!Comparers.Comparer2.Equals(value, this.GetX()))
		{
			// GetX above has already ensured geometry is non-null for the next line.
			this.RequireContent().blmo();
			this.geometry.SetPosition(new PdfPoint(value, this.geometry.GetPosition().Y));
		}
	}

	/// <summary>
	/// Turns the index into a one-byte code. The code is decoded as big-endian Unicode when the
	/// owner's character map has it, and through the owner's encoding otherwise. With no index the
	/// result is empty.
	/// </summary>
	internal string GetReferenceString()
	{
		int num = this.GetObjectNumber();
		if (num >= 0)
		{
			FontObject font = this.parent.owner;
			CharacterMap characterMap = font.bmtf();
			EncodingMap encoding = font.bqqj;
			ByteSegment code = new ByteSegment(new byte[]
			{
				(byte)num
			});
			ByteSegment unicode;
			if (characterMap != null && characterMap.TryGet(in code, out unicode))
			{
				StringBuilder builder = StringBuilderPool.bfco(16);
				UnicodeBigEndianEncoding.AppendDecodedSegment(builder, unicode);
				return StringBuilderPool.bfcq(builder);
			}
			return encoding.DecodeString(code.jfz, code.jfx, code.jgb());
		}
		return string.Empty;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfRectangle Rectangle
	{
		get
		{
			return this.GetOrCreateGeometry().GetBounds();
		}
		set
		{
			// Updates only on a real change, comparing by value and treating null as equal only to
			// null.
			if ((value != null) ? (!value.Equals(this.Rectangle)) : (this.Rectangle != null))
			{
				this.RequireContent().blmo();
				this.geometry.SetBounds(value);
			}
		}
	}

	public void SetRectangle(double x, double y, double width, double height)
	{
		this.Rectangle = PdfRectangle.Create(x, y, width, height);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfContent Content
	{
		get
		{
			// Content is cached and built only while a catalog is reachable through the parent's
			// owner.
			if (this.content == null && this.ContentCatalog != null)
			{
				if (this.geometry != null)
				{
					this.preserveGeometry = true;
				}
				this.content = new PdfContent(this, null, false);
				this.preserveGeometry = false;
			}
			return this.content;
		}
		internal set
		{
			// Writes the given elements back into this object, or rebuilds when there are none or
			// value is null. The cache is then cleared, so the next get builds fresh content.
			if (value != null)
			{
				value.blmn();
				if (value.Elements.Count > 0)
				{
					PdfStreamExtensions.FlattenElements(this, value.Elements, null);
				}
				else
				{
					this.RebuildContent();
				}
				this.content = null;
				return;
			}
			this.RebuildContent();
			this.content = null;
		}
	}

	/// <summary>
	/// A null source falls back to a new catalog from PdfCatalog.CreateNew(false).
	/// </summary>
	public PdfContent CreateContent(PdfContent source)
	{
		IPageContentProvider provider = source;
		return this.CreateContent(provider ?? PdfCatalog.CreateNew(false));
	}

	internal PdfContent CreateContent(IPageContentProvider provider)
	{
		this.preserveGeometry = true;
		PdfContent result = new PdfContent(new CombinedPageSource(this, provider, false), null, false);
		this.preserveGeometry = false;
		return result;
	}

	/// <summary>
	/// Throws while no content can be built, for example before attaching.
	/// </summary>
	private PdfContent RequireContent()
	{
		return this.Content ?? throw new InvalidOperationException(ResourceStrings.ResolveString(1898148382));
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfCatalog ContentCatalog
	{
		get
		{
			if (this.parent == null)
			{
				return null;
			}
			return this.parent.owner.bqjn;
		}
	}

	private void RebuildContent()
	{
		this.preserveGeometry = true;
		PdfContent rebuilt = new PdfContent(this, null, true);
		this.preserveGeometry = false;
		PdfStreamExtensions.FlattenElements(this, rebuilt.Elements, null);
	}

	/// <summary>
	/// Throws even when the same collection attaches twice; TryAttach tolerates that case.
	/// </summary>
	internal void Attach(AnnotationCollection2 collection)
	{
		if (this.parent != null)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898148586));
		}
		this.parent = collection;
		int num = this.GetObjectNumber();
		if (num >= 0)
		{
			this.parent.owner.adwg((byte)num, this.GetX());
		}
	}

	/// <summary>
	/// Returns false when the object was free (and is now attached) or already belongs to this
	/// collection. Returns true only for a different parent.
	/// </summary>
	internal bool TryAttach(AnnotationCollection2 collection)
	{
		if (this.parent == null)
		{
			this.parent = collection;
			return false;
		}
		return this.IsOtherParent(collection);
	}

	/// <summary>
	/// Writes 0.0 for this index before unlinking, and resets the number so the next parent assigns
	/// it anew.
	/// </summary>
	internal void Detach(AnnotationCollection2 collection)
	{
		this.ValidateOwner(collection);
		int num = this.GetObjectNumber();
		if (num >= 0)
		{
			this.parent.owner.adwg((byte)num, 0.0);
		}
		this.parent = null;
		this.objectNumber = int.MinValue;
	}

	internal void ValidateOwner(AnnotationCollection2 collection)
	{
		if (this.IsOtherParent(collection))
		{
			throw new InvalidOperationException((collection != null) ? MessageFormatter.FormatConflict(this, collection) : ResourceStrings.ResolveString(1898148586));
		}
	}

	private bool IsOtherParent(AnnotationCollection2 collection)
	{
		return this.parent != collection;
	}

	/// <summary>
	/// Calling GetOrCreateGeometry and Content here can create geometry or content as a side
	/// effect.
	/// </summary>
	public override string ToString()
	{
		int num = this.GetObjectNumber();
		string text;
		PdfName pdfName;
		// A value of -1 has no numeric code, so the name is found by scanning the parent's entries
		// for this instance.
		if (num >= -1)
		{
			if (num >= 0)
			{
				text = num.ToString();
				pdfName = this.parent.owner.bqqj[num];
			}
			else
			{
				text = null;
				pdfName = null;
				using (AnnotationCollection2.AnnotationEnumerator enumerator = this.parent.GetAnnotationEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<PdfName, PdfObjectWrapper> keyValuePair = enumerator.Current;
						if (ReferenceEquals(keyValuePair.Value, this))
						{
							pdfName = keyValuePair.Key;
							break;
						}
					}
				}
			}
		}
		else
		{
			text = null;
			pdfName = null;
		}
		DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(44, 4);
		defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898148684));
		defaultInterpolatedStringHandler.AppendFormatted<string>(text);
		defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898148674));
		defaultInterpolatedStringHandler.AppendFormatted<PdfName>(pdfName);
		defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898148722));
		defaultInterpolatedStringHandler.AppendFormatted(this.GetReferenceString());
		defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898148766));
		defaultInterpolatedStringHandler.AppendFormatted<PlacementInfo>(this.GetOrCreateGeometry());
		defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898379879));
		// A suffix is appended only when content exists and holds no elements.
		return defaultInterpolatedStringHandler.ToStringAndClear() + ((this.Content?.Elements.Count == 0) ? ResourceStrings.ResolveString(1898148747) : string.Empty);
	}

	PdfCatalog IPageContentProvider.GetContentStream()
	{
		return this.ContentCatalog;
	}

	PdfBasicContainer ContentSource.GetContainer()
	{
		return this.dictionary.AsStream();
	}

	void ContentSource.__n77a54e0ae62393edacf53bee(PdfBasicContainer value)
	{
		throw new NotSupportedException();
	}

	bool ContentSource.__n4fa73ddea63765d64a1f5baa()
	{
		return true;
	}

	bool ContentSource.IsLocked()
	{
		return false;
	}

	bool ContentSource.IsVisible()
	{
		return true;
	}

	bool ContentSource.IsCompressed()
	{
		return this.IsRectangleEmpty();
	}

	PdfDocument ContentSource.GetDocument()
	{
		// Throws NotSupportedException when there is no containing host; the cast throws if the
		// host is not a PdfDocument.
		IPdfObjectHost host = this.dictionary.ContainingDictionary?.State;
		if (host == null)
		{
			throw new NotSupportedException();
		}
		return (PdfDocument)host;
	}

	ContentFlags ContentSource.GetFlags()
	{
		return ContentFlags.Explicit;
	}

	PdfPage ContentSource.GetPage()
	{
		return null;
	}

	PdfFormContent ContentSource.GetFormContent()
	{
		return null;
	}

	PdfObjectWrapper ContentSource.GetResources()
	{
		return this;
	}

	void ContentSource.SetContents(PdfCatalog value)
	{
		throw new NotSupportedException();
	}

	PdfMatrix IContentHost.Transform
	{
		get
		{
			AnnotationCollection2 collection;
			if ((collection = this.parent) == null)
			{
				throw new NotSupportedException();
			}
			return collection.owner.iro();
		}
	}

	/// <summary>
	/// Own bounds first, then the owner's, otherwise NotSupportedException. Both bounds members use
	/// this and ignore the requested box kind.
	/// </summary>
	private PdfRectangle GetEffectiveBounds()
	{
		return this.Rectangle ?? this.parent?.owner.irl() ?? throw new NotSupportedException();
	}

	PdfRectangle IContentHost.__n31647548c48304b68c539195()
	{
		return this.GetEffectiveBounds();
	}

	PdfRectangle IContentHost.__n49869dbd5c12e0c737269701(BoxKind kind)
	{
		return this.GetEffectiveBounds();
	}

	PdfContent IContentHost.__neb42ee5662b0be62e48d34f5(TextAppearance appearance, PdfCatalog catalog)
	{
		// For the default appearance, the cached Content is reused when no catalog is passed and
		// one is reachable. Otherwise a catalog is required.
		if (ReferenceEquals(appearance, TextAppearance.Default))
		{
			if (catalog == null && this.ContentCatalog != null)
			{
				return this.Content ?? throw new NotSupportedException();
			}
			return this.CreateContent(catalog ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898148781)));
		}
		else
		{
			// Other appearances always get new content, combined with the catalog when one is
			// given, with existing geometry protected during construction.
			this.preserveGeometry = true;
			PdfContent result;
			if (catalog == null)
			{
				result = new PdfContent(this, appearance, false);
			}
			else
			{
				result = new PdfContent(new CombinedPageSource(this, catalog, false), appearance, false);
			}
			this.preserveGeometry = false;
			return result;
		}
	}

	PdfAnnotationCollection IContentHost.Annotations
	{
		get
		{
			return null;
		}
	}

	PdfCatalog IContentHost.GetContentStream()
	{
		return this.ContentCatalog;
	}
}
