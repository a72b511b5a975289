/// <summary>Stream processor.</summary>
internal interface IStreamProcessor
{
	/// <summary>Reads the size.</summary>
	NonNegativeSize Read();

	/// <summary>Updates the transform.</summary>
	void Update(ref AffineTransform stack);

	/// <summary>Writes to the target.</summary>
	void Write(StreamTarget executableShapeList, in AffineTransform stack);
}
