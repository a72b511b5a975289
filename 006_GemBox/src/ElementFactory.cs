/*
 * Base for factories that report the type they produce and build a ConvertedValue from a
 * DataSource2.
 */
using System;

internal abstract class ElementFactory
{
    public abstract Type TargetType();

    public abstract ConvertedValue Create(DataSource2 source);
}
