namespace GemBox.Spreadsheet
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using GemBox.Collections;

	/// <summary>
	/// Represents a strongly typed list of <see cref="ExcelEmbeddedObject">ExcelEmbeddedObject</see> elements that can be accessed by index and have the methods for manipulating that list.
	/// </summary>
	[DebuggerTypeProxy(typeof(CollectionDebugView<ExcelEmbeddedObject>))]
	[DebuggerDisplay("Count = {Count}")]
	public sealed class ExcelEmbeddedObjectCollection : ExcelDrawingCollection<ExcelEmbeddedObject>
	{
		/// @private
		internal ExcelEmbeddedObjectCollection(ExcelWorksheet owner, IList<ExcelEmbeddedObject> items = null) :
			base(owner, items)
		{
		}

		/// @private
		internal ExcelEmbeddedObjectCollection(ExcelWorksheet newWorksheet, ExcelDrawingCollection<ExcelEmbeddedObject> other, IList<ExcelEmbeddedObject> items = null) :
			base(newWorksheet, other, items)
		{
		}

		/// <summary>
		/// Builds an object that shows the default icon as an EMF picture and adds it at the given
		/// position and size. It carries no link and no data yet, so each public Add must follow it
		/// with SetLink or SetData.
		/// </summary>
		private ExcelEmbeddedObject AddEmptyEmbeddedObject(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each call builds a new data source and picture from the shared default icon data.
			var addedDrawing = new ExcelEmbeddedObject() { Picture = new ExcelPicture(new EmbeddedObjectDataSource(ExcelEmbeddedObject.DefaultIconData), ExcelPictureFormat.Emf) };
			this.Add(addedDrawing, left, top, width, height, unit);
			return addedDrawing;
		}

		/// <summary>
		/// Adds a new <see cref="ExcelEmbeddedObject">ExcelEmbeddedObject</see> to the collection.
		/// </summary>
		/// <param name="path">The path to a file, which starts a drawing.</param>
		/// <param name="linked">The value indicating whether object is linked to a file becoming dynamic.</param>
		/// <param name="left">The distance from drawing left border to worksheet <c>A</c> column left border, in respect to the <paramref name="unit"/>.</param>
		/// <param name="top">The distance from drawing top border to worksheet <c>1</c> row top border, in respect to the <paramref name="unit"/>.</param>
		/// <param name="width">The drawing width, in respect to the <paramref name="unit"/>.</param>
		/// <param name="height">The drawing height, in respect to the <paramref name="unit"/>.</param>
		/// <param name="unit">The <see cref="LengthUnit">LengthUnit</see> value.</param>
		/// <param name="explicitContentType">The content type (a.k.a. MIME type) to force. For example, when the content is an image, use <c>image/jpeg</c> or <c>image/png</c>.</param>
		/// <returns>The added <see cref="ExcelEmbeddedObject">ExcelEmbeddedObject</see>.</returns>
		public ExcelEmbeddedObject Add(string path, bool linked, double left, double top, double width, double height, LengthUnit unit, string explicitContentType = null)
		{
			// The drawing joins the collection before the file is read or linked. If reading the
			// file throws, the object stays in the collection with only the icon picture.
			var addedDrawing = AddEmptyEmbeddedObject(left, top, width, height, unit);
			// A linked object stores just the path, so the file is not opened here and it need not
			// exist yet. An embedded object copies the file's contents into a new stream at this
			// point.
			if (linked)
				addedDrawing.SetLink(path, null, null);
			else
				addedDrawing.SetData(StreamCopier.ReadFileToStream(path), path, explicitContentType);
			return addedDrawing;
		}

		/// <summary>
		/// Adds a new <see cref="ExcelEmbeddedObject">ExcelEmbeddedObject</see> to the collection.
		/// </summary>
		/// <param name="stream">The <see cref="Stream">Stream</see> which starts a drawing.</param>
		/// <param name="originalPathOrFileName">The original file path.</param>
		/// <param name="left">The distance from drawing left border to worksheet <c>A</c> column left border, in respect to the <paramref name="unit"/>.</param>
		/// <param name="top">The distance from drawing top border to worksheet <c>1</c> row top border, in respect to the <paramref name="unit"/>.</param>
		/// <param name="width">The drawing width, in respect to the <paramref name="unit"/>.</param>
		/// <param name="height">The drawing height, in respect to the <paramref name="unit"/>.</param>
		/// <param name="unit">The <see cref="LengthUnit">LengthUnit</see> value.</param>
		/// <param name="explicitContentType">The content type (a.k.a. MIME type) to force. For example, when the content is an image, use <c>image/jpeg</c> or <c>image/png</c>.</param>
		/// <returns>The added <see cref="ExcelEmbeddedObject">ExcelEmbeddedObject</see>.</returns>
		public ExcelEmbeddedObject Add(Stream stream, string originalPathOrFileName, double left, double top, double width, double height, LengthUnit unit, string explicitContentType = null)
		{
			// The object is added before SetData runs. If the stream data is rejected, an
			// icon-only object is left in the collection.
			var addedDrawing = AddEmptyEmbeddedObject(left, top, width, height, unit);
			// The original path or file name goes with the data for its own use. It is never
			// opened as a file here, since the contents come only from the stream.
			addedDrawing.SetData(stream, originalPathOrFileName, explicitContentType);
			return addedDrawing;
		}
	}
}
