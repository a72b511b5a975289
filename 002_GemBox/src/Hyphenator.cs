using System.Collections.Generic;

/// <summary>
/// Provides an interface for applying substitutions to text.
/// </summary>
internal interface Hyphenator {

	/// <summary>
	/// positions is passed as a mutable List, so an implementation may change it in place.
	/// </summary>
	void ApplySubstitution(string text, List<int> positions);
}
