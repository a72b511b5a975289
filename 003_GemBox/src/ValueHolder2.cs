/// <summary>
/// Keeps one LineData value tied to a DrawingContext. SetColor and SetFillColor both overwrite that
/// same value. ResolveValue hands it to EntryApplier by reference, which may replace the stored
/// value.
/// </summary>
internal class ValueHolder2 : IColorProperty, IShapeContainer {
	protected readonly DrawingContext context;
	protected LineData currentValue;

	internal ValueHolder2(DrawingContext drawingContext, LineData value = null) {
		context = drawingContext;
		// A null argument falls back to LineData.Default, so the value starts out non-null.
		currentValue = value ?? LineData.Default;
	}

	public LineData ResolveValue() {
		return EntryApplier.Resolve(this, ref currentValue);
	}

	DrawingContext IShapeContainer.GetContext() {
		return context;
	}

	LineData IColorProperty.GetColor() {
		return currentValue;
	}

	void IColorProperty.SetColor(LineData value) {
		currentValue = value;
	}

	void IColorProperty.SetFillColor(LineData value) {
		currentValue = value;
	}
}
