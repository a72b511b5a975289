/*
 * Models a named MAPI property in TNEF/MSG content, identified by a PropertyLid. A fixed table
 * maps each supported lid to its data type and its property set GUID, and both lookups raise
 * NotSupportedException for any other lid. Each constructor passes PropertyKind.Named to
 * TnefProperty with either an explicit id or one taken from the lid, and with a type that is
 * either given or looked up. It then stores the lid and flags. WriteValue converts an input
 * through the base SetTypedValue, using the looked-up type.
 */
#pragma warning disable

using System;
using System.Globalization;
using System.Text;
using GemBox.Email.Msg.Properties;

internal sealed class NamedMsgProperty : TnefProperty
{
	private PropertyLid _lid;
	private int _index;

	/// <summary>
	/// The id here is independent of the lid. The type is still looked up, so an unlisted lid
	/// throws before the body runs.
	/// </summary>
	public NamedMsgProperty(ushort id, PropertyLid lid, PropertyFlags flags) : base(PropertyKind.Named, id, GetPropertyType(lid))
	{
		this.SetLid(lid);
		this.SetNestedObject(flags);
	}

	public NamedMsgProperty(PropertyLid lid, PropertyFlags flags) : this(lid, GetPropertyType(lid), flags) { }

	/// <summary>
	/// The id is the lid cast through uint to ushort, which keeps only its low 16 bits. The given
	/// type is passed on without being checked against the table.
	/// </summary>
	public NamedMsgProperty(PropertyLid lid, PropertyDataType type, PropertyFlags flags) : base(PropertyKind.Named, (ushort)(uint)lid, type)
	{
		this.SetLid(lid);
		this.SetNestedObject(flags);
	}

	public PropertyLid GetLid() => this._lid;

	private void SetLid(PropertyLid lid) => this._lid = lid;

	public int GetIndex() => this._index;

	public void SetIndex(int index) => this._index = index;

	public override string ToString()
	{
		// Lids that are named members of the enum print their name; any other value prints as a
		// number.
		if (Enum.IsDefined(typeof(PropertyLid), this.GetLid()))
		{
			return "MAPI Property " + this.GetLid().ToString();
		}
		else
		{
			return string.Format(CultureInfo.InvariantCulture, "Supported named Property {0}", (uint)this.GetLid());
		}
	}

	/// <summary>
	/// Each supported lid has exactly one type. This switch must stay in step with GetPropertySet,
	/// because a lid listed in one but not the other would pass one lookup and throw in the other.
	/// </summary>
	public static PropertyDataType GetPropertyType(PropertyLid propertyLidType)
	{
		switch (propertyLidType)
		{
			case PropertyLid.ReminderSet:
			case PropertyLid.Private:
			case PropertyLid.AgingDontAgeMe:
			case PropertyLid.SmartNoAttach:
			case PropertyLid.Classified:
				return PropertyDataType.Boolean;
			case PropertyLid.ReminderDelta:
			case PropertyLid.SideEffects:
			case PropertyLid.TaskMode:
			case PropertyLid.CurrentVersion:
				return PropertyDataType.Integer32;
			case PropertyLid.CommonStart:
			case PropertyLid.CommonEnd:
			case PropertyLid.ValidFlagStringProof:
				return PropertyDataType.Time;
			case PropertyLid.CurrentVersionName:
			case PropertyLid.InternetAccountName:
			case PropertyLid.InternetAccountStamp:
			case PropertyLid.ContactLinkName:
			case PropertyLid.InfoPathFormName:
			case PropertyLid.Classification:
			case PropertyLid.ClassificationDescription:
				return PropertyDataType.String;
			case PropertyLid.ContactLinkSearchKey:
			case PropertyLid.ContactLinkEntry:
				return PropertyDataType.Binary;
			case PropertyLid.Contacts:
			case PropertyLid.Categories:
				return PropertyDataType.MultipleString;
			default:
				throw new NotSupportedException("MAPI Property " + propertyLidType.ToString() + " is not a supported type.");
		}
	}

	/// <summary>
	/// Every supported lid except Categories belongs to the common set; Categories belongs to the
	/// task set.
	/// </summary>
	public static Guid GetPropertySet(PropertyLid propertyLidType)
	{
		switch (propertyLidType)
		{
			case PropertyLid.ReminderDelta:
			case PropertyLid.ReminderSet:
			case PropertyLid.Private:
			case PropertyLid.AgingDontAgeMe:
			case PropertyLid.SideEffects:
			case PropertyLid.SmartNoAttach:
			case PropertyLid.CommonStart:
			case PropertyLid.CommonEnd:
			case PropertyLid.TaskMode:
			case PropertyLid.Contacts:
			case PropertyLid.CurrentVersion:
			case PropertyLid.CurrentVersionName:
			case PropertyLid.InternetAccountName:
			case PropertyLid.InternetAccountStamp:
			case PropertyLid.ContactLinkSearchKey:
			case PropertyLid.ContactLinkEntry:
			case PropertyLid.ContactLinkName:
			case PropertyLid.InfoPathFormName:
			case PropertyLid.Classified:
			case PropertyLid.Classification:
			case PropertyLid.ClassificationDescription:
			case PropertyLid.ValidFlagStringProof:
				return PropertySetIds.CommonPropertySetID;
			case PropertyLid.Categories:
				return PropertySetIds.TaskProperty;
			default:
				throw new NotSupportedException("MAPI Property " + propertyLidType.ToString() + " is not a supported type.");
		}
	}

	internal void WriteValue(object input, Encoding messageEncoding)
	{
		// The type is looked up again from the lid instead of using the type given to the
		// constructor. So a property built with an explicit type is written with the table's type,
		// and an unlisted lid throws here.
		PropertyDataType valueType = GetPropertyType(this.GetLid());

		this.SetTypedValue(input, messageEncoding, valueType);
	}
}
