#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies how two connected lines are joined where they meet.
	/// </summary>
	internal enum XLineJoin
	{
		/// <summary>
		/// Specifies a mitered line join.
		/// </summary>
		Miter = 0,

		/// <summary>
		/// Specifies a rounded line join.
		/// </summary>
		Round = 1,

		/// <summary>
		/// Specifies a beveled line join.
		/// </summary>
		Bevel = 2,
	}
}
