/// <summary>
/// Turns a parsed PostScript calculator program into a DynamicMethod whose body is a flat sequence
/// of calls on PdfPostScriptCalculatorEvaluatorContext. ActionDispatcher walks the node's items and
/// calls back one method per item. Nearly every operator method emits the same pair of
/// instructions, loading the context argument and calling the matching static helper, so all
/// arithmetic happens at run time on the context. Numbers emit operand creation plus Push, and if
/// and ifelse branch around bodies that are compiled inline. The context is also used at compile
/// time to record and return procedure bodies, and the finished delegate is bound to that same
/// object.
/// </summary>
internal sealed class PostScriptIlCompiler : PostScriptVisitor {
	/// <summary>
	/// Generator of the method being built; every Emit call appends to the same body, in dispatch
	/// order.
	/// </summary>
	private readonly System.Reflection.Emit.ILGenerator il;

	/// <summary>
	/// Used at compile time for expressions and unknown items; the same object becomes the bound
	/// argument of the compiled delegate.
	/// </summary>
	private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;

	private PostScriptIlCompiler(System.Reflection.Emit.ILGenerator generator, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext evaluatorContext) {
		il = generator;
		context = evaluatorContext;
	}

	public static System.Action Compile(PostScriptNode node, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context) {
		// Creates an unnamed method that returns void and takes one context parameter; making the
		// context type its owner associates the method with that type and gives the body access to
		// that type's members.
		System.Reflection.Emit.DynamicMethod method = new System.Reflection.Emit.DynamicMethod(string.Empty, (System.Type)null, new System.Type[] { typeof(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext) }, typeof(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext));
		System.Reflection.Emit.ILGenerator generator = method.GetILGenerator();
		PostScriptIlCompiler compiler = new PostScriptIlCompiler(generator, context);
		ActionDispatcher.Dispatch(node.GetItems(), (PostScriptVisitor)compiler);
		// The closing Ret must come after all dispatched code, because an IL body has to end with
		// a return.
		generator.Emit(System.Reflection.Emit.OpCodes.Ret);
		// Binding the context as the first argument turns the one-parameter method into a
		// parameterless Action that runs the program against that context.
		return (System.Action)(object)method.CreateDelegate(typeof(System.Action), (object)context);
	}

	public void Unknown(PostScriptNode node) {
		// Handled at compile time by the context; nothing is emitted for the item.
		context.Unknown(node);
	}

	public void Number(PostScriptNode node) {
		// Loads the context, lets the operand type emit code that builds the literal from the
		// node, then calls Push with both.
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		GemBox.Pdf.Functions.PdfPostScriptCalculatorOperand.EmitCreate(node, il);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Push);
	}

	public void Expression(PostScriptNode node) {
		// Records the procedure body with the context instead of emitting code; a later if or
		// ifelse takes it back through PopExpression.
		context.Expression(node);
	}

	public void EmitAdd() {
		// Every operator below follows this pattern: the helper receives only the context, so it
		// takes its operands from the context's state and leaves its result there.
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Add);
	}

	public void EmitSubtract() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Subtract);
	}

	public void EmitMultiply() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Multiply);
	}

	public void EmitDivide() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Divide);
	}

	public void EmitIntegerDivide() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.IntegerDivide);
	}

	public void EmitModulo() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Modulo);
	}

	public void EmitNegate() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Negate);
	}

	public void EmitAbsolute() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Absolute);
	}

	/// <summary>
	/// Lowercase names such as ceiling, floor, round and truncate compile exactly like the Emit
	/// methods.
	/// </summary>
	public void ceiling() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Ceiling);
	}

	public void floor() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Floor);
	}

	public void round() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Round);
	}

	public void truncate() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Truncate);
	}

	public void EmitSquareRoot() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.SquareRoot);
	}

	public void EmitSin() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Sin);
	}

	public void EmitCos() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Cos);
	}

	public void EmitArcTangent() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.ArcTangent);
	}

	public void EmitExponent() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Exponent);
	}

	public void EmitNaturalLog() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.NaturalLog);
	}

	public void EmitLog10() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Log10);
	}

	public void EmitConvertToInt() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.ConvertToInt);
	}

	public void EmitConvertToReal() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.ConvertToReal);
	}

	public void EmitEqual() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Equal);
	}

	public void EmitNotEqual() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.NotEqual);
	}

	public void EmitGreater() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Greater);
	}

	public void EmitGreaterOrEqual() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.GreaterOrEqual);
	}

	public void EmitLess() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Less);
	}

	public void EmitLessOrEqual() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.LessOrEqual);
	}

	public void EmitAnd() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.And);
	}

	public void EmitOr() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Or);
	}

	public void EmitXor() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Xor);
	}

	public void EmitNot() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Not);
	}

	/// <summary>
	/// bitshift likewise calls BitShift with only the context; both operands come from the
	/// context's state.
	/// </summary>
	public void bitshift() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.BitShift);
	}

	/// <summary>
	/// True and false reach the context's own True and False helpers instead of going through
	/// EmitCreate as numbers do.
	/// </summary>
	public void EmitTrue() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.True);
	}

	public void @false() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.False);
	}

	public void EmitIf() {
		// The body is taken from the context at compile time, so Expression must already have
		// recorded it before this operator is reached.
		PostScriptNode expression = context.PopExpression();
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		// At run time PopBoolean yields the condition, and Brfalse jumps past the inline body when
		// it is false.
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.PopBoolean);
		System.Reflection.Emit.Label end = il.DefineLabel();
		il.Emit(System.Reflection.Emit.OpCodes.Brfalse, end);
		// Compiles the body in place and recursively, so a nested if defines its own label.
		ActionDispatcher.Dispatch(expression.GetItems(), this);
		il.MarkLabel(end);
	}

	public void ifelse() {
		// Recorded bodies come back last-first: the else body was recorded after the then body, so
		// it is popped first.
		PostScriptNode elseExpression = context.PopExpression();
		PostScriptNode thenExpression = context.PopExpression();
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.PopBoolean);
		System.Reflection.Emit.Label elseLabel = il.DefineLabel();
		// A false condition jumps to the else code; the then code ends with Br to skip over it.
		il.Emit(System.Reflection.Emit.OpCodes.Brfalse, elseLabel);
		ActionDispatcher.Dispatch(thenExpression.GetItems(), this);
		System.Reflection.Emit.Label end = il.DefineLabel();
		il.Emit(System.Reflection.Emit.OpCodes.Br, end);
		il.MarkLabel(elseLabel);
		ActionDispatcher.Dispatch(elseExpression.GetItems(), this);
		il.MarkLabel(end);
	}

	/// <summary>
	/// Pop, Exchange, Duplicate, Copy, index and Roll compile the same way; any count they need is
	/// read from the context at run time, not fixed at compile time.
	/// </summary>
	public void EmitPop() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Pop);
	}

	public void EmitExchange() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Exchange);
	}

	public void EmitDuplicate() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Duplicate);
	}

	public void EmitCopy() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Copy);
	}

	public void index() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Index);
	}

	public void EmitRoll() {
		il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
		il.Emit(System.Reflection.Emit.OpCodes.Call, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext.Methods.Roll);
	}
}
