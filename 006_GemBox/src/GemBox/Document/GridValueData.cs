/*
 * Holds jagged int indices and float weights; GetKind reports Markers.adhs.
 */
namespace GemBox.Document
{
	internal sealed class GridValueData : DataBase
	{
		public int[][]
			indices;
		public float[][] weights;

		[System.Runtime.CompilerServices.SpecialName]
		public override int GetKind()
		{
			return Markers.adhs;
		}
	}
}
