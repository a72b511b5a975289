/*
 * Immutable pair of a ResponseStatus and a label. Seen as an IScanStep, it counts as a
 * continuation exactly when the status is ResponseStatus.Continue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;

internal sealed class StepResult : IScanStep
{
	private readonly ResponseStatus result;
	private readonly string label;

	public StepResult(ResponseStatus result, string label)
	{
		this.result = result;
		this.label = label;
	}

	public ResponseStatus GetResult() => result;

	public string GetLabel() => label;

	bool IScanStep.IsContinuation() => GetResult() == ResponseStatus.Continue;
}
