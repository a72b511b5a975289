/*
 * Converts image component blocks from YCbCr to RGB using the weights below. It works on integer
 * blocks for format code 3 and on float blocks for format code 4. Only one or three components are
 * accepted: one passes through unconverted, while three are converted together and the requested
 * component is returned. Each block goes through BaseMapping first.
 */
using System;
using System.Text;

internal sealed class YCbCrConverter2 : ArrayBase
{
	protected internal YCbCrConverter2(ArrayStorage source, PngReaderJp2 reader) : base(source, reader)
	{
		this.ValidateComponents();
	}

	/// <summary>
	/// These nine weights form the conversion matrix: Y has weight 1 in every channel, Cb feeds
	/// green and blue, and Cr feeds red and green. They are static and writable, so a change
	/// affects every instance.
	/// </summary>
	protected internal static float RedFromYWeight = 1f;
	protected internal static float RedFromCbWeight = 0f;
	protected internal static float RedFromCrWeight = 1.402f;
	protected internal static float GreenFromYWeight = 1f;
	protected internal static float GreenFromCbWeight = -0.34413f;
	protected internal static float GreenFromCrWeight = -0.71414f;
	protected internal static float BlueFromYWeight = 1f;
	protected internal static float BlueFromCbWeight = 1.772f;
	protected internal static float BlueFromCrWeight = 0f;

	public static ArrayStorage Create(ArrayStorage source, PngReaderJp2 reader) => new YCbCrConverter2(source, reader);

	private void ValidateComponents()
	{
		// Any other component count is logged and raised as CustomDataException, so construction
		// fails.
		if (this.ComponentCount != 1 && this.ComponentCount != 3)
		{
			string message = ResourceStrings.ResolveString(1898383082) + this.ComponentCount.ToString() + ResourceStrings.ResolveString(1898381465);
			ServiceLocator.GetCurrent().Log(3, message);
			throw new CustomDataException(message);
		}
	}

	public override PixelFormat4 ProcessBlock(PixelFormat4 block, int index)
	{
		int formatCode = block.GetFormatCode();

		// Each component's four working blocks take block's layout. Integer blocks always go
		// through BaseMapping, while float blocks do so only for format code 4.
		for (int component = 0; component < this.ComponentCount; component++)
		{
			CopyLayout(this.ConvertedIntBlocks[component], block);
			CopyLayout(this.ConvertedFloatBlocks[component], block);
			CopyLayout(this.IntBlocks[component], block);
			CopyLayout(this.FloatBlocks[component], block);
			this.IntBlocks[component] = (IntArray)this.BaseMapping.ProcessBlockCopy(this.IntBlocks[component], component);
			if (formatCode == 4)
				this.FloatBlocks[component] = (FloatMatrix)this.BaseMapping.ProcessBlockCopy(this.FloatBlocks[component], component);
		}

		// With three components, the whole conversion is redone on every call, whichever index is
		// asked for, and the result replaces ConvertedIntBlocks.
		if (formatCode == 3)
		{
			if (this.ComponentCount == 1)
			{
				this.ConvertedIntBlocks[index] = this.IntBlocks[index];
				block.precision = this.IntBlocks[index].precision;
				block.offset = this.IntBlocks[index].offset;
			}
			else
				this.ConvertedIntBlocks = ConvertToRgb(this.IntBlocks);

			block.isPlanar = this.IntBlocks[index].isPlanar;
			block.SetValue(this.ConvertedIntBlocks[index].GetValue());
		}

		if (formatCode == 4)
		{
			if (this.ComponentCount == 1)
			{
				this.ConvertedFloatBlocks[index] = this.FloatBlocks[index];
				block.precision = this.FloatBlocks[index].precision;
				block.offset = this.FloatBlocks[index].offset;
			}
			else
				this.ConvertedFloatBlocks = ConvertToRgb(this.FloatBlocks);

			block.isPlanar = this.FloatBlocks[index].isPlanar;
			block.SetValue(this.ConvertedFloatBlocks[index].GetValue());
		}

		// For three components, block.precision is reset to 0, to match converted output arrays
		// that start at element 0, and block.offset is set to block.pitch.
		if (this.ComponentCount != 1)
		{
			block.precision = 0;
			block.offset = block.pitch;
		}
		return block;
	}

	public override PixelFormat4 ProcessBlockCopy(PixelFormat4 block, int index) => this.ProcessBlock(block, index);

	private static FloatMatrix[] ConvertToRgb(FloatMatrix[] sources)
	{
		if (sources.Length != 3)
			throw new ArgumentException(ResourceStrings.ResolveString(1898383147));

		// The sample count is channels * pitch of the first component, so each source must hold at
		// least precision + sampleCount values.
		int sampleCount = sources[0].channels * sources[0].pitch;
		var converted = new FloatMatrix[3];
		var outputs = new float[3][];
		var inputs = new float[3][];

		for (int component = 0; component < 3; component++)
		{
			inputs[component] = sources[component].GetValues();
			converted[component] = new FloatMatrix();
			CopyLayout(converted[component], sources[component]);
			converted[component].precision = sources[component].precision;
			outputs[component] = new float[sampleCount];
			converted[component].SetValue(outputs[component]);
		}

		for (int i = 0; i < sampleCount; i++)
		{
			// Inputs are read starting at each source's precision index, and outputs are written
			// from 0. With y = 100, cb = 10 and cr = 20, the result is red 128.04, green 82.28 and
			// blue 117.72.
			float y = inputs[0][sources[0].precision + i];
			float cb = inputs[1][sources[1].precision + i];
			float cr = inputs[2][sources[2].precision + i];

			outputs[0][i] = RedFromYWeight * y + RedFromCbWeight * cb + RedFromCrWeight * cr;
			outputs[1][i] = GreenFromYWeight * y + GreenFromCbWeight * cb + GreenFromCrWeight * cr;
			outputs[2][i] = BlueFromYWeight * y + BlueFromCbWeight * cb + BlueFromCrWeight * cr;
		}

		return converted;
	}

	private static IntArray[] ConvertToRgb(IntArray[] sources)
	{
		if (sources.Length != 3)
			throw new ArgumentException(ResourceStrings.ResolveString(1898383147));

		int sampleCount = sources[0].channels * sources[0].pitch;
		var converted = new IntArray[3];
		var outputs = new int[3][];
		var inputs = new int[3][];

		for (int component = 0; component < 3; component++)
		{
			inputs[component] = sources[component].GetValues();
			converted[component] = new IntArray();
			CopyLayout(converted[component], sources[component]);
			converted[component].precision = sources[component].precision;
			outputs[component] = new int[sampleCount];
			converted[component].SetValue(outputs[component]);
		}

		for (int i = 0; i < sampleCount; i++)
		{
			int y = inputs[0][sources[0].precision + i];
			int cb = inputs[1][sources[1].precision + i];
			int cr = inputs[2][sources[2].precision + i];

			// The cast truncates toward zero, so the same samples give 128, 82 and 117. Results
			// are not clamped to any range.
			outputs[0][i] = (int)(RedFromYWeight * y + RedFromCbWeight * cb + RedFromCrWeight * cr);
			outputs[1][i] = (int)(GreenFromYWeight * y + GreenFromCbWeight * cb + GreenFromCrWeight * cr);
			outputs[2][i] = (int)(BlueFromYWeight * y + BlueFromCbWeight * cb + BlueFromCrWeight * cr);
		}

		return converted;
	}

	/// <summary>
	/// Lists the component count and then, one line per component, its index and its BaseMapping
	/// width and height.
	/// </summary>
	public override string ToString()
	{
		var header = new StringBuilder(ResourceStrings.ResolveString(1898382284)).Append(Convert.ToString(this.ComponentCount));

		var components = new StringBuilder();
		for (int component = 0; component < this.ComponentCount; component++)
		{
			components.Append(ResourceStrings.ResolveString(1898386660))
				.Append(ResourceStrings.ResolveString(1898381530))
				.Append(Convert.ToString(component))
				.Append(ResourceStrings.ResolveString(1898381515))
				.Append(this.BaseMapping.GetWidth(component))
				.Append(ResourceStrings.ResolveString(1898437567))
				.Append(this.BaseMapping.GetHeight(component))
				.Append(')')
				.Append(LineSeparator);
		}

		var result = new StringBuilder(ResourceStrings.ResolveString(1898383182));
		result.Append(header).Append(LineSeparator);
		result.Append(components).Append(ResourceStrings.ResolveString(1898386660));
		return result.Append(']').ToString();
	}
}
