/*
 * Classifies content objects as text, paths, images, forms, shadings, groups or marks.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum ContentKind3
{
	Text,
	Path,
	Image,
	Form,
	Shading,
	Group,
	Mark
}
