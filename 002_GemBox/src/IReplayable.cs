internal interface IReplayable : ImageSource3 {
    void Apply(DrawingContext3 context, PreciseRect bounds);
}
