/*
 * Fixed-capacity operand stack for PostScript calculator values. The top index is −1 when the
 * stack is empty. Push and Pop throw the PostScript stackoverflow and stackunderflow errors. Copy,
 * Index and Roll work directly on the backing array to implement the matching operators.
 */
namespace GemBox.Pdf.Functions
{
    /// <exclude />
    internal sealed class PdfPostScriptStack
    {
        private readonly PdfPostScriptStackValue[] stack;
        /// <summary>
        /// Index of the topmost value. The stack holds top + 1 values.
        /// </summary>
        private int top;

        public int MaxSize => this.stack.Length;

        public PdfPostScriptStack(int size)
        {
            this.stack = new PdfPostScriptStackValue[size];
            // Start empty here, unlike in the spec where it's initially at the first position.
            this.top = -1;
        }

        public void Clear()
        {
            // Only the index is reset. Old values stay in the array but can no longer be reached.
            this.top = -1;
        }

        public void Push(PdfPostScriptStackValue value)
        {
            // The index is advanced before the check, so pushing into a full array of capacity k
            // throws once top reaches k.
            if (++this.top == stack.Length)
                throw new InvalidPdfPostScriptCalculatorOperationException(
                    PdfPostScriptCalculatorErrorType.stackoverflow,
                    "The operand stack has grown too large; too many objects have been pushed on the stack and not popped off.",
                    707);
            this.stack[this.top] = value;
        }

        public PdfPostScriptStackValue Pop()
        {
            if (this.top < 0)
                throw new InvalidPdfPostScriptCalculatorOperationException(
                    PdfPostScriptCalculatorErrorType.stackunderflow,
                    "An attempt has been made to remove an object from the operand stack when it is empty.", 707);
            return this.stack[this.top--];
        }

        public void Copy(int n)
        {
            // Copies the top n values in their existing order. For example, with a b c on the
            // stack and n = 2, copying starts at b and leaves a b c b c. When n = 0 nothing is
            // pushed.
            var from = this.top - n + 1;
            var to = n - 1;
            if (from < 0)
                throw new InvalidPdfPostScriptCalculatorOperationException(
                    PdfPostScriptCalculatorErrorType.rangecheck,
                    "A numeric operand's value is outside the range expected by an operator—for example, a negative number appears where a nonnegative number is required.",
                    562);
            // Runs n times. Each push writes above the old top, so the slots still to be read are
            // never overwritten.
            while (to-- >= 0)
                Push(this.stack[from++]);
        }

        public void Index(int n)
        {
            // n = 0 duplicates the top value, and n = top reaches the bottom one.
            if (n < 0 || n > this.top)
                throw new InvalidPdfPostScriptCalculatorOperationException(
                    PdfPostScriptCalculatorErrorType.rangecheck,
                    "A numeric operand's value is outside the range expected by an operator—for example, a negative number appears where a nonnegative number is required.",
                    624);
            Push(this.stack[this.top - n]);
        }

        public void Roll(int n, int p)
        {
            if (n == 0)
                return;
            if (n < 0 || n > this.top + 1)
                throw new InvalidPdfPostScriptCalculatorOperationException(
                    PdfPostScriptCalculatorErrorType.rangecheck,
                    "A numeric operand's value is outside the range expected by an operator—for example, a negative number appears where a nonnegative number is required.",
                    624);
            // Normalises p into the range 1 to n−1. A negative shift becomes the equivalent
            // positive one, and a full rotation is a no-op. For example, n = 3 and p = −1 becomes
            // p = 2.
            p %= n;
            if (p < 0)
                p += n;
            else if (p == 0)
                return;
            var i1 = this.top + 1 - n;
            // After normalisation p is below n, so the subtracted term is zero and i2 = i1 + p.
            var i2 = i1 + p - p / n * n;
            // Rotates by three reversals: the whole block, then its first p values, then the rest.
            // For example, a b c with n = 3 and p = 1 becomes c b a, then c, then c a b, which
            // matches PostScript's roll toward the top.
            for (int i = i1, j = this.top; i < j; i++, j--)
            {
                var temp = this.stack[i];
                this.stack[i] = this.stack[j];
                this.stack[j] = temp;
            }
            
            for (int i = i1, j = i2 - 1; i < j; i++, j--)
            {
                var temp = this.stack[i];
                this.stack[i] = this.stack[j];
                this.stack[j] = temp;
            }
            
            for (int i = i2, j = this.top; i < j; i++, j--)
            {
                var temp = this.stack[i];
                this.stack[i] = this.stack[j];
                this.stack[j] = temp;
            }
        }
    }
}
