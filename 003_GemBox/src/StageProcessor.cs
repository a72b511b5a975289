/// <summary>
/// Runs a stage over a RenderContext using a new ExecutionPolicy. Each run builds a fresh
/// StageRunner from the context's allocator and options, and passes it the arguments and stage
/// settings.
/// </summary>
sealed class StageProcessor : StageBase<RenderContext> {
  public StageProcessor(RenderContext context): base(context, new ExecutionPolicy()) { }

  protected override void ProcessFrame(ExecutionFrame frame, SegmentScope scope, ProgressInfo progress, RunOptions options, bool flag) { }

  protected override void RunStage(CommandArgs args, ExecutionFrame frame, SegmentScope scope) {
    new StageRunner(GetContext().GetAllocator(), frame, GetContext().GetOptions())
      .Run(args, GetSettings());
  }
}
