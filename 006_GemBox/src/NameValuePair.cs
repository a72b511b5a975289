internal sealed partial class NameValuePair : cfy<NameValuePair> {
	public NameValuePair() {
	}

	/// <summary>
	/// Sets the name and then the value through aghg and aghi; the empty constructor calls neither.
	/// </summary>
	public NameValuePair(string name, string value) {
		aghg(name);
		aghi(value);
	}
}
