using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using External.Emf.Enums;

/// <summary>
/// Specifies the current mapping mode. The mapping mode defines the unit of measure used to transform page-space units into device-space units, and also defines the orientation of the device's x and y axes.
/// </summary>
internal sealed class SetMapModeRecord : Record
{
    /// <summary>
    /// Set only by the constructors, so a record's mode never changes after creation.
    /// </summary>
    private readonly MapMode mapMode;

    /// <summary>
    /// Instances come only from CreateSetMapMode or from the copy constructor.
    /// </summary>
    private SetMapModeRecord(EmfRecordType type, UInt32 size, MapMode mapMode)
        : base(type, size)
    {
        this.mapMode = mapMode;
    }

    protected SetMapModeRecord(SetMapModeRecord record)
        : base(record)
    {
        this.mapMode = record.mapMode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override Type GetClassType()
    {
        return typeof(SetMapModeRecord);
    }

    /// <summary>
    /// Gets the current mapping mode.
    /// </summary>
    public MapMode GetMode()
    {
        return this.mapMode;
    }

    /// <summary>
    /// Creates a new <see cref="SetMapModeRecord"/>.
    /// </summary>
    /// <param name="mapMode">A 32-bit unsigned integer that defines the mapping mode, which must be a value from the <see cref="MapMode"/> enumeration.</param>
    /// <returns>A <see cref="SetMapModeRecord"/> that encapsulates supplied arguments.</returns>
    public static SetMapModeRecord CreateSetMapMode(MapMode mapMode)
    {
        // 0x0C is 12 bytes: a 4-byte type, a 4-byte size and the 4-byte mapping mode.
        var record = new SetMapModeRecord(EmfRecordType.EMR_SETMAPMODE, 0x0C, mapMode);

        return record;
    }

    protected override void WriteData(Stream stream)
    {
        // Only the mode is written here.
        Utilities.WriteEnum(stream, this.GetMode());
    }

    public override void Play(GraphicsPath graphicsPath)
    {
        graphicsPath.SetMapMode(this.GetMode());
    }

    public override String ToString()
    {
        var text = new StringBuilder(OutputMessages.RecordSetMapMode);
        text.Append(" {");
        // AppendFields here always returns true, so the text always ends with a space before the
        // closing brace.
        if (this.AppendFields(text))
            text.Append(' ');

        text.Append('}');

        return text.ToString();
    }

    protected override Boolean AppendFields(StringBuilder sb)
    {
        // The comma is added only when the base wrote fields of its own.
        if (base.AppendFields(sb))
            sb.Append(", ");

        sb.Append(OutputMessages.RecordPropMapMode);
        sb.Append(this.GetMode().ToString());

        return true;
    }

    public static Boolean operator !=(SetMapModeRecord left, SetMapModeRecord right)
    {
        return !(left == right);
    }

    public static Boolean operator ==(SetMapModeRecord left, SetMapModeRecord right)
    {
        // Two nulls are equal. A null left operand and a non-null right operand are not equal.
        // Every other case goes to Equals.
        return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
    }

    public override Int32 GetHashCode()
    {
        // The hash combines the base hash with the mode, matching the two parts that Equals
        // compares.
        return base.GetHashCode() * -1521134295 + EqualityComparer<MapMode>.Default.GetHashCode(this.mapMode);
    }

    public override Boolean Equals(Object obj)
    {
        return this.Equals(obj as SetMapModeRecord);
    }

    public sealed override Boolean Equals(Record other)
    {
        // Routing through Equals(Object) turns a Record of any other type into null through the as
        // cast.
        return this.Equals((Object) other);
    }

    public Boolean Equals(SetMapModeRecord other)
    {
        return ReferenceEquals(this, other) || (base.Equals(other) && EqualityComparer<MapMode>.Default.Equals(this.mapMode, other.mapMode));
    }

    public override Record Clone()
    {
        return new SetMapModeRecord(this);
    }
}
