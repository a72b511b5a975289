/*
 * Describes one named child particle with a minimum and maximum occurrence count, a jaz body, an
 * owner and a label, validated once in the constructor and then only read through getters. All
 * setters are private and called only from the constructor, so the values don't change afterwards.
 * ValidateItems checks a collection's size against the range, and IsNamedCapture returns false for
 * a fixed set of five names.
 */
using System;

/// <exclude/>
internal sealed class CaptureSpec
{
    public CaptureSpec(string name, int minOccurs, int maxOccurs, jaz particleType, bool treatAsElement, cdh owner, string namespaceUri)
    {
        // minOccurs 0 with maxOccurs 0 passes all three checks; it is the only case that lets
        // treatAsElement through and makes ValidateItems skip checking.
        if (String.IsNullOrEmpty(name))
            throw new ArgumentException("Value cannot be null or an empty string.", "name");

        if (minOccurs < 0)
            throw new ArgumentOutOfRangeException(nameof(minOccurs), "Value can not be negative.");

        if (maxOccurs < minOccurs)
            throw new ArgumentOutOfRangeException(nameof(maxOccurs), "Value can not less than minOccurs.");

        SetName(name);
        SetMinCount(minOccurs);
        SetMaxCount(maxOccurs);
        SetBody(particleType);
        // With minOccurs 0 and maxOccurs 2, for example, IsGreedy is false whatever treatAsElement
        // says.
        SetIsGreedy((minOccurs == 0) && (maxOccurs == 0) ? treatAsElement : false); // Don't treat as element if occurrence is specified explicitly.
        _owner = owner;
        _label = namespaceUri;
    }

    private string _name;

    public string GetName()
    {
        return this._name;
    }

    private void SetName(string name)
    {
        this._name = name;
    }

    private int _minCount;

    public int GetMinCount()
    {
        return this._minCount;
    }

    private void SetMinCount(int count)
    {
        this._minCount = count;
    }

    private int _maxCount;

    public int GetMaxCount()
    {
        return this._maxCount;
    }

    private void SetMaxCount(int count)
    {
        this._maxCount = count;
    }

    private jaz _body;

    public jaz GetBody()
    {
        return this._body;
    }

    private void SetBody(jaz body)
    {
        this._body = body;
    }

    private bool _isGreedy;

    public bool GetIsGreedy()
    {
        return this._isGreedy;
    }

    private void SetIsGreedy(bool isGreedy)
    {
        this._isGreedy = isGreedy;
    }

    private readonly cdh _owner;

    public cdh GetOwner()
    {
        return this._owner;
    }

    private readonly string _label;

    public string GetLabel()
    {
        return this._label;
    }

    public void ValidateItems(System.Collections.Generic.ICollection<nc> items)
    {
        // A 0..0 range skips all checks, so any collection, including null, is accepted.
        if (GetMinCount() == 0 && GetMaxCount() == 0)
            return;

        if (items == null)
            throw new ArgumentNullException("value");
        // Both bounds are inclusive: with range 1..3, counts 1 to 3 pass and 0 or 4 throw
        // ArgumentOutOfRangeException.
        if ((items.Count < GetMinCount()) || (items.Count > GetMaxCount()))
            throw new ArgumentOutOfRangeException("value", "Invalid count of items.");
    }

    public bool IsNamedCapture()
    {
        string xmlIdentifier = GetName();
        // String == is ordinal and case-sensitive, so only these exact five names return false;
        // any other name, including differently cased ones, returns true.
        if (xmlIdentifier == "applicationDefinedParagraphsAfterTableCompat" ||
            xmlIdentifier == "applicationDefinedLineSpacingCompat" ||
            xmlIdentifier == "applicationDefinedVerticalAlignInTablesCompat" ||
            xmlIdentifier == "applicationDefinedSuppressTopSpacingCompat" ||
            xmlIdentifier == "underlineTabsInNumListsCompat")
            return false;

        return true;
    }
}
