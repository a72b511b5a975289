/*
 * Reads, creates and replaces the RenderSettings stored under the typeof(RenderSettings) key in
 * the object dictionary of a cache or of a render context. Configure gets the current settings
 * through GetOrAdd, lets the caller change them, then writes that instance back. A cache without
 * its own entry therefore ends up holding the same object its context holds.
 */
using System;

internal static class ContextExtensions {
    public static CacheBase Configure(this CacheBase cache, Action<RenderSettings> action) {
        RenderSettings settings = GetOrAdd(cache).GetValue();
        action.Invoke(settings);
        cache.__n010f19bfa3fda558ba792066()[typeof(RenderSettings)] = settings;
        return cache;
    }
    public static void Configure(this RenderContext2 context, Action<RenderSettings> action) {
        RenderSettings settings = GetOrAdd(context).GetValue();
        action.Invoke(settings);
        context.bgws()[typeof(RenderSettings)] = settings;
    }

    public static CacheBase Assign(this CacheBase cache, RenderSettings settings) {
        cache.__n010f19bfa3fda558ba792066()[typeof(RenderSettings)] = settings;
        return cache;
    }
    public static void Assign(this RenderContext2 context, RenderSettings settings) {
        context.bgws()[typeof(RenderSettings)] = settings;
    }

    public static RenderSettings GetOrAdd(this CacheBase cache) {
        if (cache.__n010f19bfa3fda558ba792066().TryGetValue(typeof(RenderSettings), out object data)) {
            if (data is RenderSettings settings) {
                return settings;
            }
        }
        // Falls back to the context returned by __nc034d79ab9dc7a01aa3349a4 and writes nothing to
        // the cache's own dictionary; only Configure or Assign store an entry there.
        return GetOrAdd(cache.__nc034d79ab9dc7a01aa3349a4());
    }

    public static RenderSettings GetOrAdd(this RenderContext2 context) {
        if (context.bgws().TryGetValue(typeof(RenderSettings), out object data)) {
            if (data is RenderSettings settings) {
                return settings;
            }
        }
        // A missing entry, or one that is not a RenderSettings, is replaced by default settings,
        // so later calls return this same instance.
        RenderSettings settings2 = new RenderSettings();
        context.bgws()[typeof(RenderSettings)] = settings2;
        return settings2;
    }
}
