/*
 * Wraps index arithmetic so that index arguments are first translated through
 * IndexConverter.MapIndex and then handed to the IntMath routine of the same name. Instances come
 * from Create and are built on OperationBase from the given operations and reader. ToString lists
 * every index position beside its mapped value.
 */
#nullable disable
using System.Text;

internal sealed class IndexShiftOperations : OperationBase
{
    protected internal IndexShiftOperations (IOperations a, ContentReader b) : base (a, b)
    {
    }

    public static IOperations Create (IOperations a, ContentReader b) => new IndexShiftOperations (a, b);

    public override ImageHeaderBase ShiftSequence (ImageHeaderBase a, int b) => IntMath.ShiftSequence (a, IndexConverter.MapIndex (b));

    public override ImageHeaderBase ReverseShiftSequence (ImageHeaderBase a, int b) => IntMath.ReverseShiftSequence (a, IndexConverter.MapIndex (b));

    public override int NextIndex (int a) => IntMath.NextIndex (IndexConverter.MapIndex (a));

    public override int PreviousIndex (int a) => IntMath.PreviousIndex (IndexConverter.MapIndex (a));

    public override int FirstIndex (int a) => IntMath.FirstIndex (IndexConverter.MapIndex (a));

    public override int LastIndex (int a) => IntMath.LastIndex (IndexConverter.MapIndex (a));

    public override int CountIndices (int a) => IntMath.CountIndices (IndexConverter.MapIndex (a));

    public override int MaxIndex (int a) => IntMath.MaxIndex (IndexConverter.MapIndex (a));

    public override int MinIndex (int a) => IntMath.MinIndex (IndexConverter.MapIndex (a));

    public override int WrapIndex (int a) => IntMath.WrapIndex (IndexConverter.MapIndex (a));

    /// <summary>
    /// Only the second argument is mapped; the first goes to IntMath unchanged. OffsetIndexBy below
    /// treats its arguments the same way.
    /// </summary>
    public override int OffsetIndex (int a, int b) => IntMath.OffsetIndex (a, IndexConverter.MapIndex (b));

    public override int OffsetIndexBy (int a, int b) => IntMath.OffsetIndexBy (a, IndexConverter.MapIndex (b));

    public override string ToString ()
    {
        // Starts with a prefix text and IndexCount. Each loop step appends a separator and an
        // entry that pairs position i with MapIndex(i), closed by ']'. The last ']' closes the
        // whole list.
        var builder = new StringBuilder (ResourceStrings.GetString (-1865165412)).Append (IndexCount);

        for (int i = 0; i < IndexCount; i++)
            builder.Append (OperationBase.Separator).Append (ResourceStrings.GetString (-1865165343)).Append (i).Append (ResourceStrings.GetString (-1865165346)).Append (IndexConverter.MapIndex (i)).Append (']');

        return builder.Append (']').ToString ();
    }
}
