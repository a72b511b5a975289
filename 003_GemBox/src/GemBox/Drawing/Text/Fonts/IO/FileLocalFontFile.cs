/*
 * Serves fonts from the local file system. FileLocalFontFile opens, names and dates a single path,
 * while FileLocalFontFileContainer turns a file path or a folder path into FontFile objects,
 * keeping only files whose extensions FontSerializerProvider supports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal sealed class FileLocalFontFile : FontFile {
		
		private readonly string path;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri uri;
		
		internal FileLocalFontFile(string path) {
			this.path = path;
		}
		
		/// <summary>
		/// The Uri is built on first access and then reused; a relative path makes the Uri
		/// constructor throw.
		/// </summary>
		internal override Uri Uri => this.uri ?? (this.uri = new Uri(path, UriKind.Absolute));

		internal override string Extension => Path.GetExtension(path);
		
		internal override DateTime LastWriteTimeUtc => File.GetLastWriteTimeUtc(path);
		
		internal override Stream Open() {
			return File.OpenRead(path);
		}
		
	}
	
	internal sealed class FileLocalFontFileContainer : FontFileContainer {
		
		/// <summary>
		/// A supported file path yields that file alone; a folder path yields its supported files.
		/// As an iterator, this does no file-system work until it is enumerated, and it reads the
		/// folder again on each enumeration.
		/// </summary>
		internal static IEnumerable<FontFile> GetFontFiles(string path, SearchOption searchOption) {
			if(IsSupportedExtension(path))
				yield return new FileLocalFontFile(path);
			
			else if(FontUriHelper.IsFolderLocalPath(path)) {
				var filePaths = Directory.GetFiles(path, "*", searchOption);
				
				foreach(var filePath in filePaths) {
					if(IsSupportedExtension(filePath))
						yield return new FileLocalFontFile(filePath);
				}
			}
		}
		
		/// <summary>
		/// Only the folder's top level is searched. Because the sequence is lazy, each enumeration
		/// of the returned FontDirectory lists the folder again.
		/// </summary>
		internal override FontDirectory GetFiles(string path) {
			return new FontDirectory(new Uri(path, UriKind.Absolute), GetFontFiles(path, SearchOption.TopDirectoryOnly));
		}

		/// <summary>
		/// Returns null, rather than throwing, for an unsupported extension or a file that does not
		/// exist.
		/// </summary>
		internal override FontFile GetFile(string path) {
			if(!IsSupportedExtension(path) || !File.Exists(path))
				return null;
			
			return new FileLocalFontFile(path);
		}
		
	}
	
}
