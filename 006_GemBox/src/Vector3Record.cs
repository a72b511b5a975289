using System.IO;
using System.Text;

/// <summary>
/// Three 4-byte floats make up the 12-byte record size.
/// </summary>
[VariableSize(Size = 12)]
internal sealed class Vector3Record : BinaryRecord2
{
	private float x;

	public float GetX() => this.x;

	public void SetX(float a)
	{
		this.x = a;
	}

	private float y;

	public float GetY() => this.y;

	public void SetY(float a)
	{
		this.y = a;
	}

	private float z;

	public float GetZ() => this.z;

	public void SetZ(float a)
	{
		this.z = a;
	}

	#region Overrides

	/// <summary>
	///   <para>Reads the raw internal state of this instance.</para>
	/// </summary>
	public override void Read(BinaryReader a)
	{
		// The fields are read and written in the order X, Y, Z; changing this order changes the
		// binary layout.
		this.SetX(a.ReadSingle());
		this.SetY(a.ReadSingle());
		this.SetZ(a.ReadSingle());
	}

	/// <summary>
	///   <para>Writes the raw internal state of this instance.</para>
	/// </summary>
	public override void Write(BinaryWriter a)
	{
		a.Write(this.GetX());
		a.Write(this.GetY());
		a.Write(this.GetZ());
	}

	/// <summary>
	///   <para>Creates a string representation of this instance.</para>
	/// </summary>
	public override void AppendDebugText(StringBuilder a)
	{
		base.AppendDebugText(a);
		// The debug labels are fixed text and do not depend on the values.
		a.AppendLine("EastingDeltaX:       " + this.GetX().ToString());
		a.AppendLine("NorthingDeltaX:      " + this.GetY().ToString());
		a.AppendLine("UtmZone:             " + this.GetZ().ToString());
	}

	#endregion
}
