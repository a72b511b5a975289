/*
 * Immutable set of four indexes into a ComponentTable's yrx array. Evaluate uses them to sample up
 * to four entries at one point and merge their luminosity and alpha. Entries are queried in the
 * order bottomRightIndex, bottomLeftIndex, topRightIndex, topLeftIndex. The last two are consulted
 * only if nothing is filled yet or the merged alpha equals the second entry's ablv().
 */
using System.Diagnostics;

[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0032:Use auto property", Justification = "Readability.")]
internal readonly struct ComponentIndexes {
	#region Constructors

	public ComponentIndexes(int topLeftIndex, int topRightIndex, int bottomLeftIndex, int bottomRightIndex) {
		this.topLeftIndex = topLeftIndex;
		this.topRightIndex = topRightIndex;
		this.bottomLeftIndex = bottomLeftIndex;
		this.bottomRightIndex = bottomRightIndex;
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// The nesting level is a copy. Incrementing it gives every nested ablw call one level more
	/// without changing the caller's value. The first entry that reports a result is copied into
	/// the outputs, and later ones are folded in with ComponentRef.abmb. The method returns true if
	/// any entry reported a result.
	/// </summary>
	public bool Evaluate(double x, double y, in BezierPatch iccProfileData, ComponentTable grayKInformation, int graphicsStateNestingLevel, out double outLuminosity, out double outAlpha) {
		graphicsStateNestingLevel++;
		// The slot is taken by reference, so ablw runs on the array element itself.
		ref ComponentRef topLeftInfo = ref grayKInformation.yrx[bottomRightIndex];
		var isInfoFilled = topLeftInfo.ablw(x, y, in iccProfileData, grayKInformation, graphicsStateNestingLevel, out outLuminosity, out outAlpha);

		ref ComponentRef topRightInfo = ref grayKInformation.yrx[bottomLeftIndex];
		if (topRightInfo.ablw(x, y, in iccProfileData, grayKInformation, graphicsStateNestingLevel, out var topRightInfoLuminosity,
			out var topRightInfoAlpha))
		{
			if (isInfoFilled)
				ComponentRef.abmb(ref outLuminosity, ref outAlpha, topRightInfoLuminosity, topRightInfoAlpha);
			else {
				outLuminosity = topRightInfoLuminosity;
				outAlpha = topRightInfoAlpha;

				isInfoFilled = true;
			}
		}

		// If a result already exists and its alpha differs from the second entry's ablv(), the
		// remaining two entries are skipped. ablv() is read from that entry even when it reported
		// nothing.
		if (!isInfoFilled || outAlpha == topRightInfo.ablv()) {
			ref ComponentRef bottomLeftInfo = ref grayKInformation.yrx[topRightIndex];
			if (bottomLeftInfo.ablw(x, y, in iccProfileData, grayKInformation, graphicsStateNestingLevel, out var bottomLeftInfoLuminosity,
				out var bottomLeftInfoAlpha))
			{
				if (isInfoFilled)
					ComponentRef.abmb(ref outLuminosity, ref outAlpha, bottomLeftInfoLuminosity, bottomLeftInfoAlpha);
				else {
					outLuminosity = bottomLeftInfoLuminosity;
					outAlpha = bottomLeftInfoAlpha;
					isInfoFilled = true;
				}
			}

			ref ComponentRef bottomRightInfo = ref grayKInformation.yrx[topLeftIndex];
			if (bottomRightInfo.ablw(x, y, in iccProfileData, grayKInformation, graphicsStateNestingLevel, out var bottomRightInfoLuminosity,
				out var bottomRightInfoAlpha))
			{
				if (isInfoFilled)
					ComponentRef.abmb(ref outLuminosity, ref outAlpha, bottomRightInfoLuminosity, bottomRightInfoAlpha);
				else {
					outLuminosity = bottomRightInfoLuminosity;
					outAlpha = bottomRightInfoAlpha;
					isInfoFilled = true;
				}
			}
		}

		return isInfoFilled;
	}

	#endregion

	#region Fields

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int topLeftIndex;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int topRightIndex;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int bottomLeftIndex;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int bottomRightIndex;

	#endregion
}
