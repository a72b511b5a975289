/*
 * An IndexSetBase whose scalar add and subtract delegate to IndexSetOperations and whose ToString
 * prints the set. Create builds a new set and returns it typed as dbb.
 */
using System;
using System.Text;
internal sealed class IndexTupleSet : IndexSetBase
{
    protected internal IndexTupleSet(dbb source, glp options) : base(source, options)
    {
    }

    public static dbb Create(dbb source, glp options)
    {
        return new IndexTupleSet(source, options);
    }

    public override Coordinate __n3fadd0a3083a04365c0fa76f(Coordinate value, int scalar)
    {
        return IndexSetOperations.__n3fadd0a3083a04365c0fa76f(value, scalar);
    }

    public override Coordinate SubtractScalar(Coordinate value, int scalar)
    {
        return IndexSetOperations.__n329e496c39a016012c6aab10(value, scalar);
    }

    public override string ToString()
    {
        // The header holds aqkb as text. The loop then fills three lists from the first aqkb
        // entries of aqjv, aqjw and aqjx, so each array needs at least that many entries.
        var aStr = new StringBuilder(StringLookup.ogo(-1326054033)).Append(Convert.ToString(aqkb));
        var bStr = new StringBuilder(StringLookup.ogo(-1326053986));
        var cStr = new StringBuilder(StringLookup.ogo(-1326053962));
        var dStr = new StringBuilder(StringLookup.ogo(-1326053982));

        for (int i = 0; i < aqkb; i++)
        {
            // The separator goes before every entry but the first. With aqkb = 2 a list reads:
            // prefix, entry 0, separator, entry 1, ')'. With aqkb = 0 it is just its prefix and
            // ')'.
            if (i != 0)
            {
                cStr.Append(StringLookup.ogo(-1325994642));
                dStr.Append(StringLookup.ogo(-1325994642));
                bStr.Append(StringLookup.ogo(-1325994642));
            }

            cStr.Append(Convert.ToString(aqjv[i]));
            dStr.Append(Convert.ToString(aqjw[i]));
            bStr.Append(Convert.ToString(aqjx[i]));
        }

        cStr.Append(')');
        dStr.Append(')');
        bStr.Append(')');

        var sb = new StringBuilder(StringLookup.ogo(-1326053936));
        sb.Append(aStr);
        // The lists are joined in the order aqjv, aqjw, aqjx, so bStr comes last even though it
        // was created second.
        sb.Append(aqjm).Append(StringLookup.ogo(-1326040905)).Append(cStr);
        sb.Append(aqjm).Append(StringLookup.ogo(-1326040905)).Append(dStr);
        sb.Append(aqjm).Append(StringLookup.ogo(-1326040905)).Append(bStr);
        return sb.Append(']').ToString();
    }
}
