/*
 * Declares a chain of OpenTypeFont values that gives a current font, lists all fonts, and adds or
 * inserts a font, each returning a chain.
 */
using System.Collections.Generic;

internal interface IValueChain
{
    OpenTypeFont Current();

    IEnumerable<OpenTypeFont> All();

    IValueChain Add(OpenTypeFont font);

    IValueChain Insert(OpenTypeFont font);
}
