/// <summary>
/// Supplies fixed parameters and two inverse lifting routines for a reversible integer wavelet.
/// Each routine interleaves two strided bands into output: ReconstructOdd puts the first band at
/// even output positions and the second at odd ones, and ReconstructEven does the reverse.
/// First-band samples are restored first by subtracting (left + right + 2) &gt;&gt; 2 of the
/// neighbouring second-band values; a missing edge neighbour is replaced by doubling the other one.
/// Second-band samples then add the floor mean of their two restored neighbours, or the single
/// neighbour at an edge. At length 1 the value is copied, or halved in ReconstructEven.
/// </summary>
internal sealed class Wavelet53Transform : WaveletFilter
{
	public Wavelet53Transform()
	{
	}

	public override int LeftExtension()
	{
		return 2;
	}

	public override int RightExtension()
	{
		return 2;
	}

	public override int LowPassStep()
	{
		return 1;
	}

	public override int HighPassStep()
	{
		return 1;
	}

	public override int LowPassOffset()
	{
		return 1;
	}

	public override int HighPassOffset()
	{
		return 1;
	}

	public override int LowPassSupport()
	{
		return 2;
	}

	public override int HighPassSupport()
	{
		return 2;
	}

	public override int Kind()
	{
		return Defaults.ReversibleFilterKind;
	}

	public override bool IsReversible()
	{
		return true;
	}

	public override void ReconstructOdd(int[] firstBand, int firstStart, int firstCount, int firstStride, int[] secondBand, int secondStart, int secondCount, int secondStride, int[] output, int outputStart, int outputStride)
	{
		int length = firstCount + secondCount;
		int doubleStride = 2 * outputStride;
		int firstIndex = firstStart;
		int secondIndex = secondStart;
		int outputIndex = outputStart;

		if (length > 1)
			output[outputIndex] = firstBand[firstIndex] - ((secondBand[secondIndex] + 1) >> 1);
		else
			output[outputIndex] = firstBand[firstIndex];

		firstIndex += firstStride;
		secondIndex += secondStride;
		outputIndex += doubleStride;

		for (int n = 2; n < length - 1; n += 2)
		{
			output[outputIndex] = firstBand[firstIndex] - ((secondBand[secondIndex - secondStride] + secondBand[secondIndex] + 2) >> 2);
			firstIndex += firstStride;
			secondIndex += secondStride;
			outputIndex += doubleStride;
		}

		if (length % 2 == 1 && length > 2)
			output[outputIndex] = firstBand[firstIndex] - ((2 * secondBand[secondIndex - secondStride] + 2) >> 2);

		secondIndex = secondStart;
		outputIndex = outputStart + outputStride;

		for (int n = 1; n < length - 1; n += 2)
		{
			output[outputIndex] = secondBand[secondIndex] + ((output[outputIndex - outputStride] + output[outputIndex + outputStride]) >> 1);
			secondIndex += secondStride;
			outputIndex += doubleStride;
		}

		if (length % 2 == 0 && length > 1)
			output[outputIndex] = secondBand[secondIndex] + output[outputIndex - outputStride];
	}

	public override void ReconstructEven(int[] firstBand, int firstStart, int firstCount, int firstStride, int[] secondBand, int secondStart, int secondCount, int secondStride, int[] output, int outputStart, int outputStride)
	{
		int length = firstCount + secondCount;
		int doubleStride = 2 * outputStride;
		int firstIndex = firstStart;
		int secondIndex = secondStart;
		int outputIndex = outputStart + outputStride;

		for (int n = 1; n < length - 1; n += 2)
		{
			output[outputIndex] = firstBand[firstIndex] - ((secondBand[secondIndex] + secondBand[secondIndex + secondStride] + 2) >> 2);
			firstIndex += firstStride;
			secondIndex += secondStride;
			outputIndex += doubleStride;
		}

		if (length > 1 && length % 2 == 0)
			output[outputIndex] = firstBand[firstIndex] - ((2 * secondBand[secondIndex] + 2) >> 2);

		secondIndex = secondStart;
		outputIndex = outputStart;

		if (length > 1)
			output[outputIndex] = secondBand[secondIndex] + output[outputIndex + outputStride];
		else
			output[outputIndex] = secondBand[secondIndex] >> 1;

		secondIndex += secondStride;
		outputIndex += doubleStride;

		for (int n = 2; n < length - 1; n += 2)
		{
			output[outputIndex] = secondBand[secondIndex] + ((output[outputIndex - outputStride] + output[outputIndex + outputStride]) >> 1);
			secondIndex += secondStride;
			outputIndex += doubleStride;
		}

		if (length % 2 == 1 && length > 1)
			output[outputIndex] = secondBand[secondIndex] + output[outputIndex - outputStride];
	}

	public override bool IsValidRegion(int first, int second, int offset)
	{
		if (offset % 2 == 0)
			return first >= 2 && second >= 1;

		return first >= 2 && second >= 2;
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898334323);
	}
}
