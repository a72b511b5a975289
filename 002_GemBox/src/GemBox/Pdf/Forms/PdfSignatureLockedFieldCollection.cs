using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using GemBox.Pdf;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a collection of fields that are locked by a <see cref="PdfSignatureField" /> form field.
	/// </summary>
	/// <seealso cref="PdfSignatureField.LockedFields" />
	public sealed partial class PdfSignatureLockedFieldCollection : PdfCollection<string>
	{
		internal static readonly PdfEntryDescriptor ActionKey;
		internal static readonly PdfEntryDescriptor FieldsKey;
		internal static readonly PdfEntryDescriptor PermissionKey;
		internal static readonly PdfEntryDescriptor TypeKey;
		internal static readonly ArrayElementInfo StringElementKey;
		internal static readonly PdfName SignatureTypeName;
		internal static readonly PdfUserAccessPermissions[] AccessPermissionLevels;

		private readonly PdfDictionary dictionary;

		static PdfSignatureLockedFieldCollection()
		{
			ActionKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898144124), PdfObjectType2.Name, 455, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
			FieldsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149349), PdfObjectType2.Array, 455, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
			PermissionKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417217), PdfObjectType2.Number, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);
			TypeKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417305), PdfObjectType2.Name, 482, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
			StringElementKey = new ArrayElementInfo(PdfObjectType2.String, 455, PdfRequirement.Required, null);
			SignatureTypeName = PdfName.Create(ResourceStrings.ResolveString(1898144113));
			// The index in this table is the stored permission number: 1 means None, 2 FillForm, 3
			// CommentAndFillForm. Index 0 is a placeholder and never stored or read.
			AccessPermissionLevels = new PdfUserAccessPermissions[] { PdfUserAccessPermissions.None, PdfUserAccessPermissions.None, PdfUserAccessPermissions.FillForm, PdfUserAccessPermissions.CommentAndFillForm };
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSignatureLockedFieldCollection>(a => new PdfSignatureLockedFieldCollection(a)));
		}

		private PdfSignatureLockedFieldCollection(PdfDictionary a)
			: base(StringElementKey)
		{
			dictionary = a;

			// Links the dictionary back to this wrapper so later lookups return this same
			// instance.
			dictionary.State = this;
		}

		internal static PdfSignatureLockedFieldCollection CreateAll()
		{
			// Built as an indirect object so it can be referenced from the signature field's lock
			// entry.
			PdfSignatureLockedFieldCollection a = new PdfSignatureLockedFieldCollection(PdfDictionary.CreateIndirect(0));
			a.SetAction(FilterMode.All);
			return a;
		}

		internal static PdfSignatureLockedFieldCollection CreateWithFields(bool a, IEnumerable<string> b, int? c)
		{
			PdfSignatureLockedFieldCollection d = new PdfSignatureLockedFieldCollection(PdfDictionary.CreateIndirect(0));
			d.SetAction(a ? FilterMode.Exclude : FilterMode.Include);

			// Without a known count the array starts with capacity 1 and grows as names are added.
			PdfArray e = PdfArray.Create(c ?? 1);
			foreach (var f in b)
				e.Add(PdfString.Create(f));

			d.FieldNames = e;
			return d;
		}

		internal static PdfDictionary CreateFieldDictionary(PdfInteger a)
		{
			PdfDictionary b = PdfDictionary.Create(2);
			b.Add(PermissionKey.GetPdfName(), a);
			b.Add(TypeKey.GetPdfName(), SignatureTypeName);
			// Deep-made so the permission entry is independent of the dictionary it came from.
			b.MakeDeep();
			return b;
		}

		internal override PdfBasicCollection Source
		{
			get
			{
				return dictionary;
			}
		}

		internal override PdfArray GetFieldsArray()
		{
			return FieldNames;
		}

		private void SetAction(FilterMode a)
		{
			dictionary.SetEntry(ActionKey, EnumHelper.ToPdfName(a));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray FieldNames
		{
			get
			{
				return (PdfArray)dictionary.GetEntry(FieldsKey);
			}

			set
			{
				dictionary.SetEntry(FieldsKey, value);
			}
		}

		private PdfArray GetFieldsArrayOrThrow()
		{
			PdfArray a = FieldNames;
			if (a == null)
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898144107));

			return a;
		}

		/// <summary>
		/// Gets or sets a value indicating whether all fields are locked and fields include all fields.
		/// </summary>
		/// <value>
		/// <strong>true</strong> if all fields are locked and fields include all fields; otherwise, <strong>false</strong>.
		/// </value>
		public bool All
		{
			get
			{
				return GetAction() == FilterMode.All;
			}

			set
			{
				// With All set the field list is dropped; turning All off starts an empty Include
				// list, which locks nothing until names are added.
				if (value)
				{
					SetAction(FilterMode.All);
					FieldNames = null;
				}
				else
				{
					SetAction(FilterMode.Include);
					FieldNames = PdfArray.Create();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether <strong>Fields</strong> include or exclude specified fields.
		/// </summary>
		/// <value>
		/// <strong>true</strong> if <strong>Fields</strong> exclude all fields; otherwise, <strong>false</strong>.
		/// </value>
		public bool Excluded
		{
			get
			{
				return GetAction() == FilterMode.Exclude;
			}

			set
			{
				SetAction(value ? FilterMode.Exclude : FilterMode.Include);

				// Switching from All to Include or Exclude needs a list to hold names, so an empty
				// one is created.
				if (FieldNames == null)
					FieldNames = PdfArray.Create();
			}
		}

		/// <summary>
		/// Gets or sets user access permissions.
		/// </summary>
		/// <value>
		/// One of the <see cref="PdfUserAccessPermissions" /> enumeration values that specifies user access permissions,
		/// or a <strong>null</strong> reference if there are no permissions.
		/// </value>
		/// <seealso cref="PdfSignatureField.SetLockedFields(bool,string[])" />
		/// <seealso cref="PdfSignatureField.SetLockedFields(bool,System.Collections.Generic.IEnumerable{GemBox.Pdf.Forms.PdfField})" />
		/// <seealso cref="PdfSignatureField.SetLockedFields(string[])" />
		/// <seealso cref="PdfSignatureField.SetLockedFields(System.Collections.Generic.IEnumerable{GemBox.Pdf.Forms.PdfField})" />
		public PdfUserAccessPermissions? Permission
		{
			get
			{
				return FromPermissionInteger((PdfInteger)dictionary.GetEntry(PermissionKey));
			}

			set
			{
				dictionary.SetEntry(PermissionKey, ToPermissionInteger(value));
			}
		}

		/// <summary>
		/// Adds specified field to the collection of locked fields.
		/// </summary>
		/// <param name="field">Field to add.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="field" /> is a <strong>null</strong> reference.</exception>
		/// <exception cref="InvalidOperationException">
		/// The collection is already locked because <see cref="All" /> is <strong>true</strong>.
		/// </exception>
		public void Add(PdfField field)
		{
			Guard.ThrowIfNull(field, ResourceStrings.ResolveString(1898146330));

			GetFieldsArrayOrThrow().Add(PdfString.Create(field.Name));
		}

		private protected override void InsertItem(int a, string b)
		{
			// Runs before any change so that when All is set, with no list present, editing throws
			// instead of creating a list.
			GetFieldsArrayOrThrow();

			base.InsertItem(a, b);
		}

		private protected override void SetItem(int a, string b)
		{
			GetFieldsArrayOrThrow();

			base.SetItem(a, b);
		}

		private protected override void RemoveItemAt(int a)
		{
			GetFieldsArrayOrThrow();

			base.RemoveItemAt(a);
		}

		private protected override void ClearItems()
		{
			// Clearing the names means locking every field, not none; an empty Include list would
			// lock nothing.
			SetAction(FilterMode.All);
			FieldNames = null;
		}

		private protected override string ToItem(PdfBasicObject a)
		{
			return ((PdfString)a).ToString();
		}

		private protected override PdfBasicObject ToBasicObject(string a)
		{
			return PdfString.Create(a);
		}

		internal void ApplyReadOnly(PdfFieldCollection a)
		{
			// Permission None forbids all changes, so every field becomes read-only whatever the
			// action says.
			if (Permission is PdfUserAccessPermissions.None)
			{
				foreach (PdfField b in a)
					b.ReadOnly = true;
			}
			else
			{
				FilterMode c = GetAction();
				switch (c)
				{
					case FilterMode.Include:
						// lock only named fields
						foreach (string d in this)
						{
							PdfField e = a[d];
							if (e != null) // 'field' might not exist
								e.ReadOnly = true;
						}
						break;
					case FilterMode.Exclude:
						// lock all fields except named fields
						HashSet<string> f = new HashSet<string>(this, StringComparer.Ordinal);

						foreach (PdfField g in a)
						{
							if (!f.Contains(g.Name)) // field is not in the 'fields'
								g.ReadOnly = true;
						}
						break;
					default:
						// lock all fields
						foreach (PdfField h in a)
							h.ReadOnly = true;
						break;
				}
			}
		}

		internal PdfDictionary CloneDictionary()
		{
			PdfDictionary a = (PdfDictionary)dictionary.GetIndirect().Clone(true).Value;

			// Any existing Type entry is removed first so Add below cannot hit a duplicate key.
			a.Remove(PdfDictionary.TypeRule.GetPdfName());

			a.Add(TypeKey.GetPdfName(), SignatureTypeName);

			a.MakeDeep();
			return a;
		}

		internal static PdfInteger ToPermissionInteger(PdfUserAccessPermissions? a)
		{
			if (a != null)
			{
				PdfUserAccessPermissions b = a.Value;

				// The search starts at index 1 so the placeholder None at index 0 is skipped; None
				// maps to 1, and a value not in the table throws.
				int c = Array.IndexOf(AccessPermissionLevels, b, 1);
				if (c > 0)
					return PdfInteger.Create(c);

				throw new NotSupportedException(ResourceStrings.ResolveString(1898145282));
			}

			// Null yields no integer, so SetEntry removes the permission entry.
			return default;
		}

		internal static PdfUserAccessPermissions? FromPermissionInteger(PdfInteger a)
		{
			if (a != null)
			{
				int b = a.Value;
				// Stored numbers outside 1..3, including 0, read back as no permission.
				if (b > 0 && b < AccessPermissionLevels.Length)
					return AccessPermissionLevels[b];
			}

			return default;
		}
	}
}
