/*
 * Node of kind Instruction that holds non-empty instruction text. The setter throws
 * InvalidOperationException on null or empty input, and the constructor goes through it, so no
 * node exists without text.
 */
using System;
using System.Diagnostics;

internal sealed class InstructionNode : WritableNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string instructionText;

    public InstructionNode(Selector a, string b)
        : base(a)
    {
        SetInstructionText(b);
    }

    public override ElementKind GetKind() => ElementKind.Instruction;

    public string GetInstructionText() => instructionText;

    public void SetInstructionText(string a)
    {
        if (string.IsNullOrEmpty(a))
            throw new InvalidOperationException(ResourceStrings.GetString(-1865039581));

        instructionText = a;
    }
}
