/// <summary>
/// Holds five characters, each read and written through its own getter and setter; the constructor
/// assigns them in order through the setters. The private Describe formats only the first
/// character's numeric code, once plainly and once with a resource-supplied format, joined by
/// resource text.
/// </summary>
internal class FiveChars
{
	char _first;
	char _second;
	char _third;
	char _fourth;
	char _fifth;

	public FiveChars(char first, char second, char third, char fourth, char fifth)
	{
		SetFirst(first);
		SetSecond(second);
		SetThird(third);
		SetFourth(fourth);
		SetFifth(fifth);
	}

	public char GetFirst() => _first;

	public void SetFirst(char value) => _first = value;

	public char GetSecond() => _second;

	public void SetSecond(char value) => _second = value;

	public char GetThird() => _third;

	public void SetThird(char value) => _third = value;

	public char GetFourth() => _fourth;

	public void SetFourth(char value) => _fourth = value;

	public char GetFifth() => _fifth;

	public void SetFifth(char value) => _fifth = value;

	string Describe()
	{
		ushort first = GetFirst();
		return first.ToString() + ResourceStrings.ResolveString(1898330222) + first.ToString(ResourceStrings.ResolveString(1898417289));
	}
}
