/*
 * Lists the bullet styles for a list; each predefined style carries a bop attribute holding a
 * bullet character, a font name and three more strings.
 */
#pragma warning disable CS1591, CS1570

namespace GemBox.Presentation
{
	public enum ListBulletType
	{
		None,
		[bop("\u2022", "Arial", "020B0604020202020204", "34", "0")]
		FilledRound,
		[bop("o", "Courier New", "02070309020205020404", "49", "0")]
		HollowRound,
		[bop("\u00A7", "Wingdings", "05000000000000000000", "2", "2")]
		FilledSquare,
		[bop("q", "Wingdings", "05000000000000000000", "2", "2")]
		HollowSquare,
		[bop("v", "Wingdings", "05000000000000000000", "2", "2")]
		Star,
		[bop("Ø", "Wingdings", "05000000000000000000", "2", "2")]
		Arrow,
		[bop("ü", "Wingdings", "05000000000000000000", "2", "2")]
		Checkmark,
		/// <summary>
		/// Custom, like None, has no bop attribute.
		/// </summary>
		Custom
	}
}
