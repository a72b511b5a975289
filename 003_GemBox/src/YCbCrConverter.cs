/*
 * Converts image component planes from YCbCr to RGB. With three components, each call fetches all
 * three planes from the source, converts them with R = Y + 1.402·Cr, G = Y − 0.34413·Cb −
 * 0.71414·Cr and B = Y + 1.772·Cb, and returns the requested plane. With one component, the plane
 * passes through unchanged. Rank-3 blocks are handled as integer data and rank-4 blocks as float
 * data, and the constructor rejects any component count other than 1 or 3.
 */
using System;
using System.Text;

internal sealed class YCbCrConverter : BaseTransformPattern
{
	protected internal YCbCrConverter(IBitSet input, Jp2Header header)
		: base(input, header)
	{
		ValidateComponentCount();
	}

	/// <summary>
	/// The nine coefficients are static and not readonly, so changing one affects the conversion in
	/// every instance.
	/// </summary>
	protected internal static float YToR = 1f;

	protected internal static float CbToR = 0f;

	protected internal static float CrToR = 1.402f;

	protected internal static float YToG = 1f;

	protected internal static float CbToG = -0.34413f;

	protected internal static float CrToG = -0.71414f;

	protected internal static float YToB = 1f;

	protected internal static float CbToB = 1.772f;

	protected internal static float CrToB = 0f;

	public static IBitSet Create2(IBitSet input, Jp2Header header)
	{
		return new YCbCrConverter(input, header);
	}

	private void ValidateComponentCount()
	{
		// The message is reported through gpx.bjgi() before fuy is thrown, so construction fails
		// for, say, 2 or 4 components.
		if (componentCount != 1 && componentCount != 3)
		{
			string text = StringTable.GetLabel(-535566240) + componentCount.ToString() + StringTable.GetLabel(-535566817);
			gpx.bjgi().__n88d0b3249285018a13f1e062(3, text);
			throw new fuy(text);
		}
	}

	public override LayoutResult TransformBlock(LayoutResult block, int component)
	{
		int rank = block.Rank();
		// Each buffer takes the requested block's dimensions before the source fills it. Integer
		// buffers are fetched for every rank, float buffers only for rank 4.
		for (int i = 0; i < componentCount; i++)
		{
			BaseTransformPattern.CopyDimensions(auxBlocks[i], block);
			BaseTransformPattern.CopyDimensions(auxTables[i], block);
			BaseTransformPattern.CopyDimensions(coefficientBlocks[i], block);
			BaseTransformPattern.CopyDimensions(quantTables[i], block);
			coefficientBlocks[i] = (IntGrid)source.__n1633054359b358bafe5b841a(coefficientBlocks[i], i);
			if (rank == 4)
				quantTables[i] = (FloatBuffer)source.__n1633054359b358bafe5b841a(quantTables[i], i);
		}
		if (rank == 3)
		{
			// A single component passes through and keeps the source buffer's ahfd and ahfe. Three
			// components are converted together, and ahff is copied in both cases.
			if (componentCount == 1)
			{
				auxBlocks[component] = coefficientBlocks[component];
				block.ahfd = coefficientBlocks[component].ahfd;
				block.ahfe = coefficientBlocks[component].ahfe;
			}
			else
			{
				auxBlocks = ConvertToRgb(coefficientBlocks);
			}
			block.ahff = coefficientBlocks[component].ahff;
			block.Data(auxBlocks[component].Data());
		}
		if (rank == 4)
		{
			if (componentCount == 1)
			{
				auxTables[component] = quantTables[component];
				block.ahfd = quantTables[component].ahfd;
				block.ahfe = quantTables[component].ahfe;
			}
			else
			{
				auxTables = ConvertToRgb(quantTables);
			}
			block.ahff = quantTables[component].ahff;
			block.Data(auxTables[component].Data());
		}
		// ConvertToRgb writes its arrays from index 0, so with three components ahfd is reset to 0
		// and ahfe is set to ahfb. This also runs when the rank is neither 3 nor 4.
		if (componentCount != 1)
		{
			block.ahfd = 0;
			block.ahfe = block.ahfb;
		}
		return block;
	}

	public override LayoutResult __n1633054359b358bafe5b841a(LayoutResult block, int component)
	{
		return TransformBlock(block, component);
	}

	/// <summary>
	/// Requires exactly three planes and writes ahfc·ahfb samples per plane into new arrays,
	/// reading each source plane from its own ahfd offset. For example, Y = 100, Cb = 0 and Cr = 10
	/// give R = 114.02, G = 92.8586 and B = 100.
	/// </summary>
	private static FloatBuffer[] ConvertToRgb(FloatBuffer[] planes)
	{
		if (planes.Length != 3)
		{
			throw new ArgumentException(StringTable.GetLabel(-535565407));
		}
		int num = planes[0].ahfc * planes[0].ahfb;
		FloatBuffer[] array = new FloatBuffer[3];
		float[][] array2 = new float[3][];
		float[][] array3 = new float[3][];
		for (int i = 0; i < 3; i++)
		{
			array3[i] = planes[i].__nfbeeff77fc36c311a24e023a();
			array[i] = new FloatBuffer();
			BaseTransformPattern.CopyDimensions(array[i], planes[i]);
			array[i].ahfd = planes[i].ahfd;
			array2[i] = new float[num];
			array[i].Data(array2[i]);
		}
		for (int j = 0; j < num; j++)
		{
			array2[0][j] = YToR * array3[0][planes[0].ahfd + j] + CbToR * array3[1][planes[1].ahfd + j] + CrToR * array3[2][planes[2].ahfd + j];
			array2[1][j] = YToG * array3[0][planes[0].ahfd + j] + CbToG * array3[1][planes[1].ahfd + j] + CrToG * array3[2][planes[2].ahfd + j];
			array2[2][j] = YToB * array3[0][planes[0].ahfd + j] + CbToB * array3[1][planes[1].ahfd + j] + CrToB * array3[2][planes[2].ahfd + j];
		}
		return array;
	}

	private static IntGrid[] ConvertToRgb(IntGrid[] planes)
	{
		if (planes.Length != 3)
		{
			throw new ArgumentException(StringTable.GetLabel(-535565407));
		}
		int num = planes[0].ahfc * planes[0].ahfb;
		IntGrid[] array = new IntGrid[3];
		int[][] array2 = new int[3][];
		int[][] array3 = new int[3][];
		for (int i = 0; i < 3; i++)
		{
			array3[i] = planes[i].GetValues();
			array[i] = new IntGrid();
			BaseTransformPattern.CopyDimensions(array[i], planes[i]);
			array[i].ahfd = planes[i].ahfd;
			array2[i] = new int[num];
			array[i].Data(array2[i]);
		}
		for (int j = 0; j < num; j++)
		{
			// The cast to int truncates toward zero, so the example above gives R = 114, G = 92
			// and B = 100, and -0.7 becomes 0.
			array2[0][j] = (int)(YToR * array3[0][planes[0].ahfd + j] + CbToR * array3[1][planes[1].ahfd + j] + CrToR * array3[2][planes[2].ahfd + j]);
			array2[1][j] = (int)(YToG * array3[0][planes[0].ahfd + j] + CbToG * array3[1][planes[1].ahfd + j] + CrToG * array3[2][planes[2].ahfd + j]);
			array2[2][j] = (int)(YToB * array3[0][planes[0].ahfd + j] + CbToB * array3[1][planes[1].ahfd + j] + CrToB * array3[2][planes[2].ahfd + j]);
		}
		return array;
	}

	/// <summary>
	/// Lists the component count, then for each component the source's GetCountScale and
	/// __nd278fe0a3ec319708f04fdfe values.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535566518)).Append(Convert.ToString(componentCount));
		StringBuilder stringBuilder2 = new StringBuilder();
		for (int i = 0; i < componentCount; i++)
		{
			stringBuilder2.Append(StringTable.GetLabel(-535569822)).Append(StringTable.GetLabel(-535566768)).Append(Convert.ToString(i))
				.Append(StringTable.GetLabel(-535566783))
				.Append(source.GetCountScale(i))
				.Append(StringTable.GetLabel(-535621664))
				.Append(source.__nd278fe0a3ec319708f04fdfe(i))
				.Append(')')
				.Append(BaseTransformPattern.NewLineText);
		}
		StringBuilder stringBuilder3 = new StringBuilder(StringTable.GetLabel(-535565364));
		stringBuilder3.Append(stringBuilder).Append(BaseTransformPattern.NewLineText);
		stringBuilder3.Append(stringBuilder2).Append(StringTable.GetLabel(-535569822));
		return stringBuilder3.Append(']').ToString();
	}
}
