/// <summary>
/// Formula node that applies a CaptureSpec definition to an optional argument list. It renders
/// itself as text and evaluates by passing the arguments to the definition's body, keeping results
/// in the evaluation context. It can also defer evaluation by lifting chosen arguments and
/// recombining them later. Simplification rebuilds the node from simplified arguments and folds it
/// into a literal when every argument is constant.
/// </summary>
internal class FunctionNode : DataValue {
	private CaptureSpec definition;
	private System.Collections.ObjectModel.ReadOnlyCollection<DataValue> arguments;
	private string alias;
	public FunctionNode(CaptureSpec definition, System.Collections.Generic.IList<DataValue> arguments) : this(definition, arguments, (string)null) {
	}
	/// <summary>
	/// A null definition throws ArgumentNullException before anything is stored, and the arguments
	/// are validated even when null. A non-null list is wrapped rather than copied, so later
	/// changes to the caller's list show through. Null arguments stay null and are rendered with no
	/// parentheses.
	/// </summary>
	public FunctionNode(CaptureSpec definition, System.Collections.Generic.IList<DataValue> arguments, string alias) {
		SetDefinition(definition ?? throw new System.ArgumentNullException(ResourceStrings.GetString(-1865300797)));
		GetDefinition().ValidateItems(arguments);
		if (arguments != null) {
			SetArguments(new System.Collections.ObjectModel.ReadOnlyCollection<DataValue>(arguments));
		}
		SetAlias(alias);
	}
	/// <summary>
	/// Ordered longest first by LengthComparer.GetLength; OrderByDescending is stable, so strings
	/// of equal length keep their listed order.
	/// </summary>
	internal static readonly System.Collections.Generic.IList<string> prefixesByLengthDesc = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.OrderByDescending<string, int>(new string[]{
		ResourceStrings.GetString(-1865300792),
		ResourceStrings.GetString(-1865303237)
	}, LengthComparer.instance.GetLength));
	/// <summary>
	/// Shared empty sequence that GetChildren returns in place of null.
	/// </summary>
	private static readonly System.Collections.Generic.IEnumerable<DataValue> emptyArguments = System.Array.Empty<DataValue>();
	public CaptureSpec GetDefinition() => definition;
	private void SetDefinition(CaptureSpec value) {
		definition =  value;
	}
	public System.Collections.ObjectModel.ReadOnlyCollection<DataValue> GetArguments() => arguments;
	private void SetArguments(System.Collections.ObjectModel.ReadOnlyCollection<DataValue> value) {
		arguments =  value;
	}
	public string GetAlias() => alias;
	private void SetAlias(string value) {
		alias =  value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public sealed override FormulaTokenKind __n515aeffa615272663cf5f324() => FormulaTokenKind.Function;
	/// <summary>
	/// A space is written only when both leadingSpace and spaced are set. A non-empty alias
	/// replaces the label, and whichever one is used goes before the name. Each argument after the
	/// first gets leadingSpace true, and arguments are joined by the default culture's list
	/// separator, for example a comma in en-US.
	/// </summary>
	internal override void __n25117ecadde28658a781c3e4(System.Text.StringBuilder builder, bool leadingSpace, bool spaced, EvaluationContext2 context) {
		if (leadingSpace & spaced) {
			builder.Append(' ');
		}
		if (!string.IsNullOrEmpty(GetAlias())) {
			builder.Append(GetAlias());
		} else if (GetDefinition().GetLabel() != null) {
			builder.Append(GetDefinition().GetLabel());
		}
		builder.Append(GetDefinition().GetName());
		if (GetArguments() != null) {
			builder.Append('(');
			for (int i = 0; i < GetArguments().Count; i++) {
				GetArguments()[i].__n25117ecadde28658a781c3e4(builder, i > 0, spaced, context);
				if (i < GetArguments().Count - 1) {
					builder.Append(LocalizedKeyRegistry.DefaultCulture.TextInfo.ListSeparator);
				}
			}
			builder.Append(')');
		}
	}
	/// <summary>
	/// A value already held for this node in the context is returned at once. When the context
	/// check below is true and the owner's ahvl, given the argument count (0 for null arguments),
	/// yields any indexes, the call is deferred instead of evaluated.
	/// </summary>
	public override object GetRawValue(EvaluationContext2 context) {
		if (context.__na98ee16210e8ce52129e36f4(this, out object cached)) {
			return cached;
		}
		if (context.__n80dfe442987e0961ba3b96d5()) {
			if (GetDefinition().GetOwner().ahvl(GetArguments()?.Count ?? 0).Count > 0) {
				return CreateDeferred(context);
			}
		}
		object result = EvaluateWith(GetDefinition(), GetArguments(), context);
		// Named-capture results are stored against this node, so the lookup at the top can return
		// them later; other definitions call a different context method.
		if (GetDefinition().IsNamedCapture()) {
			context.__n2939cce1c1737c5a6d29334f(this,  result);
		} else {
			context.__n965d3df638513a3b8d5bcb64();
		}
		return result;
	}
	/// <summary>
	/// Copies the arguments into a list, lifts those at the chosen indexes and hands ArrayLifter
	/// the lifted nodes plus Combine. With indexes [0, 2] over three arguments, Combine writes
	/// values[0] into slot 0 and values[1] into slot 2, leaves slot 1, then evaluates. The list is
	/// shared, so each Combine call overwrites the same slots.
	/// </summary>
	public CompiledNode CreateDeferred(EvaluationContext2 context) {
		ArgumentsEvaluator evaluator = new ();
		evaluator.context = context;
		evaluator.owner = this;
		evaluator.items = System.Linq.Enumerable.ToList(GetArguments());
		evaluator.indexes = GetDefinition().GetOwner().ahvl(GetArguments()?.Count ?? 0);
		return ArrayLifter.Lift(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(evaluator.indexes, evaluator.EvaluateItem)),  evaluator.Combine);
	}
	/// <summary>
	/// An exception from AsEnumerable is not raised here. It is kept in a DeferredValue that
	/// rethrows it only when the value is read.
	/// </summary>
	private static CompiledNode LiftArgument(DataValue argument, EvaluationContext2 context) {
		try {
			return argument.AsEnumerable(context);
		} catch (System.Exception ex) {
			ExceptionWrapper wrapper = new ();
			wrapper.error = ex;
			return new ObjectMatrix((object)new DeferredValue(wrapper.Rethrow));
		}
	}
	public static object EvaluateWith(CaptureSpec definition, System.Collections.Generic.IList<DataValue> arguments, EvaluationContext2 context) => definition.GetBody().Invoke(arguments, context);
	public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context) {
		// Stays false for null arguments, so such a call is rebuilt and never folded. An empty,
		// non-null list counts as all constant and is folded.
		bool allConstant = false;
		DataValue[] simplified = null;
		if (GetArguments() != null) {
			allConstant = true;
			simplified = new DataValue[GetArguments().Count];
			for (int i = 0; i < GetArguments().Count; i++) {
				DataValue item = GetArguments()[i].__n29df70754faffc281e533d15(context);
				if (item.__n515aeffa615272663cf5f324() != FormulaTokenKind.Constant) {
					allConstant = false;
				}
				simplified[i] = item;
			}
		}
		if (!allConstant) {
			// Uses the two-argument constructor, so the rebuilt node carries no alias.
			return new FunctionNode(GetDefinition(), simplified);
		}
		// Folding evaluates this node itself, not the simplified copies.
		return new LiteralExpression(GetRawValue(context));
	}
	public override System.Collections.Generic.IEnumerable<DataValue> GetChildren() {
		System.Collections.Generic.IEnumerable<DataValue> children = GetArguments();
		return children ?? emptyArguments;
	}
	/// <summary>
	/// Definitions are matched by name alone.
	/// </summary>
	protected bool MembersEqual(FunctionNode other) => object.Equals(GetDefinition().GetName(),  other.GetDefinition().GetName()) && object.Equals(GetArguments(),  other.GetArguments());
	public override bool Equals(object obj) {
		if (obj == null) {
			return false;
		}
		if (this == obj) {
			return true;
		}
		// Requires the exact same type, so a subclass instance never equals a plain FunctionNode.
		if (obj.GetType() != GetType()) {
			return false;
		}
		return MembersEqual(obj as FunctionNode);
	}
	/// <summary>
	/// With no arguments the hash is the definition's alone; otherwise each argument's hash is
	/// added in order after it.
	/// </summary>
	public override int GetHashCode() {
		if (GetArguments() == null) {
			return GetDefinition().GetHashCode();
		}
		HashCombiner combiner;
		combiner = default(HashCombiner);
		combiner.Add( GetDefinition().GetHashCode());
		System.Collections.ObjectModel.ReadOnlyCollection<DataValue> items = GetArguments();
		for (int i = 0; i < items.Count; i++) {
			combiner.Add( items[i].GetHashCode());
		}
		return combiner.ToHashCode();
	}
	private sealed class ExceptionWrapper {
		public System.Exception error;
		public ExceptionWrapper() {
		}
		internal object Rethrow() {
			throw error;
		}
	}
	[System.Serializable]
	private sealed class LengthComparer {
		public static readonly LengthComparer instance = new ();
		public LengthComparer() {
		}
		internal int GetLength(string value) => value.Length;
	}
	private sealed class ArgumentsEvaluator {
		public System.Collections.Generic.List<DataValue> items;
		public EvaluationContext2 context;
		public System.Collections.Generic.IList<int> indexes;
		public FunctionNode owner;
		public ArgumentsEvaluator() {
		}
		internal CompiledNode EvaluateItem(int index) => FunctionNode.LiftArgument(items[index], context);
		internal object Combine(System.Collections.Generic.IList<DataValue> values) {
			for (int i = 0; i < indexes.Count; i++) {
				items[indexes[i]] = values[i];
			}
			return FunctionNode.EvaluateWith(owner.GetDefinition(), items, context);
		}
	}
}
