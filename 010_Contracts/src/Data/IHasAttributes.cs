/*
 * Import target that also exposes a settable list of attribute entries.
 */
using System.Collections.Generic;

namespace Contracts.Data
{
    public interface IHasAttributes : IImportTarget
    {
        List<AttributeInfo> attributes { get; set; }
    }
}
