/*
 * Exposes a fixed set of thirty names, each fetched from StringTable.bvwc by its numeric key when
 * the class is initialised and handed, with this class's type, to XmlNameTableExtensions.AsNames,
 * whose result is stored in Names. The keys are opaque; adding or changing a name means changing a
 * key in the array, whose order is the order passed to AsNames.
 */
using System.Collections.Generic;

static class ResourceNameTable
{
    public static readonly IEnumerable<string> Names = XmlNameTableExtensions.AsNames(typeof(ResourceNameTable), new string[]
    {
        StringTable.bvwc(-1060669654), StringTable.bvwc(-1060937209), StringTable.bvwc(-1060669479), StringTable.bvwc(-1060681574), StringTable.bvwc(-1060681495),
        StringTable.bvwc(-1060681473), StringTable.bvwc(-1060923800), StringTable.bvwc(-1060923780), StringTable.bvwc(-1060923816), StringTable.bvwc(-1060923509),
        StringTable.bvwc(-1060923792), StringTable.bvwc(-1060923479), StringTable.bvwc(-1060923412), StringTable.bvwc(-1060923836), StringTable.bvwc(-1060923423),
        StringTable.bvwc(-1060923439), StringTable.bvwc(-1060923878), StringTable.bvwc(-1060923407), StringTable.bvwc(-1060937192), StringTable.bvwc(-1060937109),
        StringTable.bvwc(-1060923588), StringTable.bvwc(-1060923628), StringTable.bvwc(-1060923455), StringTable.bvwc(-1060923640), StringTable.bvwc(-1060937097),
        StringTable.bvwc(-1060923521), StringTable.bvwc(-1060937148), StringTable.bvwc(-1060681523), StringTable.bvwc(-1060923462), StringTable.bvwc(-1060923577)
    });
}
