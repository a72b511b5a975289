/*
 * Holds a geometry type and its data. Update hands the data and a caller-supplied state value to
 * an action.
 */
using System;
using GemBox.Presentation;

internal interface IShapeGeometry
{
	ShapeGeometryType ShapeType { get; set; }

	ShapeGeometryData GetValue();

	void SetValue(ShapeGeometryData value);

	void Update<T>(Action<ShapeGeometryData, T> action, T state);
}
