/// <summary>
/// Mutable holder of a name, a property set, an active flag, a retry count and an optional timeout,
/// with plain get and set methods and no checks, so any value, including null or a negative number,
/// is stored as given.
/// </summary>
internal sealed class SessionState
{
	private string name;
	private PropertySet2 context;
	private bool active;
	private int retryCount;
	/// <summary>
	/// A null timeout is a state of its own, distinct from zero; nothing here substitutes a
	/// default.
	/// </summary>
	private int? timeout;
	internal string GetName()
	{
		return name;
	}
	internal void SetName(string value)
	{
		name = value;
	}
	internal PropertySet2 GetContext()
	{
		return context;
	}
	internal void SetContext(PropertySet2 value)
	{
		context = value;
	}
	internal bool IsActive()
	{
		return active;
	}
	internal void SetActive(bool value)
	{
		active = value;
	}
	internal int GetRetryCount()
	{
		return retryCount;
	}
	internal void SetRetryCount(int value)
	{
		retryCount = value;
	}
	internal int? GetTimeout()
	{
		return timeout;
	}
	internal void SetTimeout(int? value)
	{
		timeout = value;
	}
}
