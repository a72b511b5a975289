#pragma warning disable CS0108
#nullable enable

internal interface ServiceRegistrarBase {
void Apply(RenderContext2 p0);
}
