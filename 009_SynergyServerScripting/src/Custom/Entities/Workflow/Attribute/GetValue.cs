/*
 * Workflow activities that read the value held in an AttributeInfo argument and return it as a
 * typed result. The generic base casts the stored value to T, and four closed subclasses fix T to
 * string, int, DateTime or double. Yes/no, contact and enum values get separate activities: the
 * first two check the value's runtime type with as, and the enum one reads enum_id. Every activity
 * first handles an attribute with no value by returning a fixed fallback instead of failing.
 */
using Contracts.Databases;
using Contracts.Responses;
using Contracts.Data;
using Contracts.ServiceContracts;
using System;
using System.Activities;
using System.Reflection;

namespace SynergyServerScripting.Custom.Entities.Workflow.Attribute
{
    [System.ComponentModel.DisplayName("Get a value based")]
    [System.ComponentModel.Description("Helper to add a task dependency")]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class GetValue<T> : CodeActivity<T>, ISynergyActivity
    {
        /// <summary>
        /// RequiredArgument makes workflow validation report an error when no attribute expression
        /// is bound to this argument.
        /// </summary>
        [RequiredArgument]
        public InArgument<AttributeInfo> attribute { get; set; }

       

        protected override T Execute(CodeActivityContext context)
        {
            AttributeInfo info = attribute.Get(context);

            // An attribute with no value yields default(T). That is null for GetStringValue, 0 for
            // GetIntegerValue and GetRealValue, and DateTime.MinValue for GetDateTimeValue.
            if(info.value == null)
            {
                return default(T);
            }

            try
            {
                // The cast succeeds only when the stored runtime value fits T. If it fails, the
                // original exception is discarded and a new one with a fixed message is thrown in
                // its place.
                return (T)info.value.Value;
            }
            catch
            {
                throw new Exception("Invalid type conversion in workflow!");
            }
        } 
    }

    [System.ComponentModel.DisplayName("Get a string attribute value")]
    [System.ComponentModel.Description("Helper to get a string attribute value")]
    public class GetStringValue : GetValue<string> { }

    [System.ComponentModel.DisplayName("Get an integer attribute value")]
    [System.ComponentModel.Description("Helper to get an integer attribute value")]
    public class GetIntegerValue : GetValue<int> { }
    
    [System.ComponentModel.DisplayName("Get a date/time attribute value")]
    [System.ComponentModel.Description("Helper to get date/time attribute value")]
    public class GetDateTimeValue : GetValue<DateTime> { }

    [System.ComponentModel.DisplayName("Get an real attribute value")]
    [System.ComponentModel.Description("Helper to get an real attribute value")]
    public class GetRealValue : GetValue<Double> { }

    [System.ComponentModel.DisplayName("Get a yes no attribute value")]
    [System.ComponentModel.Description("Helper to get a yes / no attribute value")]
    public class GetYesNoValue : CodeActivity<bool>, ISynergyActivity
    {
        [RequiredArgument]
        public InArgument<AttributeInfo> attribute { get; set; }

        protected override bool Execute(CodeActivityContext context)
        {
            AttributeInfo info = attribute.Get(context);

            if (info.value == null)
            {
                return false;
            }

            // as returns null instead of throwing when the value is another attribute value type,
            // so a mismatched attribute reads as false.
            AttributeYesNoValue yes_no = info.value as AttributeYesNoValue;

            if(yes_no == null)
            {
                return false;
            } 

            // Only AttributeYesNo.Yes gives true. A missing value, a value of the wrong type and
            // every other YesNo setting all give false.
            return yes_no.YesNo == AttributeYesNo.Yes;
        }
    }

    [System.ComponentModel.DisplayName("Get a Contact attribute value")]
    [System.ComponentModel.Description("Helper to get a Contact attribute value")]
    public class GetContactValue : CodeActivity<ContactInfo>, ISynergyActivity
    {
        [RequiredArgument]
        public InArgument<AttributeInfo> attribute { get; set; }

        protected override ContactInfo Execute(CodeActivityContext context)
        {
            AttributeInfo info = attribute.Get(context);

            if (info.value == null)
            {
                return null;
            }

            // A value of another type gives null, the same result as no value at all, so a caller
            // cannot tell the two cases apart.
            AttributeContactValue contact = info.value as AttributeContactValue;  

            if(contact == null)
            {
                return null;
            }

            return contact.Contact;
        }
    }

    [System.ComponentModel.DisplayName("Get an enum value as an id")]
    [System.ComponentModel.Description("Helper to get the id of an enum attribute value")]
    public class GetEnumValueID : CodeActivity<EntityID>, ISynergyActivity
    {
        [RequiredArgument]
        public InArgument<AttributeInfo> attribute { get; set; }

        protected override EntityID Execute(CodeActivityContext context)
        {
            AttributeInfo info = attribute.Get(context);

            if (info.value == null)
            {
                return null;
            }

            // enum_id is read without checking the value's type, so the result is whatever that
            // member holds, including null.
            return info.value.enum_id;
        }
    }
}
