/*
 * Interprets a CFF Type 2 charstring. Execute reads bytes, pushes decoded numbers onto an operand
 * stack and, on each operator byte, uses those operands to move a current point and emit MoveTo,
 * QuadraticTo and CurveTo calls to a builder. BuildPath and BuildPathWith each call Reset, install
 * a new builder, run the glyph's charstring and end any path still open. Subroutine calls recurse
 * into Execute with biased indices and a depth limit. The recursion shares the caller's stack,
 * current point and transient array. Stem and mask operators only count stems so that mask bytes
 * can be skipped. A surplus leading operand on a stem, move or endchar is taken as the width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Because it is a ref struct it can hold the spans directly, but it must stay on the stack: it
/// cannot be boxed, captured by a lambda or stored in a class field.
/// </summary>
internal ref struct cpe
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlySpan<byte> charString;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlySpan<byte[]> globalSubrs;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlySpan<byte[]> localSubrs;
    /// <summary>
    /// Added to every callgsubr operand; fixed from the global subroutine count by GetBias.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int globalBias;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int nominalWidthX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int localBias;
    /// <summary>
    /// Storage for the put and get operators, keyed by the popped index, so any int index is
    /// accepted.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<int, float> transientArray;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Random random = new();

    /// <summary>
    /// Nesting limit for callsubr and callgsubr. A subroutine that keeps calling itself fails
    /// through ThrowInvalidOperator after 10 levels instead of exhausting the call stack.
    /// </summary>
    private const int MaxSubrDepth = 10;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float? width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int stemCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float currentX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float currentY;
    /// <summary>
    /// The operand stack shared by the top-level charstring and every subroutine it calls. Path
    /// operators read their arguments with Dequeue, while arithmetic and subroutine calls use Pop.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SpanList<float> stack;
    /// <summary>
    /// Receives every path command; it is replaced at the start of each build, so an earlier target
    /// is not drawn to again.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bqv builder;
    /// <summary>
    /// Set by CloseBuilder so the stack is disposed at most once.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool closed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int subrDepth;

    public cpe(
        ReadOnlySpan<byte> charString,
        ReadOnlySpan<byte[]> globalSubrs,
        ReadOnlySpan<byte[]> localSubrs,
        int nominalWidthX)
    {
        // A placeholder until BuildPath or BuildPathWith installs a real builder.
        builder = default;
        this.charString = charString;
        this.globalSubrs = globalSubrs;
        this.localSubrs = localSubrs;
        this.nominalWidthX = nominalWidthX;
        // Both biases depend only on the subroutine counts, so they stay fixed for the life of the
        // instance.
        globalBias = GetBias(this.globalSubrs.Length);
        localBias = GetBias(this.localSubrs.Length);
        transientArray = [];

        currentX = 0;
        currentY = 0;
        width = null;
        stemCount = 0;
        // Created with capacity 50 and held by this instance until CloseBuilder disposes it.
        stack = new(50);
        closed = false;
        subrDepth = 0;
    }

    public ElementBounds2 BuildPath()
    {
        // Reset runs first so a second call on the same instance starts at the origin with no
        // leftover operands, width, stems or transient values.
        Reset();

        var pathBuilder = new zx();
        // Scale (1, -1) flips the y axis; offset and origin are zero and the transform is
        // identity.
        builder = new bqv(pathBuilder, Vector2.Zero, new Vector2(1, -1), Vector2.Zero, Matrix3x2.Identity);
        Execute(charString);
        // A charstring that never reached endchar may leave a path open, and this closes it.
        if (builder.vtn())
        {
            builder.EndPath();
        }

        return pathBuilder.lea();
    }

    /// <summary>
    /// Interprets the same charstring as BuildPath, but draws directly onto the canvas using the
    /// caller's offset, scale, origin and transform, and returns nothing.
    /// </summary>
    public void BuildPathWith(Canvas2 canvas, Vector2 offset, Vector2 scale, Vector2 origin, Matrix3x2 transform)
    {
        Reset();
        builder = new bqv(canvas, offset, scale, origin, transform);
        Execute(charString);
        if (builder.vtn())
        {
            builder.EndPath();
        }
    }

    /// <summary>
    /// Runs one charstring or subroutine body. Bytes below 32 are operators and all other bytes
    /// encode numbers. The loop stops at endchar or at the end of the data, and the method returns
    /// at return or after an invalid operator.
    /// </summary>
    private void Execute(ReadOnlySpan<byte> code)
    {
        var reader = new eke(code);
        var endOfChar = false;
        while (!endOfChar && reader.amoz())
        {
            var b = reader.ampa();

            // Operator byte cast to ahr; a value with no case below is ignored and its operands
            // stay on the stack.
            if (b < 32)
            {
                switch ((ahr)b)
                {
                    case ahr.Hstem:
                    case ahr.Vstem:
                    case ahr.Hstemhm:
                    case ahr.Vstemhm:
                        // Hints are not drawn; only the stem count matters, for later mask
                        // lengths.
                        ParseStems();
                        break;

                    case ahr.Vmoveto:
                        // vmoveto takes one argument, so a second one means the width came first.
                        if (stack.GetCount() > 1)
                            ReadWidth();
                        currentY += stack.Dequeue();
                        builder.MoveTo(new Vector2(currentX, currentY));
                        stack.Clear();
                        break;

                    case ahr.Rlineto:
                        // Each pair is a relative dx, dy. From (0,0), the values 10 0 0 10 give
                        // (10,0) and then (10,10); an odd leftover value is dropped by Clear.
                        while (stack.GetCount() >= 2)
                        {
                            currentX += stack.Dequeue();
                            currentY += stack.Dequeue();
                            builder.QuadraticTo(new Vector2(currentX, currentY));
                        }

                        stack.Clear();
                        break;

                    case ahr.Hlineto:
                    case ahr.Vlineto:
                        {
                            // Directions alternate, starting with the operator's own axis: hlineto
                            // 10 20 30 moves x by 10, then y by 20, then x by 30.
                            var horizontal = b == (byte)ahr.Hlineto;

                            while (stack.GetCount() >= 1)
                            {
                                if (horizontal)
                                    currentX += stack.Dequeue();
                                else
                                    currentY += stack.Dequeue();

                                builder.QuadraticTo(new Vector2(currentX, currentY));
                                horizontal = !horizontal;
                            }

                            stack.Clear();
                            break;
                        }

                    case ahr.Rrcurveto:
                        {
                            // Each curve takes six values, and each point is relative to the one
                            // before it. From (0,0), the values 10 0 10 10 0 10 give control
                            // points (10,0) and (20,10) and end at (20,20).
                            while (stack.GetCount() > 0)
                            {
                                var c1 = currentX + stack.Dequeue();
                                var c2 = currentY + stack.Dequeue();
                                var c3 = c1 + stack.Dequeue();
                                var c4 = c2 + stack.Dequeue();
                                currentX = c3 + stack.Dequeue();
                                currentY = c4 + stack.Dequeue();
                                builder.CurveTo(new Vector2(c1, c2), new Vector2(c3, c4), new Vector2(currentX, currentY));
                            }
                            stack.Clear();
                            break;
                        }

                    case ahr.Callsubr:
                        {
                            // The popped operand plus the bias gives the real index. With 500
                            // local subroutines the bias is 107, so operand -107 selects
                            // subroutine 0.
                            var n = (int)stack.Pop() + localBias;
                            // The unsigned comparison rejects negative and too-large indices in a
                            // single test; the depth check stops runaway recursion.
                            if ((uint)n >= (uint)localSubrs.Length || subrDepth >= MaxSubrDepth)
                            {
                                ThrowInvalidOperator(b);
                                return;
                            }
                            var subr = localSubrs[n];

                            // An empty subroutine is skipped without touching the depth counter.
                            if (subr.Length > 0)
                            {
                                subrDepth++;
                                Execute(subr);
                                subrDepth--;
                            }
                            break;
                        }

                    case ahr.Return:
                        // Ends only the current Execute call and hands control back to the caller
                        // that ran callsubr or callgsubr.
                        return;

                    case ahr.Endchar:
                        // Extra operands before endchar mean the width was supplied.
                        if (stack.GetCount() > 0)
                        {
                            ReadWidth();
                        }

                        if (builder.vtn())
                        {
                            builder.EndPath();
                        }

                        // endOfChar is local to this call, so an endchar reached inside a
                        // subroutine stops only that nested Execute.
                        endOfChar = true;
                        break;

                    case ahr.Hintmask:
                    case ahr.Cntrmask:
                        // Pairs still on the stack are implicit vstem arguments, and they must be
                        // counted before the mask length is known.
                        ParseStems();
                        // The mask holds one bit per stem, rounded up to whole bytes: 9 stems give
                        // (9 + 7) >> 3 = 2 bytes. These bytes are data, not operators, so they
                        // must be stepped over.
                        reader.amoy(reader.amox() + ((stemCount + 7) >> 3));  //skip table
                        break;

                    case ahr.Rmoveto:
                        // rmoveto takes two arguments, so a third one in front is the width.
                        if (stack.GetCount() > 2)
                            ReadWidth();
                        currentX += stack.Dequeue();
                        currentY += stack.Dequeue();
                        builder.MoveTo(new Vector2(currentX, currentY));
                        stack.Clear();
                        break;

                    case ahr.Hmoveto:
                        // hmoveto takes one argument, so a second one is the width.
                        if (stack.GetCount() > 1)
                            ReadWidth();
                        currentX += stack.Dequeue();
                        builder.MoveTo(new Vector2(currentX, currentY));
                        stack.Clear();
                        break;

                    case ahr.Rcurveline:
                        {
                            // Curves are drawn while at least eight values remain, which leaves
                            // exactly two for the closing QuadraticTo: 6 + 2 values give one curve
                            // and one segment.
                            while (stack.GetCount() >= 8)
                            {
                                var c1x = currentX + stack.Dequeue();
                                var c1y = currentY + stack.Dequeue();
                                var c2x = c1x + stack.Dequeue();
                                var c2y = c1y + stack.Dequeue();
                                currentX = c2x + stack.Dequeue();
                                currentY = c2y + stack.Dequeue();
                                builder.CurveTo(new Vector2(c1x, c1y), new Vector2(c2x, c2y), new Vector2(currentX, currentY));
                            }
                            currentX += stack.Dequeue();
                            currentY += stack.Dequeue();
                            builder.QuadraticTo(new Vector2(currentX, currentY));
                            stack.Clear();
                            break;
                        }

                    case ahr.Rlinecurve:
                        {
                            // Segments are drawn while at least eight values remain, which leaves
                            // the last six for the closing curve.
                            while (stack.GetCount() >= 8)
                            {
                                currentX += stack.Dequeue();
                                currentY += stack.Dequeue();
                                builder.QuadraticTo(new Vector2(currentX, currentY));
                            }
                            var xa = currentX + stack.Dequeue(); //c1.x
                            var ya = currentY + stack.Dequeue(); //c1.y
                            var xb = xa + stack.Dequeue();   //c1.x + c2.x
                            var yb = ya + stack.Dequeue();   //c1.y + c2.y
                            currentX = xb + stack.Dequeue();     //c1.x + c2.x + endPoint.x
                            currentY = yb + stack.Dequeue();     //c1.y + c2.y + endPoint.y
                            builder.CurveTo(new Vector2(xa, ya), new Vector2(xb, yb), new Vector2(currentX, currentY));
                            stack.Clear();
                            break;
                        }

                    case ahr.Vvcurveto:
                        {
                            // An odd count means a leading dx; it is added to currentX before the
                            // first curve.
                            if ((stack.GetCount() % 2) != 0)
                                currentX += stack.Dequeue();
                            // Each curve takes four values (dy1, dx2, dy2, dy3). The first control
                            // point shares x with the start, and the end shares x with the second
                            // control point.
                            while (stack.GetCount() >= 4)
                            {
                                var cx = currentX;
                                var cy = currentY + stack.Dequeue();
                                var c3x = cx + stack.Dequeue();
                                var c3y = cy + stack.Dequeue();
                                currentX = c3x;
                                currentY = c3y + stack.Dequeue();
                                builder.CurveTo(new Vector2(cx, cy), new Vector2(c3x, c3y), new Vector2(currentX, currentY));
                            }
                            stack.Clear();
                            break;
                        }

                    case ahr.Hhcurveto:
                        {
                            // An odd count supplies a leading dy, which is added to currentY
                            // before the first curve.
                            if ((stack.GetCount() % 2) != 0)
                                currentY += stack.Dequeue();
                            // Each curve takes four values (dx1, dx2, dy2, dx3). The first control
                            // point shares y with the start, and the end shares y with the second
                            // control point.
                            while (stack.GetCount() >= 4)
                            {
                                //calculate control points
                                var cx = currentX + stack.Dequeue();
                                var cy = currentY;
                                var c3x = cx + stack.Dequeue();
                                var c3y = cy + stack.Dequeue();
                                currentX = c3x + stack.Dequeue();
                                currentY = c3y;
                                builder.CurveTo(new Vector2(cx, cy), new Vector2(c3x, c3y), new Vector2(currentX, currentY));
                            }
                            stack.Clear();
                            break;
                        }

                    case ahr.Shortint:
                        stack.Append(reader.ampb());
                        break;

                    case ahr.Callgsubr:
                        {
                            // Same checks as callsubr, but against the global list and its bias.
                            var n = (int)stack.Pop() + globalBias;
                            if ((uint)n >= (uint)globalSubrs.Length || subrDepth >= MaxSubrDepth)
                            {
                                ThrowInvalidOperator(b);
                                return;
                            }
                            var subr = globalSubrs[n];

                            if (subr.Length > 0)
                            {
                                subrDepth++;
                                Execute(subr);
                                subrDepth--;
                            }
                        }
                        break;

                    case ahr.Vhcurveto:
                    case ahr.Hvcurveto:
                        {
                            // Curves alternate between starting horizontally and starting
                            // vertically, beginning with the operator's own direction.
                            var horizontal = b == (byte)ahr.Hvcurveto;

                            while (stack.GetCount() >= 4)
                            {
                                float cx, cy, c3x, c3y;
                                if (horizontal)
                                {
                                    cx = currentX + stack.Dequeue();
                                    cy = currentY;
                                    c3x = cx + stack.Dequeue();
                                    c3y = cy + stack.Dequeue();
                                    currentY = c3y + stack.Dequeue();
                                    // When exactly one value remains after these four, it is the
                                    // last offset on the other axis. hvcurveto 10 5 5 10 3 from
                                    // (0,0) gives control points (10,0) and (15,5) and ends at
                                    // (18,15).
                                    currentX = c3x + (stack.GetCount() == 1 ? stack.Dequeue() : 0);
                                }
                                else
                                {
                                    cx = currentX;
                                    cy = currentY + stack.Dequeue();
                                    c3x = cx + stack.Dequeue();
                                    c3y = cy + stack.Dequeue();
                                    currentX = c3x + stack.Dequeue();
                                    currentY = c3y + (stack.GetCount() == 1 ? stack.Dequeue() : 0);
                                }
                                builder.CurveTo(new Vector2(cx, cy), new Vector2(c3x, c3y), new Vector2(currentX, currentY));
                                horizontal = !horizontal;
                            }
                            stack.Clear();
                            break;
                        }

                    case ahr.Escape:
                        {
                            var e = reader.ampa();
                            // Two-byte operators. Codes of 38 and above are rejected; lower codes
                            // with no case are ignored.
                            if (e >= 38)
                            {
                                ThrowInvalidOperator(e);
                                return;
                            }

                            switch ((dwi)e)
                            {
                                case dwi.And:
                                    // The logical operators treat any nonzero value as true and
                                    // push 1 or 0.
                                    var left = stack.Pop() != 0;
                                    var right = stack.Pop() != 0;
                                    stack.Append(left && right ? 1 : 0);
                                    break;

                                case dwi.Or:
                                    left = stack.Pop() != 0;
                                    right = stack.Pop() != 0;
                                    stack.Append(left || right ? 1 : 0);
                                    break;

                                case dwi.Not:
                                    left = stack.Pop() != 0;
                                    stack.Append(left ? 0 : 1);
                                    break;

                                case dwi.Abs:
                                    stack.Append(Math.Abs(stack.Pop()));
                                    break;

                                case dwi.Add:
                                    stack.Append(stack.Pop() + stack.Pop());
                                    break;

                                case dwi.Sub:
                                    // The first value popped is the subtrahend, so with 4 popped
                                    // before 10, sub pushes 6 and div pushes 2.5.
                                    var subtrahend = stack.Pop();
                                    stack.Append(stack.Pop() - subtrahend);
                                    break;

                                case dwi.Div:
                                    var divisor = stack.Pop();
                                    // This is float division, so a zero divisor pushes infinity or
                                    // NaN instead of throwing.
                                    stack.Append(stack.Pop() / divisor);
                                    break;

                                case dwi.Neg:
                                    stack.Append(-stack.Pop());
                                    break;

                                case dwi.Eq:
                                    stack.Append(stack.Pop() == stack.Pop() ? 1 : 0);
                                    break;

                                case dwi.Drop:
                                    stack.Pop();
                                    break;

                                case dwi.Put:
                                    var p = stack.Pop();
                                    // put pops the value first, then the index it is stored under;
                                    // a later put to the same index overwrites it.
                                    var i = (int)stack.Pop();
                                    transientArray[i] = p;
                                    break;

                                case dwi.Get:
                                    i = (int)stack.Pop();
                                    // A missing index pushes 0, the default from TryGetValue. The
                                    // entry is removed after it is read, so a second get of the
                                    // same index also yields 0.
                                    transientArray.TryGetValue(i, out var value);
                                    stack.Append(value);
                                    transientArray.Remove(i);
                                    break;

                                case dwi.Ifelse:
                                    // Pops four values. The first one popped is pushed when the
                                    // third popped is at most the fourth popped; otherwise the
                                    // second one popped is pushed.
                                    var v1 = stack.Pop();
                                    var v2 = stack.Pop();
                                    var s1 = stack.Pop();
                                    var s2 = stack.Pop();
                                    stack.Append(s1 <= s2 ? v1 : v2);
                                    break;

                                case dwi.Random:
                                    // Pushes a value in [0, 1) from the shared Random, so the
                                    // output differs between runs.
                                    stack.Append((float)random.NextDouble());
                                    break;

                                case dwi.Mul:
                                    stack.Append(stack.Pop() * stack.Pop());
                                    break;

                                case dwi.Sqrt:
                                    stack.Append(MathF.Sqrt(stack.Pop()));
                                    break;

                                case dwi.Dup:
                                    var f = stack.Pop();
                                    stack.Append(f);
                                    stack.Append(f);
                                    break;

                                case dwi.Exch:
                                    p = stack.Pop();
                                    var w = stack.Pop();
                                    stack.Append(p);
                                    stack.Append(w);
                                    break;

                                case dwi.Index:
                                    // After popping, the index is clamped into 0..count-1, so an
                                    // out-of-range value reads the nearest slot; an empty stack
                                    // throws instead.
                                    i = (int)stack.Pop();
                                    if (stack.GetCount() == 0)
                                    {
                                        ThrowInvalidOperator(e);
                                        return;
                                    }
                                    if (i < 0)
                                    {
                                        i = 0;
                                    }
                                    else if ((i > stack.GetCount() - 1))
                                    {
                                        i = stack.GetCount() - 1;
                                    }

                                    stack.Append(stack[i]);
                                    break;

                                case dwi.Roll:
                                    // Pops the element count n and then the shift j; n must be
                                    // between 1 and the count of values left.
                                    var n = (int)stack.Pop();
                                    var j = stack.Pop();
                                    if (n <= 0 || n > stack.GetCount())
                                    {
                                        ThrowInvalidOperator(e);
                                        return;
                                    }
                                    // Only the remainder matters, so n = 3 and j = 4 give one
                                    // step. A positive step moves the element at index n - 1 to
                                    // index 0 and shifts the rest up, turning [a, b, c] into [c,
                                    // a, b]. A negative step rotates the other way.
                                    var steps = (int)j % n;
                                    if (steps >= 0)
                                    {
                                        while (steps > 0)
                                        {
                                            var r = stack[n - 1];
                                            for (var h = n - 2; h >= 0; h--)
                                            {
                                                stack[h + 1] = stack[h];
                                            }
                                            stack[0] = r;
                                            steps--;
                                        }
                                    }
                                    else
                                    {
                                        while (steps < 0)
                                        {
                                            var r = stack[0];
                                            for (var h = 0; h < n - 1; h++)
                                            {
                                                stack[h] = stack[h + 1];
                                            }
                                            stack[n - 1] = r;
                                            steps++;
                                        }
                                    }
                                    break;

                                case dwi.Hflex:
                                    {
                                        // Takes seven values (dx1, dx2, dy2, dx3, dx4, dx5, dx6)
                                        // to draw two curves. Only dy2 changes y, and the fifth
                                        // point and the end return to the starting y.
                                        var c1x = currentX + stack.Dequeue();
                                        var c1y = currentY;
                                        var c2x = c1x + stack.Dequeue();
                                        var c2y = c1y + stack.Dequeue();
                                        var c3x = c2x + stack.Dequeue();
                                        var c3y = c2y;
                                        var c4x = c3x + stack.Dequeue();
                                        var c4y = c3y;
                                        var c5x = c4x + stack.Dequeue();
                                        var c5y = c1y;
                                        var c6x = c5x + stack.Dequeue();
                                        var c6y = c5y;
                                        currentX = c6x;
                                        currentY = c6y;
                                        builder.CurveTo(new Vector2(c1x, c1y), new Vector2(c2x, c2y), new Vector2(c3x, c3y));
                                        builder.CurveTo(new Vector2(c4x, c4y), new Vector2(c5x, c5y), new Vector2(c6x, c6y));
                                        stack.Clear();
                                        break;
                                    }

                                case dwi.Flex:
                                    {
                                        // Twelve values build two curves of three chained relative
                                        // points each; the thirteenth value is dequeued afterwards
                                        // and not drawn.
                                        var c1 = new Vector2(currentX + stack.Dequeue(), currentY + stack.Dequeue());       //dx1, dy1
                                        var c2 = c1 + new Vector2(stack.Dequeue(), stack.Dequeue());       //dx2, dy2
                                        var c3 = c2 + new Vector2(stack.Dequeue(), stack.Dequeue());       //dx3, dy3
                                        builder.CurveTo(c1, c2, c3);

                                        c1 = c3 + new Vector2(stack.Dequeue(), stack.Dequeue());       //dx4, dy4
                                        c2 = c1 + new Vector2(stack.Dequeue(), stack.Dequeue());       //dx5, dy5
                                        c3 = c2 + new Vector2(stack.Dequeue(), stack.Dequeue());       //dx6, dy6
                                        builder.CurveTo(c1, c2, c3);
                                        currentX = c3.X;
                                        currentY = c3.Y;

                                        stack.Dequeue();
                                        stack.Clear();
                                        break;
                                    }

                                case dwi.Hflex1:
                                    {
                                        // Takes nine values (dx1, dy1, dx2, dy2, dx3, dx4, dx5,
                                        // dy5, dx6). The third and fourth points keep the second
                                        // point's y, and the end returns to the starting y.
                                        var c1x = currentX + stack.Dequeue();
                                        var c1y = currentY + stack.Dequeue();
                                        var c2x = c1x + stack.Dequeue();
                                        var c2y = c1y + stack.Dequeue();
                                        var c3x = c2x + stack.Dequeue();
                                        var c3y = c2y;
                                        var c4x = c3x + stack.Dequeue();
                                        var c4y = c3y;
                                        var c5x = c4x + stack.Dequeue();
                                        var c5y = c4y + stack.Dequeue();
                                        var c6x = c5x + stack.Dequeue();
                                        var c6y = currentY;
                                        currentX = c6x;
                                        currentY = c6y;
                                        builder.CurveTo(new Vector2(c1x, c1y), new Vector2(c2x, c2y), new Vector2(c3x, c3y));
                                        builder.CurveTo(new Vector2(c4x, c4y), new Vector2(c5x, c5y), new Vector2(c6x, c6y));

                                        stack.Clear();
                                        break;
                                    }

                                case dwi.Flex1:
                                    {
                                        // The start is kept because the last argument moves only
                                        // one axis, and the other axis returns to the start.
                                        var startX = currentX;
                                        var startY = currentY;

                                        var c1x = currentX + stack.Dequeue();   //dx1
                                        var c1y = currentY + stack.Dequeue();   //dy1
                                        var c2x = c1x + stack.Dequeue();        //dx2
                                        var c2y = c1y + stack.Dequeue();        //dy2
                                        var c3x = c2x + stack.Dequeue();        //dx3
                                        var c3y = c2y + stack.Dequeue();        //dy3
                                        var c4x = c3x + stack.Dequeue();        //dx4
                                        var c4y = c3y + stack.Dequeue();        //dy4
                                        var c5x = c4x + stack.Dequeue();        //dx5
                                        var c5y = c4y + stack.Dequeue();        //dy5

                                        // If the summed offset to the fifth point is larger in x
                                        // than in y, the eleventh value is dx6 and y returns to
                                        // the start; otherwise it is dy6 and x returns. From (0,0)
                                        // with the fifth point at (40,5), the last value moves x.
                                        if (Math.Abs(c5x - startX) > Math.Abs(c5y - startY))
                                        {
                                            currentX = c5x + stack.Dequeue();   //dx6
                                            currentY = startY;
                                        }
                                        else
                                        {
                                            currentX = startX;
                                            currentY = c5y + stack.Dequeue();   //dy6
                                        }
                                        builder.CurveTo(new Vector2(c1x, c1y), new Vector2(c2x, c2y), new Vector2(c3x, c3y));
                                        builder.CurveTo(new Vector2(c4x, c4y), new Vector2(c5x, c5y), new Vector2(currentX, currentY));
                                        stack.Clear();
                                        break;
                                    }
                            }
                            break;
                        }
                }
            }
            else if (b < 247)
            {
                // Single-byte integers: b - 139 covers -107 to 107, so byte 139 is 0.
                stack.Append(b - 139);
            }
            else if (b < 251)
            {
                byte c = reader.ampa();
                // Two-byte positive form: bytes 247, 0 give 108, and bytes 250, 255 give 3 * 256 +
                // 255 + 108 = 1131.
                stack.Append(((b - 247) * 256) + c + 108);
            }
            else if (b < 255)
            {
                byte c = reader.ampa();
                // Mirror of the previous form, covering -108 to -1131.
                stack.Append(-((b - 251) * 256) - c - 108);
            }
            else
            {
                stack.Append(reader.ampc());
            }
        }
    }

    /// <summary>
    /// Disposes the stack; the closed flag makes a repeated call return at once.
    /// </summary>
    public void CloseBuilder()
    {
        if (closed)
        {
            return;
        }

        stack.Dispose();
        closed = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetBias(int n)
    {
        // Zero subroutines give bias 0, and any call then fails the bounds check in Execute.
        if (n == 0)
        {
            return 0;
        }

        // Fewer than 1240 subroutines give bias 107, fewer than 33900 give 1131, and larger counts
        // give 32768.
        if (n >= 1240)
        {
            return n >= 33900 ? 32768 : 1131;
        }
        else
        {
            return 107;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ParseStems()
    {
        // Stem operators take pairs, so an odd count means the first value is the width: five
        // values give the width plus two stems.
        if (stack.GetCount() % 2 != 0)
            ReadWidth();

        stemCount += stack.GetCount() >> 1;
        stack.Clear();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadWidth()
    {
        // Only the first width in a glyph is kept; it is the dequeued value plus nominalWidthX.
        width ??= stack.Dequeue() + nominalWidthX;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Reset()
    {
        currentX = 0;
        currentY = 0;
        width = null;
        stemCount = 0;
        subrDepth = 0;
        stack.Clear();
        transientArray.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowInvalidOperator(byte op)
    {
        throw new InvalidRecordException($"{StringResources.GetString(1104346035)}{op}");
    }
}
