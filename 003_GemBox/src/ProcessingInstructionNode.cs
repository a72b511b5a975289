/*
 * A processing-instruction content node with a required target and optional data text.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class ProcessingInstructionNode : ContentPart
{
	private string value;
	private readonly string target;
	public ProcessingInstructionNode(string target, string data)
	{
		// A null or empty target throws ArgumentException. The target cannot be changed
		// afterwards.
		if (string.IsNullOrEmpty(target))
		{
			throw new ArgumentException("The target portion of the processing instruction is required.", "target");
		}
		this.target = target;
		SetValue(data);
	}
	public string GetTarget()
	{
		return target;
	}
	public string GetValue()
	{
		return value;
	}
	public void SetValue(string value)
	{
		// Data is stored trimmed, so "  x " reads back as "x". Null stays null.
		this.value = value?.Trim();
	}
	/// <inheritdoc />
	public override ContentType NodeKind() => ContentType.ProcessingInstruction;
}
