/*
 * Three helpers for lists of AttributeInfo. GetVisibleAttributes drops attributes whose visibility
 * constraint evaluates false against the current values of all attributes, and caches parsed
 * constraints by id in the dictionary the caller passes. SetParsedAttributeValue turns text into a
 * typed value according to the attribute's type; text that does not parse leaves the current value
 * in place. ValidateAttributes checks enum values against the allowed items and required
 * attributes for a value, and either returns false or throws at the first failure.
 */
using Contracts.Data;
using Contracts.Expressions;
using Contracts.Expressions.Clauses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Contracts
{
    /// <summary>
    /// A static helper class that contains methods attributes
    /// </summary>
    public static class AttributeHelper
    {
        /// <summary>
        /// Gets the list of visible attributes for an attribute list
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public static List<AttributeInfo> GetVisibleAttributes(List<AttributeInfo> attributes, Dictionary<long, BooleanClause> known_constraints)
        {
            var result = new List<AttributeInfo>();
            var attr_parameter_lookup = new Dictionary<string, object>();
            // The name-to-value lookup is built only when at least one attribute has a non-blank
            // constraint, because only those attributes are ever evaluated against it.
            if (attributes.Any(x => x.visibility_constraint != null && !string.IsNullOrWhiteSpace(x.visibility_constraint.constraint)))
            {
                foreach (var attribute in attributes)
                {
                    object parameter_value = null;
                    if (attribute.value != null && attribute.value.Value != null)
                        parameter_value = attribute.value.Value;

                    // With duplicate names, the later attribute's value replaces the earlier one
                    // in the lookup.
                    attr_parameter_lookup[attribute.name] = parameter_value;
                }
            }

            foreach (var attribute in attributes)
            {
                var parameters = new ParserParameters();
                // With a null cache, a non-positive id or a blank constraint, no check runs and
                // the attribute is kept, so a null known_constraints keeps every attribute.
                if (known_constraints != null && attribute.visibility_constraint != null && attribute.visibility_constraint.id > 0 && !string.IsNullOrWhiteSpace(attribute.visibility_constraint.constraint))
                {
                    //If we don't know the form for the id, add it first so we don't have to process it over and over again
                    if (!known_constraints.ContainsKey(attribute.visibility_constraint.id))
                    {
                        var expression = attribute.visibility_constraint.constraint;
                        // The cache is keyed only by id, so a later attribute with the same id but
                        // different text reuses the first parsed constraint.
                        known_constraints[attribute.visibility_constraint.id] = Parser.TokenizeAndParseComparison(expression, expression, parameters);
                    }

                    // A false constraint skips the attribute; the output keeps the input order of
                    // the remaining ones.
                    if (!known_constraints[attribute.visibility_constraint.id].IsTrue(attr_parameter_lookup))
                        continue;
                }
                result.Add(attribute);
            }

            return result;
        }

        /// <summary>
        /// Passing no timezone sends unspecified date times through the local-time conversion.
        /// </summary>
        public static void SetParsedAttributeValue(string parsed_value, AttributeInfo attribute)
        {
            SetParsedAttributeValue(parsed_value, attribute, null);
        }

        /// <summary>
        /// Text always replaces the value. For Integer and Real, failed parsing such as "12a"
        /// leaves the value unchanged, and so does an enum text or yes/no word with no match.
        /// </summary>
        public static void SetParsedAttributeValue(string parsed_value, AttributeInfo attribute, TimeZoneInfo user_timezone)
        {
            if (attribute.type == AttributeType.Text)
                attribute.value = new AttributeValue(parsed_value);

            else if (attribute.type == AttributeType.Integer && int.TryParse(parsed_value, out var result_int))
                attribute.value = new AttributeValue(result_int);

            else if (attribute.type == AttributeType.Real && double.TryParse(parsed_value, out var result_double))
                attribute.value = new AttributeValue(result_double);

            else if (attribute.type == AttributeType.Enum)
            {
                // Enum text is matched against item values ignoring case; on a match an existing
                // value object is updated in place rather than replaced.
                var enum_item = attribute.enum_items.FirstOrDefault(e => e.value.Equals(parsed_value, StringComparison.CurrentCultureIgnoreCase));
                if (enum_item != null)
                {
                    if (attribute.value == null)
                        attribute.value = new AttributeValue();
                    attribute.value.enum_id = enum_item.enum_id;
                    attribute.value.Value = enum_item.value;
                }
            }

            else if (attribute.type == AttributeType.YesNo)
            {
                // Yes, True and 1 map to Yes, and No, False and 0 map to No, with the words
                // compared ignoring case; any other text leaves the value unchanged.
                if (parsed_value.Equals("Yes", StringComparison.CurrentCultureIgnoreCase) || parsed_value == "1" || parsed_value.Equals("True", StringComparison.CurrentCultureIgnoreCase))
                    attribute.value = new AttributeYesNoValue(AttributeYesNo.Yes);

                else if (parsed_value.Equals("No", StringComparison.CurrentCultureIgnoreCase) || parsed_value == "0" || parsed_value.Equals("False", StringComparison.CurrentCultureIgnoreCase))
                    attribute.value = new AttributeYesNoValue(AttributeYesNo.No);
            }

            else if (attribute.type == AttributeType.Date && (DateTime.TryParse(parsed_value, out var result) || DateTime.TryParseExact(parsed_value, "yyyy-MM-dd HH_mm_ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)))
            {
                // A time carrying an offset keeps that offset; any other non-UTC time is treated as
                // local time, or as user_timezone time when one is given, and is then stored as UTC.
                if (result.Kind == DateTimeKind.Local)
                    attribute.value = new AttributeDateValue(result.ToUniversalTime(), true);
                else if (result.Kind != DateTimeKind.Utc)
                {
                    //Timezones should not be static because if after a DST we want historical data later information to remain the same!
                    //We serialize the value in UTC time with timezone information included
                    if (user_timezone == null)
                        attribute.value = new AttributeDateValue(TimeZoneInfo.ConvertTimeToUtc(result), true);//Convert timezone to UTC
                    else
                        attribute.value = new AttributeDateValue(TimeZoneInfo.ConvertTimeToUtc(result, user_timezone), true);//Convert timezone to UTC
                }
                else
                    attribute.value = new AttributeDateValue(result, true);
            }
        }

        /// <summary>
        /// Stops at the first failing attribute. With show_error the failure throws an exception
        /// naming the attribute's display name; without it the method returns false. A null or
        /// empty list and null entries pass.
        /// </summary>
        public static bool ValidateAttributes(IList<AttributeInfo> attributes, bool ignore_value_check_for_non_optional, bool show_error)
        {
            if (attributes.IsNullOrEmpty())
                return true;
            foreach (var attribute in attributes)
            {
                if (attribute == null) continue;
                // A value counts as empty when the value object or its Value is null.
                var value_is_empty = attribute.value?.Value == null;
                if (!value_is_empty && attribute.type == AttributeType.Enum)
                {
                    var enums = attribute.enum_items;
                    if (attribute.value.enum_id == null) //Honestly this is here to support the Trigger - otherwise we don't have the proper enum_id
                    {
                        // This fallback compares texts exactly, unlike the case-insensitive match
                        // in SetParsedAttributeValue.
                        var enum_id = enums.FirstOrDefault(x => x.value == attribute.value.Value.ToString());
                        if (enum_id != null)
                            attribute.value.enum_id = enum_id.enum_id;
                    }

                    // With an empty enum_items list this test is true for any non-empty value, so
                    // such an attribute always fails.
                    if (enums.All(x => attribute.value.enum_id != x.enum_id))
                    {
                        if (show_error)
                            throw new Exception(@"Attribute " + attribute.display_name + " has an invalid value!");
                        return false;
                    }
                }

                // The required check is skipped for optional attributes, for auto-increment
                // attributes and when the caller passes ignore_value_check_for_non_optional.
                if (!attribute.optional && !ignore_value_check_for_non_optional && value_is_empty && !attribute.is_auto_increment)
                {
                    if (show_error)
                        throw new Exception(@"Property " + attribute.display_name + " is required and must be defined!");
                    return false;
                }
            }
            return true;
        }
    }
}
