/// <summary>
/// Mutable bag of integer sizes and counters plus a flag, all public fields without checks.
/// ToString builds a one-line dump that starts with the inherited buwd, buwc and buwe, follows with
/// the fields in a fixed order, and ends with Values when present.
/// </summary>
internal sealed class StatusReport : ikf
{
    public int Rows;
    public int Columns;
    public int Depth;
    public int Stride;
    public int Height;
    public bool IsEnabled;
    public int Offset;
    public int Total;
    public int Width;
    public int[] Values;

    public StatusReport()
        : base()
    { }

    public override string ToString()
    {
        string a = StringTable.GetLabel(-535670076) + buwd.ToString();
        a += StringTable.GetLabel(-535625524) + buwc.ToString();
        a += StringTable.GetLabel(-535670035) + buwe.ToString();
        a += StringTable.GetLabel(-535670041) + Height.ToString();
        a += StringTable.GetLabel(-535670260) + Width.ToString();
        a += StringTable.GetLabel(-535670213) + Offset.ToString();
        a += StringTable.GetLabel(-535670234) + IsEnabled.ToString();
        a += StringTable.GetLabel(-535670206) + Rows.ToString();
        a += StringTable.GetLabel(-535670145) + Columns.ToString();
        a += StringTable.GetLabel(-535670164) + Depth.ToString();
        a += StringTable.GetLabel(-535670169) + Stride.ToString();
        a += StringTable.GetLabel(-535669358) + Total.ToString();

        // Values is optional; when it is null the list, with its opening and closing labels, is
        // left out completely.
        if (Values != null)
        {
            a += StringTable.GetLabel(-535669374);
            for (int b = 0; b < Values.Length; b++)
                a += StringTable.GetLabel(-535622646) + Values[b].ToString();
            a += StringTable.GetLabel(-535669317);
        }

        return a;
    }
}
