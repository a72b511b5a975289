using System.Collections.Generic;

namespace GemBox.Pdf.Functions
{
    /// <exclude />
    internal sealed class PdfPostScriptStackProvider
    {
        /// <summary>
        /// A shared pool guarded by locking on the list itself.
        /// </summary>
        private static readonly IList<PdfPostScriptStack> stacks = new List<PdfPostScriptStack>();

        public static PdfPostScriptStack Get(int maxStackSize)
        {
            lock (stacks)
            {
                // Reuse a returned stack that is at least as big as requested.
                foreach (var stack in stacks)
                {
                    // Removing during foreach is safe only because the method returns immediately
                    // after.
                    if (stack.MaxSize >= maxStackSize)
                    {
                        stacks.Remove(stack);
                        return stack;
                    }
                }
            }

            // Allocated outside the lock; a pool miss always creates an exact-size stack.
            return new PdfPostScriptStack(maxStackSize);
        }

        public static void Return(PdfPostScriptStack stack)
        {
            // Reset the stack before returning it to static storage.
            stack.Clear();
            lock (stacks)
            {
                stacks.Add(stack);
            }
        }
    }
}
