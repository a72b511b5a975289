namespace GemBox.Presentation;

using System;

/// <summary>
/// Defines options for use when exporting a presentation contents to a PDF or an XPS format.
/// </summary>
public sealed class PaginatorOptions
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool updateTableColumnWidths;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool updateTableRowHeights;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool trimExcessTableCellSpans;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontSettings? fontSettings;
	/// <summary>
	/// The default rendering mode is whatever the internal render backend converts to.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private RenderingMode renderingMode = RenderingModeConverter.ToRenderingMode(RenderBackend.Internal);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool useAdvancedTextFormatting;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool reportsProgress;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EventHandler<OperationProgressChangedEventArgs>? progressChanged;

	/// <summary>
	/// Initialize a new instance of a <see cref="PaginatorOptions"/> class.
	/// </summary>
	public PaginatorOptions()
	{
	}

	/// <summary>
	/// Gets or sets a value indicating whether to update table 
	/// <see cref="Table.GridColumnCollection">Table.GridColumnCollection</see> width values 
	/// before the table is exported to a PDF or an XPS format.
	/// </summary>
	public bool UpdateTableColumnWidths { get => this.updateTableColumnWidths; set => this.updateTableColumnWidths = value; }

	/// <summary>
	/// Gets or sets a value indicating whether to update <see cref="TableRow.Height">TableRow.Height</see> values 
	/// before the table is exported to a PDF or an XPS format.
	/// </summary>
	public bool UpdateTableRowHeights { get => this.updateTableRowHeights; set => this.updateTableRowHeights = value; }

	/// <summary>
	/// Gets or sets a value indicating whether to trim <see cref="TableCell.GridSpan">TableCell.GridSpan</see> 
	/// or <see cref="TableCell.RowSpan">TableCell.RowSpan</see> values which are off limits for any columns or rows respectively 
	/// (or if the table is preceded/followed by <see cref="TableCell.IsHorizontalMerge"/> or <see cref="TableCell.IsVerticalMerge"/> 
	/// so that its effective span is beyond its parent table).
	/// </summary>
	public bool TrimExcessTableCellSpans { get => this.trimExcessTableCellSpans; set => this.trimExcessTableCellSpans = value; }

	/// <summary>
	/// Gets or sets additional font settings used during the presentation paginating process.
	/// </summary>
	public FontSettings? FontSettings { get => this.fontSettings; set => this.fontSettings = value; }

	/// <summary>
	/// Gets or sets a value indicating whether to use advanced text formatting during text paginating process.
	/// </summary>
	public bool UseAdvancedTextFormatting { get => this.useAdvancedTextFormatting; set => this.useAdvancedTextFormatting = value; }

	/// <summary>
	/// Gets or sets a value specifying the rendering mode used during presentation paginating process.
	/// </summary>
	public RenderingMode RenderingMode { get => this.renderingMode; set => this.renderingMode = value; }

	/// <summary>
	/// Progress reporting is switched on only from inside the library; there is no public setter.
	/// </summary>
	internal bool GetReportsProgress() => this.reportsProgress;

	internal void SetReportsProgress(bool value)
	{
		this.reportsProgress = value;
	}

	/// <summary>
	/// Occurs when there is a progress in paginating a presentation contents.
	/// Contains information about progress change, e.g., progress percentage and a <see cref="PagesContainersOperationState"/>.
	/// <para>
	/// If event is occurring because <see cref="PagesContainersOperationState.UpdatingTableColumnWidths"/> or
	/// <see cref="PagesContainersOperationState.UpdatingTableRowHeights"/> stages are reported, newly calculated value(s) can be accessed
	/// <see cref="OperationProgressChangedEventArgs.UserState">e.UserState</see> item with the key "Table"
	/// which will be <see cref="Table">Table</see> having <c>GridColumnCollection</c> or <c>Rows</c> update.
	/// </para>
	/// </summary>
	public event EventHandler<OperationProgressChangedEventArgs>? ProgressChanged
	{
		// Lock-free subscribe: if another thread replaced the handler list between the read and
		// the CompareExchange, the loop retries with the newer list, so concurrent subscriptions
		// are not lost.
		add
		{
			EventHandler<OperationProgressChangedEventArgs>? previous, current = this.progressChanged;
			do
			{
				previous = current;
				EventHandler<OperationProgressChangedEventArgs>? combined =
					(EventHandler<OperationProgressChangedEventArgs>?)Delegate.Combine(previous, value);
				current = System.Threading.Interlocked.CompareExchange(ref this.progressChanged, combined, previous);
			}
			while (current != previous);
		}
		// Unsubscribe uses the same retry loop. Removing a handler that was never added leaves the
		// list unchanged, because Delegate.Remove returns its source.
		remove
		{
			EventHandler<OperationProgressChangedEventArgs>? previous, current = this.progressChanged;
			do
			{
				previous = current;
				EventHandler<OperationProgressChangedEventArgs>? combined =
					(EventHandler<OperationProgressChangedEventArgs>?)Delegate.Remove(previous, value);
				current = System.Threading.Interlocked.CompareExchange(ref this.progressChanged, combined, previous);
			}
			while (current != previous);
		}
	}

	/// <summary>
	/// The tracker captures the handler list as it is now. Delegates are immutable, so handlers
	/// added or removed later do not reach this tracker.
	/// </summary>
	internal IProgressTracker CreateProgressTracker(PresentationDocument document)
	{
		var tracker = new ProgressTracker(this.progressChanged, document, document, 1);

		// Each slide counts as 64 progress units, so 10 slides give 640 total tasks, and an empty
		// presentation gives zero.
		const int Mult = 64;
		var totalTasks = document.Slides.Count*Mult;
		tracker.IncrementTotalTasks(totalTasks);

		return tracker;
	}
}
