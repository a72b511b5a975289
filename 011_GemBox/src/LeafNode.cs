/*
 * Holds a scope, origin and annotation set at construction, plus a settable enabled flag, and
 * passes visits back to the command sequence's fvb overloads.
 */
using System;

internal sealed partial class LeafNode : ItemValue {
	/// <summary>
	/// The three fields are assigned before abxp runs, with options null when not supplied.
	/// </summary>
	public LeafNode(Scope scope, Origin origin, Annotation annotation, Options options = null) {
		this.scope = scope;
		this.origin = origin;
		this.annotation = annotation;
		this.abxp(options);
	}

	public Scope GetScope() {
		return this.scope;
	}

	public Origin GetOrigin() {
		return this.origin;
	}

	public Annotation GetAnnotation() {
		return this.annotation;
	}

	public Boolean IsEnabled() {
		return this.enabled;
	}

	public void SetEnabled(Boolean value) {
		this.enabled = value;
	}

	public override CommandSequence.VisitResult Accept(CommandSequence sequence) {
		return sequence.fvb(this);
	}

	public override void Accept(CommandSequence sequence, VisitContext context) {
		sequence.fvb(context, this);
	}

	/// <summary>
	/// Weight is always zero, whatever the sequence.
	/// </summary>
	public override Double Weigh(CommandSequence sequence) {
		return 0.0;
	}

	/// <summary>
	/// Never matches: every criteria gives false.
	/// </summary>
	public override Boolean Matches(Criteria criteria) {
		return false;
	}
}
