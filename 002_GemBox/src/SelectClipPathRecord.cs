/*
 * Represents a select-clip-path record holding a region combine mode. It is built with a fixed
 * size of 12, written as an enum value, and applied by turning the mode into a clip operation on
 * the tracker's pending shape. Equality, hashing and copying follow the mode and the base fields.
 */
using System;
using System.IO;
using System.Text;

internal sealed partial class SelectClipPathRecord : Box {
	private SelectClipPathRecord(ResourceContext2 type, uint size, RegionCombineMode regionMode) : base(type, size) {
		this.regionMode = regionMode;
	}
	protected SelectClipPathRecord(SelectClipPathRecord other) : base(other) {
		regionMode = other.regionMode;
	}
	protected override Type GetRuntimeType() {
		return typeof(SelectClipPathRecord);
	}
	public RegionCombineMode GetRegionMode() {
		return regionMode;
	}
	public static SelectClipPathRecord CreateSelectClipPath(RegionCombineMode regionMode) {
		return new SelectClipPathRecord(ResourceContext2.EMR_SELECTCLIPPATH, 12U, regionMode);
	}
	protected override void WriteData(Stream stream) {
		StreamExtensions5.WriteEnum(stream, GetRegionMode());
	}
	static PathGeometry4.ClipMode GetDefaultClipMode() {
		return PathGeometry4.ClipMode.Intersect;
	}
	public override void Apply(GraphicsStateTracker tracker) {
		// Without a pending shape, the record has no effect.
		if (tracker.PendingShape == null) {
			return;
		}
		// RGN_COPY resets the existing clip before intersecting, so the new clip is not combined
		// with the old one.
		if (GetRegionMode() == RegionCombineMode.RGN_COPY) {
			tracker.ResetClip();
			tracker.ApplyClip(PathGeometry4.ClipMode.Intersect);
			return;
		}
		PathGeometry4.ClipMode mode;
		// For example, RGN_OR becomes Union and RGN_DIFF becomes Exclude; any unlisted value falls
		// back to Intersect.
		switch (GetRegionMode()) {
			case RegionCombineMode.RGN_AND:
				mode = PathGeometry4.ClipMode.Intersect;
				break;
			case RegionCombineMode.RGN_OR:
				mode = PathGeometry4.ClipMode.Union;
				break;
			case RegionCombineMode.RGN_XOR:
				mode = PathGeometry4.ClipMode.Xor;
				break;
			case RegionCombineMode.RGN_DIFF:
				mode = PathGeometry4.ClipMode.Exclude;
				break;
			default:
				mode = GetDefaultClipMode();
				break;
		}
		tracker.ApplyClip(mode);
	}
	public override string ToString() {
		StringBuilder builder = new StringBuilder("{ ");
		builder.Append("TYPE=");
		// AppendFields always returns true, so a space always comes before the closing brace.
		if (AppendFields(builder)) {
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}
	protected override bool AppendFields(StringBuilder builder) {
		if (base.AppendFields(builder)) {
			builder.Append(" | ");
		}
		builder.Append("REGION_MODE=");
		builder.Append(GetRegionMode().ToString());
		return true;
	}
	public static bool operator !=(SelectClipPathRecord left, SelectClipPathRecord right) {
		return !(left == right);
	}
	public static bool operator ==(SelectClipPathRecord left, SelectClipPathRecord right) {
		// Two nulls are equal, and a null left side against a non-null right side is unequal
		// without calling Equals.
		return ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);
	}
	public override int GetHashCode() {
		// The base hash is multiplied by a constant and the mode's hash is added, so records that
		// differ only in mode usually hash differently.
		return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<RegionCombineMode>.Default.GetHashCode(regionMode);
	}
	public override bool Equals(object obj) {
		return Equals(obj as SelectClipPathRecord);
	}
	/// <summary>
	/// Any Box that is not this type reaches the typed Equals as null.
	/// </summary>
	public sealed override bool Equals(Box other) {
		return Equals((object)other);
	}
	public bool Equals(SelectClipPathRecord other) {
		return ReferenceEquals(this, other) || base.Equals(other) && System.Collections.Generic.EqualityComparer<RegionCombineMode>.Default.Equals(regionMode, other.regionMode);
	}
	public override SelectClipPathRecord Copy() {
		return new SelectClipPathRecord(this);
	}
}
