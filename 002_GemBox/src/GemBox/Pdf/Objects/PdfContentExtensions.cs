using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Provides extension methods for PDF content formats and encoded content strings.
/// </summary>
public static class PdfContentExtensions
{
	/// <summary>
	/// Tries to get the parameter value of this content format based on the specified key.
	/// </summary>
	/// <param name="format">The content format.</param>
	/// <param name="key">The key of the value to get.</param>
	/// <param name="value">
	/// When this method returns, contains the value associated with the specified key, if the key is found;
	/// otherwise, the return value of <see cref="PdfBasicObject.Null"/>.
	/// </param>
	/// <returns><c>true</c> if the key is recognized; otherwise, <c>false</c>.</returns>
	public static bool TryGetValue(this PdfContentFormat format, PdfName key, out PdfBasicObject? value)
	{
		Guard.ThrowIfNull(format, ResourceStrings.ResolveString(1898423297));
		Guard.ThrowIfNull(key, ResourceStrings.ResolveString(1898127597));

		// Only keys registered in HandlersByName are recognized; any other key leaves value as
		// Null and returns false.
		if (GraphicsStateExtensions.HandlersByName.TryGetValue(key, out var handler))
		{
			// The handler builds the value from the current state of the format each call; nothing
			// is stored under the key.
			value = handler.CreateObject(format);
			return true;
		}
		else
		{
			value = PdfBasicObject.Null;
			return false;
		}
	}
	/// <summary>
	/// Sets the parameter value of this content format based on the specified key.
	/// </summary>
	/// <param name="format">The content format.</param>
	/// <param name="key">The key of the value to set.</param>
	/// <param name="value">The value to set.</param>
	/// <returns><c>true</c> if the key is recognized; otherwise, <c>false</c>.</returns>
	public static bool SetValue(this PdfContentFormat format, PdfName key, PdfBasicObject? value)
	{
		Guard.ThrowIfNull(format, ResourceStrings.ResolveString(1898423297));
		Guard.ThrowIfNull(key, ResourceStrings.ResolveString(1898127597));

		// An unrecognized key returns false without touching the format.
		if (GraphicsStateExtensions.HandlersByName.TryGetValue(key, out var handler))
		{
			handler.SetValue(format, value);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Gets the string or array value of this text string.
	/// </summary>
	/// <param name="value">The PDF encoded content string.</param>
	public static PdfBasicObject? GetStringOrArray(this PdfEncodedContentString value)
	{
		var item = value.GetContent();
		// Arrays get MakeDeep before they are returned; every other object type is returned as
		// GetContent produced it.
		if (item.ObjectType == PdfBasicObjectType.Array)
			((PdfArray)item).MakeDeep();
		return item;
	}

	internal static PdfBasicObject? ResolveForContext(PdfBasicObject obj, IDocumentProvider provider)
	{
		Guard.ThrowIfNull(obj, ResourceStrings.ResolveString(1898425893));

		// Values are returned as is. Containers are passed to TryAttach for the provider's
		// document, whose bool result is ignored and whose out container is returned.
		if (obj.IsValue())
			return obj;

		PdfContentResource.TryAttach((PdfBasicContainer)obj, provider.GetDocument(), false, out var container);
		return container;
	}
}
