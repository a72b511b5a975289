/// <summary>
/// Holds a name fixed at construction plus a settable priority and label; resolving ignores the
/// request, response, route and text arguments and reports only those stored values.
/// </summary>
internal sealed class RouteResolver : ResolverBase {
	internal RouteResolver(string name) {
		this.name = name;
	}

	public int GetPriority() {
		return priority;
	}

	public void SetPriority(int value) {
		priority = value;
	}

	public string GetLabel() {
		return label;
	}

	public void SetLabel(string value) {
		label = value;
	}

	public string GetName() {
		return name;
	}

	protected override string Resolve(bool flag, RequestContext request, ResponseContext response, ref RouteInfo route, ref string text, ref string extra, ref int resultPriority) {
		// Values are read at call time, so the latest SetPriority or SetLabel calls decide the
		// result.
		resultPriority = GetPriority();
		return GetLabel();
	}
}
