/*
 * Works on package part names as plain strings. It splits a name into a base, a trailing run of
 * digits and an extension, checks that a name is a well-formed absolute path, and builds the
 * matching "_rels/….rels" name. It also converts relationship targets between relative and
 * absolute form by resolving them through System.Uri against a placeholder absolute base. Each
 * method stands alone and shares only that base URI.
 */
using System;
using System.Linq;

namespace GemBox.Packaging {

	internal static class PartNameHelper {
		
		/// <summary>
		/// System.Uri can only resolve relative references against an absolute URI, so every path
		/// is hung under this base. Only the path of each result is read back, so the scheme never
		/// reaches a caller.
		/// </summary>
		static readonly Uri _packageNamespace = new Uri("packagenamespace://", UriKind.Absolute);
		
		public static void GetIndexedPartInfo(string partName, out string baseName, out bool indexed, out string containerExtension) {
			
			// The digit scan starts just before the last dot, so digits inside the extension are
			// never counted. With no dot it starts at the end of the name.
			int fileExtensionDotIndex = partName.LastIndexOf('.');
			int containerExtensionStartIndex = (fileExtensionDotIndex < 0) ? partName.Length : fileExtensionDotIndex;
			int baseNameLength = 0;
			indexed = false;
			
			// Walks backwards over digits. For "/ppt/slides/slide12.xml" the scan passes over "2"
			// and "1", stops at "e", and gives baseName "/ppt/slides/slide", indexed true and
			// containerExtension ".xml". If every character before the dot is a digit,
			// baseNameLength stays 0 and baseName is empty.
			for (int i = containerExtensionStartIndex - 1; i >= 0; i--) {
				if (Char.IsDigit(partName[i]))
					indexed = true;
				else {
					baseNameLength = i + 1;
					break;
				}
			}
			
			baseName = partName.Substring(0, baseNameLength);
			// Unlike GetFileExtension, this keeps the leading dot.
			containerExtension = (fileExtensionDotIndex >= 0) ? partName.Substring(fileExtensionDotIndex) : String.Empty;
		}

		public static string GetFileExtension(string partName) {
			
			int index = partName.LastIndexOf('.');
			if (index >= 0)
				return partName.Substring(index + 1);
			
			return String.Empty;
		}
		
		/// <summary>
		/// A valid part name is absolute, has no trailing slash, no empty segment and no "." or ".."
		/// segment.
		/// </summary>
		public static bool IsValidPath(string partName) {
			
			if (String.IsNullOrEmpty(partName))
				return false;
			
			// Is absolute path?
			if (!partName.StartsWith("/", StringComparison.Ordinal))
				return false;
			// Ends with forward slash?
			else if (partName.EndsWith("/", StringComparison.Ordinal))
				return false;
			// Is relative path (has elements "." or ".." or "/" or "//")?
			else if (partName.Split('/').Skip(1).Any(s => String.IsNullOrEmpty(s) || s == "." || s == ".." || s.EndsWith("/", StringComparison.Ordinal)))
				return false;
			
			return true;
		}
		
		public static string MakeRelationshipPartName(string partName) {
			
			int index = partName.LastIndexOf('/');
			
			// For "/ppt/presentation.xml" this gives "/ppt/_rels/presentation.xml.rels", and for
			// "/" it gives "/_rels/.rels". With no slash, index is -1 and the result is
			// "_rels/<name>.rels".
			return partName.Substring(0, index + 1) + "_rels/" + (index < partName.Length - 1 ? partName.Substring(index + 1) : String.Empty) + ".rels";
		}
		
		public static string MakeAbsolutePath(string parentPartName, string relativePath) {
			
			if (relativePath.StartsWith("/", StringComparison.Ordinal))
				return relativePath;
			
			// For the root part the target is resolved directly. Otherwise the relative path
			// replaces the parent's last segment and ".." steps up. For example, parent
			// "/ppt/slides/slide1.xml" with "../media/image1.png" resolves to
			// "/ppt/media/image1.png".
			Uri parentUri = (parentPartName == "/") ? new Uri(_packageNamespace, new Uri(relativePath, UriKind.Relative)) : new Uri(new Uri(_packageNamespace, new Uri(parentPartName, UriKind.Relative)), new Uri(relativePath, UriKind.Relative));
			
			return new Uri(parentUri.AbsolutePath, UriKind.Relative).ToString();
		}
		
		public static string MakeRelativePath(string parentPartName, string absolutePath) {
			
			// Both names are placed under the same base so MakeRelativeUri can compare them.
			// Parent "/ppt/slides/slide1.xml" and target "/ppt/media/image1.png" give
			// "../media/image1.png".
			Uri parentUri = new Uri(_packageNamespace, new Uri(parentPartName, UriKind.Relative));
			Uri absoluteUri = new Uri(_packageNamespace, new Uri(absolutePath, UriKind.Relative));
			
			return parentUri.MakeRelativeUri(absoluteUri).ToString();
		}
	}
}
