/*
 * Collects shape-type and shape strings in insertion order behind read-only enumerations, and
 * takes its relationships from the base class.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class PreservedVmlDrawingPart : PreservedPartBase
	{
		private readonly List<String> shapeTypes = new List<String>();
		private readonly List<String> shapes = new List<String>();

		public IEnumerable<String> ShapeTypes
		{
			get { return this.shapeTypes; }
		}

		public IEnumerable<String> Shapes
		{
			get { return this.shapes; }
		}



		public bool IsEmpty
		{
			// It is empty only when both lists and the inherited relationship list are empty;
			// added strings are not checked, so a null string still counts as content.
			get { return this.shapeTypes.Count == 0 && this.shapes.Count == 0 && base.HasRelationships == false; }
		}

		public void AddShapeType(String shapeType)
		{
			this.shapeTypes.Add(shapeType);
		}

		public void AddShape(String shape)
		{
			this.shapes.Add(shape);
		}
	}
}
