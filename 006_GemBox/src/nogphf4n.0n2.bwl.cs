/*
 * Runs a per-component IntMath step, then converts three-component YCbCr planes to RGB in integer
 * or float form depending on the image's colour type. Construction accepts only one or three
 * components. Process updates the converter's input and output matrix arrays, then writes only the
 * plane at the requested index back into the image. A single component passes through unconverted.
 */
using System;

/// <summary>
/// Converts YCbCr image data to RGB.
/// </summary>
internal sealed class YCbCrToRgbConverter : OperationBase
{
	/// <summary>
	/// R = Y + 1.402 Cr, G = Y - 0.34413 Cb - 0.71414 Cr, and B = Y + 1.772 Cb, with chroma centred
	/// on zero. For Y 100, Cb 0 and Cr 10 this gives R 114.02, G about 92.86 and B 100.
	/// </summary>
	protected internal static float RedFromY = 1.0F;
	protected internal static float RedFromCb = 0.0F;
	protected internal static float RedFromCr = 1.402F;
	protected internal static float GreenFromY = 1.0F;
	protected internal static float GreenFromCb = -0.34413F;
	protected internal static float GreenFromCr = -0.71414F;
	protected internal static float BlueFromY = 1.0F;
	protected internal static float BlueFromCb = 1.772F;
	protected internal static float BlueFromCr = 0.0F;

	public static IOperations Create(IOperations source, ContentReader reader)
	{
		return new YCbCrToRgbConverter(source, reader);
	}

	protected internal YCbCrToRgbConverter(IOperations source, ContentReader reader) : base(source, reader)
	{
		Validate();
	}

	/// <summary>
	/// Any component count other than 1 or 3 is logged and rejected with DecodeException while the
	/// converter is being built.
	/// </summary>
	private void Validate()
	{
		if (this.ComponentCount != 1 && this.ComponentCount != 3)
		{
			string message = ResourceStrings.GetString(-1865167083) + this.ComponentCount.ToString() + ResourceStrings.GetString(-1865168250);

			Diagnostics2.GetInstance().Log(3, message);
			throw new DecodeException(message);
		}
	}

	/// <summary>
	/// Colour type 3 takes the integer path and type 4 the float path. Other types skip conversion
	/// and only reset Offset and Padding.
	/// </summary>
	public override ImageHeaderBase Process(ImageHeaderBase image, int index)
	{
		int colorType = image.GetColorType();

		for (int i = 0; i < this.ComponentCount; i++)
		{
			CopyHeader(this.IntOutputs[i], image);
			CopyHeader(this.FloatOutputs[i], image);
			CopyHeader(this.IntInputs[i], image);
			CopyHeader(this.FloatInputs[i], image);
			// Integer inputs always pass through IntMath, while float inputs do so only for colour
			// type 4.
			this.IntInputs[i] = (IntegerMatrix)IntMath.Apply(this.IntInputs[i], i);
			if (colorType == 4)
				this.FloatInputs[i] = (FloatMatrix)IntMath.Apply(this.FloatInputs[i], i);
		}

		if (colorType == 3)
		{
			if (this.ComponentCount == 1)
			{
				this.IntOutputs[index] = this.IntInputs[index];
			}
			else
			{
				// Converts all three planes together and replaces the output array.
				this.IntOutputs = ToRgb(this.IntInputs);
			}

			image.IsPlanar = this.IntInputs[index].IsPlanar;
			image.SetRawData(this.IntOutputs[index].GetRawData());
		}

		if (colorType == 4)
		{
			if (this.ComponentCount == 1)
			{
				this.FloatOutputs[index] = this.FloatInputs[index];
			}
			else
			{
				this.FloatOutputs = ToRgb(this.FloatInputs);
			}

			image.IsPlanar = this.FloatInputs[index].IsPlanar;
			image.SetRawData(this.FloatOutputs[index].GetRawData());
		}

		image.Offset = 0;
		image.Padding = image.Height;

		return image;
	}

	public override ImageHeaderBase Apply(ImageHeaderBase image, int index)
	{
		return Process(image, index);
	}

	/// <summary>
	/// Requires exactly three planes. Outputs are fresh arrays of the first plane's Stride *
	/// Height, filled from index 0, while each input is read starting at its own plane's offset.
	/// </summary>
	private static FloatMatrix[] ToRgb(FloatMatrix[] planes)
	{
		if (planes.Length != 3)
			throw new ArgumentException(ResourceStrings.GetString(-1865167020));

		int count = planes[0].Stride * planes[0].Height;
		var results = new FloatMatrix[3];
		var outputs = new float[3][];
		var inputs = new float[3][];

		for (int c = 0; c < 3; c++)
		{
			inputs[c] = planes[c].GetFloatData();
			results[c] = new FloatMatrix();
			CopyHeader(results[c], planes[c]);
			results[c].Offset = planes[c].Offset;
			outputs[c] = new float[count];
			results[c].SetRawData(outputs[c]);
		}

		for (int i = 0; i < count; i++)
		{
			outputs[0][i] = RedFromY * inputs[0][planes[0].Offset + i] + RedFromCb * inputs[1][planes[1].Offset + i] + RedFromCr * inputs[2][planes[2].Offset + i];
			outputs[1][i] = GreenFromY * inputs[0][planes[0].Offset + i] + GreenFromCb * inputs[1][planes[1].Offset + i] + GreenFromCr * inputs[2][planes[2].Offset + i];
			outputs[2][i] = BlueFromY * inputs[0][planes[0].Offset + i] + BlueFromCb * inputs[1][planes[1].Offset + i] + BlueFromCr * inputs[2][planes[2].Offset + i];
		}

		return results;
	}

	private static IntegerMatrix[] ToRgb(IntegerMatrix[] planes)
	{
		if (planes.Length != 3)
			throw new ArgumentException(ResourceStrings.GetString(-1865167020));

		int count = planes[0].Stride * planes[0].Height;
		var results = new IntegerMatrix[3];
		var outputs = new int[3][];
		var inputs = new int[3][];

		for (int c = 0; c < 3; c++)
		{
			inputs[c] = planes[c].GetIntData();
			results[c] = new IntegerMatrix();
			CopyHeader(results[c], planes[c]);
			results[c].Offset = planes[c].Offset;
			outputs[c] = new int[count];
			results[c].SetRawData(outputs[c]);
		}

		for (int i = 0; i < count; i++)
		{
			// The int cast truncates toward zero without clamping, so the example above gives R
			// 114 and G 92.
			outputs[0][i] = (int)(RedFromY * inputs[0][planes[0].Offset + i] + RedFromCb * inputs[1][planes[1].Offset + i] + RedFromCr * inputs[2][planes[2].Offset + i]);
			outputs[1][i] = (int)(GreenFromY * inputs[0][planes[0].Offset + i] + GreenFromCb * inputs[1][planes[1].Offset + i] + GreenFromCr * inputs[2][planes[2].Offset + i]);
			outputs[2][i] = (int)(BlueFromY * inputs[0][planes[0].Offset + i] + BlueFromCb * inputs[1][planes[1].Offset + i] + BlueFromCr * inputs[2][planes[2].Offset + i]);
		}

		return results;
	}

	/// <summary>
	/// Lists the component count and each component's IntMath low and high values, joined by
	/// Separator and closed with a bracket.
	/// </summary>
	public override string ToString()
	{
		int i;

		var head = new System.Text.StringBuilder(ResourceStrings.GetString(-1865167925)).Append(System.Convert.ToString(this.ComponentCount));
		var ranges = new System.Text.StringBuilder();

		for (i = 0; i < this.ComponentCount; i++)
			ranges.Append(ResourceStrings.GetString(-1865163501)).Append(ResourceStrings.GetString(-1865168187)).Append(System.Convert.ToString(i)).Append(ResourceStrings.GetString(-1865168588)).Append(IntMath.GetLow(i)).Append(ResourceStrings.GetString(-1865244128)).Append(IntMath.GetHigh(i)).Append(')').Append(Separator);

		var result = new System.Text.StringBuilder(ResourceStrings.GetString(-1865167031));

		result.Append(head).Append(Separator);
		result.Append(ranges).Append(ResourceStrings.GetString(-1865163501));

		return result.Append(']').ToString();
	}
}
