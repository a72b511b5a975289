/*
 * Holds a polyline record read from a stream: an IntRect, a count and a list of short-coordinate
 * points. ReadFrom builds it, value equality and ToString cover the base fields plus these three,
 * and the draw override feeds the points into the tracker's current path.
 */
using System.Text;
using System.Collections.Generic;
using System;
using System.Linq;
#pragma warning disable 1591
internal sealed partial class PolylineShape2 : Box {
	protected override System.Type GetRuntimeType() => typeof(PolylineShape2);
	public IntRect GetStyle() { return ahyz; }
	public uint GetLayer() { return ahza; }
	public System.Collections.Generic.IReadOnlyList<ShortPair> GetPoints() { return ahzb; }
	public override bool Equals(object obj) { return this.Equals(obj as PolylineShape2); }
	public sealed override bool Equals(Box other) { return this.Equals((object)other); }
	/// <summary>
	/// The point list uses the default comparer, which compares the List built by ReadFrom by
	/// reference. Shapes read separately with the same points are therefore not equal, while copies
	/// share the list and stay equal.
	/// </summary>
	public bool Equals(PolylineShape2 other) { return System.Object.ReferenceEquals(this, other) || base.Equals(other) && System.Collections.Generic.EqualityComparer<IntRect>.Default.Equals(ahyz, other.ahyz) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(ahza, other.ahza) && System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<ShortPair>>.Default.Equals(ahzb, other.ahzb); }
	public override int GetHashCode() { return ((base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<IntRect>.Default.GetHashCode(ahyz)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(ahza)) * -1521134295 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<ShortPair>>.Default.GetHashCode(ahzb); }
	/// <summary>
	/// The first test makes two nulls equal, and a null left side with a non-null right side is
	/// unequal.
	/// </summary>
	public static bool operator ==(PolylineShape2 value1, PolylineShape2 value2) { return (object)value1 == (object)value2 || !((object)value1 is null) && value1.Equals(value2); }
	public static bool operator !=(PolylineShape2 value1, PolylineShape2 value2) { return !(value1 == value2); }
	/// <summary>
	/// A separator is added only when the base wrote fields. The points go through the object
	/// overload, so the list's own ToString text is written, not its elements.
	/// </summary>
	protected override bool AppendFields(StringBuilder sb) { if (base.AppendFields(sb)) { sb.Append(ResourceStrings.ResolveString(1898437567)); } sb.Append(ResourceStrings.ResolveString(1898438463)); sb.Append(GetStyle().ToString()); sb.Append(ResourceStrings.ResolveString(1898435664)); sb.Append(GetLayer().ToString()); sb.Append(ResourceStrings.ResolveString(1898435649)); sb.Append((object)GetPoints()); return true; }
	public override string ToString() { var sb = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898433246)); sb.Append(ResourceStrings.ResolveString(1898437097)); if (this.AppendFields(sb)) { sb.Append(' '); } sb.Append('}'); return sb.ToString(); }
	protected PolylineShape2(PolylineShape2 value) : base(value) { ahyz = value.ahyz; ahza = value.ahza; ahzb = value.ahzb; }
	/// <summary>
	/// The length argument, the point count from ReadFrom, is what GetLayer later returns.
	/// </summary>
	private PolylineShape2(ResourceContext2 reference, uint size, IntRect dimension, uint length, System.Collections.Generic.IReadOnlyList<ShortPair> polygons) : base(reference, size) { ahyz = dimension; ahza = length; ahzb = polygons; }
	public override PolylineShape2 Copy() { return new PolylineShape2(this); }
	/// <summary>
	/// An empty list draws nothing; otherwise each ShortPair is converted to Vector2 and passed
	/// along with the stored count.
	/// </summary>
	public override void __nea8dcac322bcebc51ac1b747(GraphicsStateTracker tracker) { if (GetPoints().Count == 0) { return; } tracker.GetPathAtPoint().__n5993da5efd7d96f37a8f6038(System.Linq.Enumerable.Select(GetPoints(), polygon => (System.Numerics.Vector2)polygon), (int)GetLayer(), true, false); }
	/// <summary>
	/// On a seekable stream, a count larger than the bytes left throws EndOfStreamException before
	/// any point is read, and a valid count sizes the list. On other streams the list starts empty
	/// and grows, so the count never sets the first allocation.
	/// </summary>
	public static PolylineShape2 ReadFrom(System.IO.Stream stream, ResourceContext2 reference, uint size) { var dimension = IntRect.Read(stream); var length = StreamExtensions5.ReadUInt32(stream); if (stream.CanSeek && length > stream.Length - stream.Position) { throw new System.IO.EndOfStreamException(); } var polygons = new List<ShortPair>(stream.CanSeek ? (int)length : 0); for (var i = 0; i < length; i++) { polygons.Add(ShortPair.Read(stream)); } return new PolylineShape2(reference, size, dimension, length, polygons); }
#pragma warning restore 1591
}
