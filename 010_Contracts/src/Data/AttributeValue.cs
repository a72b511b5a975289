/*
 * Holds the value of an attribute, with subclasses for dates, contacts and companies that keep a
 * typed field and route Value through it. CreateNewValue picks the class from the AttributeType
 * and converts raw input, such as text for yes/no or dates. The base Value setter refuses a
 * DateTime unless the object is an AttributeDateValue. Dates therefore go through the date
 * subclass, which keeps a nullable date and a UTC flag and mirrors the date into the base field.
 * Each class here supplies its own Copy and is_equal, and none of these Copy methods carries
 * value_id.
 */
using Contracts.Data.Converters;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// The KnownType list lets data contract serialization read and write these subclasses wherever
    /// an AttributeValue is declared. JSON goes through AttributeValueJsonConverter instead.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(AttributeContactValue))]
    [KnownType(typeof(AttributeCompanyValue))]
    [KnownType(typeof(AttributeCoordinateValue))]
    [KnownType(typeof(AttributeYesNoValue))]
    [KnownType(typeof(AttributeAddressValue))]
    [KnownType(typeof(AttributeAutoIncValue))]
    [KnownType(typeof(AttributeDateValue))]
    [KnownType(typeof(AttributeValue))]
    [JsonConverter(typeof(AttributeValueJsonConverter))]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeValue : IChangeTrackable
    {
        [DataMember] private object _value;
        [DataMember] public EntityID enum_id;

        [DataMember] public EntityID value_id;

        public AttributeValue()
        {
        }

        public AttributeValue(object val)
        {
            this.Value = val;
        }

        public virtual object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // A DateTime set on any class but AttributeDateValue is rejected. The message
                // names the calling method when the stack frame can be read, and is sent without
                // it if reading fails. Any registered ReallyNotifyUserAboutDateTimeProblem handler
                // receives the message before ArgumentException is thrown.
                if (value is DateTime && this.GetType() != typeof(AttributeDateValue))
                {
                    string msg = string.Format("The value must be of type AttributeDateValue for a date attribute. Got {0}", 
                        value.GetType());
                    try
                    {
                        var method = new System.Diagnostics.StackFrame(1).GetMethod();
                        msg += string.Format(" in {0}.{1}()", method.DeclaringType, method.Name);
                    }
                    catch
                    {
                    }
                    ReallyNotifyUserAboutDateTimeProblem?.Invoke(msg);
                    throw new ArgumentException(msg);
                }
                this._value = value;
            }
        }

        public virtual object DisplayValue
        {
            get
            {
                return this.Value;
            }
        }

        public string ToChangeTrackerString()
        {
            return ChangeTrackerHelper.GetFieldsString(Value);
        }

        public override string ToString()
        {
            if (Value == null)
                return "";
            else
                return Value.ToString();
        }

        /// <summary>
        /// Static and shared by every instance. When it is null, no handler is called and only the
        /// exception is raised.
        /// </summary>
        public static Action<string> ReallyNotifyUserAboutDateTimeProblem;

        public virtual AttributeValue Copy()
        {
            // A DateTime becomes an AttributeDateValue marked not UTC-corrected. Otherwise enum_id
            // and the value object itself are copied, so a mutable Value stays shared with the
            // source.
            switch (Value)
            {
                case DateTime date_time:
                {
                    return new AttributeDateValue(date_time, false);
                }

                default:
                    return new AttributeValue {enum_id = enum_id, Value = Value};
            }
        }

        public virtual bool is_equal(AttributeValue v2)
        {
            bool eq;
            // A null other is never equal, and two null values are equal. Otherwise object.Equals
            // decides, so the boxed int 5 and the string "5" differ.
            if (v2 == null)
                eq = false;
            else if (Value == null && v2.Value == null)
                eq = true;
            else if (Value == null || v2.Value == null)
                eq = false;
            else
                eq = Value.Equals(v2.Value);

            return eq;
        }

        public bool IsEqualToLocalValue(AttributeValue local_attribute_value)
        {
            bool eq;

            // Same null rules as is_equal, but the ToString forms are compared, so the int 5 and
            // the string "5" count as equal.
            if (local_attribute_value == null)
                eq = false;
            else if (Value == null && local_attribute_value.Value == null)
                eq = true;
            else if (Value == null || local_attribute_value.Value == null)
                eq = false;
            else
                eq = Value.ToString().Equals(local_attribute_value.Value.ToString());

            return eq;
        }

        public static AttributeValue CreateNewValue(AttributeType t, object o)
        {
            switch (t)
            {
                case AttributeType.String:
                case AttributeType.Integer:
                case AttributeType.Real:
                case AttributeType.Enum:
                    return new AttributeValue(o);

                case AttributeType.Date:
                    return CreateAttributeDateValue(o);

                // attribute types which have their own extended datatypes
                case AttributeType.YesNo:

                    // Text matching ignores case under the current culture: "Yes", "true" or "1"
                    // give Yes, and "No", "false" or "0" give No. Anything else is cast to
                    // AttributeYesNo, which works for a boxed AttributeYesNo and throws
                    // InvalidCastException for other input such as unrecognised text. A null o
                    // throws NullReferenceException at the first ToString.
                    if (o.ToString().Equals("Yes", StringComparison.CurrentCultureIgnoreCase) ||
                        o.ToString() == "1" ||
                        o.ToString().Equals("True", StringComparison.CurrentCultureIgnoreCase))
                        return new AttributeYesNoValue(AttributeYesNo.Yes);
                    else if (
                        o.ToString().Equals("No", StringComparison.CurrentCultureIgnoreCase) ||
                        o.ToString() == "0" ||
                        o.ToString().Equals("false", StringComparison.CurrentCultureIgnoreCase))
                        return new AttributeYesNoValue(AttributeYesNo.No);
                    else return new AttributeYesNoValue((AttributeYesNo) o);

                // User and Contact both become contact values. For a UserInfo, the contact setter
                // keeps only its contact_info.
                case AttributeType.User:
                case AttributeType.Contact:
                    return new AttributeContactValue {Value = o};
                case AttributeType.Coordinate:
                    return new AttributeCoordinateValue {Value = o};
                case AttributeType.Address:
                    return new AttributeAddressValue {Value = o};
                case AttributeType.Company:
                    return new AttributeCompanyValue {Value = o};
                // Any type without a case here throws a plain Exception naming the type.
                default:
                    throw new Exception("Could not create attribute value for attribute type " + t.ToString() + ".");
            }
        }

        private static AttributeDateValue CreateAttributeDateValue(object o)
        {
            // Accepts a parsable string or a DateTime. Anything else, including null or unparsable
            // text, gives an empty date value.
            DateTime? date_time = null;
            switch (o)
            {
                case string x when DateTime.TryParse(x, out var dt):
                    date_time = dt;
                    break;
                case DateTime x:
                    date_time = x;
                    break;
            }
            
            if (date_time != null)
            {
                // UTC values are kept and marked corrected, and local ones are converted to UTC
                // first. Unspecified values, such as text parsed with no offset, are stored
                // unchanged and not corrected, and the date class then stamps them Local.
                switch (date_time.Value.Kind)
                {
                    case DateTimeKind.Utc:
                        return new AttributeDateValue(date_time, true);
                    case DateTimeKind.Local:
                        return new AttributeDateValue(date_time.Value.ToUniversalTime(), true);
                    case DateTimeKind.Unspecified:
                        return new AttributeDateValue(date_time, false);
                    default:
                        return new AttributeDateValue(date_time, false);
                }
                    
            }
            return new AttributeDateValue(null, false);
        }
    }

    [DataContract]
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeDateValue : AttributeValue
    {
        [DataMember] private DateTime? _date_time;
        /// <summary>
        /// True when _date_time holds UTC. It also decides the Kind stamped on the stored date.
        /// </summary>
        [DataMember] public bool _is_utc_corrected;

        /// <summary>
        /// Not serialized. Only DisplayValue uses it, to convert a UTC-corrected date, and falls
        /// back to the machine's local zone when it is null.
        /// </summary>
        public TimeZoneInfo DisplayTimeZone { get; set; }

        public DateTime? DateTime
        {
            get => _date_time;
            set
            {
                _date_time = value;
                SetDateTimeKind();
                // base.Value stores the same date in the base field so both stay in step. The base
                // check lets it through because this object is an AttributeDateValue.
                base.Value = _date_time;
            }
        }

        public bool IsUTCCorrected
        {
            get => _is_utc_corrected;
            set
            {
                _is_utc_corrected = value;
                SetDateTimeKind();
                base.Value = _date_time;
            }
        }

        private void SetDateTimeKind()
        {
            // Relabels Kind without shifting the clock time: a date at 10:00 stays 10:00 and is
            // stamped Utc when the flag is set, Local otherwise.
            if (_date_time != null)
                this._date_time = System.DateTime.SpecifyKind(_date_time.Value,
                    _is_utc_corrected ? DateTimeKind.Utc : DateTimeKind.Local);
        }

        public AttributeDateValue()
        {
        }

        public AttributeDateValue(DateTime? date_time, bool is_utc_corrected = false)
        {
            // The flag is set first so that the DateTime setter stamps the right Kind.
            _is_utc_corrected = is_utc_corrected;
            DateTime = date_time;
        }

        public override object Value
        {
            get => DateTime;
            set
            {
                if (value == null)
                    DateTime = null;
                else
                    DateTime = (DateTime) value;
            }
        }

        public override AttributeValue Copy()
        {
            // Initializers run in order: DateTime is stamped Local first, then IsUTCCorrected
            // restamps it. Only the date and the flag are carried over.
            return new AttributeDateValue
            {
                DateTime = _date_time, IsUTCCorrected = _is_utc_corrected
            };
        }

        public override bool is_equal(AttributeValue v2)
        {
            if (!(v2 is AttributeDateValue other))
                return false;

            // Nullable DateTime equality compares ticks and ignores Kind, so only the flag
            // comparison separates a UTC date from a local one with the same clock time.
            return other.DateTime == DateTime && other.IsUTCCorrected == IsUTCCorrected;
        }

        public override object DisplayValue
        {
            get
            {
                // Corrected dates are converted from UTC for display; uncorrected ones are shown
                // as stored.
                if (this._date_time != null)
                {
                    if (IsUTCCorrected)
                    {
                        if (DisplayTimeZone != null)
                            return TimeZoneInfo.ConvertTimeFromUtc(this._date_time.Value, DisplayTimeZone);
                        else
                            return _date_time.Value.ToLocalTime();
                    }
                    else
                        return this._date_time.Value;
                }
                else
                    return null;
            }
        }

        public override string ToString()
        {
            // With no date this falls back to the base, which gives an empty string.
            if (this.DisplayValue == null)
                return base.ToString();
            else
                return this.DisplayValue.ToString();
        }
    }

    [DataContract]
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeContactValue : AttributeValue
    {
        [DataMember] private ContactInfo _contact_data;

        public ContactInfo Contact
        {
            get => _contact_data;
            set => _contact_data = value;
        }

        public override object Value
        {
            get => _contact_data;
            set
            {
                // A UserInfo is reduced to its contact_info. Any other type, including null,
                // clears the contact.
                switch (value)
                {
                    case ContactInfo s_value:
                        _contact_data = s_value;
                        break;
                    case UserInfo user:
                        _contact_data = user.contact_info;
                        break;
                    default:
                        _contact_data = null;
                        break;
                }
            }
        }

        public override AttributeValue Copy()
        {
            return new AttributeContactValue { enum_id = enum_id, Value = this.Value };
        }

        public override bool is_equal(AttributeValue v2)
        {
            if (!(v2 is AttributeContactValue other))
                return false;
            
            // Contacts are equal when both are empty or their ids match with ==; no other contact
            // fields are compared.
            if (Value == null && other.Value == null)
                return true;
            if (Value == null || other.Value == null)
                return false;
            return (Contact?.id == other.Contact?.id);
        }
    }


    [DataContract]
    [Serializable]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeCompanyValue : AttributeValue
    {
        [DataMember] private CompanyInfo _company_data;

        public CompanyInfo Company
        {
            get => this._company_data;
            set => this._company_data = value;
        }

        public override object Value
        {
            get => _company_data;
            // A value that is not a CompanyInfo is stored as null without error.
            set => _company_data = value as CompanyInfo;
        }

        public override string ToString()
        {
            // Unlike the base class, an empty company prints as "null" rather than an empty
            // string.
            if (_company_data == null)
                return "null";
            else
                return _company_data.ToString();
        }

        public override AttributeValue Copy()
        {
            return new AttributeCompanyValue { enum_id = enum_id, Value = this.Value };
        }

        public override bool is_equal(AttributeValue v2)
        {
            if (!(v2 is AttributeCompanyValue other))
                return false;
            
            if (Value == null && other.Value == null)
                return true;
            if (Value == null || other.Value == null)
                return false;

            // Only the company id decides equality, as with contacts.
            return Company.id == other.Company.id;
        }
    }
}
