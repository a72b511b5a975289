/*
 * Holds one stage's settings in read-only fields that the constructor sets once, from the buffers
 * and scaling to the step list and flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal struct ReadOnlyStageSettings
{
	public readonly BufferDescriptor Source;
	public readonly BufferDescriptor Target;
	public readonly double Scale;
	public readonly double Offset;
	public readonly int StepIndex;
	public readonly ExecutionMode Mode;
	public readonly IList<KernelStep> Steps;
	public readonly bool IsEnabled;
	public readonly bool IsPartial;
	public readonly DiagnosticSink Diagnostics;

	public ReadOnlyStageSettings(BufferDescriptor source, BufferDescriptor target, double scale, double offset, int stepIndex, ExecutionMode mode, IList<KernelStep> steps, bool isEnabled, DiagnosticSink diagnostics, bool isPartial)
	{
		Source = source;
		Target = target;
		Scale = scale;
		Offset = offset;
		StepIndex = stepIndex;
		Mode = mode;
		// Copies the caller's steps into a new array behind a read-only wrapper, so later edits to
		// that list don't show here; a null list throws.
		Steps = new ReadOnlyCollection<KernelStep>(steps.ToArray());
		IsEnabled = isEnabled;
		Diagnostics = diagnostics;
		IsPartial = isPartial;
	}
}
