/*
 * Models the EMF EMR_MOVETOEX record, whose only payload is a point. Records are built with
 * CreateMoveTo or read with ReadFromStream, and written back through WritePayload. Play replays
 * the record by moving the tracker's current path position to the point. Equality and hashing
 * combine the base record's fields with the payload.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;


internal sealed partial class MoveToExRecord : Box {
    
    private MoveToExRecord(ResourceContext2 recordType, uint size, BoundedItem point) : 
            base(recordType, size) {
        this.payload = point;
    }
    
    protected MoveToExRecord(MoveToExRecord original) : 
            base(original) {
        this.payload = original.payload;
    }
    
    [System.Runtime.CompilerServices.SpecialName()]
    protected override System.Type GetRuntimeType() {
        return typeof(MoveToExRecord);
    }
    
    public BoundedItem GetPayload() {
        return this.payload;
    }
    
    public static MoveToExRecord CreateMoveTo(BoundedItem point) {
        // 16 is the record size: the type and size fields plus one point.
        return new MoveToExRecord(ResourceContext2.EMR_MOVETOEX, 16, point);
    }
    
    /// <summary>
    /// Takes the type and size already read by the caller and reads only the point.
    /// </summary>
    public static MoveToExRecord ReadFromStream(System.IO.Stream stream, ResourceContext2 recordType, uint size) {
        BoundedItem point = BoundedItem.Read(stream);
        return new MoveToExRecord(recordType, size, point);
    }
    
    protected override void WritePayload(System.IO.Stream stream) {
        this.GetPayload().Write(stream);
    }
    
    public override void Play(GraphicsStateTracker tracker) {
        tracker.GetPath().MoveTo(((System.Numerics.Vector2)(this.GetPayload())), true, false);
    }
    
    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder("{");
        builder.Append("EMR_MOVETOEX");
        // AppendFields here always returns true, so a space always comes before the closing brace.
        if (this.AppendFields(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }
    
    protected override bool AppendFields(System.Text.StringBuilder builder) {
        if (base.AppendFields(builder)) {
            builder.Append(", ");
        }
        builder.Append("Point = ");
        builder.Append(this.GetPayload().ToString());
        return true;
    }
    
    public static bool operator !=(MoveToExRecord left, MoveToExRecord right) {
        // Defined through ==, so both operators always agree.
        return (left == right == false);
    }
    
    public static bool operator ==(MoveToExRecord left, MoveToExRecord right) {
        return ((object)left == right) 
                    || (((object)left != null) 
                    && left.Equals(right));
    }
    
    public override int GetHashCode() {
        // Mixes the base hash with the payload hash, the same fields that Equals compares.
        return ((base.GetHashCode() * -1521134295) 
                    + System.Collections.Generic.EqualityComparer<BoundedItem>.Default.GetHashCode(this.payload));
    }
    
    public override bool Equals(object obj) {
        return this.Equals((obj as MoveToExRecord));
    }
    
    public sealed override bool Equals(Box other) {
        // Routes through the object overload, which casts to MoveToExRecord before the typed
        // comparison.
        return this.Equals((object)other);
    }
    
    public bool Equals(MoveToExRecord other) {
        return ((object)this == other) 
                    || ((base.Equals(other) 
                    && System.Collections.Generic.EqualityComparer<BoundedItem>.Default.Equals(this.payload, other.payload)));
    }
    
    public override MoveToExRecord Copy() {
        return new MoveToExRecord(this);
    }
}
