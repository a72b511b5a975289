/// <summary>
/// Fixed set of ValueKind instances, one per listed integer between 0 and 255, with lookup by
/// integer. The static fields are created first, in the order written. The static constructor then
/// fills a 256-entry table, indexing each instance by its own value. The constructor is private, so
/// these fields are the only instances, and a kind can be identified by reference. FromValue
/// returns the table entry for 0 to 255, which is null for numbers with no instance, and returns
/// null for anything outside that range without touching the table.
/// </summary>
internal sealed class ValueKind
{
    public static readonly ValueKind Tag0 = new ValueKind(0);
    public static readonly ValueKind Tag1 = new ValueKind(1);
    public static readonly ValueKind Tag2 = new ValueKind(2);
    public static readonly ValueKind Tag77 = new(77);
    public static readonly ValueKind Tag128 = new(128);
    public static readonly ValueKind Tag129 = new(129);
    public static readonly ValueKind Tag130 = new(130);
    public static readonly ValueKind Tag134 = new(134);
    public static readonly ValueKind Tag136 = new(136);
    public static readonly ValueKind Tag161 = new(161);
    public static readonly ValueKind Tag162 = new(162);
    public static readonly ValueKind Tag163 = new(163);
    public static readonly ValueKind Tag177 = new(177);
    public static readonly ValueKind Tag178 = new(178);
    public static readonly ValueKind Tag186 = new(186);
    public static readonly ValueKind Tag204 = new(204);
    public static readonly ValueKind Tag222 = new(222);
    public static readonly ValueKind Tag238 = new(238);
    public static readonly ValueKind Tag255 = new(255);

    /// <summary>
    /// Example: FromValue(77) returns Tag77. FromValue(3) finds an empty slot and returns null.
    /// FromValue(300) fails the range test and returns null.
    /// </summary>
    public static ValueKind FromValue(int value) => value >= 0 && value <= 255
        ? byValue[value]
        : null;

    public int GetValue()
        => this.value;

    private int value;
    private static ValueKind[] byValue = null;

    private ValueKind(int value)
    {
        this.value = value;
    }

    /// <summary>
    /// Field initializers, including every Tag field, run before this body, so each field read here
    /// is already set.
    /// </summary>
    static ValueKind()
    {
        if (byValue == null)
        {
            // Slots for numbers without a listed instance stay null.
            byValue = new ValueKind[256];
            byValue[Tag0.GetValue()] = Tag0;
            byValue[Tag1.GetValue()] = Tag1;
            byValue[Tag2.GetValue()] = Tag2;
            byValue[Tag77.GetValue()] = Tag77;
            byValue[Tag128.GetValue()] = Tag128;
            byValue[Tag129.GetValue()] = Tag129;
            byValue[Tag130.GetValue()] = Tag130;
            byValue[Tag134.GetValue()] = Tag134;
            byValue[Tag136.GetValue()] = Tag136;
            byValue[Tag161.GetValue()] = Tag161;
            byValue[Tag162.GetValue()] = Tag162;
            byValue[Tag163.GetValue()] = Tag163;
            byValue[Tag177.GetValue()] = Tag177;
            byValue[Tag178.GetValue()] = Tag178;
            byValue[Tag186.GetValue()] = Tag186;
            byValue[Tag204.GetValue()] = Tag204;
            byValue[Tag222.GetValue()] = Tag222;
            byValue[Tag238.GetValue()] = Tag238;
            byValue[Tag255.GetValue()] = Tag255;
        }
    }
}
