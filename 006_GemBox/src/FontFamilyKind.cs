/// <summary>Specifies the font family.</summary>
internal enum FontFamilyKind
{
	/// <summary>Unknown font family.</summary>
	Unknown,
	/// <summary>A font family that has serifs.</summary>
	Serif,
	/// <summary>A font family that does not have serifs.</summary>
	SansSerif,
	/// <summary>A font family in which all characters have the same fixed width.</summary>
	Monospace,
	/// <summary>A font family used to emulate handwritten text.</summary>
	Cursive,
	/// <summary>A novelty font family.</summary>
	Fantasy
}
