/// <summary>
/// Supplies a color space descriptor and imports from a pooled stream, taking a cancellation token.
/// </summary>
internal interface IAsyncResolver {
	ColorSpace3 GetDescriptor();
	ImportResult Import(PooledReadStream stream, System.Threading.CancellationToken cancellationToken);
}
