/*
 * Implements a list box form control on the shared base. Value reads and writes, per-index
 * selection changes and clearing are mapped onto the underlying item calls. The static constructor
 * builds the control descriptor and registers a factory that creates instances from a scope.
 */
using System;

internal sealed partial class ListBoxControl : R
{
    static ListBoxControl()
    {
        listBoxDescriptor = new aja(Resources.apvr(-77197225), ctc.Form, 453, dvx.Selection, bjd.None, default(bjd?));
        bvb.ykf(bpg.wyq<ListBoxControl>(new Func<ebc, ListBoxControl>(scope => new ListBoxControl(scope))));
    }

    internal ListBoxControl(ebc scope) : base(scope)
    {
    }

    public override eax __n3624fbc5a4a3fd68a04dc52d()
    {
        return eax.ListBox;
    }

    private protected override object __nb3237da246e8e474edceb4c6()
    {
        return zid();
    }

    private protected override void __n4660f9111ed1c6dcd4d27d84(object value)
    {
        zie(value);
    }

    private protected override void __neaa3445fb2a1a27237f92337(int index, bool selected)
    {
        // Selecting or deselecting one index, like clearing all, is always followed by iit().
        if (selected)
            atub(index);
        else
            atuc(index);
        iit();
    }

    private protected override void __n1817e57b04e30c69cf5a6d37()
    {
        atud();
        iit();
    }

    private protected override void __nf2655d33606424546bcf0373()
    {
        // The stored value depends on atua(): 0 stores null, 1 stores a single string, and more
        // store a string array. For example, 3 gives a three-element array of atul results in attz
        // order.
        int count = atua();
        switch (count)
        {
            case 0:
                zil(null);
                return;
            case 1:
                zil(atul(attz(0)));
                return;
            default:
                var values = new string[count];
                for (int i = 0; i < count; i++)
                    values[i] = atul(attz(i));
                zil(values);
                return;
        }
    }
}
