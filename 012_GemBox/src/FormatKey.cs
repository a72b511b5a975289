/*
 * Format descriptor giving a display name, a description, file extensions and MIME types.
 */
using System.Collections.Generic;

internal interface FormatKey
{
    string GetDisplayName();

    string GetDescription();

    IEnumerable<string> GetFileExtensions();

    IEnumerable<string> GetMimeTypes();
}
