/*
 * Wraps a processor and converts its three YCbCr component outputs to RGB with fixed coefficients.
 * A single component passes through unchanged. The constructor accepts only one or three
 * components; any other count is logged and thrown. ApplyTransform first runs the wrapped
 * processor on every component. The node's type code then picks integer grids (3) or float
 * matrices (4). Finally the requested component's data is put into the node.
 */
using System;
using System.Text;

internal sealed class YCbCrToRgbTransform : ijp
{
	/// <summary>
	/// The coefficients give R = Y + 1.402 Cr, G = Y − 0.34413 Cb − 0.71414 Cr and B = Y + 1.772
	/// Cb. They are mutable statics, so a change affects every instance.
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

	protected internal YCbCrToRgbTransform(IGeometryProcessor processor, hbn settings)
		: base(processor, settings)
	{
		ValidateComponentCount();
	}

	public static IGeometryProcessor Create(IGeometryProcessor processor, hbn settings)
	{
		return new YCbCrToRgbTransform(processor, settings);
	}

	private void ValidateComponentCount()
	{
		if (btzf != 1 && btzf != 3)
		{
			string text = StringTable.bvwc(-1060765389) + btzf + StringTable.bvwc(-1060761726);
			ijr.buab().__n77ba920f0558f9c0c585fee0(3, text);
			throw new arb(text);
		}
	}

	public override ContentNode ApplyTransform(ContentNode node, int component)
	{
		// Type code 3 selects the integer path and 4 the float path. For any other code, only the
		// integer grids are transformed and the node's data is not replaced.
		int num = node.__n39a356013d11794ce5684f0a();
		for (int i = 0; i < btzf; i++)
		{
			ijp.btzm(btyt[i], node);
			ijp.btzm(btyu[i], node);
			ijp.btzm(btyr[i], node);
			ijp.btzm(btys[i], node);
			btyr[i] = (IntPixelGrid)btzg.ApplyTransform(btyr[i], i);
			if (num == 4)
				btys[i] = (FloatMatrix)btzg.ApplyTransform(btys[i], i);
		}
		if (num == 3)
		{
			if (btzf == 1)
			{
				// With one component, the processed grid is used as output, and the node takes its
				// position fields from it.
				btyt[component] = btyr[component];
				node.bxqr = btyr[component].bxqr;
				node.bxqs = btyr[component].bxqs;
			}
			else
			{
				// Conversion needs all three processed components, so it runs after the loop, on
				// every call, whichever component was requested.
				btyt = ConvertToRgb(btyr);
			}
			node.bxqt = btyr[component].bxqt;
			node.__n98b8b72b63a24aafb3eecebc(btyt[component].GetData());
		}
		if (num == 4)
		{
			if (btzf == 1)
			{
				btyu[component] = btys[component];
				node.bxqr = btys[component].bxqr;
				node.bxqs = btys[component].bxqs;
			}
			else
			{
				btyu = ConvertToRgb(btys);
			}
			node.bxqt = btys[component].bxqt;
			node.__n98b8b72b63a24aafb3eecebc(btyu[component].GetValues());
		}
		// Converted arrays are filled from index 0, so the node's starting field is reset to 0 in
		// the three-component case.
		if (btzf != 1)
		{
			node.bxqr = 0;
			node.bxqs = node.bxqp;
		}
		return node;
	}

	public override ContentNode Process(ContentNode node, int component)
	{
		return ApplyTransform(node, component);
	}

	private static FloatMatrix[] ConvertToRgb(FloatMatrix[] components)
	{
		// Exactly three planes are required, one each for Y, Cb and Cr.
		if (components.Length != 3)
		{
			throw new ArgumentException(StringTable.bvwc(-1060765364));
		}
		// The output size comes from the first plane's dimensions; the other planes are assumed to
		// be at least as large.
		int num = components[0].bxqq * components[0].bxqp;
		FloatMatrix[] array = new FloatMatrix[3];
		float[][] array2 = new float[3][];
		float[][] array3 = new float[3][];
		for (int i = 0; i < 3; i++)
		{
			array3[i] = components[i].__nb7d76c53544832ddfe42b502();
			array[i] = new FloatMatrix();
			ijp.btzm(array[i], components[i]);
			array[i].bxqr = components[i].bxqr;
			array2[i] = new float[num];
			array[i].SetValues(array2[i]);
		}
		for (int j = 0; j < num; j++)
		{
			// Each source plane is read from its own starting offset, while the output is written
			// from index 0.
			array2[0][j] = YToR * array3[0][components[0].bxqr + j] + CbToR * array3[1][components[1].bxqr + j] + CrToR * array3[2][components[2].bxqr + j];
			array2[1][j] = YToG * array3[0][components[0].bxqr + j] + CbToG * array3[1][components[1].bxqr + j] + CrToG * array3[2][components[2].bxqr + j];
			array2[2][j] = YToB * array3[0][components[0].bxqr + j] + CbToB * array3[1][components[1].bxqr + j] + CrToB * array3[2][components[2].bxqr + j];
		}
		return array;
	}

	private static IntPixelGrid[] ConvertToRgb(IntPixelGrid[] components)
	{
		if (components.Length != 3)
		{
			throw new ArgumentException(StringTable.bvwc(-1060765364));
		}
		int num = components[0].bxqq * components[0].bxqp;
		IntPixelGrid[] array = new IntPixelGrid[3];
		int[][] array2 = new int[3][];
		int[][] array3 = new int[3][];
		for (int i = 0; i < 3; i++)
		{
			array3[i] = components[i].GetPixels();
			array[i] = new IntPixelGrid();
			ijp.btzm(array[i], components[i]);
			array[i].bxqr = components[i].bxqr;
			array2[i] = new int[num];
			array[i].SetData(array2[i]);
		}
		for (int j = 0; j < num; j++)
		{
			// The sums are truncated toward zero. For example, Y 100, Cb 0, Cr 10 gives R 114.02 →
			// 114, G 92.8586 → 92 and B 100.
			array2[0][j] = (int)(YToR * array3[0][components[0].bxqr + j] + CbToR * array3[1][components[1].bxqr + j] + CrToR * array3[2][components[2].bxqr + j]);
			array2[1][j] = (int)(YToG * array3[0][components[0].bxqr + j] + CbToG * array3[1][components[1].bxqr + j] + CrToG * array3[2][components[2].bxqr + j]);
			array2[2][j] = (int)(YToB * array3[0][components[0].bxqr + j] + CbToB * array3[1][components[1].bxqr + j] + CrToB * array3[2][components[2].bxqr + j]);
		}
		return array;
	}

	public override string ToString()
	{
		// Lists the component count, then each component's capacity and span as reported by the
		// wrapped processor.
		StringBuilder stringBuilder = new StringBuilder(StringTable.bvwc(-1060761899)).Append(Convert.ToString(btzf));
		StringBuilder stringBuilder2 = new StringBuilder();
		for (int i = 0; i < btzf; i++)
		{
			stringBuilder2.Append(StringTable.bvwc(-1060752627)).Append(StringTable.bvwc(-1060761661)).Append(Convert.ToString(i))
				.Append(StringTable.bvwc(-1060761812))
				.Append(btzg.GetCapacity(i))
				.Append(StringTable.bvwc(-1060706604))
				.Append(btzg.GetSpan(i))
				.Append(')')
				.Append(ijp.btyq);
		}
		StringBuilder stringBuilder3 = new StringBuilder(StringTable.bvwc(-1060765353));
		stringBuilder3.Append(stringBuilder).Append(ijp.btyq);
		stringBuilder3.Append(stringBuilder2).Append(StringTable.bvwc(-1060752627));
		return stringBuilder3.Append(']').ToString();
	}
}
