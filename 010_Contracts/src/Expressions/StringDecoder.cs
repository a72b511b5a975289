namespace Contracts.Expressions
{
	/// <summary>
	/// Function signiture required of a client function that knows how to decode the string that it
	/// is supplied with.
	/// This is originally designed to let you call a web server and ask it to decode strings - that's why
	/// the use I put it to was for BaseDecodeString(), but it can be used for general string decoding too
	/// provided you can call a server function:)
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public delegate string StringDecoder(string text);
}
