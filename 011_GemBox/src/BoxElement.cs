/// <summary>
/// Base for elements that each own one AnimationState, created in the constructor and reachable
/// only through GetMetrics. Subclasses supply layout and render data through the two abstract
/// factory methods, which GetLayoutInfo and GetRenderInfo call afresh on every request. The static
/// helpers measure a run of elements from the anchors and offsets in the metrics of its first and
/// last elements, returning 0 whenever the array, an edge element or an anchor is missing.
/// </summary>
internal abstract class BoxElement
{
	public AnimationState GetMetrics()
	{
		return this.metrics;
	}

	private void SetMetrics(AnimationState value)
	{
		this.metrics = value;
	}

	public LayoutItem GetLayoutInfo()
	{
		return this.CreateLayoutInfo();
	}

	public ItemStyle GetRenderInfo()
	{
		return this.CreateRenderInfo();
	}

	protected abstract LayoutItem CreateLayoutInfo();

	protected abstract ItemStyle CreateRenderInfo();

	protected BoxElement()
	{
		this.SetMetrics(new AnimationState());
	}

	public static double GetLastValue(BoxElement[] elements)
	{
		if (elements == null || elements.Length == 0)
		{
			return 0.0;
		}
		// Any null along the chain (last element, metrics or anchor) makes the nullable result
		// empty, which GetValueOrDefault turns into 0.
		double? value = elements[elements.Length - 1]?.GetMetrics()?.GetAnchor()?.__n5938d88a174279a64180e20d();
		return value.GetValueOrDefault();
	}

	public static double ComputeSpan(BoxElement[] elements, bool skipEmptyLines)
	{
		if (elements == null || elements.Length == 0)
		{
			return 0.0;
		}
		BoxElement first = BoxElement.GetEdgeElement(elements, false);
		if (first == null)
		{
			return 0.0;
		}
		BoxElement last = elements[elements.Length - 1];
		// Walks back from the end past WrappedLine elements whose arrs().lsa() is 0, or is 1 with
		// a null lsd().bvgb, stopping at the first element that is not such a line; if every
		// element is such a line, last ends up as elements[0].
		if (skipEmptyLines)
		{
			for (int i = elements.Length - 1; i >= 0; i--)
			{
				last = elements[i];
				WrappedLine line = last as WrappedLine;
				if (line == null || line.arrs().lsa() > 1 || (line.arrs().lsa() == 1 && line.arrs().lsd().bvgb != null))
				{
					break;
				}
			}
		}
		AnimationState firstMetrics = first.GetMetrics();
		AnimationState lastMetrics = last.GetMetrics();
		if (firstMetrics.GetAnchor() == null || lastMetrics.GetAnchor() == null)
		{
			return 0.0;
		}
		// The span runs from the first anchor minus GetOpacity and GetScaleX to the last anchor
		// plus its __ne32ca760cf7a20f2481cd73e, GetRotation and GetScaleY; e.g. 10 - 2 - 1 = 7 and
		// 50 + 5 + 1 + 2 = 58 give 51.
		double start = firstMetrics.GetAnchor().__n2d848052e2ab536b0d9e2f52() - firstMetrics.GetOpacity() - firstMetrics.GetScaleX();
		return lastMetrics.GetAnchor().__n2d848052e2ab536b0d9e2f52() + lastMetrics.GetAnchor().__ne32ca760cf7a20f2481cd73e() + (lastMetrics.GetRotation() + lastMetrics.GetScaleY()) - start;
	}

	public static double ComputeTotalWidth(BoxElement[] elements)
	{
		if (elements == null || elements.Length == 0)
		{
			return 0.0;
		}
		BoxElement last = BoxElement.GetEdgeElement(elements, true);
		if (last == null)
		{
			return 0.0;
		}
		AnimationState lastMetrics = last.GetMetrics();
		if (lastMetrics.GetAnchor() == null)
		{
			return 0.0;
		}
		// Same end position as ComputeSpan, measured from zero instead of from the first element.
		return lastMetrics.GetAnchor().__n2d848052e2ab536b0d9e2f52() + lastMetrics.GetAnchor().__ne32ca760cf7a20f2481cd73e() + (lastMetrics.GetRotation() + lastMetrics.GetScaleY());
	}

	private static BoxElement GetEdgeElement(BoxElement[] elements, bool fromEnd)
	{
		if (elements != null && elements.Length != 0)
		{
			// fromEnd false gives index 0, true gives the last index.
			return elements[fromEnd ? (elements.Length - 1) : 0];
		}
		return null;
	}

	private AnimationState metrics;
}
