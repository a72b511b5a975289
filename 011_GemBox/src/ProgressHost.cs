/*
 * Keeps an item list, option set, script source and optional progress callback behind get/set
 * pairs, and builds a view adapter over itself. The constructor sets default options before
 * applying the initial layout.
 */
using System;

internal sealed class ProgressHost : ControllerBase, ISequenceHost
{
	private readonly ItemList items;

	private OptionSet options;

	private readonly ScriptSource source;

	private Action<double> progressCallback;

	public ProgressHost(ScriptSource a)
	{
		items = new ItemList(this);
		SetOptions(new OptionSet());
		hdd(LayoutDefaults.Initial);
		source = a;
	}

	public ItemList GetItems()
	{
		return items;
	}

	public OptionSet GetOptions()
	{
		return options;
	}

	public void SetOptions(OptionSet a)
	{
		options = a;
	}

	public ScriptSource GetSource()
	{
		return source;
	}

	public Action<double> GetProgressCallback()
	{
		return progressCallback;
	}

	public void SetProgressCallback(Action<double> a)
	{
		progressCallback = a;
	}

	/// <summary>
	/// Returns true only when wky()?.qsb() is a SceneNode whose mcg().ajpn() holds, exactly one
	/// item exists, and aptv is an ItemNode; a null wky() gives false.
	/// </summary>
	public bool HasSingleClip()
	{
		SceneNode obj = wky()?.qsb() as SceneNode;
		if (obj != null && obj.mcg().ajpn() && GetItems().Count == 1)
		{
			return GetItems().aptv is ItemNode;
		}
		return false;
	}

	public override ViewModel CreateView()
	{
		return new ViewAdapter(this);
	}
}
