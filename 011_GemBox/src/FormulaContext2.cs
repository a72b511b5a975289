/*
 * Holds a layout range, per-character weights, a document context and character-map options, and
 * hands each back unchanged through a getter.
 */
using System.Collections.Generic;

internal sealed class FormulaContext2 {
	private readonly CodeRange layout;

	private readonly Dictionary<char, double> weights;

	private readonly DocumentContext context;

	private readonly CharMap options;

	public FormulaContext2(CodeRange layout, Dictionary<char, double> weights, DocumentContext context, CharMap options) {
		// The context's dictionary is locked deeply before any field is stored. A null context
		// fails here with NullReferenceException.
		context.__n134d211ec1f5141df25a11ca().LockDeep();
		this.layout = layout;
		this.weights = weights;
		this.context = context;
		this.options = options;
	}

	public CodeRange GetLayout() {
		return this.layout;
	}

	public Dictionary<char, double> GetWeights() {
		return this.weights;
	}

	public DocumentContext GetContext() {
		return this.context;
	}

	public CharMap GetOptions() {
		return this.options;
	}
}
