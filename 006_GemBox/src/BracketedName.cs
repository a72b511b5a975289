/*
 * Stores a name that may be wrapped in angle brackets, either parsed as a mailbox address or with
 * one outer bracket pair stripped, depending on a flag fixed at construction. SetName validates
 * and stores the name, then, once content exists, re-renders it through ApplyText as a backslash,
 * the name and a space.
 */
using System;

/// <exclude/>
internal sealed class BracketedName : EditableTextBase
{
    public BracketedName(AddressHeader context, bool isTargetAttribute) : base(false, context)
    {
        this._isTargetAttribute = isTargetAttribute;
    }

    /// <summary>
    /// Sets the name without calling ApplyText, unlike SetName.
    /// </summary>
    public BracketedName(string target, bool isTargetAttribute) : base(false, null)
    {
        this._isTargetAttribute = isTargetAttribute;
        SetNameCore(target);
    }

    private readonly bool _isTargetAttribute;
    private string _name;

    public string GetName()
    {
        return this._name;
    }

    public void SetName(string name)
    {
        SetNameCore(name);

        if (GetContent() != null)
            ApplyText("\\" + this._name + " ");
    }

    private void SetNameCore(string name)
    {
        // Null is rejected in both modes, but an empty string only when the flag is set; both
        // exceptions name "value".
        if (name == null)
            throw new ArgumentNullException("value");

        if (_isTargetAttribute && name.Length == 0)
            throw new ArgumentException("Value cannot be an empty string.", "value");

        name = name.Trim();

        if (_isTargetAttribute)
            _name = AddressParser.ParseMailboxAddress(name, name[0] == '<' && name[name.Length - 1] == '>');
        else
            SetRawName(name);
    }

    public void SetRawName(string name)
    {
        // One outer pair is removed only when both ends match: "<a>" gives "a", while "<a" stays
        // "<a".
        if (name.Length > 0 && name[0] == '<' && name[name.Length - 1] == '>')
            name = name.Substring(1, name.Length - 2);

        this._name = name;
    }
}
