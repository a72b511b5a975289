/// <summary>
/// Handle factory whose annotation for a document object is that object when it is a
/// CanvasRecorder, and null otherwise.
/// </summary>
internal sealed class DrmHandleFactory : HandleFactoryBase
{
	public DrmHandleFactory() : base(null, false, false)
	{
	}

	protected override DrawingContext2 GetAnnotation(object documentObject)
	{
		var recorder = documentObject as CanvasRecorder;
		if (recorder is not null)
		{
			return recorder;
		}

		return null;
	}
}
