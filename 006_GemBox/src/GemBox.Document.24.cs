/*
 * Holds two data carriers. FieldBinding is a readonly struct whose label, two
 * GemBox.Document.Field references, flag and payload are set once in its constructor and only read
 * afterwards. FieldReferenceNode is a FrameNode with a context, field and format fixed at
 * construction and a handled flag that callers may change later, and it hands visitor calls back
 * to the visitor's bbbs overloads.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Style", "IDE0021:Use expression body for constructors")]
internal readonly struct FieldBinding
{
    private readonly string label;
    private readonly GemBox.Document.Field primaryField;
    private readonly GemBox.Document.Field secondaryField;
    private readonly bool flag;
    private readonly object payload;

    public FieldBinding(string label, GemBox.Document.Field primaryField, GemBox.Document.Field secondaryField, bool flag, object payload)
    {
        this.label = label;
        this.primaryField = primaryField;
        this.secondaryField = secondaryField;
        this.flag = flag;
        this.payload = payload;
    }

    /// <returns><see cref="label"/></returns>
    public string GetLabel() => label;

    /// <returns><see cref="primaryField"/></returns>
    public GemBox.Document.Field GetPrimaryField() => primaryField;

    /// <returns><see cref="secondaryField"/></returns>
    public GemBox.Document.Field GetSecondaryField() => secondaryField;

    /// <returns><see cref="flag"/></returns>
    public bool GetFlag() => flag;

    /// <returns><see cref="payload"/></returns>
    public object GetPayload() => payload;
}

[SuppressMessage("Style", "IDE0021:Use expression body for constructors")]
internal sealed class FieldReferenceNode : FrameNode
{
    private readonly avc context;
    private readonly bzw field;
    private readonly eje format;
    /// <summary>
    /// The only mutable state here; it starts false and changes only through SetHandled.
    /// </summary>
    private bool handled;

    public FieldReferenceNode(avc context, bzw field, eje format, cbx frame = null)
    {
        this.context = context;
        this.field = field;
        this.format = format;

        // The optional frame is passed to xce only after all three readonly fields are assigned.
        xce(frame);
    }

    /// <returns><see cref="context"/></returns>
    public avc GetContext() => context;

    /// <returns><see cref="field"/></returns>
    public bzw GetField() => field;

    /// <returns><see cref="format"/></returns>
    public eje GetFormat() => format;

    /// <returns><see cref="handled"/></returns>
    public bool IsHandled() => handled;

    /// <summary>
    /// Sets the <see cref="handled"/> field to the specified value.
    /// </summary>
    /// <param name="handled"></param>
    public void SetHandled(bool handled) => this.handled = handled;

    /// <summary>
    /// Double dispatch: the visitor's bbbs overload for this node type does the work and supplies
    /// the result.
    /// </summary>
    public override hhk.hho __n8fee2d44cab61ccee0be8a16(hhk visitor) => visitor.bbbs(this);

    /// <summary>
    /// Same dispatch, with the target passed before the node and no result returned.
    /// </summary>
    public override void __n8fee2d44cab61ccee0be8a16(hhk visitor, cqw target) => visitor.bbbs(target, this);

    /// <summary>
    /// Always reports zero and ignores the visitor.
    /// </summary>
    public override double __n5548c470888f6cd6cca45d37(hhk visitor) => 0d;

    /// <summary>
    /// Returns false for every value.
    /// </summary>
    public override bool __n8fee2d44cab61ccee0be8a16(dpv value) => false;
}
