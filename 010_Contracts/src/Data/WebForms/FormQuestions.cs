/*
 * Models a form as a tree of questions. Each node keeps its names, a type string, a link to its
 * parent and the raw result object. Subform nodes hold child questions and flatten them
 * depth-first through AllSubQuestions. ParentQuestions walks the other way, from a node up to the
 * root. File questions also expose their raw result list filtered down to dictionary entries.
 */
using System.Collections.Generic;

namespace Contracts.Data.WebForms;

public abstract class FormQuestion
{
    public readonly string display_name;
    public readonly string fully_qualified_name;
    public readonly string name;
    public readonly string question_type;
    /// <summary>
    /// Null for a root-level question; ParentQuestions stops walking when it reaches a node whose
    /// parent is null.
    /// </summary>
    public readonly FormQuestion parent; 
    public readonly object result_object;

    protected FormQuestion(string name, string display_name, string question_type, string fully_qualified_name, FormQuestion parent, object result_value)
    {
        this.name = name;
        this.display_name = display_name;
        this.question_type = question_type;
        this.fully_qualified_name = fully_qualified_name;
        this.parent = parent;
        this.result_object = result_value;
    }
    /// <summary>
    /// Returns a new empty list on each access; in this file only subforms override it with real
    /// children.
    /// </summary>
    public virtual IEnumerable<FormQuestion> AllSubQuestions => new List<FormQuestion>();

    /// <summary>
    /// Yields the nearest parent first and the root last, and never the question itself; it is
    /// lazy, so the walk runs only when enumerated. Example: for question C inside subform B inside
    /// subform A, it yields B, then A.
    /// </summary>
    public IEnumerable<FormQuestion> ParentQuestions
    {
        get
        {
            var q = this;
            while (q.parent != null)
            {
                yield return q.parent;
                q = q.parent;
            }
        }
    }
}

public class FormQuestionSubform : FormQuestion
{
    /// <summary>
    /// The type is fixed to "paneldynamic", the same type string the definition validator recurses
    /// into.
    /// </summary>
    public FormQuestionSubform(string name, string display_name, string fully_qualified_name, FormQuestion parent, object result_value) : base(name, display_name, "paneldynamic", fully_qualified_name, parent, result_value) { }

    public List<FormQuestion> SubformQuestions { get; } = new List<FormQuestion>();

    /// <summary>
    /// Builds a new pre-order list on each access: each child, then that child's own descendants,
    /// before the next child. Example: SubformQuestions [X (a subform holding Y), Z] gives X, Y, Z.
    /// </summary>
    public override IEnumerable<FormQuestion> AllSubQuestions
    {
        get
        {
            var l =new List<FormQuestion>();
            foreach (var subquestion in SubformQuestions)
            {
                l.Add(subquestion);
                l.AddRange(subquestion.AllSubQuestions);
            }
            return l;
        }
    }

    /// <summary>
    /// Only stored here; nothing in this file reads or sets it.
    /// </summary>
    public bool Processed { get; set; }
}

public class FormQuestionGeneric : FormQuestion
{
    public readonly string value;
    public FormQuestionGeneric(string name, string display_name, string question_type, string fully_qualified_name, string value, FormQuestion parent, object result_value) : base(name, display_name, question_type, fully_qualified_name, parent, result_value)
    {
        this.value = value;
    }
}

public class FormQuestionFile : FormQuestion
{
    public FormQuestionFile(string name, string display_name, string fully_qualified_name, FormQuestion parent, object result_value) : base(name, display_name, "file", fully_qualified_name, parent, result_value) { }

    public List<FormFileUpload> Files { get; } = [];

    /// <summary>
    /// Keeps only the elements of result_object that are Dictionary&lt;string, object&gt;, in their
    /// original order; other elements are dropped without error.
    /// </summary>
    public List<Dictionary<string, object>> RawDictionaries
    {
        get
        {
            var l = new List<Dictionary<string, object>>();
            var l2 = result_object as List<object>;
            foreach (var o in l2)//gnarley json -> DB format
            {
                var d = o as Dictionary<string, object>;
                if (d != null)
                {
                    l.Add(d);
                }
            }
            return l;
        }
    }
}

public class FormFileUpload
{
    public readonly string filename, mime_type;
    public FormFileUpload(string filename, string mime_type)
    {
        this.filename = filename;
        this.mime_type = mime_type;
    }
}

public class FormQuestionChoice : FormQuestion
{
    public readonly List<Choice> choices;
    public FormQuestionChoice(string name, string display_name, string question_type, string fully_qualified_name, FormQuestion parent, object result_value) : base(name, display_name, question_type, fully_qualified_name, parent, result_value) { }
}

public class Choice
{
    public readonly string display_name, name;
    public Choice(string name, string display_name)
    {
        this.name = name;
        this.display_name = display_name;
    }
}
