/*
 * Creates a primary and a backup store at construction, and keeps an enabled flag, a label and an
 * owner, each read and written through plain accessors.
 */
using System.Runtime.CompilerServices;

internal sealed partial class StoreHost : Node, Container, esn
{
	public StoreHost()
	{
		primaryStore = new NodeAttachment(this);
		backupStore = new bbk(this);
	}

	public NodeAttachment GetPrimaryStore()
	{
		return primaryStore;
	}

	[SpecialName]
	public bbk __n37ed915ffecec9e520a48c5b()
	{
		return backupStore;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool a)
	{
		enabled = a;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string a)
	{
		label = a;
	}

	public StoreHost Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	/// <summary>
	/// Container callers get the same primary store instance that GetPrimaryStore returns.
	/// </summary>
	NodeAttachment Container.__n52ea7968df7d7a20b76315dd()
	{
		return GetPrimaryStore();
	}
}
