/*
 * Lists the kinds of form control, with Unknown as zero.
 */
#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum ControlKind
{
	Unknown,
	/// <summary>
	/// Button is pinned to 1 and the following members count up, so Dropdown is 6; Signature is
	/// pinned to 7, the next value in sequence.
	/// </summary>
	Button = 1,
	CheckBox,
	RadioButton,
	Text,
	ListBox,
	Dropdown,
	Signature = 7
}
