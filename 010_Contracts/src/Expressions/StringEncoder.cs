namespace Contracts.Expressions
{
	/// <summary>
	/// Function signiture required of a client function that knows how to encode the string that it
	/// is supplied with.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public delegate string StringEncoder(string text);
}
