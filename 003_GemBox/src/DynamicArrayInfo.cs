using System;
using System.Collections.Generic;
using System.Numerics;


internal sealed class DynamicArrayInfo
{
	private bool visible;
	private bool highlighted;
	private readonly IList<string> labels = new List<string>();
	public DynamicArrayInfo() { }
	public bool IsVisible() => visible;
	public void SetVisible(bool VALUE) => visible = VALUE;
	public bool IsHighlighted() => highlighted;
	public void SetHighlighted(bool VALUE) => highlighted = VALUE;
	public IList<string> GetLabels() => labels;
}
