/*
 * Wraps a PdfDictionary and stores a back reference in its cyty field, so Wrap returns the same
 * wrapper each time. Typed keys are read and written as inheritable values described by static
 * PdfKeyDescriptor entries, each with a value type and a PDF version. Setters for optional values
 * store null when the value equals its default, so defaults are not written and the getters
 * restore them. GetRequiredVersion combines these values into a minimum PDF version and, for
 * version 5, also reports a name and a size.
 */
using System;
using System.Diagnostics;

internal partial class PageTreeNode : CidSystemInfoBase
{
	internal PageTreeNode(PdfDictionary dictionary)
	{
		this.xpw = dictionary;
		// Wrap relies on this back reference to avoid creating a second wrapper for the same
		// dictionary.
		this.xpw.cyty = this;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor typeNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714888), PdfObjectType2.Name, 64, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor subTypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714901), PdfObjectType2.Name, 64, PdfVersion.PDF_1_3, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor versionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222633), PdfObjectType2.Number, 64, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor depthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865160702), PdfObjectType2.Number, 64, PdfVersion.PDF_1_4, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor entriesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864743933), PdfObjectType2.Dictionary, 64, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor rotationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864743926), PdfObjectType2.Name, 64, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor rotationAltKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864743809), PdfObjectType2.Name, 65, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor rotationFinalKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864743836), PdfObjectType2.Name, 65, PdfVersion.PDF_1_6, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected static readonly Utf8Sequence identityValue = Utf8Sequence.Intern(ResourceStrings.GetString(-1865410556));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Utf8Sequence defaultRotationName = Utf8Sequence.Intern(ResourceStrings.GetString(-1865141140));

	internal static PageTreeNode Wrap(PdfDictionary dictionary)
	{
		// On first wrap the type-name value picks the class: a value equal to identityValue gives
		// an EncryptionHandler, anything else a plain PageTreeNode. Later calls return the object
		// already stored in cyty, cast to PageTreeNode.
		if (dictionary.cyty == null)
		{
			if (!dictionary.GetInheritableValue(PageTreeNode.typeNameKey).Equals(PageTreeNode.identityValue))
			{
				return new PageTreeNode(dictionary);
			}
			return new EncryptionHandler(dictionary);
		}
		return (PageTreeNode)dictionary.cyty;
	}

	internal sealed override DataSource2 Source
	{
		get
		{
			return this.xpw;
		}
	}

	internal sealed override PdfDictionary AsDictionary()
	{
		return this.xpw;
	}

	private protected Utf8Sequence GetTypeName()
	{
		return (Utf8Sequence)this.xpw.GetInheritableValue(PageTreeNode.typeNameKey);
	}

	private protected void SetTypeName(Utf8Sequence value)
	{
		this.xpw.SetInheritableValue(PageTreeNode.typeNameKey, value);
	}

	private Utf8Sequence GetSubTypeName()
	{
		return (Utf8Sequence)this.xpw.GetInheritableValue(PageTreeNode.subTypeKey);
	}

	internal double GetVersion()
	{
		// A missing version reads as 0, and SetVersion(0) removes the key, so absent and zero are
		// the same state.
		return ((NumericObject)this.xpw.GetInheritableValue(PageTreeNode.versionKey))?.GetValue() ?? 0d;
	}

	internal void SetVersion(double value)
	{
		this.xpw.SetInheritableValue(PageTreeNode.versionKey, value == 0d ? null : NumericObject.Create(value));
	}

	private protected int GetDepth()
	{
		// When xqd yields no value the depth reads as 40; SetDepth always writes its value, even
		// 40.
		return this.xqd().GetValueOrDefault(40);
	}

	private protected void SetDepth(int value)
	{
		this.xpw.SetInheritableValue(PageTreeNode.depthKey, CachedNumber.FromInt32(value));
	}

	private PdfDictionary GetEntryDictionary()
	{
		return (PdfDictionary)this.xpw.GetInheritableValue(PageTreeNode.entriesKey);
	}

	private void SetEntryDictionary(PdfDictionary value)
	{
		this.xpw.SetInheritableValue(PageTreeNode.entriesKey, value);
	}

	private Utf8Sequence GetRotationName()
	{
		return (Utf8Sequence)this.xpw.GetInheritableValue(PageTreeNode.rotationKey) ?? PageTreeNode.defaultRotationName;
	}

	private void SetRotationName(Utf8Sequence value)
	{
		// Storing null for the default keeps the key out of the dictionary, and GetRotationName
		// then falls back to defaultRotationName.
		this.xpw.SetInheritableValue(PageTreeNode.rotationKey, PageTreeNode.defaultRotationName.Equals(value) ? null : value);
	}

	private Utf8Sequence GetRotationAltName()
	{
		return (Utf8Sequence)this.xpw.GetInheritableValue(PageTreeNode.rotationAltKey) ?? PageTreeNode.defaultRotationName;
	}

	private void SetRotationAltName(Utf8Sequence value)
	{
		this.xpw.SetInheritableValue(PageTreeNode.rotationAltKey, PageTreeNode.defaultRotationName.Equals(value) ? null : value);
	}

	private Utf8Sequence GetRotationFinalName()
	{
		// Falls back to the current rotation name, not the default, so an unset final name follows
		// later changes to the rotation name.
		return (Utf8Sequence)this.xpw.GetInheritableValue(PageTreeNode.rotationFinalKey) ?? this.GetRotationName();
	}

	private void SetRotationFinalName(Utf8Sequence value)
	{
		// The comparison uses the rotation name as it is now, so set the rotation name first. A
		// final name equal to it removes the key.
		this.xpw.SetInheritableValue(PageTreeNode.rotationFinalKey, this.GetRotationName().Equals(value) ? null : value);
	}

	private protected void SetRotation(CryptFilterMethod value)
	{
		this.SetRotationName(EnumConverter.aqzf<CryptFilterMethod>(value));
	}

	private protected void SetRotationAlt(CryptFilterMethod value)
	{
		this.SetRotationAltName(EnumConverter.aqzf<CryptFilterMethod>(value));
	}

	private protected void SetRotationFinal(CryptFilterMethod value)
	{
		this.SetRotationFinalName(EnumConverter.aqzf<CryptFilterMethod>(value));
	}

	internal bool HasRotation()
	{
		// Below version 4 this is true whatever xqo returns; from 4 up it is true only when xqo is
		// not Identity.
		return this.GetVersion() < 4d || this.xqo() != CryptFilterMethod.Identity;
	}

	internal bool HasRotationAlt()
	{
		return this.GetVersion() < 4d || this.xqq() != CryptFilterMethod.Identity;
	}

	internal bool HasRotationFinal()
	{
		return this.GetVersion() < 4d || this.xqs() != CryptFilterMethod.Identity;
	}

	internal virtual bool __nffe99a1c2f364396e5fa7b04()
	{
		if (this.HasRotation())
		{
			// From version 4 the rotation name is looked up through xqy, and a null lookup counts
			// as enabled.
			if (!(this.GetVersion() < 4d))
			{
				return this.xqy(this.GetRotationName())?.IsEnabled() ?? true;
			}
			return true;
		}
		return false;
	}

	internal bool IsReadOnly2()
	{
		return this.xpw.IsReadOnly;
	}

	internal void SetEntry(Utf8Sequence name, PageViewOptions options)
	{
		// The new one-pair dictionary replaces the whole entry dictionary, so any entries set
		// before are dropped.
		PdfDictionary dictionary = PdfDictionary.Create(1);
		dictionary.Add(name, options.AsDictionary());
		this.SetEntryDictionary(dictionary);
	}

	private protected void ThrowIfReadOnly()
	{
		if (this.xpw.IsReadOnly)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1864743807));
		}
	}

	internal virtual ho CreateHandle(ByteSequence data, PdfVersion? version)
	{
		// This base version always throws, with a message built from the type name.
		throw new NotSupportedException(ErrorMessages2.cenj(this.GetTypeName()));
	}

	internal PdfVersion GetRequiredVersion(out Utf8Sequence name, out int size)
	{
		name = null;
		size = 0;
		// Starts at PDF 1.1 and raises the floor through hug.bstp for each feature found: a
		// subtype, version 2 or 3, version 4 with differing rotation names or an AESV2 entry, and
		// version 5. Other versions, including 0 when the key is missing, add nothing. The out
		// values stay null and 0 except for version 5.
		PdfVersion required = PdfVersion.PDF_1_1;
		if (this.GetSubTypeName() != null)
		{
			required = hug.bstp(required, PdfVersion.PDF_1_3);
		}
		double version = this.GetVersion();
		if (version == 2d || version == 3d)
		{
			required = hug.bstp(required, PdfVersion.PDF_1_4);
		}
		else if (version == 4d)
		{
			required = hug.bstp(required, PdfVersion.PDF_1_5);
			if (!this.GetRotationName().Equals(this.GetRotationFinalName()))
			{
				required = hug.bstp(required, PdfVersion.PDF_1_6);
			}
			if (this.GetEntryDictionary() != null)
			using (PdfDictionary.KeyCollection2.KeyEnumerator enumerator = this.GetEntryDictionary().GetKeys().GetKeyEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Utf8Sequence key = enumerator.Current;
					// The loop stops at the first AESV2 entry, since no later check in this branch
					// passes anything but PDF 1.6.
					if (this.xqy(key).awtp() == EncryptionVersion.AESV2)
					{
						required = hug.bstp(required, PdfVersion.PDF_1_6);
						break;
					}
				}
			}
		}
		else if (version == 5d)
		{
			required = hug.bstp(required, PdfVersion.PDF_1_7);
			// Only version 5 sets the out values, to ghk.bina and 8.
			name = ghk.bina;
			size = 8;
		}
		return required;
	}
}
