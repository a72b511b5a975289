/// <summary>
/// Tokens of PostScript calculator code. Unknown, Number and Expression carry null field names, and
/// the rest are operators spelled as in the language, with @ escaping C# keywords.
/// </summary>
internal enum PostScriptOperator
{
	[FieldName(null, false)]
	Unknown,
	[FieldName(null, true)]
	Number,
	[FieldName(null, true)]
	Expression,
	add,
	sub,
	mul,
	div,
	idiv,
	mod,
	neg,
	abs,
	ceiling,
	floor,
	round,
	truncate,
	sqrt,
	sin,
	cos,
	atan,
	exp,
	ln,
	log,
	cvi,
	cvr,
	eq,
	ne,
	gt,
	ge,
	lt,
	le,
	and,
	or,
	xor,
	not,
	bitshift,
	@true,
	@false,
	@if,
	ifelse,
	pop,
	exch,
	dup,
	copy,
	index,
	roll
}
