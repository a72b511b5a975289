/// <summary>
/// Extension overloads that wrap a predictor value in a new blu and pass it, with optional bounds,
/// to the same CacheBase method. The parameterless overload uses predictor 4.
/// </summary>
internal static class FilterExtensions {
    public static CacheBase WithPredictor(this CacheBase source) {
        return WithPredictor(source, 4);
    }

    public static CacheBase WithPredictor(this CacheBase source, int predictor) {
        return source.__n2c1966897f8ba97701981968(new blu(predictor));
    }

    public static CacheBase WithPredictor(this CacheBase source, int predictor, BoxRect bounds) {
        return source.__n2c1966897f8ba97701981968(new blu(predictor), bounds);
    }
}
