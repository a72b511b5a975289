/*
 * Bundles the shape and action into a jkc and hands it to the scope.
 */
using System;

internal static class ElementExtensions
{
	public static esy ApplyWithAction(this esy scope, IShape shape, Action<esy> action)
	{
		return scope.__n7b9c4d3b752461507b591f89(new jkc(cbd.adft(scope), shape, action));
	}
}
