/*
 * Gives access to an element collection.
 */
using GemBox.Document;
using System.Runtime.CompilerServices;

internal interface IElementCollectionProvider
{
	ElementCollection GetElements();
}
