/*
 * Abstract base joining fwh with the ImportResult, IDisposable and IPropertyBagSource contracts,
 * declaring no members of its own.
 */
using System;

internal abstract class ImageCore : fwh, ImportResult, IDisposable, IPropertyBagSource {
}
