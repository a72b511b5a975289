/*
 * Helpers for web forms. One checks whether a form definition has any elements, and one maps
 * element type strings to display labels. One sets workflow variables from form output paths. One
 * turns a form element's answers into a single readable string, in a layout chosen by the element
 * type. Only the answer flattener depends on ElementDict and WebFormInputType; the emptiness check
 * parses through JsonSerializationHelper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Contracts.Data.WebForms;
using Contracts.Serialization;

namespace Contracts
{
    public static class WebFormsCommonHelper
    {
        public static bool IsFormDefinitionEmpty(string json)
        {
            try
            {
                // Pages are used only if they come back as List<object>, and each page only as
                // Dictionary<string, object>. Any other shape counts as having no elements.
                var dict = JsonSerializationHelper.Deserialize(json, false);

                dict.data.TryGetValue("pages", out object pages);

                var pageList = pages as List<object> ?? new List<object>();

                foreach (var page in pageList)
                {
                    if (page is Dictionary<string, object> pageDict)
                    {
                        pageDict.TryGetValue("elements", out object elements);
                        var elementList = elements as List<object>;

                        // A page whose "elements" list is missing, not a list, or empty does not
                        // stop the search.
                        if (elementList != null && elementList.Count > 0)
                        {
                            // At least one page has elements, so not empty
                            return false;
                        }
                    }
                }

                // No pages or no page has elements
                return true;
            }
            catch
            {
                // If parsing fails, treat as empty
                return true;
            }
        }
        /// <summary>
        /// Hyphens become underscores only for matching. For example, "location-picker" matches
        /// "location_picker" and gives "Location". Matching is case-sensitive.
        /// </summary>
        public static string GetReadableFormType(string surveyjs_json_type)
        {
            switch (surveyjs_json_type.Replace("-", "_"))
            {
                case "file":
                    return "File upload";
                case "ranking":
                    return "Ranking";
                case "matrixdynamic":
                    return "Matrix subform";

                case "boolean":
                    return "Yes/No (boolean)";
                case "datetime":
                    return "Date";

                case "paneldynamic":
                    return "Subform";

                case "signaturepad":
                    return "Signature pad";

                case "location_picker":
                    return "Location";
                case "locationcoordinate":
                    return "Coordinate";
                case "locationaddress":
                    return "Address";

                case "forms_job_picker":
                    return "Job";

                case "forms_synergy_file_picker":
                    return "File picker";

                case "forms_list_picker":
                    return "List attribute picker";

                case "forms_company_picker":
                    return "Company";

                case "forms_contact_picker":
                    return "Contact";

                case "matrixdropdown":
                    return "Matrix dropdown";

                case "imagepicker":
                    return "Image picker";
            }

            // The fallback uses the original string and capitalizes only its first letter, so
            // "radiogroup" becomes "Radiogroup" and "Some-Type" becomes "Some-type". An empty
            // string throws from First().
            return char.ToUpper(surveyjs_json_type.First()) + surveyjs_json_type.Substring(1).ToLower();
        }

        /// <summary>
        /// For ["a.pdf", "b.pdf"], FormOutput is "b.pdf" and FormOutputs is "a.pdf", "b.pdf" with
        /// each path in double quotes. An empty list gives FormOutput null and FormOutputs an empty
        /// string.
        /// </summary>
        public static void SetWorkflowFormOutputPathVariables(List<string> form_output_paths, Dictionary<string, object> values)
        {
            if (form_output_paths != null)
            {
                values["FormOutput"] = form_output_paths.LastOrDefault();
                values["FormOutputs"] = string.Join(", ", form_output_paths.Select(p => "\"" + p + "\""));
            }
            else
            {
                values["FormOutput"] = string.Empty;
                values["FormOutputs"] = string.Empty;
            }
        }

        /// <summary>
        /// Ranking and multipletext are checked as separate ifs, and the three matrix types as one
        /// chain. Any other element type returns an empty string.
        /// </summary>
        public static string GetStringValueFromElementDict(ElementDict element_dict)
        {
            string vstring = string.Empty;

            if (element_dict.element_type == WebFormInputType.ranking)
            {
                vstring = string.Join(", ", element_dict.Values);
            }

            if (element_dict.element_type == WebFormInputType.multipletext)
            {
                StringBuilder sb = new StringBuilder();

                // Writes each pair as "key: value". The separator is skipped only for the entry
                // whose key equals the last key, so {a: 1, b: 2} gives "a: 1, b: 2".
                foreach (var carray in element_dict)
                {
                    sb.Append(string.Format("{0}: {1}", carray.Key, carray.Value));

                    if (carray.Key != element_dict.Keys.Last())
                        sb.Append(", ");
                }

                vstring = sb.ToString();
            }

            if (element_dict.element_type == WebFormInputType.matrix)
            {
                vstring = "";
                // Starts at index 1, so the first entry is skipped. Each later value must be a
                // Dictionary<string, object>, or the cast throws InvalidCastException.
                for (int i = 1; i < element_dict.Count; i++)
                {
                    // The row's first value is used as the label and its last value as the answer.
                    string vcol1 = ((Dictionary<string, object>)element_dict.ElementAt(i).Value).Values.FirstOrDefault()?.ToString() ?? "";
                    string vcol2 = ((Dictionary<string, object>)element_dict.ElementAt(i).Value).Values.LastOrDefault()?.ToString() ?? "";
                    // A missing or empty answer is written as the text "null".
                    if (vcol2.IsNullOrEmpty()) vcol2 = "null";
                    // Entries [x, {r: "Row1", v: "Yes"}, {r: "Row2", v: ""}] give "Row1: Yes  |
                    // Row2: null ". There is a double space before each pipe and a trailing space.
                    vstring += vcol1 + ": " + vcol2 + " " + (element_dict.Count - 1 != i ? " | " : "");
                }
            }
            else
            if (element_dict.element_type == WebFormInputType.matrixdropdown)
            {
                vstring = "";
                for (int i = 1; i < element_dict.Count; i++)
                {
                    var vdict = (Dictionary<string, object>)element_dict.ElementAt(i).Value;

                    // The row's first value is its label. Only the columns after it are listed as
                    // name = value pairs.
                    object vcol0 = vdict.Values.FirstOrDefault() ?? ""; // get the first col only

                    vstring += string.Format("{0}: ", vcol0);

                    for (int j = 1; j < vdict.Count; j++)
                    {
                        // The column list is rebuilt from the dictionary for every column and
                        // follows the dictionary's enumeration order.
                        string vcolname = vdict.ToList()[j].Key ?? "";
                        string vcolval = vdict.ToList()[j].Value?.ToString() ?? "null";
                        // Row {r: "R1", c1: "a", c2: null} gives "R1: c1 = a, c2 = null".
                        vstring += vcolname + " = " + vcolval + (vdict.Count - 1 != j ? ", " : "");
                    }

                    // Rows are joined by " | ", with none after the last row.
                    vstring += element_dict.Count - 1 != i ? " | " : "";
                }
            }
            else
            if (element_dict.element_type == WebFormInputType.matrixdynamic)
            {
                vstring = "";
                for (int i = 1; i < element_dict.Count; i++)
                {
                    // The label is "Row" plus the entry's key, so key "1" gives "Row1".
                    string vcol0 = "Row" + element_dict.ElementAt(i).Key;
                    var vdict = (Dictionary<string, object>)element_dict.ElementAt(i).Value;

                    vstring += vcol0 + ": ";

                    // Unlike matrixdropdown, this starts at column 0, so every column is listed.
                    // {a: "x"} gives "Row1: a = x".
                    for (int j = 0; j < vdict.Count; j++)
                    {
                        string vcolname = vdict.ToList()[j].Key ?? "";
                        string vcolval = vdict.ToList()[j].Value?.ToString() ?? "null";
                        vstring += vcolname + " = " + vcolval + (vdict.Count - 1 != j ? ", " : "");
                    }

                    vstring += element_dict.Count - 1 != i ? " | " : "";
                }
            }

            return vstring;
        }
    }
}
