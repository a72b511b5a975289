internal sealed partial class dje_zZGP2G646AC2TF4YA8CLAGABGAAJ27W43C8264ZWXNNA867Y5LGCUS_ejd : ehb
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal huu cwnz;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal dcn cwoa;

    public dje_zZGP2G646AC2TF4YA8CLAGABGAAJ27W43C8264ZWXNNA867Y5LGCUS_ejd()
    {
    }

    /// <summary>
    /// Factory that creates a fresh, empty instance typed as the ehb base.
    /// </summary>
    internal static ehb cwob() => new dje_zZGP2G646AC2TF4YA8CLAGABGAAJ27W43C8264ZWXNNA867Y5LGCUS_ejd();

    [System.Runtime.CompilerServices.SpecialName]
    public override uint __nbb03b31532ad7ed7d6b66b62() => 1986884728u;

    [System.Runtime.CompilerServices.SpecialName]
    protected override bool __n3256829da161956ad636a77e() => true;

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Collections.Generic.IEnumerable<uint> __n7b62266bdc4ad881eff38a00()
    {
        yield return 1986553185u;
        yield return 1835104368u;
    }

    /// <summary>
    /// Writes a byte count, then each id from cwnz.bsvn paired with the value at the same index,
    /// then any values without an id. A pair takes 4 bytes and a lone value 2, so 3 ids and 5
    /// values give 3*4 + 2*2 = 16. Subtraction binds tighter than the shift, so the second term is
    /// (values - ids) * 2. values must hold at least as many entries as ids.
    /// </summary>
    internal override uint __nc8c8803aa14be174a0c84c0d(abj a, out System.Nullable<uint> b)
    {
        ushort[] ids = cwnz.bsvn;
        short[] values = cwoa.alki;
        a.ryi((uint)((ids.Length << 2) + (values.Length - ids.Length << 1)));
        for (int i = 0; i < ids.Length; i++)
        {
            a.ryl(ids[i]);
            a.rym(values[i]);
        }

        for (int i = ids.Length; i < values.Length; i++)
        {
            a.rym(values[i]);
        }

        // There is no second result, and the return value comes from a after all entries are
        // written.
        b = null;
        return a.ryh();
    }

    internal override ehb __n64435dd0060b21238222c247(System.Collections.Generic.ICollection<ushort> a)
    {
        return atto();
    }

    /// <summary>
    /// Intentionally does nothing: there is no state to copy into a.
    /// </summary>
    internal override void __nebb08ae87c0b97187a337740(ehb a, System.Collections.Generic.ICollection<ushort> b)
    {
    }
}
