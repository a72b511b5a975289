/*
 * Converts element type strings into WebFormInputType values and answers two questions about them:
 * which element types fit which attribute types exactly, and which types count as synergy inputs.
 * FormElement and ElementDict are small carriers for an element's name, type and properties.
 */
using Contracts.Entities;
using System;
using System.Collections.Generic;

namespace Contracts.Data.WebForms;

public static class WebFormInputTypeHelper
{
    /// <summary>
    /// Null gives unknown. Otherwise hyphens become underscores and the parse ignores case, so
    /// "Forms-List-Picker" yields forms_list_picker. Text that does not parse also gives unknown.
    /// </summary>
    public static WebFormInputType Parse(string value)
    {
        if (value == null)
        {
            return WebFormInputType.unknown;
        }
        return !Enum.TryParse<WebFormInputType>(value.Replace("-", "_"), true, out var type) ? WebFormInputType.unknown : type;
    }

    /// <summary>
    /// The pairs are: Enum with list picker, Address with address or locationaddress, Contact or
    /// User with contact picker, Company with company picker, YesNo with boolean, and Coordinate
    /// with locationcoordinate or location_picker. Every other pairing returns false.
    /// </summary>
    public static bool IsExactComplexTypeMatch(AttributeType attr_type, WebFormInputType element_type)
    {
        if (attr_type == AttributeType.Enum && element_type == WebFormInputType.forms_list_picker)
        {
            return true;
        }

        if (attr_type == AttributeType.Address && (element_type == WebFormInputType.address || element_type == WebFormInputType.locationaddress))
        {
            return true;
        }

        if ((attr_type == AttributeType.Contact || attr_type == AttributeType.User) && element_type == WebFormInputType.forms_contact_picker)
        {
            return true;
        }

        if (attr_type == AttributeType.Company && element_type == WebFormInputType.forms_company_picker)
        {
            return true;
        }

        if (attr_type == AttributeType.YesNo && element_type == WebFormInputType.boolean)
        {
            return true;
        }

        if (attr_type == AttributeType.Coordinate && (element_type == WebFormInputType.locationcoordinate || element_type == WebFormInputType.location_picker))
        {
            return true;
        }
        return false;
    }

    public static bool IsSynergyInput(WebFormInputType element_type)
    {
        // True only for the six types listed here; file and every other type fall through to
        // false.
        return element_type switch
        {
            WebFormInputType.boolean => true,
            WebFormInputType.boolean_switch => true,
            WebFormInputType.forms_contact_picker => true,
            WebFormInputType.forms_list_picker => true,
            WebFormInputType.forms_company_picker => true,
            WebFormInputType.forms_project_picker => true,
            WebFormInputType.file => false,
            _ => false,
        };
    }
}

public class FormElement
{
    public FormElement(string name, WebFormInputType type, List<string> choices)
    {
        Name = name;
        Type = type;
        Choices = choices;
    }
    /// <summary>
    /// Choices stays null when this constructor is used.
    /// </summary>
    public FormElement(string name, WebFormInputType type)
    {
        Name = name;
        Type = type;
    }
    public string Name { get; set; }
    public WebFormInputType Type { get; set; }
    public List<string> Choices { get; set; }
    public string TextInputType { get; set; }
}

public class ElementDict : Dictionary<string, object>
{
    public readonly WebFormInputType element_type;
    public const string IMAGE_PICKER_NAME = "name";
    public const string IMAGE_PICKER_IMAGE = "image";

    /// <summary>
    /// Copies the entries into a case-insensitive dictionary, so a key stored as "Name" is found as
    /// "name". Source keys that differ only in case make Add throw an ArgumentException.
    /// </summary>
    public ElementDict(Dictionary<string, object> base_dict, WebFormInputType element_type) : base(StringComparer.OrdinalIgnoreCase)
    {
        this.element_type = element_type;
        foreach (var kvp in base_dict)
        {
            Add(kvp.Key, kvp.Value);
        }
    }
}
