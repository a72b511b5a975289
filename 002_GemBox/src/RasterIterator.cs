/// <summary>
/// Base for passes over an ArrayStorage raster. Execute gets the area from TransformBack(null) on
/// the raster as IDrawingMetrics, with Y as row count and X as column count. For each cell, row by
/// row, it calls SetValueAt(column, row) and then Process(). The finalizer calls Release.
/// </summary>
internal abstract class RasterIterator
{
#region Fields

	protected internal ArrayStorage raster;
	protected internal int width;
	protected internal int height;
#endregion

#region Methods

	public abstract void Begin();
	public abstract void Release();
	public abstract void Process();
	public abstract void Process(int startBitPosition, int endBitPosition, int startIndex, int endIndex);
#endregion
	#region Destructor-or-Dispose
	~RasterIterator()
	{
		this.Release();
	}
#endregion

#region PublicMethods

	public virtual void Execute()
	{
		var area = ((IDrawingMetrics)this.raster).TransformBack(null);

		for (var pageRow = 0; pageRow < area.Y; pageRow++) {
			for (var pageColumn = 0; pageColumn < area.X; pageColumn++) {
				this.raster.SetValueAt(pageColumn, pageRow);
				this.Process();
			}
		}
	}
#endregion
}
