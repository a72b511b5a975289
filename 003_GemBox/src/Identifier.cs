/*
 * Represents a named identifier inside a formula tree and takes part in visitor double dispatch:
 * visiting, compiling, evaluating and matching each hand the node straight back to the matching
 * visitor or matcher method. Besides its name, it keeps a lookup key computed lazily from that
 * name, hidden and read-only flags, and links to left, right and parent identifiers.
 */
using System;
using System.Globalization;

internal sealed class Identifier : FormulaNode
{
    private String name;
    private NameKey? key;
    private Boolean isHidden;
    private Identifier left;
    private Identifier right;
    private Identifier parent;
    private Boolean isReadOnly;

    public Identifier(String name, Boolean isHidden, FormulaScope? scope = null)
    {
        this.name = name;
        this.SetHidden(isHidden);
        this.SetOwner(scope);
    }

    public Boolean IsHidden()
    {
        return this.isHidden;
    }

    private void SetHidden(Boolean value)
    {
        this.isHidden = value;
    }

    public Identifier GetLeft()
    {
        return this.left;
    }

    public void SetLeft(Identifier value)
    {
        this.left = value;
    }

    public Identifier GetRight()
    {
        return this.right;
    }

    public void SetRight(Identifier value)
    {
        this.right = value;
    }

    public Identifier Parent
    {
        get
        {
            return this.parent;
        }
        set
        {
            this.parent = value;
        }
    }

    /// <summary>
    /// Computes the key from the name on first use and caches it, so later calls skip NameHelper.
    /// After SetName, the cached key stays until SetKey replaces it.
    /// </summary>
    public NameKey GetKey()
    {
        NameKey value = this.key.GetValueOrDefault();
        if (!this.key.HasValue)
        {
            value = NameHelper.ComputeKey(this.name, 0);
            this.key = value;
            return value;
        }

        return value;
    }

    public void SetKey(NameKey value)
    {
        this.key = value;
    }

    public Boolean IsReadOnly()
    {
        return this.isReadOnly;
    }

    public void SetReadOnly(Boolean value)
    {
        this.isReadOnly = value;
    }

    public NameScope GetScope()
    {
        // Yields null when the owner is absent or is not a NameScope.
        return this.GetOwner() as NameScope;
    }

    public String GetName()
    {
        return this.name;
    }

    public void SetName(String value)
    {
        this.name = value;
    }

    public static Boolean IsOtherLetterAt(String text, Int32 index)
    {
        // True for characters in the Unicode OtherLetter category, such as CJK ideographs, unless
        // NameHelper treats that position as special. The index must lie within text.
        return Char.GetUnicodeCategory(text[index]) == UnicodeCategory.OtherLetter && !NameHelper.IsSpecialCharAt(text, index);
    }

    public override String ToString()
    {
        return this.GetName();
    }

    public override FormulaVisitor.Result AcceptVisitor(FormulaVisitor visitor)
    {
        return visitor.VisitIdentifier(this);
    }

    public override void Compile(FormulaVisitor visitor, CompileContext context)
    {
        visitor.CompileIdentifier(context, this);
    }

    public override Double Evaluate(FormulaVisitor visitor)
    {
        return visitor.EvaluateIdentifier(this);
    }

    public override Boolean Matches(NodeMatcher matcher)
    {
        return matcher.MatchIdentifier(this);
    }
}
