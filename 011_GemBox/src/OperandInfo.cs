/// <summary>
/// A tagged record whose constructor decides which fields are meaningful. The payload form, the
/// four-number range form and the three-number form each fill a different set of fields, and
/// ToString reports only the fields of that form.
/// </summary>
internal sealed class OperandInfo
{
    public PgmImageReader Payload;
    public bool HasPayload;
    public bool HasRange;
    public int Code;
    public int First;
    public int Second;
    public int Third;
    public int Fourth;
    public int Alpha;
    public int Beta;
    public int Gamma;

    public OperandInfo(int code, PgmImageReader payload)
    {
        this.HasPayload = true;
        this.HasRange = false;
        this.Code = code;
        this.Payload = payload;
    }

    public OperandInfo(int code, int first, int second, int third, int fourth)
    {
        this.HasPayload = false;
        this.Code = code;
        this.First = first;
        this.Second = second;
        this.Third = third;
        this.Fourth = fourth;
        this.HasRange = true;
    }

    /// <summary>
    /// HasRange keeps its default of false here, which makes ToString print Alpha, Beta and Gamma.
    /// </summary>
    public OperandInfo(int code, int alpha, int beta, int gamma)
    {
        this.HasPayload = false;
        this.Code = code;
        this.Alpha = alpha;
        this.Beta = beta;
        this.Gamma = gamma;
    }
    /// <summary>
    /// HasPayload is checked first. When it is set, only the payload is printed, and a null payload
    /// prints "Type: " followed by nothing.
    /// </summary>
    public override string ToString()
    {
        if (this.HasPayload)
            return "Type: " + Payload?.ToString();
        if (HasRange)
            return
                "Type: " + Code +
                ", Start: " + First +
                ", Stop: " + Second +
                ", EmbedStart: " + Third +
                ", EmbedStop: " + Fourth;
        else
            return
                "Type: " + Code +
                ", Subtype: " + Alpha +
                ", Altcode: " + Beta +
                ", Id: " + Gamma;
    }
}
