/*
 * Holds a fixed lookup from three CertificateState values to label and description pairs, built
 * once in a static initializer. A state with no entry makes the dictionary indexer throw
 * KeyNotFoundException, so callers that may meet other states should use TryGetValue.
 */
using System.Collections.Generic;

internal static class StateLabels
{
	#region Embedded class/enum and supporting definitions

	internal sealed class StateLabel
	{
		private readonly string label;
		private readonly string description;

		public StateLabel(string label, string description)
		{
			this.label = label;
			this.description = description;
		}

		public string GetLabel() => this.label;

		public string GetDescription() => this.description;
	}

	#endregion

	#region Fields and properties

	/// <summary>
	/// The field is readonly but the Dictionary it holds is not, so entries can still be added or
	/// replaced at run time.
	/// </summary>
	public static readonly IDictionary<CertificateState, StateLabels.StateLabel> Labels = new Dictionary<CertificateState, StateLabels.StateLabel>
	{
		{CertificateState.Approved, new StateLabels.StateLabel("mod_Catalog_a1_Shading/mod_Approvals/mod_Rotation_r2/null", "mod/mod_Approvals/mod_Rotation_r2")}
	,   {CertificateState.Created, new StateLabels.StateLabel("mod_Catalog_a2_Shading/mod_Rotation_r3/null", ResourceStrings.GetString(-1865310086))}
	,   {CertificateState.CreatedAndApproved, new StateLabels.StateLabel("mod_Catalog_a3_Shading/mod_Approvals/mod_Rotation_r4/null", "mod/mod_Approvals/mod_Rotation_r4")}
	};

	#endregion
}
