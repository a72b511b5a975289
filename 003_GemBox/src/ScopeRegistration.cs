/*
 * Links a scope object and a set of CellValue4 items to this registration for as long as it lives.
 * Construction sets the scope's czvu to this object. Attach records each value and sets its cezw.
 * Dispose removes those links once.
 */
using System.Collections.Generic;

internal sealed class ScopeRegistration : global::System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd scope;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly List<CellValue4> values = new List<CellValue4>();

    public ScopeRegistration(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd target)
    {
        scope = target;
        scope.czvu = this;
    }

    public void Attach(CellValue4 value)
    {
        values.Add(value);
        value.cezw = this;
    }

    public void Dispose()
    {
        // Setting scope to null below makes any further Dispose call do nothing.
        if (scope != null)
        {
            scope.czvu = null;
            scope = null;
            foreach (CellValue4 item in values)
            {
                // Clears cezv as well as cezw, even though Attach sets only cezw.
                item.cezv = null;
                item.cezw = null;
            }
            values.Clear();
        }
    }
}
