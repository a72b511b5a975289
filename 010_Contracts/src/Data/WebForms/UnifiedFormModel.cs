/*
 * Checks a form definition JSON before it is used. Structural problems, such as a blank
 * definition, missing or empty pages, or a page with no elements, return an error at once.
 * Per-question problems from every page are collected first and reported together. These cover
 * invalid characters, reserved names, list pickers without a numeric attribute and image pickers
 * with disallowed formats. The collected problems are grouped by category into one multi-line
 * error. The model also holds the built question tree and flattens it through AllQuestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IO = Contracts.IO;
using Contracts.Responses;
using System.Text;

namespace Contracts.Data.WebForms;

public class UnifiedFormModel
{
    private const string ERR_INVALID_CHARS = "Invalid characters in question name: "; // Category for invalid chars
    private const string ERR_RESERVED_WORD = "The following question name/s are reserved words: "; // Category for reserved words
    private const string ERR_NO_SELECTED_ATTRIBUTE = "The following list pickers have no attribute selected: "; // Category for list pickers without an attribute
    private static readonly string[] INVALID_IMAGE_FORMATS = ["webp"];
    /// <summary>
    /// Built from INVALID_IMAGE_FORMATS, so the message lists whatever formats are in that array,
    /// e.g. "(webp)".
    /// </summary>
    private readonly string ERR_INVALID_IMAGE_FORMAT = "The following image-picker questions have invalid image formats (" + string.Join(", ", INVALID_IMAGE_FORMATS) + "): "; // Category for invalid image uploads

    public UnifiedFormModel(string definition_json, string original_results, Dictionary<string, object> resolved_results = null)
    {
        this.definition_json = definition_json;
        this.original_results = original_results;
        // A null argument becomes an empty dictionary, so readers never see null here.
        this.resolved_results = resolved_results ?? [];
    }

    public readonly string definition_json, original_results;
    public readonly Dictionary<string, object> resolved_results;

    public List<FormQuestion> RootLevelQuestions { get; } = new();

    /// <summary>
    /// Each root question is followed by its AllSubQuestions, giving the same pre-order as
    /// subforms; a new list is built on each access.
    /// </summary>
    public IEnumerable<FormQuestion> AllQuestions
    {
        get
        {
            var l = new List<FormQuestion>();
            foreach (var q in RootLevelQuestions)
            {
                l.Add(q);
                l.AddRange(q.AllSubQuestions);
            }
            return l;
        }
    }

    public OperationResponse IsDefinitionValid()
    {
        if (string.IsNullOrWhiteSpace(definition_json))
            return new DataOperationResponse<UnifiedFormModel>("Form definition cannot be blank!", "43EC76BB");

        DataOperationResponse<Dictionary<string,object>> form_def_dict =  JsonSerializationHelper.Deserialize(definition_json, false);
        var validation_responses = new List<UnifiedFormModelValidationResponse>();

        // Get form elements
        if (!form_def_dict.data.TryGetValue("pages", out var pages))
            return new DataOperationResponse<UnifiedFormModel>("Form definition cannot be blank!", "FDD8D900");

        // A pages value that is not a list and an empty pages list both give the same error.
        if (pages is not List<object> pages_list || pages_list.Count == 0)
            return new DataOperationResponse<UnifiedFormModel>("Invalid form definition! Pages element not found.", "496115CA");

        foreach (var page in pages_list)
        {
            if (page is not Dictionary<string, object> q)
                return new DataOperationResponse<UnifiedFormModel>("Invalid form definition! Non-page element found in page.", "E28D60A6");

            q.TryGetValue("elements", out var element);

            // A page whose "elements" key is missing or null is rejected outright.
            if (element == null)
                return new DataOperationResponse<UnifiedFormModel>("Invalid form definition! Page with no elements found.", "C62C90F2");

            // Validate form elements
            var validation_response = AreFormDefinitionQuestionsValid(element as List<object>);
            // There is no early stop here; problems from all pages are gathered before the message
            // is built.
            validation_responses.AddRange(validation_response);
        }

        // Build error string  
        if (validation_responses.Any())
        {
            StringBuilder sb = new();

            // GroupBy keeps categories in the order they first appear, and items within a category
            // in the order they were found. Example: responses "a/b" with data "/" and "c.d" with
            // data "." produce one line: "Invalid characters in question name: a/b (/), c.d (.)".
            var grouped_responses = validation_responses.GroupBy(x => x.Category);
            foreach (var grouped_response in grouped_responses)
            {
                // Append category
                sb.Append(grouped_response.First().Category);

                // Append variables
                foreach (var response in grouped_response)
                {
                    sb.Append(response.QuestionName);
                    if (response.ErrorData != null)
                        sb.Append(" (" + response.ErrorData + ")");
                    // Add comma between elements, but not after last one
                    if (response != grouped_response.Last())
                        sb.Append(", ");
                }
                sb.AppendLine();
            }
            return OperationResponse.Error(sb.ToString(),"39CE8267");
        }

        return new OperationResponse();
    }

    /// <summary>
    /// Recursive: handles one list of elements and descends into panels and dynamic panels. Entries
    /// that are not dictionaries are skipped.
    /// </summary>
    private List<UnifiedFormModelValidationResponse> AreFormDefinitionQuestionsValid(List<object> json_questions)
    {
        var validation_responses = new List<UnifiedFormModelValidationResponse>();

        foreach (object q in json_questions)
        {
            if (q is not Dictionary<string, object> json_question)
                continue;

            // Question name
            string question_name = json_question["name"].ToString();

            // Check for name restrictions
            var invalid_char_response = CheckInvalidCharacters(question_name, question_name);
            if (invalid_char_response != null)
            {
                invalid_char_response.ErrorData = question_name;
                validation_responses.Add(invalid_char_response);
            }

            // The reserved-word check runs independently of the character check, so one name can
            // be reported under both categories.
            var reserved_word_response = IsReservedWord(question_name);
            if (reserved_word_response != null)
                validation_responses.Add(reserved_word_response);

            // Lowercasing and turning hyphens into underscores lets "forms-list-picker" match the
            // "forms_list_picker" case.
            string element_type = json_question["type"].ToString().ToLower().Replace("-","_");
            switch (element_type)
            {
                case "paneldynamic":
                    // A dynamic panel's template elements are checked recursively; if the key is
                    // absent, nothing inside is checked.
                    if (json_question.TryGetValue("templateElements", out var template_element))
                    {
                        List<object> templateElements = template_element as List<object>;
                        var lols = AreFormDefinitionQuestionsValid(templateElements);
                        validation_responses.AddRange(lols);
                    }
                    continue;
                case "panel":
                    if (json_question.TryGetValue("elements", out var panel_element))
                    {
                        List<object> panel_elements = panel_element as List<object>;
                        validation_responses.AddRange(AreFormDefinitionQuestionsValid(panel_elements));
                    }
                    continue;
                // Matrix columns are either plain strings or dictionaries with a "name". Only the
                // column name is checked, but it is reported as "question.column". A column
                // without a name yields null, which CheckInvalidCharacters treats as valid.
                case "matrix":
                case "matrixdynamic":
                case "matrixdropdown":
                    var json_matrix_questions = json_question["columns"] as List<object>;
                    foreach (var json_matrix_question in json_matrix_questions)
                    {
                        string matrix_question_name = null;

                        if (json_matrix_question is String s)
                            matrix_question_name = s;
                        else if ((json_matrix_question as Dictionary<string, object>)?.TryGetValue("name", out var matrix_question) == true)
                            matrix_question_name = matrix_question.ToString();

                        var matrix_response = CheckInvalidCharacters(question_name + "." + matrix_question_name, matrix_question_name);
                        if (matrix_response != null)
                            validation_responses.Add(matrix_response);
                    }
                    continue;
                // The attribute must be present and parse as an integer: "12" passes, while "abc",
                // an empty value or a missing key are reported.
                case "forms_list_picker":
                    json_question.TryGetValue("selectedAttribute", out var selected_attribute);
                    string s_selected_attribute = selected_attribute?.ToString();
                    CheckSelectedAttribute(validation_responses, question_name, s_selected_attribute);
                    continue;
                case "imagepicker":
                    json_question.TryGetValue("choices", out var images);
                    // An image choice without an "imageLink" gives null and is not checked for
                    // its format.
                    var image_list = (List<object>)images ?? new List<object>();
                    foreach (var image in image_list)
                    {
                        ((Dictionary<string, object>)image).TryGetValue("imageLink", out var image_link);
                        // Matching is a plain substring test, so any link containing "webp"
                        // anywhere is reported. One response is added per matching image, so a
                        // question can appear several times.
                        if (image_link != null && INVALID_IMAGE_FORMATS.Any(((string)image_link).Contains))
                        {
                            validation_responses.Add(new(ERR_INVALID_IMAGE_FORMAT, question_name));
                        }
                    }
                    continue;
                default:
                    continue;
            }

        }

        return validation_responses;
    }

    /// <summary>
    /// question_name is the label that gets reported, and s is the text that is checked. Each
    /// character that is invalid in a file name is collected, plus '.'. The HashSet removes
    /// duplicates, and ErrorData is the joined set, e.g. "a/b.c" gives "/." where '/' is an invalid
    /// file-name character.
    /// </summary>
    private UnifiedFormModelValidationResponse CheckInvalidCharacters(string question_name, string s)
    {
        var invalid_characters = new HashSet<char>();
        // A null or empty name produces no response.
        if (string.IsNullOrEmpty(s))
            return null;
        foreach (char c in IO.Path.GetInvalidFileNameChars())
        {
            if (s.Contains(c))
                invalid_characters.Add(c);
        }
        // '.' is not among the file-name-invalid characters but is still rejected; names built in
        // this file, such as "question.column", use it as the separator.
        if (s.Contains('.'))
            invalid_characters.Add('.');

        if (!invalid_characters.Any())
            return null;

        return new UnifiedFormModelValidationResponse(
            ERR_INVALID_CHARS,
            question_name,
            string.Join(string.Empty, invalid_characters)
        );
    }

    /// <summary>
    /// Compared case-insensitively by IsReservedWord, either as an exact match or as a prefix
    /// followed by '.'.
    /// </summary>
    private readonly string[] RESERVED_WORDS =
    {
        "Job",
        "Project",
        "Contact",
        "User",
        "Task",
        "Timestamp",
        "Form",
        "SubForm",
        "signature",
        "SubmissionTimestamp",
        "OutputTimestamp",
        "if",
        "endif"
    };

    /// <summary>
    /// One problem found during validation: the category message, the question name, and optional
    /// detail that is shown in parentheses.
    /// </summary>
    private class UnifiedFormModelValidationResponse
    {
        public string Category { get; set; }
        public string QuestionName { get; set; }
        public string ErrorData { get; set; }
        public UnifiedFormModelValidationResponse(string category, string question_name, string error = null)
        {
            Category = category;
            QuestionName = question_name;
            ErrorData = error;
        }
    }

    /// <summary>
    /// Returns at the first match. Example: "job" and "Job.Name" are reserved, but "Jobs" is not,
    /// because only an exact match or a "word." prefix counts.
    /// </summary>
    private UnifiedFormModelValidationResponse IsReservedWord(string question_name)
    {
        foreach (var word in RESERVED_WORDS)
        {
            if (question_name.EqualsIgnoreCase(word) || question_name.StartsWithIgnoreCase(word + "."))
            {
                return new UnifiedFormModelValidationResponse(ERR_RESERVED_WORD, question_name);
            }
        }

        // The trailing spaces mean "if x" and "elseif x" are caught, while "iffy" is not.
        if (question_name.StartsWithIgnoreCase("if ") || question_name.StartsWithIgnoreCase("elseif "))
        {
            return new UnifiedFormModelValidationResponse(ERR_RESERVED_WORD, question_name);
        }

        return null;
    }

    /// <summary>
    /// Appends to the caller's list instead of returning a response, unlike the other checks.
    /// </summary>
    private static void CheckSelectedAttribute( List<UnifiedFormModelValidationResponse> resps, string question_name, string selected_attribute)
    {
        if (string.IsNullOrEmpty(selected_attribute) || !int.TryParse(selected_attribute, out _))
            resps.Add(new(ERR_NO_SELECTED_ATTRIBUTE, question_name));
    }
}
