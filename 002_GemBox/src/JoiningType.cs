/// <summary>
/// Character joining behaviours for cursive text shaping, from right joining through transparent.
/// </summary>
internal enum JoiningType : int {
	RightJoining = 0,
	LeftJoining = 1,
	DualJoining = 2,
	JoinCausing = 3,
	NonJoining = 4,
	Transparent = 5,
}
