internal sealed class EntityStateBuilder : StatefulBuilderBase<InputContext, FrameState, UpdateArgs> {
    public EntityStateBuilder() {
    }

    public override FlagCollection CreateFlags() {
        FlagCollection flags = new FlagCollection();
        flags.Add(GetContext().IsEnabled() ? FlagValue.On : FlagValue.Off);
        return flags;
    }

    public override void BuildState(DataSource source, UpdateArgs args) {
        FrameState state = new FrameState(GetContext());
        state.GetFlags().Add(GetContext().IsEnabled() ? FlagValue.On : FlagValue.Off);
        state.GetFlags().Add(new RangeItem(source.GetPosition(), source.GetPosition(), ValueKind.None, ValueKind.None));
        PushState(state);
    }

    public override void OnDetached() {
    }
}
