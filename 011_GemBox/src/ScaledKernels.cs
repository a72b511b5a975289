/*
 * Runs a backward step for a scaled kernel. The incoming float gradient and a slice of the shared
 * gradient storage are trimmed to a common length. The gradient is scaled into a temp buffer when
 * needed, then passed with the stored output to Runner.UpdateMulInv. Dispose releases both buffers
 * once.
 */
using System;

internal sealed class ScaledKernels : ComputeBase
{
    private sealed class ScaledKernel<T> : KernelBase<T> where T : unmanaged, IUnmanagedElement<T>
    {
        public override void Apply(
            Span<float> inputGradient,
            int inputGradientParameterIndex,
            int maxBatchSize)
        {
            // The slice starts at inputGradientParameterIndex within storage sized for
            // maxBatchSize.
            Span<T> outputGradient = ComputeBackend.GradientStorage.GetSpan(maxBatchSize)
                .Slice(inputGradientParameterIndex);

            // Both spans are cut to the shorter length, so lengths 10 and 6 become 6 each and the
            // update stays in bounds.
            if (outputGradient.Length > inputGradient.Length)
            {
                outputGradient = outputGradient.Slice(0, inputGradient.Length);
            }
            else
            {
                inputGradient = inputGradient.Slice(0, outputGradient.Length);
            }

            ExecutionContext context = GetExecutionContext();

            // A scale of exactly 1 skips the copy and passes inputGradient directly.
            if (GetScaleSettings().GetScale() == 1f)
            {
                Runner.UpdateMulInv
                (
                    context,
                    outputGradient,
                    outputGradient,
                    _outputStorage.Memory.Span,
                    inputGradient
                );
                return;
            }

            Span<float> outputGradientTemp = _scaledOutputGradientTempStorage.GetSpan()
                .Slice(0, inputGradient.Length);

            for (int i = 0; i < inputGradient.Length; i++)
            {
                // A scale of 0.5 turns a gradient of 4 into 2.
                outputGradientTemp[i] = inputGradient[i] * GetScaleSettings().GetScale();
            }

            Runner.UpdateMulInv
            (
                context,
                outputGradient,
                outputGradient,
                _outputStorage.Memory.Span,
                outputGradientTemp
            );
        }

        protected override void Dispose(bool disposing)
        {
            // Prevents a second call from releasing the buffers again.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                ((IDisposable)_outputStorage).Dispose();
                _scaledOutputGradientTempStorage.Dispose();
            }

            _isDisposed = true;
        }
    }
}
