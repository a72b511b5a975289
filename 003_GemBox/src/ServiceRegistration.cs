/// <summary>
/// Registers, on the configuration's storage, an ImageEncoder2 serializer wrapper and an
/// ImageDecoder2 deserializer wrapper under one format name, then an ImageSerializer.
/// </summary>
internal sealed class ServiceRegistration : ComponentRegistrarBase
{
    #region Constructors

    public ServiceRegistration()
    {
    }

    #endregion

    #region Methods

    public void RegisterServices(Configuration kernel)
    {
        kernel.Storage().SetSerializerWrapper(FormatNames.Name(), new ImageEncoder2());
        kernel.Storage().SetDeserializerWrapper(FormatNames.Name(), new ImageDecoder2());
        kernel.Storage().SetSerializer(new ImageSerializer());
    }

    #endregion
}
