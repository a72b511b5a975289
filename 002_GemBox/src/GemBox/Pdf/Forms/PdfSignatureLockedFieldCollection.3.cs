/*
 * Exposes a signature field lock dictionary as a collection of field names. The dictionary holds
 * an Action name (All, Include or Exclude), an optional Fields array of names and an optional P
 * permission number. The string collection reads and writes the Fields array, so edits throw while
 * the action is All and no array exists. SetAttributes applies the lock to a form's fields by
 * marking them read-only. The static converters translate P to and from PdfUserAccessPermissions
 * through PermissionsArray.
 */
namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

public sealed class PdfSignatureLockedFieldCollection : PdfCollection<string>
{


	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor LockActionProperty = new("Action", PdfObjectType.Name, 455, PdfVersion.PDF_1_0, PdfDictionaryPropertyRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor LockFieldsProperty = new("Fields", PdfObjectType.Array, 455, PdfVersion.PDF_1_0, PdfDictionaryPropertyRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor PermissionProperty = new("P", PdfObjectType.Number, 0, PdfVersion.PDF_2_0, PdfDictionaryPropertyRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor TypeProperty = new("Type", PdfObjectType.Name, 482, PdfVersion.PDF_1_0, PdfDictionaryPropertyRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfType FieldNamesType = new(PdfObjectType.String, 455, PdfDictionaryPropertyRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfName TypeValue = PdfName.Create("SigFieldLock");

	/// <summary>
	/// The index in this array is the P number. Index 0 is a placeholder that is never produced or
	/// accepted, and indices 1 to 3 map to None, FillForm and CommentAndFillForm.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfUserAccessPermissions[] PermissionsArray =
	{
		PdfUserAccessPermissions.None,
		PdfUserAccessPermissions.None,
		PdfUserAccessPermissions.FillForm,
		PdfUserAccessPermissions.CommentAndFillForm,
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDictionary source;

	#endregion


	#region Constructors

	static PdfSignatureLockedFieldCollection() =>
		PdfBasicCollection.RegisterFactory(PdfCollectionFactory.Create<PdfSignatureLockedFieldCollection>(source => new PdfSignatureLockedFieldCollection(source)));

	private PdfSignatureLockedFieldCollection(PdfDictionary source) : base(FieldNamesType)
	{
		this.source = source;
		// Links the dictionary back to this wrapper.
		this.source.Collection = this;
	}

	#endregion


	#region Internal methods

	internal static PdfSignatureLockedFieldCollection Create()
	{
		// A new lock starts with action All and no Fields array.
		var collection = new PdfSignatureLockedFieldCollection(PdfDictionary.CreateInternal(0));
		collection.SetAction(PdfLockAction.All);
		return collection;
	}

	internal static PdfSignatureLockedFieldCollection Create(
		bool exclude,
		IEnumerable<string> fieldNames,
		int? fieldNamesCount)
	{
		var collection = new PdfSignatureLockedFieldCollection(PdfDictionary.CreateInternal(0));
		collection.SetAction(exclude ? PdfLockAction.Exclude : PdfLockAction.Include);

		// The array capacity is the given count, or 1 when the count is unknown; for example,
		// three params names give a capacity of 3.
		var fieldNamesArray = PdfArray.Create(fieldNamesCount ?? 1);
		foreach (var fieldName in fieldNames)
			fieldNamesArray.Add(PdfString.Create(fieldName));

		collection.Fields = fieldNamesArray;
		
		return collection;
	}

	/// <summary>
	/// Builds a separate dictionary holding only P and Type /SigFieldLock, sorted, with no Action
	/// or Fields.
	/// </summary>
	internal static PdfDictionary Create(PdfInteger permission)
	{
		var dictionary = PdfDictionary.Create(2);
		dictionary.Add(PermissionProperty.GetKey(), permission);
		dictionary.Add(TypeProperty.GetKey(), TypeValue);
		dictionary.Sort();
		return dictionary;
	}

	#endregion


	#region Private properties

	internal override PdfBasicCollection Source => source;

	/// <summary>
	/// The base collection reads its items from Fields, which is null while the action is All.
	/// </summary>
	internal override PdfArray Array => Fields!;

	#endregion


	#region Private methods

	private void SetAction(PdfLockAction value) => source.Set(LockActionProperty, PdfNameEnumConverter.ToPdfName(value));

	#endregion


	#region Public properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfArray? Fields
	{
		get => (PdfArray?)source.Get(LockFieldsProperty);
		set => source.Set(LockFieldsProperty, value);
	}

	private PdfArray GetFieldsArray()
	{
		// Throws when there is no Fields array, which is the case in All mode.
		var fields = Fields
			?? throw new InvalidOperationException(Resource.ThisOperationCanBePerformedOnlyOnCustomList);

		return fields;
	}

	public bool All
	{
		get => GetAction() == PdfLockAction.All;
		// Setting true drops the field list. Setting false switches to Include with a new empty
		// array, so any names held earlier are lost.
		set
		{
			if (value)
			{
				SetAction(PdfLockAction.All);
				Fields = null;
			}
			else
			{
				SetAction(PdfLockAction.Include);
				Fields = PdfArray.Create();
			}
		}
	}

	public bool Excluded
	{
		get => GetAction() == PdfLockAction.Exclude;
		set
		{
			// Switches between Exclude and Include, keeping any existing names and creating an
			// empty array only if none exists.
			SetAction(value ? PdfLockAction.Exclude : PdfLockAction.Include);
			Fields ??= PdfArray.Create();
		}
	}

	public PdfUserAccessPermissions? Permission
	{
		// A missing P, or a value outside 1 to 3, reads as null.
		get => PdfPermissionToPermissions((PdfInteger?)source.Get(PermissionProperty));
		set => source.Set(PermissionProperty, PermissionsToPdfPermission(value));
	}

	#endregion


	#region Public methods

	public void Add(PdfField field)
	{
		Arg.NotNull(field, nameof(field));
		GetFieldsArray().Add(PdfString.Create(field.Name));
	}

	private protected override void InsertItem(int index, string item)
	{
		// Called only for its exception, so that no edit reaches the base collection without a
		// Fields array.
		GetFieldsArray();
		base.InsertItem(index, item);
	}

	private protected override void SetItem(int index, string item)
	{
		GetFieldsArray();
		base.SetItem(index, item);
	}

	private protected override void RemoveItem(int index)
	{
		GetFieldsArray();
		base.RemoveItem(index);
	}

	private protected override void ClearItems()
	{
		// Clearing turns the lock into All with no array, rather than leaving an empty list, so a
		// cleared lock covers every field.
		SetAction(PdfLockAction.All);
		Fields = null;
	}

	private protected override string ItemFromPdfObject(PdfBasicObject obj) => obj.ToString()!;

	private protected override PdfBasicObject ItemToPdfObject(string item) => PdfString.Create(item);

	#endregion


	#region Internal methods

	internal void SetAttributes(PdfFieldCollection fields)
	{
		// When P maps to None, every field becomes read-only, whatever the action says.
		if (Permission == PdfUserAccessPermissions.None)
		{
			foreach (var field in fields)
				field.ReadOnly = true;

			return;
		}

		switch (GetAction())
		{
			case PdfLockAction.Include:
				foreach (var fieldName in this)
				{
					// Names that match no field in the form are ignored.
					var field = fields[fieldName];
					if (field != null)
						field.ReadOnly = true;
				}

				break;
			case PdfLockAction.Exclude:
				// Names are compared ordinally, so case matters; every field not named is locked.
				var fieldNames = new HashSet<string>(this, StringComparer.Ordinal);

				foreach (var field in fields)
				{
					if (!fieldNames.Contains(field.Name))
						field.ReadOnly = true;
				}

				break;
			default: // PdfLockAction.All
				foreach (var field in fields)
					field.ReadOnly = true;

				break;
		}
	}

	internal PdfDictionary MapTypes()
	{
		// Works on a deep clone, so the stored lock dictionary keeps its Type entry unchanged.
		var dictionary = (PdfDictionary)source.ToObject().Clone(true).Value;

		dictionary.Remove(PdfDictionary.TypeProperty.GetKey());
		dictionary.Add(TypeProperty.GetKey(), TypeValue);
		dictionary.Sort();

		return dictionary;
	}

	internal static PdfInteger? PermissionsToPdfPermission(PdfUserAccessPermissions? perms)
	{
		if (perms is { } p)
		{
			// The search starts at index 1 to skip the placeholder. None gives 1, FillForm 2 and
			// CommentAndFillForm 3, and any other permission throws NotSupportedException.
			int index = System.Array.IndexOf(PermissionsArray, p, 1);
			if (index > 0)
				return PdfInteger.Create(index);

			throw new NotSupportedException(Resource.PermissionIsNotSupported);
		}

		return null;
	}

	internal static PdfUserAccessPermissions? PdfPermissionToPermissions(PdfInteger? permission)
	{
		if (permission is not null)
		{
			var index = permission.Value;

			if (index > 0 && index < PermissionsArray.Length)
				return PermissionsArray[index];
		}

		return null;
	}

	#endregion
}
