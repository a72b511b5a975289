/*
 * Wraps a PDF dictionary as a signature annotation with three entries: a required name, a required
 * page given as an integer index or a string label, and an optional appearance array. Getters and
 * setters read and write these entries directly in the wrapped dictionary, so the wrapper keeps no
 * other state. TryResolveTargetPage opens the document that the name entry refers to, optionally
 * remembering it in a caller-supplied cache. It then finds the page either by index or by matching
 * its label.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal sealed class SignatureAnnotation : ObjectBase
{
	/// <summary>
	/// The three keys share the same number and minimum PDF version, and differ in the value types
	/// they allow and in whether the entry is required.
	/// </summary>
	private static readonly VersionedName nameKey;
	private static readonly VersionedName pageKey;
	private static readonly VersionedName appearanceKey;

	private readonly PdfDictionary pdf;

	static SignatureAnnotation()
	{
		nameKey = new VersionedName(StringTable.bvwc(-1060730242), PdfObjectType.String | PdfObjectType.Dictionary, 229, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
		pageKey = new VersionedName(StringTable.bvwc(-1061105787), PdfObjectType.Integer | PdfObjectType.String, 229, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
		appearanceKey = new VersionedName(StringTable.bvwc(-1061105768), PdfObjectType.Array, 229, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

		// Registers a factory with ObjectSource that wraps a dictionary in a new
		// SignatureAnnotation, using the private constructor.
		ObjectSource.tnn(PdfObjectFactory.ForDictionary<SignatureAnnotation>(dictionary => new SignatureAnnotation(dictionary)));
	}

	/// <summary>
	/// Initializes a new instance of <see cref="SignatureAnnotation"/> class.
	/// </summary>
	public SignatureAnnotation() : this(PdfDictionary.bika(2))
	{
	}

	private SignatureAnnotation(PdfDictionary pdf)
	{
		this.pdf = pdf;
		// Links the dictionary back to this wrapper. Both the public constructor and the
		// registered factory pass through here, so every instance is linked.
		this.pdf.cfcv = this;
	}

	internal sealed override ObjectSource Source => this.pdf;

	internal sealed override PdfDictionary GetContext()
	{
		return this.pdf;
	}

	private PdfValue GetNameValue()
	{
		return this.pdf.biky(nameKey);
	}

	private void SetNameValue(PdfValue value)
	{
		this.pdf.bikz(nameKey, value);
	}

	internal FileSpecification Name
	{
		[param: DisallowNull]
		set => this.SetNameValue(value.__n134d211ec1f5141df25a11ca().blgy(false));
	}

	public string GetFieldName()
	{
		return FileSpecification.azvo(this.GetNameValue());
	}

	public void SetFieldName(string value)
	{
		// An empty string is rejected with the same ArgumentNullException as null.
		if (string.IsNullOrEmpty(value))
			throw new ArgumentNullException(StringTable.bvwc(-1061105775), StringTable.bvwc(-1060905054));

		this.SetNameValue(PdfString.brfa(value));
	}

	private PdfValue GetPageValue()
	{
		return this.pdf.biky(pageKey);
	}

	private void SetPageValue(PdfValue value)
	{
		this.pdf.bikz(pageKey, value);
	}

	public int? GetPageIndex()
	{
		// Yields null when the page entry is missing or is a string label rather than an integer.
		return ((object)this.GetPageValue() as PdfInteger)?.bqgd();
	}

	public void SetPageIndex([DisallowNull] int? value)
	{
		// Reading value.Value throws InvalidOperationException when null is passed despite the
		// DisallowNull hint.
		this.SetPageValue(PdfInteger.bqgf(value.Value));
	}

	public string? PageLabel
	{
		get => ((object)this.GetPageValue() as PdfString)?.ToString();
		[param: DisallowNull]
		set => this.SetPageValue(PdfString.brfa(value));
	}

	internal GuidPair Appearance
	{
		set => this.pdf.bikz(appearanceKey, value != null ? value.Source : null);
	}

	/// <summary>
	/// Returns true with the target page when the referenced document opens and the page is found.
	/// On a cache hit, the stored document, which may be null, is reused without reopening the
	/// source.
	/// </summary>
	internal bool TryResolveTargetPage(Dictionary<PdfValue, PdfDocument>? cache, [NotNullWhen(true)] out ImageContext? page, out PdfDocument? document)
	{
		PdfValue name = this.GetNameValue();

		// The test is not true both when cache is null and when the name is absent, so without a
		// cache the source is loaded on every call.
		if (cache?.TryGetValue(name, out document) != true)
		{
			var buffer = new MemoryStream();
			try
			{
				using (Stream source = FileSpecification.azvp(name))
				{
					source.CopyTo(buffer);
				}

				buffer.Position = 0L;

				var options = new LoadOptions();
				options.atwd(true);
				options.atwl(true);

				document = PdfDocument.OpenStreamWith(buffer, options);
			}
			catch
			{
				buffer.Dispose();
				document = null;
			}

			// A null result is cached too, so with the same cache a name that failed to open is
			// not retried. Add runs only after a miss, so the key is never a duplicate.
			cache?.Add(name, document);
		}

		if (document == null)
		{
			page = null;
			return false;
		}

		PdfValue pageValue = this.GetPageValue();

		// A string page value is matched against each page's label, and the first match wins. Any
		// other value is treated as an integer index.
		if (pageValue.Kind() == ValueKind.String)
		{
			string label = pageValue.ToString();

			using (var enumerator = document.aubh().ackp())
			{
				while (enumerator.MoveNext())
				{
					ImageContext current = enumerator.Current;

					if (current.byzl() == label)
					{
						page = current;
						return true;
					}
				}
			}
		}
		else
		{
			int index = ((PdfInteger)(object)pageValue).bqgd();

			// The index must lie in range. With 3 pages, indexes 0 to 2 succeed, while 3 or -1
			// fall through and return false.
			if (index >= 0 && index < document.aubh().Count)
			{
				page = document.aubh()[index];
				return true;
			}
		}

		page = null;
		return false;
	}
}
