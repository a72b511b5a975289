/*
 * Base for fonts that exposes a backing font file and its location, and writes the font either to
 * a caller's stream or to a path whose extension is changed to match the font's format.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Drawing.Text.Fonts.IO;

namespace GemBox.Drawing.Text.Fonts
{
	internal abstract class Font
	{
		#region Internal

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected abstract FontFile FileCore { get; }

		public FontFile File => this.FileCore;

		public virtual bool IsCollection => false;

		public virtual bool IsGlyph => false;

		/// <summary>
		/// Null when no file is present, in which case ToString falls back to the default type
		/// name.
		/// </summary>
		public virtual Uri FontUri => this.File?.Uri;

		public abstract FontFormat Format { get; }

		public void Save(string path)
		{
			// An unmapped format keeps the path's own extension: a TrueType font saved as "a.bin"
			// goes to "a.ttf", while an unlisted format stays "a.bin".
			using (var fileStream = System.IO.File.Create(Path.ChangeExtension(path, GetFileExtension(this.Format) ?? Path.GetExtension(path))))
				this.Save(fileStream);
		}

		public abstract void Save(Stream fileStream);

		#endregion

		#region Methods

		public sealed override string ToString() =>
			this.FontUri?.ToString() ?? base.ToString();

		private static string GetFileExtension(FontFormat fontFormat)
		{
			switch (fontFormat)
			{
				case FontFormat.CompositeFamily:
					return ".CompositeFont";

				case FontFormat.OpenType:
					return ".otf";

				case FontFormat.TrueTypeOpenCollection:
					return ".ttc";

				case FontFormat.TrueType:
				case FontFormat.Bitmap:
				case FontFormat.BitmapApple:
					return ".ttf";

				default:
					return null;
			}
		}

		#endregion
	}
}
