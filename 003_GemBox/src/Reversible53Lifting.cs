/*
 * Integer 5/3 lifting filter, marked reversible, that rebuilds interleaved samples from a low-pass
 * array and a high-pass array. The analysis and synthesis support getters report how many
 * neighbours each side uses. Each Process method runs two passes: the first sets one parity from
 * its own coefficients minus a rounded quarter of the neighbouring coefficients. The second adds
 * half the neighbouring first-pass outputs to the other coefficients. At the edges the missing
 * neighbour is mirrored.
 */
using System.Runtime.CompilerServices;

internal sealed class Reversible53Lifting : PixelOperationBase
{
	public Reversible53Lifting()
	{
	}

	[SpecialName]
	public override int GetAnalysisLowNegativeSupport()
	{
		return 2;
	}

	[SpecialName]
	public override int GetAnalysisLowPositiveSupport()
	{
		return 2;
	}

	[SpecialName]
	public override int GetAnalysisHighNegativeSupport()
	{
		return 1;
	}

	[SpecialName]
	public override int GetAnalysisHighPositiveSupport()
	{
		return 1;
	}

	[SpecialName]
	public override int GetSynthesisLowNegativeSupport()
	{
		return 1;
	}

	[SpecialName]
	public override int GetSynthesisLowPositiveSupport()
	{
		return 1;
	}

	[SpecialName]
	public override int GetSynthesisHighNegativeSupport()
	{
		return 2;
	}

	[SpecialName]
	public override int GetSynthesisHighPositiveSupport()
	{
		return 2;
	}

	[SpecialName]
	public override int GetImplementationType()
	{
		return FilterKinds.IntegerLifting;
	}

	[SpecialName]
	public override bool IsReversible()
	{
		return true;
	}

	public override void ProcessPrimary(int[] signal, int signalOffset, int signalLength, int signalStep, int[] otherSignal, int otherOffset, int otherLength, int otherStep, int[] output, int outputOffset, int outputStep)
	{
		// length is the total output count; same-parity outputs sit doubleStep apart.
		int length = signalLength + otherLength;
		int doubleStep = 2 * outputStep;
		int signalIndex = signalOffset;
		int otherIndex = otherOffset;
		int outputIndex = outputOffset;
		if (length > 1)
		{
			// (d + 1) >> 1 equals (2d + 2) >> 2, so the missing left neighbour is mirrored. A
			// single sample is copied unchanged.
			output[outputIndex] = signal[signalIndex] - (otherSignal[otherIndex] + 1 >> 1);
		}
		else
		{
			output[outputIndex] = signal[signalIndex];
		}
		signalIndex += signalStep;
		otherIndex += otherStep;
		outputIndex += doubleStep;
		int k = 2;
		while (k < length - 1)
		{
			// Example: a sample of 10 with neighbours 3 and 5 gives 10 - ((3 + 5 + 2) >> 2) = 10 -
			// 2 = 8.
			output[outputIndex] = signal[signalIndex] - (otherSignal[otherIndex - otherStep] + otherSignal[otherIndex] + 2 >> 2);
			signalIndex += signalStep;
			otherIndex += otherStep;
			outputIndex += doubleStep;
			k += 2;
		}
		// With an odd total length, the last even output has only a left neighbour, which is
		// doubled.
		if (length % 2 == 1 && length > 2)
		{
			output[outputIndex] = signal[signalIndex] - (2 * otherSignal[otherIndex - otherStep] + 2 >> 2);
		}
		otherIndex = otherOffset;
		// This pass must follow the first, because each odd output reads the even outputs on both
		// sides.
		outputIndex = outputOffset + outputStep;
		k = 1;
		while (k < length - 1)
		{
			output[outputIndex] = otherSignal[otherIndex] + (output[outputIndex - outputStep] + output[outputIndex + outputStep] >> 1);
			otherIndex += otherStep;
			outputIndex += doubleStep;
			k += 2;
		}
		if (length % 2 == 0 && length > 1)
		{
			// With an even total length, the last odd output has only its left even neighbour;
			// mirroring makes (e + e) >> 1 = e.
			output[outputIndex] = otherSignal[otherIndex] + output[outputIndex - outputStep];
		}
	}

	/// <summary>
	/// Same two passes as ProcessPrimary, with parities swapped. signal fills the odd positions
	/// first, and otherSignal then fills the even positions starting at outputOffset.
	/// </summary>
	public override void ProcessSecondary(int[] signal, int signalOffset, int signalLength, int signalStep, int[] otherSignal, int otherOffset, int otherLength, int otherStep, int[] output, int outputOffset, int outputStep)
	{
		int length = signalLength + otherLength;
		int signalIndex = signalOffset;
		int otherIndex = otherOffset;
		int outputIndex = outputOffset + outputStep;
		for (int i = 1; i < length - 1; i += 2)
		{
			output[outputIndex] = signal[signalIndex] - (otherSignal[otherIndex] + otherSignal[otherIndex + otherStep] + 2 >> 2);
			signalIndex += signalStep;
			otherIndex += otherStep;
			outputIndex += 2 * outputStep;
		}
		if (length > 1 && length % 2 == 0)
		{
			output[outputIndex] = signal[signalIndex] - (2 * otherSignal[otherIndex] + 2 >> 2);
		}
		otherIndex = otherOffset;
		outputIndex = outputOffset;
		if (length > 1)
		{
			output[outputIndex] = otherSignal[otherIndex] + output[outputIndex + outputStep];
		}
		else
		{
			// A one-sample output is the coefficient halved with an arithmetic shift.
			output[outputIndex] = otherSignal[otherIndex] >> 1;
		}
		otherIndex += otherStep;
		outputIndex += 2 * outputStep;
		for (int i = 2; i < length - 1; i += 2)
		{
			output[outputIndex] = otherSignal[otherIndex] + (output[outputIndex - outputStep] + output[outputIndex + outputStep] >> 1);
			otherIndex += otherStep;
			outputIndex += 2 * outputStep;
		}
		if (length % 2 == 1 && length > 1)
		{
			output[outputIndex] = otherSignal[otherIndex] + output[outputIndex - outputStep];
		}
	}

	public override bool IsSameAsFullTransform(int tailOverlap, int headOverlap, int inputLength)
	{
		// An even input needs at least 2 samples of tail overlap and 1 of head overlap; an odd
		// input needs 2 of each.
		if (inputLength % 2 == 0)
		{
			if (tailOverlap >= 2 && headOverlap >= 1)
			{
				return true;
			}
			return false;
		}
		if (tailOverlap >= 2 && headOverlap >= 2)
		{
			return true;
		}
		return false;
	}

	public override string ToString()
	{
		return StringTable.GetLabel(-535650613);
	}
}
