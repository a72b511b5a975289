/*
 * Get and set pairs for a lock flag, a Uri location and byte content.
 */
using System;

namespace GemBox.Presentation;

interface IExternalResource
{
	bool IsLocked();

	void SetLocked(bool locked);

	Uri GetLocation();

	void SetLocation(Uri location);

	byte[] GetContent();

	void SetContent(byte[] content);
}
