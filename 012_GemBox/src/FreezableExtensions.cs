/*
 * Freezes a WPF Freezable in place when it allows it, and returns that same instance so calls can
 * be chained.
 */
using System.Windows;

internal static class FreezableExtensions
{
    public static TFreezable FreezeIfPossible<TFreezable>(this TFreezable freezable)
        where TFreezable : Freezable
    {
        if ((freezable is null) || freezable.IsFrozen)
            return freezable;
        
        if (freezable.CanFreeze)
            freezable.Freeze();
        
        return freezable;
    }
}
