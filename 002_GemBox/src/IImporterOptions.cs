internal interface IImporterOptions {
    ImportResult Import(ImageCache cache, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken);
}
