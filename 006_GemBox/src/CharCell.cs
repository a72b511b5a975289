/// <summary>
/// Adds one char to CharacterGroup: the constructor passes five characters to the base and keeps
/// its second argument here.
/// </summary>
internal sealed class CharCell : CharacterGroup
{
	char character;

	public CharCell(char first, char value, char second, char third, char fourth, char fifth) : base(first, second, third, fourth, fifth) {
		SetCharacter(value);
	}

	public char GetCharacter() {
		return character;
	}
	public void SetCharacter(char value) {
		character = value;
	}
}
