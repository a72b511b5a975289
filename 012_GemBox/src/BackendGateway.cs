/// <summary>
/// Forwards frame creation and value conversion to one shared factory, which SetBackend must
/// install before CreateFrame is called.
/// </summary>
internal static class BackendGateway {
    private static IImageFactory backend;

    public static void SetBackend(IImageFactory factory) {
        backend = factory;
    }

    internal static ResolverBase CreateFrame(int width, int height, byte[] data) {
        return backend.CreateImage(width, height, data);
    }

    internal static ChannelLayout TryResolve(object value) {
        try {
            return backend.Convert(value);
        } catch {
            return null;
        }
    }
}
