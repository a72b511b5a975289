/// <summary>
/// Form field shown as a dropdown, whose string value is kept in bhcz as an auq. Its Combo,
/// Required, Edit and DoNotSpellCheck options share one flag set: cgr.ykw(kvm(), ...) reads it and
/// kuw writes the changed set back. Create builds an instance around a new emc and then runs
/// Initialize, which turns Combo on.
/// </summary>
internal sealed class ComboBoxField : gbd
{
    static ComboBoxField()
    {
        // Runs once before the type is first used and gives air.oyr a factory that wraps a given
        // emc in a new ComboBoxField.
        air.oyr((frg)cox.aaba<ComboBoxField>(a => new ComboBoxField(a)));
    }

    internal ComboBoxField(emc a) : base(a) { }
    internal static ComboBoxField Create(fop a)
    {
        ComboBoxField c = new ComboBoxField(emc.akav());
        // Initialize has to follow construction, because it sets the Combo flag on top of whatever
        // the base sets.
        c.Initialize(a);
        return c;
    }

    private protected override void Initialize(fop a)
    {
        base.Initialize(a);

        kuw(cgr.ykw(kvm(), baj.Combo, true));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override uh __n74dbee1baf540db97f3f4988() { return uh.Dropdown; }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override object __n5273dbee82b0232ebdfa248a() { return GetText(); }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override void SetValueObject(object a) { SetText((string)a); }
    /// <summary>
    /// Returns null when nothing is stored, because the conditional access then skips ToString.
    /// </summary>
    public string GetText() { return ((auq)bhcz)?.ToString(); }
    public void SetText(string a)
    {
        SetValue(a);
        // SetValue only replaces bhcz, and aruf follows it on every text change made through this
        // method.
        aruf();
    }

    public bool IsRequired() { return cgr.ykw(kvm(), baj.Required); }
    public void SetRequired(bool a)
    {
        kuw(cgr.ykw(kvm(), baj.Required, a));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string __nce1238693dcde76e614d1362()
    {
        var a = artw();
        return a?.aykr();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void __nce1238693dcde76e614d1362(string a) { }

    public bool IsEditable() { return cgr.ykw(kvm(), baj.Edit); }
    public void SetEditable(bool a)
    {
        if (IsEditable() != a)
        {
            // When editing is turned off while bhpa is null and text is present, the text is
            // cleared before the Edit flag changes.
            if (IsEditable() && !a && bhpa == null && GetText() != null)
                SetText(null);
            kuw(cgr.ykw(kvm(), baj.Edit, a));
        }
    }

    /// <summary>
    /// Stored inverted: the flag set holds DoNotSpellCheck, so enabling spell check writes false.
    /// </summary>
    public bool IsSpellCheckEnabled() { return !cgr.ykw(kvm(), baj.DoNotSpellCheck); }
    public void SetSpellCheckEnabled(bool a)
    {
        if (IsSpellCheckEnabled() != a)
        {
            kuw(cgr.ykw(kvm(), baj.DoNotSpellCheck, !a));
        }
    }

    private protected override void ApplySelection(
        int a, bool b)
    {
        if (b)
        {
            arud();
            artx(a);
        }
        else
        {
            arty(a);
        }
        adpg();
    }
    private protected override void ResetSelection()
    {
        arud();
        adpg();
    }

    private protected override void SelectDefault()
    {
        // Example: when arub() returns 1 the value becomes arue(artz(0)), and when it returns 0 or
        // any other number the value is null.
        switch (arub())
        {
            case 0:
                SetValue(null);
                break;
            case 1:
                SetValue(arue(artz(0)));
                break;
            default:
                SetValue(null);
                break;
        }
    }

    internal void SetValue(string a) { bhcz = auq.rhx(a); }

    /// <summary>
    /// Goes through Create, so the returned field has Initialize applied and Combo set.
    /// </summary>
    internal override chs __n990e53b699cacbb704a8c2b6(fop a)
    {
        return Create(a);
    }
}
