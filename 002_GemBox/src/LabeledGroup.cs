/*
 * Wraps exactly one region under a label. The region is the group's first item, and targets and
 * sources are forwarded to it. Finish runs the base finish first, then for two specific labels
 * links every source to all of the region's targets. CloneNode deep-copies the region and keeps
 * the label.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class LabeledGroup : ISetBase, IRegion, CopyResult, IEnumerable<CopyResult>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string label;

	public LabeledGroup(IRegion region, string glyph_name)
	{
		// The region becomes item 0, which GetFirstChild reads back; a region that is not a
		// CopyResult makes this cast throw.
		this.GetItems().Add((CopyResult) region);
		this.label = glyph_name;
	}

	public IRegion GetFirstChild()
	{
		return (IRegion) this[0];
	}

	public string GetLabel()
	{
		return this.label;
	}

	[SpecialName]
	public override bool IsMarkerLabel()
	{
		string name = this.GetLabel();
		return name == ResourceStrings.ResolveString(1898389369) || name == ResourceStrings.ResolveString(1898389361);
	}

	[SpecialName]
	public HashSet<CopyResult> GetTargets()
	{
		return this.GetFirstChild().GetTargets();
	}

	[SpecialName]
	public HashSet<CopyResult> GetSources()
	{
		return this.GetFirstChild().GetSources();
	}

	public override void Finish()
	{
		base.Finish();
		string name = this.GetLabel();
		// One of these two labels is also checked by IsMarkerLabel. For either label, each
		// source's linked-target set is extended with every target of the wrapped region; any
		// other label adds no links.
		if (name == ResourceStrings.ResolveString(1898389369) || name == ResourceStrings.ResolveString(1898442673))
		{
			foreach (CopyResult source in this.GetSources())
				CollectionHelpers.UnionWith(source.GetLinkedTargets(), this.GetTargets());
		}
	}

	public override CopyResult CloneNode()
	{
		return new LabeledGroup((IRegion) this.GetFirstChild().CloneNode(), this.GetLabel());
	}
}
