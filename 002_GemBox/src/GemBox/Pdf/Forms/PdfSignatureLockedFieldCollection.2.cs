using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents the changes to the document that are permitted after the document's <see cref="T:GemBox.Pdf.Security.PdfSignature" /> is applied if it concerns specific form fields.
	/// <para>
	/// The <see cref="P:GemBox.Pdf.Forms.PdfSignatureLockedFieldCollection.Excluded" /> value determines one of the options for specifying the field names:
	/// <list type="bullet">
	/// <item>
	/// <description>the given field names are <c>locked</c> and everything is <c>unlocked</c> by default</description>
	/// </item>
	/// <item>
	/// <description>everything is <c>locked</c> and the given fields are <c>unlocked</c> by default.</description>
	/// </item>
	/// </list>
	/// </para>
	/// <para>
	/// The <see cref="P:GemBox.Pdf.Forms.PdfSignatureLockedFieldCollection.Permission" /> value determines the document permissions you can enforce with the signature, including a special permission for form filling (while modifications are disallowed) and commenting (while form filling is allowed).
	/// </para>
	/// </summary>
	/// <seealso cref="T:GemBox.Pdf.PdfCollection`1" />
	/// <example>
	/// <example_file_dependency path="MultipleSignaturesSigner/MultipleSignaturesSigner.cs" />
	/// </example>
	public sealed partial class PdfSignatureLockedFieldCollection : PdfCollection<string>
	{
		/// <summary>
		/// The Action name entry is required: every lock dictionary must state All, Include or
		/// Exclude, and every Create path sets it.
		/// </summary>
		private static readonly EntryEnforcer LockEnforcer = new EntryEnforcer("Action", PdfMemberType.Name, 455, PdfVersion.PDF_1_0, Presence.Required, null);

		private static readonly EntryEnforcer ActionReferenceFieldsEnforcer = new EntryEnforcer("Fields", PdfMemberType.Array, 455, PdfVersion.PDF_1_0, Presence.Optional, null);
		/// <summary>
		/// The P entry is recognised only from PDF 2.0; it holds the permission index described at
		/// PermissionMap.
		/// </summary>
		private static readonly EntryEnforcer ActionReferencePermissionsEnforcer = new EntryEnforcer("P", PdfMemberType.Number, 0, PdfVersion.PDF_2_0, Presence.Optional, null);
		private static readonly EntryEnforcer ActionReferenceActionEnforcer = new EntryEnforcer("Type", PdfMemberType.Name, 482, PdfVersion.PDF_1_0, Presence.Optional, null);

		private static readonly SingleItemCollectionEnforcer CollectionEnforcer = new SingleItemCollectionEnforcer(PdfMemberType.String, 455, Presence.Required, null);

		internal static readonly PdfName ActionReferenceAction = PdfName.Create("SigFieldLock");

		/// <summary>
		/// The array index is the stored P value. Index 0 is never written or read. For example,
		/// FillForm is stored as 2, and a stored 3 reads back as CommentAndFillForm.
		/// </summary>
		private static readonly PdfUserAccessPermissions[] PermissionMap = new PdfUserAccessPermissions[]
		{
			PdfUserAccessPermissions.None,
			PdfUserAccessPermissions.None,
			PdfUserAccessPermissions.FillForm,
			PdfUserAccessPermissions.CommentAndFillForm
		};

		private readonly PdfDictionary actionReference;

		static PdfSignatureLockedFieldCollection()
		{
			PdfBasicCollection.RegisterMapping(DictionaryMapping.Create<PdfSignatureLockedFieldCollection>(i => new PdfSignatureLockedFieldCollection(i)));
		}

		private PdfSignatureLockedFieldCollection(PdfDictionary dictionary)
			: base(CollectionEnforcer)
		{
			this.actionReference = dictionary;
			// The dictionary is owned by this collection so that changes to it are tracked through
			// this wrapper.
			this.actionReference.Owner = this;
		}

		internal static PdfSignatureLockedFieldCollection Create()
		{
			var item = new PdfSignatureLockedFieldCollection(PdfDictionary.CreateDynamic(0));
			item.SetLockFlagInLockDictionary(PdfSignatureFieldLock.All);

			return item;
		}

		internal static PdfSignatureLockedFieldCollection Create(bool excluded, IEnumerable<string> collection, int? collectionCount)
		{
			var item = new PdfSignatureLockedFieldCollection(PdfDictionary.CreateDynamic(0));
			item.SetLockFlagInLockDictionary(excluded ? PdfSignatureFieldLock.Exclude : PdfSignatureFieldLock.Include);

			// For example, three names from a params array give a capacity of 3, while a lazy
			// sequence starts at 1.
			PdfArray array = PdfArray.Create(collectionCount ?? 1);

			foreach (var fieldName in collection)
				array.Add(PdfString.Create(fieldName));

			item.array = array;

			return item;
		}

		internal static PdfDictionary CreateActionReference(PdfInteger permission)
		{
			PdfDictionary dictionary = PdfDictionary.Create(2);
			dictionary.Add(ActionReferencePermissionsEnforcer.Name, permission);
			dictionary.Add(ActionReferenceActionEnforcer.Name, ActionReferenceAction);
			// The dictionary is marked dynamic after both entries are added.
			dictionary.SetDynamic();

			return dictionary;
		}

		/// <summary>
		/// Gets the <see cref="P:GemBox.Pdf.Forms.PdfSignatureLockedFieldCollection.Source" />'s underlying dictionary <see cref="T:GemBox.Pdf.Objects.PdfDictionary" />.
		/// </summary>
		/// <value>
		/// The <see cref="P:GemBox.Pdf.Forms.PdfSignatureLockedFieldCollection.Source" /> dictionary <see cref="T:GemBox.Pdf.Objects.PdfDictionary" />.
		/// </value>
		internal override PdfBasicCollection Source
		{
			get { return this.actionReference; }
		}

		/// <summary>
		/// Gets the underlying array <see cref="T:GemBox.Pdf.Objects.PdfArray" /> that holds the items.
		/// </summary>
		/// <returns>
		/// The array <see cref="T:GemBox.Pdf.Objects.PdfArray" /> that holds the items.
		/// </returns>
		internal override PdfArray GetItemsArray()
		{
			return this.array;
		}

		private void SetLockFlagInLockDictionary(PdfSignatureFieldLock fieldLock)
		{
			this.actionReference.SetItem(LockEnforcer, EnumNameHelper.ToPdfName(fieldLock));
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfArray array
		{
			// The getter is null in the All mode, where no Fields array exists.
			get { return (PdfArray)this.actionReference.GetItemAsDirect(ActionReferenceFieldsEnforcer); }
			set { this.actionReference.SetItem(ActionReferenceFieldsEnforcer, value); }
		}

		private PdfArray GetNativeArray()
		{
			PdfArray array = this.array;

			// Item operations need the Fields array, which exists only in the Include and Exclude
			// modes; in the All mode they throw here.
			if (array == null)
				throw new InvalidOperationException("Fields array is null when field lock dictionary is 'Include' or 'Exclusive' type.");

			return array;
		}

		/// <summary>
		/// Gets a value indicating whether all document modifications are permitted without any restrictions after the document's <see cref="T:GemBox.Pdf.Security.PdfSignature" />.
		/// </summary>
		/// <value>
		/// <c>true</c> if all document modifications are permitted without any restrictions; otherwise, <c>false</c>.
		/// </value>
		public bool All
		{
			get { return GetLockFlagFromLockDictionary() == PdfSignatureFieldLock.All; }
			set
			{
				if (value)
				{
					SetLockFlagInLockDictionary(PdfSignatureFieldLock.All);
					// The All mode lists no fields, so the array is dropped. Switching back on
					// starts an empty Include list.
					this.array = null;
				}
				else
				{
					SetLockFlagInLockDictionary(PdfSignatureFieldLock.Include);
					this.array = PdfArray.Create();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether all fields in the document are locked and the specified form field collection is not locked.
		/// </summary>
		/// <value>
		/// <c>true</c> if all document form fields are locked and the specified form field collection is not locked; otherwise, <c>false</c>.
		/// </value>
		public bool Excluded
		{
			get { return GetLockFlagFromLockDictionary() == PdfSignatureFieldLock.Exclude; }
			set
			{
				SetLockFlagInLockDictionary(value ? PdfSignatureFieldLock.Exclude : PdfSignatureFieldLock.Include);

				// Changing mode keeps existing names; an array is created only when coming from
				// the All mode.
				if (this.array == null)
					this.array = PdfArray.Create();
			}
		}

		/// <summary>
		/// Gets the document <see cref="T:GemBox.Pdf.Security.PdfUserAccessPermissions" />, which determines the changes that are permitted after the document's <see cref="T:GemBox.Pdf.Security.PdfSignature" /> is signed.
		/// <para>
		/// Only available starting with version 2.0 of <c>PDF</c> standard, see <see cref="P:GemBox.Pdf.PdfFormatVersion.Standard" />.
		/// </para>
		/// </summary>
		/// <exception cref="T:System.NotSupportedException">When the value is not a supported access permission.</exception>
		public PdfUserAccessPermissions? Permission
		{
			get { return GetPermission((PdfInteger)this.actionReference.GetItemAsDirect(ActionReferencePermissionsEnforcer)); }
			set { this.actionReference.SetItem(ActionReferencePermissionsEnforcer, GetPermission(value)); }
		}

		/// <summary>
		/// Adds the specified form field to the collection.
		/// </summary>
		/// <param name="field">The form field to add to the saved form field names.</param>
		/// <exception cref="T:System.ArgumentNullException">When the provided <see cref="T:GemBox.Pdf.Forms.PdfField" /> is null.</exception>
		/// <exception cref="T:System.InvalidOperationException">If <see cref="P:GemBox.Pdf.Forms.PdfSignatureLockedFieldCollection.All" /> is set to <c>true</c>, which means the operation is not supported.</exception>
		public void Add(PdfField field)
		{
			field.AssertNotNull("field");

			GetNativeArray().Add(PdfString.Create(field.Name));
		}

		private protected override void InsertItem(int index, string item)
		{
			// Called only for its check, so edits in the All mode throw before the base class
			// touches the array.
			GetNativeArray();
			base.InsertItem(index, item);
		}

		private protected override void SetItem(int index, string item)
		{
			GetNativeArray();
			base.SetItem(index, item);
		}

		private protected override void RemoveItem(int index)
		{
			GetNativeArray();
			base.RemoveItem(index);
		}

		private protected override void ClearItems()
		{
			// Clearing does not empty the list; it switches to the All mode and removes the array.
			SetLockFlagInLockDictionary(PdfSignatureFieldLock.All);
			this.array = null;
		}

		/// <summary>
		/// Modifies the <paramref name="value" /> item as needed when retrieved from the collection.
		/// </summary>
		/// <param name="value">The item retrieved from the source.</param>
		/// <returns>The form field name from the provided <paramref name="value" /> of a <see cref="T:GemBox.Pdf.Objects.PdfBasicObject" /> type.</returns>
		private protected override string Read(PdfBasicObject value)
		{
			return ((PdfString)value).ToString();
		}

		/// <summary>
		/// Modifies the <paramref name="value" /> item as needed for setting in the collection.
		/// </summary>
		/// <param name="value">The item to modify.</param>
		/// <returns>The <paramref name="value" /> of a <see cref="T:GemBox.Pdf.Objects.PdfBasicObject" /> type.</returns>
		private protected override PdfBasicObject Write(string value)
		{
			return PdfString.Create(value);
		}

		internal void ApplyAccessPermissions(PdfFieldCollection fields)
		{
			var permission = this.Permission;

			// A None permission locks every field, whatever the lock mode.
			if (permission == PdfUserAccessPermissions.None)
			{
				foreach (PdfField field in fields)
					field.ReadOnly = true;
			}
			else
			{
				var collectionMode = GetLockFlagFromLockDictionary();

				switch (collectionMode)
				{
					case PdfSignatureFieldLock.Include:

						foreach (var fieldName in this)
						{
							var field = fields[fieldName];
							if (field != null)
								field.ReadOnly = true;
						}

						break;

					case PdfSignatureFieldLock.Exclude:

						// Names are compared ordinally, so they must match field names exactly,
						// including case.
						var collection = new HashSet<string>(this, StringComparer.Ordinal);
						foreach (var field in fields)
						{
							if (!collection.Contains(field.Name))
								field.ReadOnly = true;
						}

						break;

					// The All mode, or an unrecognised flag, locks every field.
					default:

						foreach (var field in fields)
							field.ReadOnly = true;

						break;
				}
			}
		}

		internal PdfDictionary GetActionReference()
		{
			// A deep clone is taken, so the returned reference dictionary can be changed without
			// altering this lock dictionary.
			var actionReference = (PdfDictionary)this.actionReference.ToBasicObject().Clone(true).Value;

			// Type is removed and set again to SigFieldLock, as CreateActionReference does for new
			// references.
			actionReference.Remove(PdfDictionary.DictionaryTypeEnforcer.Name);
			actionReference.Add(ActionReferenceActionEnforcer.Name, PdfSignatureLockedFieldCollection.ActionReferenceAction);
			actionReference.SetDynamic();

			return actionReference;
		}

		internal static PdfInteger GetPermission(PdfUserAccessPermissions? permission)
		{
			if (permission.HasValue)
			{
				var value = permission.Value;

				// The search starts at 1 so that None maps to 1, never to the unused slot 0. A
				// value outside the map throws rather than being stored.
				var index = Array.IndexOf(PermissionMap, value, 1);
				if (index > 0)
					return PdfInteger.Create(index);

				throw new NotSupportedException("Invalid or unsupported access permission.");
			}

			return null;
		}

		internal static PdfUserAccessPermissions? GetPermission(PdfInteger p)
		{
			if (p == null)
				return null;

			var pInt = p.Value;

			// Stored values of 0 or less, or 4 and above, read back as null rather than throwing.
			if (pInt > 0 && pInt < PermissionMap.Length)
				return PermissionMap[pInt];

			return null;
		}
	}
}
