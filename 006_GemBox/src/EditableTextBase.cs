/*
 * Keeps the text held by an AddressHeader in step with a list of nodes that each cover one span of
 * it. Each edit rebuilds the whole string and applies it back through ajbp, then updates the
 * matching node. A span starts at the index LinkedNodeList.SumChildCounts returns for its node and
 * is node.Length() characters long.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

internal abstract class EditableTextBase
{
    protected readonly LinkedNodeList History;

    private AddressHeader content;

    protected EditableTextBase(bool trackHistory, AddressHeader header)
    {
        // History exists only when trackHistory is true, and RemoveRange and the adding branch of
        // UpdateFormattedField require it.
        if (trackHistory)
            History = new LinkedNodeList();

        if (header != null)
        {
            content = header;
            ParseContent(content.ajbm());
        }
    }

    public LinkedNodeList GetHistory()
    {
        return History;
    }

    public AddressHeader GetContent()
    {
        return content;
    }

    public void SetContent(AddressHeader value)
    {
        // Only the reference is replaced; the new text is not parsed and History stays as it was.
        content = value ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865052957));
    }

    private void ReplaceRange(LinkedNode2 node, string text)
    {
        int start = LinkedNodeList.SumChildCounts(node);
        var builder = new System.Text.StringBuilder(GetContent().ajbm());
        builder.Remove(start, node.Length());
        builder.Insert(start, text);
        ApplyText(builder.ToString());
    }

    protected void ApplyText(string text)
    {
        GetContent().ajbp(text, true, false, true);
    }

    protected void SetTypedValue<T>(SizedNode<T> node, T value)
    {
        // The node is reset only after the edit, because ReplaceRange reads the node's start and
        // Length() as they stand for the old text.
        ReplaceRange(node, node.GetFormatter().Invoke(value));
        node.Reset(value);
    }

    protected void RemoveRange(LinkedNode2 node)
    {
        ApplyText(GetContent().ajbm().Remove(LinkedNodeList.SumChildCounts(node), node.Length()));
        History.RemoveNode(node);
    }

    protected void UpdateFormattedField<T>(string name, System.Func<T, string> formatter, T value, ref ParameterValue<T> field)
    {
        formatter ??= SizedNode<T>.FormatValue;

        // For non-nullable value types this branch never runs. Otherwise a null value deletes the
        // field's span and node and clears the reference.
        if (value == null)
        {
            if (field != null)
            {
                RemoveRange(field);
                field = null;
            }
        }
        else
        {
            string entry;
            if (field == null)
            {
                // A new field is appended to the end of the text, and its node records
                // entry.Length so later edits can find its span.
                entry = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865052952), name, formatter(value));
                ApplyText(GetContent().ajbm() + entry);
                field = new ParameterValue<T>(name, value, entry.Length, formatter);
                History.Add(field);
            }
            else
            {
                string updated = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865052952), field.afyi(), formatter(value));
                ReplaceRange(field, updated);
                field.Reset(value);
            }
        }
    }

    public void ParseContent(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        using (var reader = new StringCharReader(text))
            MimeHeaderCodec.ParseField(this, reader);
    }
}
