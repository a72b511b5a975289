/// <summary>
/// PostScript operators named as their source tokens, with C# keywords escaped by @; Unknown,
/// Number and Expression come first with ValueLabel attributes, and only Number and Expression pass
/// true.
/// </summary>
internal enum PostScriptOperator
{
    [ValueLabel(null, false)]
    Unknown,
    [ValueLabel(null, true)]
    Number,
    [ValueLabel(null, true)]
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
