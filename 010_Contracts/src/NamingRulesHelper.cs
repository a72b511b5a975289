/*
 * Parses and rebuilds file names governed by naming rules. Rule text is scanned for bracketed
 * tags, "*" free-text slots and "{...}" counter attributes, and rule sets are indexed by
 * extension. A chosen rule's components then get attributes and values filled in from parsed text
 * or the original name. Those components are joined back into a name, with dates written in the
 * same format the parser accepts. Helpers also build user-facing messages for name processing
 * results and turn value masks into regular expressions.
 */
using Contracts.Data;
using Contracts.Responses;
using Contracts.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Path = Contracts.IO.Path;

namespace Contracts
{
    public class NamingRulesHelper
    {
        private const string FREE_TEXT_NAME = "Free text";
        private const string FREE_TEXT_DISPLAY_NAME = "Free text";
        private const string EXISTING_FILE_NAME_DISPLAY_NAME = "Existing file name";
        /// <summary>
        /// "#" stands for one counter digit. "*" marks an unresolved non-numeric part, and in rule
        /// text a free-text slot.
        /// </summary>
        private const string NUMERIC_PLACEHOLDER = "#";
        private const string NON_NUMERIC_PLACEHOLDER = "*";

        /// <summary>
        /// Returns each distinct bracketed part, brackets included, mapped to true for "(...)" and
        /// false for "[...]". For example, "[Job]_(Rev)_[Job]" gives {"[Job]": false, "(Rev)":
        /// true}. There is no nesting: a new opening bracket restarts the part, so "[a(b)]" yields
        /// only "(b)". Closers with no open part are ignored, and kinds are not matched, so "(a]"
        /// counts as parenthesised.
        /// </summary>
        public static Dictionary<string, bool> GetTagParts(string rule)
        {
            Dictionary<string, bool> tags = new Dictionary<string, bool>();
            bool in_bracket = false;
            bool is_parentheses = false;
            int starting_idx = -1;
            for (int i = 0; i < rule.Length; i++)
            {
                char c = rule[i];
                if (c == '(' || c == '[')
                {
                    in_bracket = true;
                    starting_idx = i;
                    if (c == '(')
                        is_parentheses = true;
                    else
                        is_parentheses = false;
                }
                else if (c == ')' || c == ']')
                {
                    if (in_bracket)
                    {
                        // The length keeps both brackets: an opener at 0 and a closer at 4 give 5
                        // characters.
                        string part = rule.Substring(starting_idx, i - starting_idx + 1);
                        if (!tags.ContainsKey(part))
                        {
                            tags[part] = is_parentheses;
                        }
                        is_parentheses = false;
                        in_bracket = false;
                    }
                }
            }
            return tags;
        }

        /// <summary>
        /// Uses the same bracket scan as GetTagParts but maps "(...)" to OnceOrMoreRequired and
        /// "[...]" to Required. Each "*" outside brackets adds a FreeText entry. For example,
        /// "[Job] (Phase) *" gives "[Job]" Required, "(Phase)" OnceOrMoreRequired and "*0"
        /// FreeText. Stars inside brackets are part of the tag text.
        /// </summary>
        public static Dictionary<string, NamingRuleCaptureType> GetCaptureParts(string rule)
        {
            Dictionary<string, NamingRuleCaptureType> tags = new Dictionary<string, NamingRuleCaptureType>();
            bool in_bracket = false;
            bool is_parentheses = false;
            int starting_idx = -1;
            int free_text_count = 0;
            for (int i = 0; i < rule.Length; i++)
            {
                char c = rule[i];
                if (c == '(' || c == '[')
                {
                    in_bracket = true;
                    starting_idx = i;
                    if (c == '(')
                        is_parentheses = true;
                    else
                        is_parentheses = false;
                }
                else if (c == ')' || c == ']')
                {
                    if (in_bracket)
                    {
                        string part = rule.Substring(starting_idx, i - starting_idx + 1);
                        if (!tags.ContainsKey(part))
                        {
                            tags[part] = is_parentheses ? NamingRuleCaptureType.OnceOrMoreRequired : NamingRuleCaptureType.Required;
                        }
                        is_parentheses = false;
                        in_bracket = false;
                    }
                }
                else
                {
                    if (!in_bracket && c == '*')
                    {
                        // The post-increment numbers keys "*0", "*1" and so on, so every star is
                        // kept. A repeated bracketed tag keeps only its first entry.
                        tags[NON_NUMERIC_PLACEHOLDER + free_text_count++] = NamingRuleCaptureType.FreeText;
                    }
                }
            }
            return tags;
        }

        /// <summary>
        /// Collects each "{...}" body without braces, lowercased with the current culture. It is
        /// flagged true when it starts with one of the context prefixes job., project., folder.,
        /// contact. or user. For example, "C:{Job.Code}-{seq}" gives {"job.code": true, "seq":
        /// false}. A second "{" before a "}" restarts the body.
        /// </summary>
        public static Dictionary<string, bool> GetCounterAttributes(string counter_tag)
        {
            Dictionary<string, bool> tags = new Dictionary<string, bool>();
            bool in_bracket = false;
            int starting_idx = -1;
            for (int i = 0; i < counter_tag.Length; i++)
            {
                char c = counter_tag[i];
                if (c == '{')
                {
                    in_bracket = true;
                    starting_idx = i;
                }
                else if (c == '}')
                {
                    if (in_bracket)
                    {
                        // The offsets drop both braces, so "{}" yields an empty key.
                        string part = counter_tag.Substring(starting_idx + 1, i - starting_idx - 1).ToLower();
                        if (!tags.ContainsKey(part))
                        {
                            tags[part] = part.StartsWith("job.") || part.StartsWith("project.") || part.StartsWith("folder.") || part.StartsWith("contact.") || part.StartsWith("user.");
                        }
                        in_bracket = false;
                    }
                }
            }
            return tags;
        }

        /// <summary>
        /// Strips the first and last character of each distinct tag, so "[Job]" becomes "Job".
        /// GetErrorMessageFromResult uses this to list unresolved parts.
        /// </summary>
        public static List<string> GetTagsNoBrackets(string rule)
        {
            Dictionary<string, bool> tags = GetTagParts(rule);
            List<string> all_tags = new List<string>();
            foreach (string t in tags.Keys)
            {
                all_tags.Add(t.Substring(1, t.Length - 2));
            }

            return all_tags;
        }

        /// <summary>
        /// A null value or a null Value gives an empty string, so the result still has the "$tag=$"
        /// shape.
        /// </summary>
        public static string GetFormattedCounterAttributePart(string attribute_tag, AttributeValue value)
        {
            string value_string = "";
            if (value != null && value.Value != null)
                value_string = value.Value.ToString();
            return GetFormattedCounterAttributePart(attribute_tag, value_string);
        }

        /// <summary>
        /// For example, tag "job.code" with value "12" gives "$job.code=12$".
        /// </summary>
        public static string GetFormattedCounterAttributePart(string attribute_tag, string value_string)
        {
            return $"${attribute_tag}={value_string}$";
        }

        /// <summary>
        /// Rule sets with null or empty rules never enter the map. A blank extensions string makes
        /// a set apply to every extension. Otherwise the string is a semicolon list with empty
        /// entries dropped, so "pdf;.DOC;!tmp" files the id under "pdf" and "DOC" and records "tmp"
        /// as an exclusion.
        /// </summary>
        public static ExtensionToNamingRuleSetIdsMap GetExtensionToNamingRuleSetIdsMap(IEnumerable<NamingRuleSet> rules)
        {
            ExtensionToNamingRuleSetIdsMap map = new ExtensionToNamingRuleSetIdsMap();
            foreach (var rule in rules)
            {
                if (CollectionsHelper.IsNullOrEmpty(rule.rules))
                    continue;

                if (string.IsNullOrWhiteSpace(rule.extensions))
                {
                    map.AnyExtension.Add(rule.id);
                    continue;
                }

                string[] all_extensions = rule.extensions.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ext in all_extensions)
                {
                    AddExtensionToMap(ext, map, rule.id);
                }
            }

            return map;
        }

        /// <summary>
        /// Plain entries lose their leading dots, so ".PDF" and "pdf" share one case-insensitive
        /// key. The same extension listed twice in one set adds the id twice to that list.
        /// </summary>
        private static void AddExtensionToMap(string ext, ExtensionToNamingRuleSetIdsMap map, EntityID rule_id)
        {
            // this rule says to skip the file
            if (ext.StartsWith("!"))
            {
                // All leading "!" and then all leading "." are trimmed, so "!.tmp" becomes "tmp".
                string exclusion = ext.TrimStart('!');
                exclusion = exclusion.TrimStart('.');

                // Exclusions are kept per rule id in a case-insensitive set. A set with only
                // exclusions never enters SpecificExtensions and is reached through
                // RulesWithExclusions instead.
                if (!map.RulesWithExclusions.ContainsKey(rule_id))
                    map.RulesWithExclusions[rule_id] = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

                if (!map.RulesWithExclusions[rule_id].Contains(exclusion))
                    map.RulesWithExclusions[rule_id].Add(exclusion);
                return;
            }

            string cur_ext = ext.TrimStart('.');
            if (!map.SpecificExtensions.ContainsKey(cur_ext))
                DictionaryHelper.TryAdd(map.SpecificExtensions, cur_ext, new List<EntityID>(), false);

            map.SpecificExtensions[cur_ext].Add(rule_id);
        }

        // returns a new set of naming components that has attributes
        // and values updated to reflect the new file name
        // if original file name is specified, the components will be
        // returned without a mask component possibly found in the original
        // components list (an attribute and value is not returned for that component)
        public static List<NamingRuleComponent> GetUpdatedRuleComponentAttributesAndValues(List<NamingRuleComponent> components, string original_name = null, TimeZoneInfo user_timezone = null)
        {
            // Null input gives null, not an empty list.
            if (components == null) return null;

            // Only the list is new; it holds the same component references. The components, and
            // therefore the caller's entries, are changed in place.
            List<NamingRuleComponent> updated_components = new List<NamingRuleComponent>(components);
            // One update_info is shared by every component in this pass. Its ID counter gives each
            // generated attribute a distinct id under one random FakeServerID. Its FoundFree flag
            // lets only the first qualifying free-text component take the original name.
            ComponentsUpdateInfo update_info = new ComponentsUpdateInfo(original_name);
            foreach (NamingRuleComponent component in updated_components)
            {
                // A null entry makes the switch value null and matches no case. Unlisted types,
                // such as fixed text, server processed and counters, are also left untouched.
                switch (component?.type)
                {
                    case NamingRuleComponentType.FreeText:
                        SetUpdatedFreeTextComponent(component, update_info);
                        break;
                    case NamingRuleComponentType.FileName:
                        {
                            //If there's an original_name
                            // we don't need to bother with this component as we'll be returning the name
                            // in its entirety however much the user has edited it for the suggestion
                            if (!string.IsNullOrWhiteSpace(original_name))
                                continue;

                            // When this is skipped via continue, the component gets no generated
                            // attribute. RebuildNameFromComponents writes original_filename for it
                            // directly.
                            SetUpdatedFileNameComponent(component, update_info);
                        }
                        break;
                    case NamingRuleComponentType.FreeTextRequired:
                        SetUpdatedFreeTextRequiredComponent(component, update_info);
                        break;
                    case NamingRuleComponentType.NamedText:
                    case NamingRuleComponentType.NamedTextDoesNotDefaultToFileName:
                        SetUpdatedNamedValueComponent(component, update_info);
                        break;
                    case NamingRuleComponentType.ContextFreeAttribute:
                    case NamingRuleComponentType.ContextFreeAttributeWithLength:
                        SetUpdatedContextFreeAttributeComponent(component, user_timezone);
                        break;
                }
            }
            return updated_components;
        }

        /// <summary>
        /// Generated attributes here are optional. The original name is applied only when this
        /// component has parsed text and no earlier free-text component has claimed it. A blank
        /// OriginalName still sets FoundFree, which blocks later components. A component with blank
        /// parsed text neither takes the name nor sets the flag.
        /// </summary>
        private static void SetUpdatedFreeTextComponent(NamingRuleComponent component, ComponentsUpdateInfo components_update_info)
        {
            if (component.attrib == null)
            {
                // the attribute id is more for the UI to know which components are which (since it needs the signifiers to know where components go)
                // we shouldn't rely on the ids to determine which components to update, since you can have multiple components with the same id
                AttributeInfo free_attribute = new AttributeInfo()
                {
                    name = FREE_TEXT_NAME,
                    display_name = FREE_TEXT_DISPLAY_NAME,
                    type = AttributeType.String,
                    attribute_id = new EntityID(components_update_info.ID++, components_update_info.FakeServerID),
                    optional = true
                };
                component.attrib = free_attribute;
            }

            if (!string.IsNullOrWhiteSpace(component.parsed_text) && !components_update_info.FoundFree)
            {
                if (!string.IsNullOrWhiteSpace(components_update_info.OriginalName))
                {
                    component.attrib.value = new AttributeValue()
                    {
                        Value = components_update_info.OriginalName
                    };
                }
                components_update_info.FoundFree = true;
            }
        }

        /// <summary>
        /// Only adds an optional "Existing file name" attribute when none exists and never sets a
        /// value. When rebuilt without original_filename, this component contributes that
        /// attribute's value, if any.
        /// </summary>
        private static void SetUpdatedFileNameComponent(NamingRuleComponent component, ComponentsUpdateInfo components_update_info)
        {
            //If the component has no attribute we need to add one.
            if (component.attrib == null)
            {
                //This code is similar to that which occurs when we encounter anything with tag
                // NamingRuleComponentType.NamedText, except that we don't have a mask.
                AttributeInfo named_text = new AttributeInfo()
                {
                    name = EXISTING_FILE_NAME_DISPLAY_NAME,
                    display_name = EXISTING_FILE_NAME_DISPLAY_NAME,
                    type = AttributeType.String,
                    attribute_id = new EntityID(components_update_info.ID++, components_update_info.FakeServerID)
                };
                component.attrib = named_text;
                named_text.optional = true;
            }
        }

        /// <summary>
        /// Unlike the optional free text, the generated attribute here is not marked optional.
        /// Parsed text always wins, even over an existing value. FoundFree is shared with FreeText
        /// components, so whichever qualifying component comes first takes the original name. For
        /// example, with original name "Draft" and two of these with no parsed text, the first gets
        /// "Draft" and the second stays without a value.
        /// </summary>
        private static void SetUpdatedFreeTextRequiredComponent(NamingRuleComponent component, ComponentsUpdateInfo components_update_info)
        {
            //If the component has no attribute we need to add one.
            if (component.attrib == null)
            {
                // the attribute id is more for the UI to know which components are which (since it needs the signifiers to know where components go)
                // we shouldn't rely on the ids to determine which components to update, since you can have multiple components with the same id
                AttributeInfo free_attribute = new AttributeInfo()
                {
                    name = FREE_TEXT_NAME,
                    display_name = FREE_TEXT_DISPLAY_NAME,
                    type = AttributeType.String,
                    attribute_id = new EntityID(components_update_info.ID++, components_update_info.FakeServerID)
                };
                component.attrib = free_attribute;
            }

            //We overwrite whatever's there with the parsed name
            // if we have one. Otherwise, we set the attribute
            // value to the original name. Any surplus free_text_required_component will end up being -
            // the only one with attribute value set to the original name, everything that gets
            // counted next will have an attribute value that is overwritten by the above.
            if (!string.IsNullOrWhiteSpace(component.parsed_text))
            {
                component.attrib.value = new AttributeValue(component.parsed_text);
            }
            else
            {
                if (component.attrib.value == null && !components_update_info.FoundFree)
                {
                    // OriginalName is never null, so this only skips the empty case. A
                    // whitespace-only name is still applied here, unlike the IsNullOrWhiteSpace
                    // checks used elsewhere.
                    if (components_update_info.OriginalName != string.Empty)
                        component.attrib.value = new AttributeValue { Value = components_update_info.OriginalName };

                    components_update_info.FoundFree = true;
                }
            }
        }

        /// <summary>
        /// A new attribute is named after component.val and starts with an empty string value, so
        /// the fill step below always runs for it. Filling happens when the current value is blank
        /// or not a string, because "as string" yields null for other types. Parsed text comes
        /// first; otherwise the original name is used unless the type is
        /// NamedTextDoesNotDefaultToFileName. FoundFree is not consulted, so every blank named
        /// component can receive the original name.
        /// </summary>
        private static void SetUpdatedNamedValueComponent(NamingRuleComponent component, ComponentsUpdateInfo components_update_info)
        {
            //We do nothing with the mask at the moment -
            string mask = null;
            // "as" yields null for components that are not mask components, leaving mask null.
            NamingRuleMaskComponent mask_component = component as NamingRuleMaskComponent;
            if (mask_component != null)
                mask = mask_component.mask;

            //If the component has no attribute we need to add one.
            if (component.attrib == null)
            {
                AttributeInfo named_text = new AttributeInfo()
                {
                    name = component.val,
                    display_name = component.val,
                    type = AttributeType.String,
                    attribute_id = new EntityID(components_update_info.ID++, components_update_info.FakeServerID),
                    value = new AttributeValue("")
                };
                component.attrib = named_text;

            }


            // setting all parsed value of components with no value - this means the user
            // still has edits to make and it will update for every section they select
            if (string.IsNullOrWhiteSpace(component.attrib.value?.Value as string))
            {
                if (!string.IsNullOrWhiteSpace(component.parsed_text))
                {
                    component.attrib.value = new AttributeValue(component.parsed_text);
                }
                else if (component.type != NamingRuleComponentType.NamedTextDoesNotDefaultToFileName)
                {
                    if (!string.IsNullOrWhiteSpace(components_update_info.OriginalName))
                    {
                        component.attrib.value = new AttributeValue(components_update_info.OriginalName);
                    }
                }
            }
        }

        /// <summary>
        /// Only fills an existing attribute whose value is null, from non-blank parsed text. An
        /// already set value is kept, and no attribute is created for these components.
        /// </summary>
        private static void SetUpdatedContextFreeAttributeComponent(NamingRuleComponent component, TimeZoneInfo user_timezone)
        {
            //Context free attribute components should have a value that
            // comes from the parsed text if there was no other value set.
            if (component.attrib != null && component.attrib.value == null && !string.IsNullOrWhiteSpace(component.parsed_text))
                SetParsedAttributeValue(component, user_timezone);
        }

        public static void SetParsedAttributeValue(NamingRuleComponent component)
        {
            // With no zone, dates of unspecified kind are converted to UTC as local time.
            SetParsedAttributeValue(component, null);
        }

        /// <summary>
        /// Converts parsed_text to the attribute's type. Text that fails to parse leaves the
        /// previous value, and a null attribute or an unlisted type does nothing. Integer and Real
        /// parse with the current culture.
        /// </summary>
        public static void SetParsedAttributeValue(NamingRuleComponent component, TimeZoneInfo user_timezone)
        {
            if (component == null)
                return;

            switch (component?.attrib?.type)
            {
                case AttributeType.String:
                    // Text is copied as-is, even when null or blank.
                    component.attrib.value = new AttributeValue(component.parsed_text);
                    break;
                case AttributeType.Integer:
                    {
                        int i;
                        if (int.TryParse(component.parsed_text, out i))
                            component.attrib.value = new AttributeValue(i);
                    }
                    break;
                case AttributeType.Real:
                    {
                        double d;
                        if (double.TryParse(component.parsed_text, out d))
                            component.attrib.value = new AttributeValue(d);
                    }
                    break;
                case AttributeType.Enum:
                    {
                        // Matches the item's text with current-culture case-insensitive
                        // comparison. On a match, an existing AttributeValue object is reused with
                        // its enum_id and Value overwritten, so its other fields survive.
                        AttributeEnumItem enum_item = component.attrib.enum_items.FirstOrDefault(e => e.value.Equals(component.parsed_text, StringComparison.CurrentCultureIgnoreCase));
                        if (enum_item != null)
                        {
                            if (component.attrib.value == null)
                                component.attrib.value = new AttributeValue();

                            component.attrib.value.enum_id = enum_item.enum_id;
                            component.attrib.value.Value = enum_item.value;
                        }
                    }
                    break;
                case AttributeType.YesNo:
                    {
                        // Only "Yes" or "1" and "No" or "0" are recognised; anything else leaves
                        // the value unchanged.
                        if (component.parsed_text.Equals("Yes", StringComparison.CurrentCultureIgnoreCase) || component.parsed_text == "1")
                            component.attrib.value = new AttributeYesNoValue(AttributeYesNo.Yes);
                        else if (component.parsed_text.Equals("No", StringComparison.CurrentCultureIgnoreCase) || component.parsed_text == "0")
                            component.attrib.value = new AttributeYesNoValue(AttributeYesNo.No);
                    }
                    break;
                case AttributeType.Date:
                    {
                        DateTime dt;
                        // General parsing is tried first, then the exact "yyyy-MM-dd HH_mm_ss"
                        // form that RebuildNameFromComponents writes, so a rebuilt name parses
                        // back.
                        if (DateTime.TryParse(component.parsed_text, out dt) || DateTime.TryParseExact(component.parsed_text, "yyyy-MM-dd HH_mm_ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            // Local times go to UTC directly. Unspecified times are read as wall
                            // time in user_timezone, or in local time when no zone is given. UTC
                            // values are kept, with the display zone attached.
                            if (dt.Kind == DateTimeKind.Local)
                                component.attrib.value = new AttributeDateValue(dt.ToUniversalTime(), true);
                            else if (dt.Kind != DateTimeKind.Utc)
                            {
                                if (user_timezone == null)
                                    component.attrib.value = new AttributeDateValue(TimeZoneInfo.ConvertTimeToUtc(dt), true);
                                else
                                    component.attrib.value = new AttributeDateValue(TimeZoneInfo.ConvertTimeToUtc(dt, user_timezone), true) { DisplayTimeZone = user_timezone };
                            }
                            else
                                component.attrib.value = new AttributeDateValue(dt, true) { DisplayTimeZone = user_timezone };
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Result values not named here fall through default to the Success text.
        /// </summary>
        public static string GetErrorMessageFromResult(string cur_name, IReadOnlyCollection<NamingRuleSet> rule_sets, ProcessNameResult name_result)
        {
            switch (name_result)
            {
                default:
                case ProcessNameResult.Success:
                    {
                        // && binds tighter than ||, so this reads: non-null and more than one set,
                        // or non-null and the first set has more than one rule.
                        if (rule_sets != null && rule_sets.Count > 1 || rule_sets != null && rule_sets.First().rules?.Count > 1)
                        {
                            return "Please select from one of the following naming rules and fill out any required values to name your file.";
                        }

                        return "Please fill out the following values to name your file.";
                    }
                case ProcessNameResult.Fail:
                    {
                        // A blank cur_name is replaced by "Name" in the message.
                        return (string.IsNullOrWhiteSpace(cur_name) ? "Name" : cur_name) + " must adhere to one of the file naming rules below.";
                    }
                case ProcessNameResult.MatchedRuleNameExists:
                    {
                        return cur_name + " already exists in this location. Please select a new name adhering to one of the file naming rules below.";
                    }
                case ProcessNameResult.AutoGeneratedNameExists:
                    {
                        return cur_name + " was auto generated by naming rules, but already exists in this location. " +
                                      "Please select a new name adhering to one of the file naming rules below.";
                    }
                case ProcessNameResult.MatchedRuleResolveFailed:
                case ProcessNameResult.AutoGeneratedResolveFailed:
                    {
                        // cur_name is scanned for bracketed tags, which RebuildNameFromComponents
                        // emits for unresolved parts. Three tags a, b and c join as "a, b and c":
                        // commas between them, " and " before the last.
                        List<string> tags = GetTagsNoBrackets(cur_name);
                        if (tags.Any())
                        {
                            string all_tags = tags[0];
                            for (int i = 1; i < tags.Count; ++i)
                            {
                                all_tags += i == tags.Count - 1 ? " and " + tags[i] : ", " + tags[i];
                            }

                            if (name_result == ProcessNameResult.MatchedRuleResolveFailed)
                                return "Unable to resolve " + all_tags + ". Please select a new name adhering to one of the file naming rules below.";
                            else
                                return "Auto generated name was unable to resolve " + all_tags + ". Please select a new name adhering to one of the file naming rules below.";
                        }

                        // Used when cur_name holds no bracketed tags to list.
                        return (name_result == ProcessNameResult.MatchedRuleResolveFailed ? "Unable" : "Auto generated name was unable") +
                            " to resolve all parts of " + cur_name + ". Please select a new name adhering to one of the file naming rules below.";
                    }
            }
        }

        public static string RebuildNameWithExtFromComponents(string original_filename_with_ext, NamingRule selected_rule, bool keep_dynamic_values, bool keep_counter_val = false, bool placeholders_for_unresolved = false)
        {
            // Only the base name is rebuilt; the extension from the original is appended
            // unchanged.
            string name = RebuildNameFromComponents(Path.GetFileNameWithoutExtension(original_filename_with_ext), selected_rule, keep_dynamic_values, keep_counter_val, placeholders_for_unresolved);
            string ext = Path.GetExtension(original_filename_with_ext);
            return name + ext;
        }

        /// <summary>
        /// Concatenates each component's text in order; a null components list gives an empty
        /// string. keep_counter_val has effect only together with keep_dynamic_values.
        /// placeholders_for_unresolved writes "*" or runs of "#" instead of bracketed tags.
        /// </summary>
        public static string RebuildNameFromComponents(string original_filename, NamingRule selected_rule, bool keep_dynamic_values, bool keep_counter_val = false, bool placeholders_for_unresolved = false)
        {
            List<NamingRuleComponent> components = selected_rule.components;
            if (components == null)
                return string.Empty;

            string name = string.Empty;
            foreach (var component in components)
            {
                AttributeInfo attribute = component.attrib;
                string attrib_val = string.Empty;
                if (attribute != null)
                {
                    // An attribute whose Value is null contributes nothing at this step.
                    if (attribute.value?.Value != null)
                    {
                        if (attribute.type == AttributeType.Date)
                        {
                            // Dates prefer DisplayValue, then Value, and are written as
                            // "yyyy-MM-dd HH_mm_ss", the exact form SetParsedAttributeValue
                            // accepts.
                            if (attribute.value.DisplayValue is DateTime dv)
                                attrib_val = dv.ToString("yyyy-MM-dd HH_mm_ss");
                            else if (attribute.value.Value is DateTime vv)
                                attrib_val = vv.ToString("yyyy-MM-dd HH_mm_ss");
                            else
                                attrib_val = attribute.value.ToString();
                        }
                        else if (attribute.type == AttributeType.Enum)
                        {
                            if (attribute.value.Value is AttributeEnumItem item && item.value != null)
                                attrib_val = item.value.ToString();
                            else
                                attrib_val = attribute.value.ToString();
                        }
                        else
                            attrib_val = attribute.value.ToString();
                    }
                }

                if (component.type == NamingRuleComponentType.FixedText)
                {
                    // A non-blank attribute value overrides the fixed text.
                    if (!string.IsNullOrWhiteSpace(attrib_val))
                        name += attrib_val;
                    else
                        name += component.val;
                }
                else if (component.type == NamingRuleComponentType.ServerProcessed)
                {
                    // An unresolved part falls back to "*" or to val in square brackets. The
                    // brackets let GetTagParts and the error messages pick it out later.
                    if (!string.IsNullOrWhiteSpace(component.parsed_text))
                        name += component.parsed_text;
                    else if (placeholders_for_unresolved)
                        name += NON_NUMERIC_PLACEHOLDER;
                    else
                        name += "[" + component.val + "]";
                }
                else if (component.type == NamingRuleComponentType.ServerProcessedCounter)
                {
                    // The parsed counter is kept only when both flags are set. Otherwise the
                    // output is a "#" run sized from the counter text, or a bracketed tag.
                    if (keep_dynamic_values && keep_counter_val && !string.IsNullOrWhiteSpace(component.parsed_text))
                        name += component.parsed_text;
                    else if (placeholders_for_unresolved)
                        name += GetNumericPlaceholderFromCounter(component.val);
                    else
                        name += "[" + component.val + "]";
                }
                else if (component.type == NamingRuleComponentType.FileName && !string.IsNullOrWhiteSpace(original_filename))
                {
                    // A non-blank original_filename is written whole. With a blank one, this
                    // component falls to the final branch and uses its attribute value.
                    name += original_filename;
                    continue;
                }
                else if (component.type == NamingRuleComponentType.CounterWithContextFreeAttribute)
                {
                    if (!(component is ContextFreeAttributeCounterComponent ccomp))
                    {
                        // A component of this type that is not a
                        // ContextFreeAttributeCounterComponent writes val as-is.
                        name += component.val;
                    }
                    else
                    {
                        if (keep_dynamic_values && keep_counter_val && !string.IsNullOrWhiteSpace(ccomp.parsed_text))
                            name += ccomp.parsed_text;
                        else if (placeholders_for_unresolved)
                            name += GetNumericPlaceholderFromCounter(ccomp.non_context_free_attribute_text);
                        else
                        {
                            // Each pair holds an attribute and an insertion position in the
                            // original counter text. Its value comes from the attribute itself,
                            // else from another component with the same id, else empty. Every
                            // insertion shifts later positions, which offset tracks, so positions
                            // line up only in ascending order. For example, "seq:3" with job.code
                            // at 0 and value "12" becomes "$job.code=12$seq:3", and offset becomes
                            // 13.
                            string attr_replaced = ccomp.non_context_free_attribute_text;
                            int offset = 0;
                            foreach (var pair in ccomp.indexed_attribs)
                            {
                                string value = string.Empty;
                                if (pair.Item1.value != null)
                                    value = pair.Item1.value.ToString();
                                else
                                {
                                    string attr_val = GetValueFromAttributeList(pair.Item1.attribute_id, components);
                                    if (attr_val != null)
                                        value = attr_val;
                                }
                                string replacement = GetFormattedCounterAttributePart(pair.Item1.name, value);
                                int idx = pair.Item2 + offset;
                                // Insert accepts a position equal to the length, which appends;
                                // positions past the end are skipped.
                                if (attr_replaced.Length >= idx)
                                {
                                    attr_replaced = attr_replaced.Insert(pair.Item2 + offset, replacement);
                                    offset += replacement.Length;
                                }
                            }
                            name += "[" + attr_replaced + "]";
                        }
                    }
                }
                else
                {
                    string attrib_val_from_list;
                    // A blank value falls back to the first component whose attribute has the same
                    // id, so components sharing an id show the same value.
                    if (attribute != null && string.IsNullOrWhiteSpace(attrib_val) && (attrib_val_from_list = GetValueFromAttributeList(attribute.attribute_id, components)) != null)
                        attrib_val = attrib_val_from_list;

                    name += attrib_val;
                }
            }

            return name;
        }

        /// <summary>
        /// Takes the text after the last ":" (the whole text if there is none), then the part
        /// before the first ".", and repeats "#" that many times. "seq:4" and "seq:4.1" both give
        /// "####". Blank or non-numeric text gives a single "#", and "0" gives an empty string.
        /// </summary>
        private static string GetNumericPlaceholderFromCounter(string counter_text)
        {
            counter_text = counter_text.Split(':').LastOrDefault();
            if (string.IsNullOrWhiteSpace(counter_text))
                return NUMERIC_PLACEHOLDER;

            counter_text = counter_text.Split('.').FirstOrDefault();
            int num_placeholders = 0;
            if (!int.TryParse(counter_text, out num_placeholders))
                return NUMERIC_PLACEHOLDER;

            string placeholder = string.Empty;
            for (int i = 0; i < num_placeholders; i++)
            {
                placeholder += NUMERIC_PLACEHOLDER;
            }

            return placeholder;
        }

        private static string GetValueFromAttributeList(EntityID attribute_id, List<NamingRuleComponent> components)
        {
            // Returns the value text of the first component attribute with a matching id, or null
            // when none is found or it has no value.
            AttributeInfo attrib = components.Where(x => x.attrib != null).Select(x => x.attrib).FirstOrDefault(a => a.attribute_id == attribute_id);

            if (attrib != null && attrib.value != null && attrib.value.Value != null)
            {
                return attrib.value.ToString();
            }

            return null;
        }

        /// <summary>
        /// "A" becomes an alphanumeric class, "0" a digit class and "L" a letter class. Other
        /// characters are copied unchanged into the pattern. For example, "LL-00" gives
        /// "[a-zA-Z][a-zA-Z]-[0-9][0-9]".
        /// </summary>
        public static string GetRegexForNamedValueMask(string mask)
        {
            string regex = "";
            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] == 'A')
                    regex += "[a-zA-Z0-9]";
                else if (mask[i] == '0')
                    regex += "[0-9]";
                else if (mask[i] == 'L')
                    regex += "[a-zA-Z]";
                else
                    regex += mask[i].ToString();
            }

            return regex;
        }

        public static bool IsMaskValueValid(string mask, string value)
        {
            // The whole value must match: "\z" also rejects a trailing newline that "$" would
            // allow. The group keeps any "|" in the mask inside the anchors. A new Regex is built
            // on each call.
            Regex mask_regex = new Regex("^(?:" + GetRegexForNamedValueMask(mask) + ")\\z");
            return mask_regex.IsMatch(value);
        }
    }
}
