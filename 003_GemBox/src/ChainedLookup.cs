/*
 * Read-only lookup that layers a list of style overrides over a fallback holder. A value comes
 * from the first override whose selector yields non-null, and from the fallback otherwise. The
 * null state and appearance come only from the fallback, and both setters throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;

internal sealed class ChainedLookup<T> : IHolder<T>, IAnnotationHolder where T : EquatableBase<T>
{
    private readonly IHolder<T> fallback;
    private readonly List<StyleOverrides> styles;
    private readonly Func<StyleOverrides, T> selector;


    public ChainedLookup(List<StyleOverrides> styles, Func<StyleOverrides, T> selector, IHolder<T> fallback)
    {
        this.styles = styles;
        this.selector = selector;
        this.fallback = fallback;
    }


    public bool IsNull()
    {
        return this.fallback.IsNull();
    }


    public SpreadsheetColorScheme GetAppearance()
    {
        return this.fallback.GetAppearance();
    }


    /// <summary>
    /// Walks the styles in list order and skips null entries; for [null, A giving null, B giving x]
    /// it returns x without asking the fallback.
    /// </summary>
    public T GetValue()
    {
        foreach (StyleOverrides current in this.styles)
        {
            if (current == null)
            {
                continue;
            }

            T value = this.selector(current);

            if (value != null)
            {
                return value;
            }
        }

        return this.fallback.GetValue();
    }


    public void SetValue(T value)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535163125));
    }


    /// <summary>
    /// Unlike GetValue, an override counts only when the converter's result is also non-null;
    /// otherwise the search goes on and finally asks the fallback to convert.
    /// </summary>
    public TValue GetConverted<TValue>(Converter<T, TValue> converted)
    {
        foreach (StyleOverrides current in this.styles)
        {
            if (current == null)
            {
                continue;
            }

            T value = this.selector(current);

            if (value != null)
            {
                TValue tValue = converted(value);

                if (tValue != null)
                {
                    return tValue;
                }
            }
        }

        return this.fallback.GetConverted(converted);
    }


    public void SetValue(Action<T> action)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535163125));
    }
}
