/*
 * Holds several separate types: fixed-layout binary records and packets that write their fields in
 * a set order through DataWriter and read them back through DataReader, and a list box control
 * that turns its selected indices into a string or string array value and back. It also has a tool
 * context that builds a PlacementState bound to itself and only adjusts bounds while it is active,
 * and a node link whose owner is stamped onto nodes as they are attached and detached and which
 * walks neighbouring nodes to find the nearest ExprBase. The records' static constructors fill
 * their descriptors before any instance is built, so constructors and Create methods can read
 * descriptor values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Wire layout is a ushort marker, Code, a filler byte, Sequence, then Payload: 2+2+1+2 = 7 header
/// bytes before the payload.
/// </summary>
internal sealed class HandshakePacket : CompositeBase<HandshakePacket>
{
    private ushort code;
    private ushort sequence;
    private byte[] payload;

    public HandshakePacket()
    {
        // Code starts at 65535, the ushort maximum, until a caller sets it.
        code = 65535;
        // Payload starts as EmptyBytes<byte>.ahtx rather than null, so Serialize has an array to
        // write even if Payload was never set.
        payload = EmptyBytes<byte>.ahtx;
    }

    public ushort Code()
    {
        return code;
    }

    public void Code(ushort value)
    {
        code = value;
    }

    public ushort Sequence()
    {
        return sequence;
    }

    public void Sequence(ushort value)
    {
        sequence = value;
    }

    public byte[] Payload()
    {
        return payload;
    }

    public void Payload(byte[] value)
    {
        payload = value;
    }

    public static HandshakePacket Create()
    {
        return new HandshakePacket();
    }

    public override void Deserialize(DataReader reader)
    {
        // The marker is read and discarded without being compared to the value Serialize writes.
        reader.ReadUInt16();
        Code(reader.ReadUInt16());
        // The filler byte is skipped the same way.
        reader.ReadByte();
        Sequence(reader.ReadUInt16());
        // Payload length is the whole stream length minus the 7 header bytes, so the packet must
        // start at stream position 0 and fill the stream; for example, a 20-byte stream yields a
        // 13-byte payload.
        Payload(reader.ReadBytes((int)reader.BaseStream.Length - 7));
    }

    public override void Serialize(DataWriter writer)
    {
        // Writes the same 7-byte header that Deserialize skips over, then the raw payload with no
        // length prefix.
        writer.Write((ushort)25036);
        writer.Write(Code());
        writer.Write((byte)255);
        writer.Write(Sequence());
        writer.Write(Payload());
    }
}

/// <summary>
/// Recomputes bounds only while the ToolContext is active and the value's Meta().vri() is exactly
/// 0; otherwise the bounds are left alone.
/// </summary>
internal sealed class PlacementState : ScaledSeries<ToolContext>
{
    public PlacementState(ToolContext context)
        : base(context)
    {
    }

    protected override void UpdateBounds(cmn element, ParseContext context, ejc options, Range bounds, bool collapsed)
    {
        if (GetValue().IsActive())
        {
            if (GetValue().Meta().vri() == 0d)
            {
                // Origin is fixed at 0,0; the third component is 0 when collapsed and otherwise
                // comes from the incoming bounds, and the fourth comes from aicl(). The new range
                // is stored before CommitBounds is called.
                this.aibt(new Range(0d, 0d, collapsed ? 0d : bounds.aagx(), aicl().aagy()));
                CommitBounds();
            }
        }
    }

    protected override void CommitBounds(Writer writer, cmn element, ParseContext context)
    {
        // This overload always draws with both flags set to true.
        Draw(writer, true, true);
    }
}

/// <summary>
/// Holds the host layout, tool options and active flag that PlacementState reads through
/// GetValue().
/// </summary>
internal class ToolContext : ContextBase
{
    private Func<HolderOptions> anchorFactory;
    private Layout host;
    private ScopeOptions tool;
    private bool isActive;

    public ToolContext()
    {
    }

    public Layout Host()
    {
        return host;
    }

    public void Host(Layout value)
    {
        host = value;
    }

    public ScopeOptions Tool()
    {
        return tool;
    }

    public void Tool(ScopeOptions value)
    {
        tool = value;
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void IsActive(bool value)
    {
        isActive = value;
    }

    /// <summary>
    /// With no factory, each call returns a new HolderOptions. With a factory, the factory runs on
    /// every call, so nothing is cached between calls.
    /// </summary>
    public HolderOptions Anchor()
    {
        if (anchorFactory == null)
        {
            return new HolderOptions();
        }
        return anchorFactory();
    }

    public void Anchor(Func<HolderOptions> value)
    {
        anchorFactory = value;
    }

    /// <summary>
    /// Each call makes a new PlacementState tied to this context.
    /// </summary>
    public override HolderBase CreateState()
    {
        return new PlacementState(this);
    }
}

/// <summary>
/// Passes when context.alsf is positive and fails with a message from the string table when it is
/// zero or negative.
/// </summary>
internal sealed class StringFieldValidator : ValueCheckBase
{
    public StringFieldValidator()
    {
    }

    protected override string Validate(bool strict, ParseContext context, Token token, ref ProcessState state, ref string text, ref string message, ref int position)
    {
        // The position output is set before the check, so callers see it whether or not validation
        // passes.
        position = context.alsf;
        if (position > 0)
        {
            return null;
        }
        return StringTable.ajmi(-393161579);
    }
}

/// <summary>
/// Body is written as the label, then the size descriptor's constant, then the comment as UTF-16.
/// </summary>
internal sealed class LocalizedNameRecord : RecordBase<LocalizedNameRecord>
{
    private static readonly FieldDescriptors<ushort>.Descriptor headerDescriptor;
    private static readonly FieldDescriptors<ushort>.Descriptor sizeDescriptor;
    private static readonly FieldDescriptors<uint>.WideDescriptor flagsDescriptor;
    private static readonly FieldDescriptors<uint>.adk reservedDescriptor;

    private string label;
    private string comment;

    public LocalizedNameRecord()
        : base(headerDescriptor)
    {
    }

    static LocalizedNameRecord()
    {
        // Runs before the first instance constructor, so the base(headerDescriptor) call receives
        // an initialized descriptor.
        headerDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 12);
        sizeDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392751556), 60);
        flagsDescriptor = new FieldDescriptors<uint>.WideDescriptor(StringTable.ajmi(-392751571), 1015u);
        reservedDescriptor = new FieldDescriptors<uint>.adk(StringTable.ajmi(-392751397));
    }

    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
    }

    public string Comment()
    {
        return comment;
    }

    public void Comment(string value)
    {
        comment = value;
    }

    protected override void WriteContent(DataWriter writer)
    {
        // Label is written with a null encoding, which leaves the choice to aejf. Comment uses
        // Encoding.Unicode (UTF-16 little-endian). The third argument is true for both strings.
        writer.aejf(Label(), (Encoding)null, true);
        // Writes the descriptor's fixed value, 60, no matter how long the label or comment are.
        writer.Write(sizeDescriptor.lkr());
        writer.aejf(Comment(), Encoding.Unicode, true);
    }

    /// <summary>
    /// Sets the header from its descriptor default and both strings to empty, so WriteContent never
    /// sees null strings from a record built this way.
    /// </summary>
    public static LocalizedNameRecord Create()
    {
        var record = new LocalizedNameRecord();
        record.__na84ad14a81648fd3ca236ced(headerDescriptor.lkr());
        record.Label(string.Empty);
        record.Comment(string.Empty);
        return record;
    }
}

/// <summary>
/// Record with code 8 and length 4, whose body is one 4-byte uint that matches the declared length.
/// </summary>
internal sealed class CounterRecord : ValueRecord<CounterRecord>
{
    private static readonly FieldDescriptors<ushort>.Descriptor codeDescriptor;
    private static readonly FieldDescriptors<uint>.Descriptor lengthDescriptor;
    private static readonly FieldDescriptors<uint>.Descriptor valueDescriptor;

    private uint counter;

    public CounterRecord()
        : base(codeDescriptor, lengthDescriptor)
    {
    }

    static CounterRecord()
    {
        codeDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 8);
        lengthDescriptor = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-393212969), 4u);
        valueDescriptor = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-392751803), 0u);
    }

    public uint Counter()
    {
        return counter;
    }

    public void Counter(uint value)
    {
        counter = value;
    }

    protected override void Serialize(DataWriter writer)
    {
        writer.Write(Counter());
    }

    public static CounterRecord Create()
    {
        var record = new CounterRecord();
        record.__na84ad14a81648fd3ca236ced(codeDescriptor.lkr());
        record.__n33e8260651b0af0666e917a3(lengthDescriptor.lkr());
        // Counter starts at the value descriptor's default, 0.
        record.Counter(valueDescriptor.lkr());
        return record;
    }
}

/// <summary>
/// Node carrying a label, a parent and a description; its NodeLink is created with this node as
/// owner.
/// </summary>
internal sealed class ShapeNode : NodeBase, INode
{
    private readonly NodeLink links;
    private string label;
    private ui parent;
    private string description;

    public ShapeNode()
    {
        // The link is created here and is readonly, so Links() never returns null.
        links = new NodeLink(this);
    }

    public NodeLink Links()
    {
        return links;
    }

    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
    }

    public ui Parent()
    {
        return parent;
    }

    public void Parent(ui value)
    {
        parent = value;
    }

    public string Description()
    {
        return description;
    }

    public void Description(string value)
    {
        description = value;
    }
}

internal sealed class ListBoxControl : ListBoxBase
{
    private static readonly ekd defaultFormat;

    private ICollection<int> selectedIndices;
    private ICollection<akw> items;

    static ListBoxControl()
    {
        // defaultFormat is the key SelectedIndex reads and writes through.
        defaultFormat = new ekd(StringTable.ajmi(-392703111), (eps)4, 453, (bqu)10, (dth)0, default(dth?));
        // Gives axg.pmh a factory that builds a ListBoxControl from a Target.
        axg.pmh((eiq)vp.jpd<ListBoxControl>(new Func<Target, ListBoxControl>(target => new ListBoxControl(target))));
    }

    internal ListBoxControl(Target target)
        : base(target)
    {
    }

    /// <summary>
    /// Builds the control on Target.uqp() and then hands it the source.
    /// </summary>
    internal static ListBoxControl Create(bpg source)
    {
        var control = new ListBoxControl(Target.uqp());
        control.__n97a657441f9dfe31bd559fe2(source);
        return control;
    }

    public override aoq __nfce1c116f0a88d0d1de1bde0()
    {
        return aoq.ListBox;
    }

    private protected override object GetValue()
    {
        return this.Value();
    }

    private protected override void SetValue(object value)
    {
        this.Value(value);
    }

    /// <summary>
    /// Maps the stored aovp to a result: a bes becomes one string, a cqh becomes a string array,
    /// and null or any other type gives null. AssignValue performs the reverse mapping.
    /// </summary>
    public object Value()
    {
        object value = base.aovp;
        var single = value as bes;
        if (single != null)
        {
            return single.ToString();
        }
        var multiple = value as cqh;
        if (multiple != null)
        {
            return ((IEnumerable<ay>)multiple).Select(item => item.ToString()).ToArray();
        }
        return null;
    }

    /// <summary>
    /// Stores the value and then calls hzp(). AssignValue alone skips that call.
    /// </summary>
    public void Value(object value)
    {
        AssignValue(value);
        hzp();
    }

    /// <summary>
    /// Joins each entry's msb() text with '\r' and then drops the trailing separator; for example,
    /// entries A and B give "A\rB", and no entries give an empty string. The builder comes from
    /// bgd.reg(16) and the result from bgd.reh.
    /// </summary>
    internal override string __n8ef04cced6ac340666cf1975()
    {
        StringBuilder builder = bgd.reg(16);
        using (ejg<akw>.ejh entries = hze().ahov())
        {
            while (entries.MoveNext())
            {
                akw entry = entries.Current;
                builder.Append(entry.msb()).Append('\r');
            }
        }
        if (builder.Length > 0)
        {
            builder.Length--;
        }
        return bgd.reh(builder);
    }

    internal override void __n8ef04cced6ac340666cf1975(string value)
    {
    }

    /// <summary>
    /// Reads flag bit 2097152 of qxo() through cdu.wlc.
    /// </summary>
    public bool MultiSelect()
    {
        return cdu.wlc(qxo(), (dai)2097152);
    }

    /// <summary>
    /// Does nothing when the flag already has the requested value. When turning multi-select off
    /// with more than one item selected, it keeps only the first selected index, clearing and
    /// reselecting so the value collapses to a single string. It then updates the flag and calls
    /// airv().adwf().
    /// </summary>
    public void MultiSelect(bool value)
    {
        if (MultiSelect() != value)
        {
            if (MultiSelect() && !value && hzl() > 1)
            {
                int first = hzj(0);
                hzn();
                hzh(first);
                RefreshValue();
            }
            this.qwy(cdu.wlc(qxo(), (dai)2097152, value));
            airv().adwf();
        }
    }

    /// <summary>
    /// Created on first access over hze() and reused afterwards.
    /// </summary>
    public ICollection<int> SelectedIndices
    {
        get
        {
            if (selectedIndices == null)
            {
                selectedIndices = new cyp(hze());
            }
            return selectedIndices;
        }
    }

    /// <summary>
    /// Same lazy, cached wrapper over hze(), built with ccb.
    /// </summary>
    public ICollection<akw> Items
    {
        get
        {
            if (items == null)
            {
                items = new ccb(hze());
            }
            return items;
        }
    }

    /// <summary>
    /// Reads the cub stored under defaultFormat; when none is stored, the index is 0.
    /// </summary>
    public int SelectedIndex()
    {
        return ((cub)qxf(defaultFormat))?.ztq() ?? 0;
    }

    public void SelectedIndex(int value)
    {
        // The change is measured before validation, so a rejected value never triggers adwf().
        bool changed = SelectedIndex() != value;
        Target target = qxa();
        ekd key = defaultFormat;
        // Valid range is 0 to Count-1: with 3 items, 3 throws, and with an empty list every value
        // throws.
        if (value < 0 || value >= hze().Count)
        {
            throw new ArgumentOutOfRangeException(StringTable.ajmi(-392703136), bcv.qqe(0, hze().Count - 1));
        }
        target.uqr(key, cub.zts(value));
        if (changed)
        {
            airv().adwf();
        }
    }

    /// <summary>
    /// Selects or deselects one index and then always calls airw().
    /// </summary>
    private protected override void UpdateSelection(int index, bool selected)
    {
        if (selected)
        {
            hzh(index);
        }
        else
        {
            hzi(index);
        }
        airw();
    }

    private protected override void ClearSelection()
    {
        hzn();
        airw();
    }

    /// <summary>
    /// Rebuilds the stored value from the current selection: no selected items gives null, one
    /// gives a single string, and more give an array in hzj order. For example, selections at
    /// indices 2 and 5 give { hzo(2), hzo(5) }.
    /// </summary>
    private protected override void RefreshValue()
    {
        int count = hzl();
        switch (count)
        {
            case 0:
                AssignValue(null);
                return;
            case 1:
                AssignValue(hzo(hzj(0)));
                return;
            default:
                string[] values = new string[count];
                for (int i = 0; i < count; i++)
                {
                    values[i] = hzo(hzj(i));
                }
                AssignValue(values);
                return;
        }
    }

    /// <summary>
    /// A string becomes a bes and a string array becomes a cqh of bes. Any other object, null
    /// included, clears the value.
    /// </summary>
    internal void AssignValue(object value)
    {
        var text = value as string;
        if (text != null)
        {
            base.aovp = bes.qyz(text);
            return;
        }
        var texts = value as string[];
        if (texts != null)
        {
            base.aovp = cqh.zeh<bes>(texts.Select(item => bes.qyz(item)));
            return;
        }
        base.aovp = null;
    }

    /// <summary>
    /// Delegates to Create, so renderers are built on a fresh Target.uqp().
    /// </summary>
    internal override fs CreateRenderer(bpg source)
    {
        return Create(source);
    }
}

/// <summary>
/// Record with code 49 and length 4; Create sets the revision to 0.
/// </summary>
internal sealed class RevisionRecord : ValueRecord<RevisionRecord>
{
    private static readonly FieldDescriptors<ushort>.Descriptor codeDescriptor;
    private static readonly FieldDescriptors<uint>.Descriptor lengthDescriptor;

    private uint revision;

    public RevisionRecord()
        : base(codeDescriptor, lengthDescriptor)
    {
    }

    static RevisionRecord()
    {
        codeDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 49);
        lengthDescriptor = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-393212969), 4u);
    }

    public uint Revision()
    {
        return revision;
    }

    public void Revision(uint value)
    {
        revision = value;
    }

    public static RevisionRecord Create()
    {
        var record = new RevisionRecord();
        record.__na84ad14a81648fd3ca236ced(codeDescriptor.lkr());
        record.__n33e8260651b0af0666e917a3(lengthDescriptor.lkr());
        record.Revision(0u);
        return record;
    }

    /// <summary>
    /// Reads exactly one uint, matching the 4-byte length descriptor.
    /// </summary>
    protected override void Deserialize(DataReader reader)
    {
        Revision(reader.ReadUInt32());
    }

    protected override void Serialize(DataWriter writer)
    {
        writer.Write(Revision());
    }
}

/// <summary>
/// Length and Data are independent: Deserialize reads Length() bytes, and Serialize writes Data
/// with no length prefix.
/// </summary>
internal sealed class BlobRecord : CompositeBase<BlobRecord>
{
    private uint length;
    private byte[] data;

    public BlobRecord() :
        this(0u)
    {
    }

    /// <summary>
    /// The length given here decides how many bytes a later Deserialize reads, so it must be set
    /// first; the default of 0 reads nothing.
    /// </summary>
    public BlobRecord(uint value)
    {
        Length(value);
    }

    public uint Length()
    {
        return length;
    }

    public void Length(uint value)
    {
        length = value;
    }

    public byte[] Data()
    {
        return data;
    }

    public void Data(byte[] value)
    {
        data = value;
    }

    public static BlobRecord Create()
    {
        var result = new BlobRecord(0u);
        result.Data(EmptyBytes<byte>.ahtx);
        return result;
    }

    public override void Deserialize(DataReader reader)
    {
        // Casting to int turns lengths above int.MaxValue into negative counts.
        Data(reader.ReadBytes((int)Length()));
    }

    public override void Serialize(DataWriter writer)
    {
        writer.Write(Data());
    }
}

/// <summary>
/// Link belonging to one owner node; attaching a node stamps this link on it with qnd, and
/// detaching clears it.
/// </summary>
internal sealed class NodeLink : LinkBase<NodeBase>
{
    private readonly INode owner;

    internal NodeLink(INode owner)
    {
        this.owner = owner;
    }

    public INode Owner()
    {
        return owner;
    }

    private protected override fo ToBaseNode()
    {
        return (fo)Owner();
    }

    private protected override void Attach(NodeBase node)
    {
        node.qnd(this);
    }

    private protected override void Detach(NodeBase node)
    {
        node.qnd((NodeLink)null);
    }

    /// <summary>
    /// Tests the starting node first, then follows each node's aorw link until an ExprBase turns up
    /// or the chain ends, returning null in that case. Each node it passes must implement INode, or
    /// the cast throws.
    /// </summary>
    public ExprBase FindPreviousShape()
    {
        NodeBase node = aorw;
        var shape = node as ExprBase;

        for (; node != null && shape == null; node = ((INode)node).Links().aorw, shape = node as ExprBase) ;

        return shape;
    }

    /// <summary>
    /// Mirrors FindPreviousShape, but walks the aory links instead.
    /// </summary>
    public ExprBase FindNextShape()
    {
        NodeBase node = aory;
        var shape = node as ExprBase;

        for (; node != null && shape == null; node = ((INode)node).Links().aory, shape = node as ExprBase) ;

        return shape;
    }
}

/// <summary>
/// Serialize writes the optional header, a value from __n95bd708cccbaf01902e04352, the prog-id
/// block, the optional body, then the class block ending in the GUID and the size.
/// </summary>
internal sealed class OleObjectRecord : RecordBase<OleObjectRecord>, IPayload
{
    private static readonly FieldDescriptors<ushort>.Descriptor recordTypeDescriptor;
    private static readonly FieldDescriptors<uint>.Descriptor unusedDescriptor;
    private static readonly FieldDescriptors<ushort>.Descriptor flagsDescriptor;
    private static readonly FieldDescriptors<ushort>.Descriptor fixedHeaderDescriptor;
    private static readonly FieldDescriptors<uint>.Descriptor reserved2Descriptor;
    private static readonly FieldDescriptors<ushort>.Descriptor flags2Descriptor;

    private TextBlock header;
    private uint objectId;
    private uint revision;
    private string progId;
    private Tag body;
    private string className;
    private Guid classId;
    private uint size;

    public OleObjectRecord()
        : base(recordTypeDescriptor)
    {
    }

    static OleObjectRecord()
    {
        recordTypeDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 47);
        unusedDescriptor = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-392752068), 0u);
        flagsDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392752084), 0);
        fixedHeaderDescriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392751908), 48);
        reserved2Descriptor = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-392751924), 0u);
        flags2Descriptor = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392751876), 0);
    }

    public TextBlock Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }

    public uint ObjectId()
    {
        return objectId;
    }

    public void ObjectId(uint value)
    {
        objectId = value;
    }

    public uint Revision()
    {
        return revision;
    }

    public void Revision(uint value)
    {
        revision = value;
    }

    public string ProgId()
    {
        return progId;
    }

    public void ProgId(string value)
    {
        progId = value;
    }

    public Tag Body
    {
        get
        {
            return body;
        }
        set
        {
            body = value;
        }
    }

    public string ClassName()
    {
        return className;
    }

    public void ClassName(string value)
    {
        className = value;
    }

    public Guid ClassId()
    {
        return classId;
    }

    public void ClassId(Guid value)
    {
        classId = value;
    }

    public uint Size()
    {
        return size;
    }

    public void Size(uint value)
    {
        size = value;
    }

    public override void Serialize(DataWriter writer)
    {
        // Header and Body are optional; when either is null, nothing is written for it.
        Header?.Serialize(writer);
        writer.Write(__n95bd708cccbaf01902e04352());
        // Counts characters of ProgId, which must not be null; the trailing 4 and 2 match the uint
        // and ushort written after the string. For "Abc" the value is 4+3+4+2 = 13.
        int progIdBlockLength = 4 + ProgId().Length + 4 + 2;
        writer.Write(progIdBlockLength);
        writer.aejf(ProgId(), (Encoding)null, true);
        writer.Write(unusedDescriptor.lkr());
        writer.Write(flagsDescriptor.lkr());
        Body?.Serialize(writer);
        writer.Write(fixedHeaderDescriptor.lkr());
        // Same layout as the prog-id block, plus 16 for the GUID bytes; "Ab" gives 4+2+4+2+16 =
        // 28.
        int classBlockLength = 4 + ClassName().Length + 4 + 2 + 16;
        writer.Write(classBlockLength);
        writer.aejf(ClassName(), (Encoding)null, true);
        writer.Write(reserved2Descriptor.lkr());
        writer.Write(flags2Descriptor.lkr());
        // Guid.ToByteArray always yields 16 bytes, with the first three fields in little-endian
        // order.
        writer.Write(ClassId().ToByteArray());
        writer.Write(Size());
    }
}

internal sealed partial class ParseContext
{
    /// <summary>
    /// Carries a source with start, end and depth values as one argument.
    /// </summary>
    internal struct LayoutArgs
    {
        internal czq source;
        internal int start;
        internal int end;
        internal int depth;

        internal LayoutArgs(czq source, int start, int end, int depth)
        {
            this.source = source;
            this.start = start;
            this.end = end;
            this.depth = depth;
        }
    }
}
