// See https://github.com/adobe-type-tools/cmap-resources for more details.
internal enum CMapEncoding : int
{
    /// <summary>
    /// Unknown is the zero value, so a default CMapEncoding is Unknown. Its FieldName carries null
    /// instead of a CMap name. Members take implicit values in declaration order, so inserting or
    /// reordering a member shifts the integer of every member after it. That matters wherever these
    /// values are cast or stored as numbers.
    /// </summary>
    [FieldName(null, false)]
    Unknown,

    /// <summary>
    /// Each member after Unknown has a FieldName giving the CMap name as written, hyphens included,
    /// because a C# identifier cannot hold them. Every member except Identity_H and Identity_V also
    /// carries a CMapResource naming the embedded zip archive and the path of the CMap entry inside
    /// it, plus a CidCollection. The archive folder can name a different collection supplement than
    /// CidCollection: GB-EUC-H is read from Adobe-GB1-5/CMap but tagged Adobe-GB1-0.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-H")]
    [CidCollection("Adobe-GB1-0")]
    [FieldName("GB-EUC-H", false)]
    GB_EUC_H,

    /// <summary>
    /// Members come in H and V pairs that share a folder and a collection and differ only in the
    /// suffix. In Adobe CMap naming, that suffix marks horizontal or vertical writing mode.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-V")]
    [CidCollection("Adobe-GB1-0")]
    [FieldName("GB-EUC-V", false)]
    GB_EUC_V,

    /// <summary>
    /// This uses the single-argument CidCollection form, which gives one collection name.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-H")]
    [CidCollection("Adobe-GB1-0")]
    [FieldName("GBpc-EUC-H", false)]
    GBpc_EUC_H,

    /// <summary>
    /// GBpc_EUC_V uses the four-argument CidCollection form, with null in the first slot, while its
    /// H partner uses the single-argument form. The two forms therefore coexist within one pair,
    /// and code reading the attribute has to handle both.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-V")]
    [CidCollection(null, "Adobe-GB1-0", "Adobe-GB1-0", "Adobe-GB1-0")]
    [FieldName("GBpc-EUC-V", false)]
    GBpc_EUC_V,

    /// <summary>
    /// The first slot is null and the other three name the same collection, Adobe-GB1-2.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-H")]
    [CidCollection(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
    [FieldName("GBK-EUC-H", false)]
    GBK_EUC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-V")]
    [CidCollection(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
    [FieldName("GBK-EUC-V", false)]
    GBK_EUC_V,

    /// <summary>
    /// Here the first two slots are null, and only the last two name Adobe-GB1-2.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-H")]
    [CidCollection(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
    [FieldName("GBKp-EUC-H", false)]
    GBKp_EUC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-V")]
    [CidCollection(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
    [FieldName("GBKp-EUC-V", false)]
    GBKp_EUC_V,

    // See https://en.wikipedia.org/wiki/GBK_(character_encoding)
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-H")]
    [CidCollection(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
    [FieldName("GBK2K-H", false)]
    GBK2K_H,

    /// <summary>
    /// This matches GBK2K_H: two leading nulls, then Adobe-GB1-4 twice.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-V")]
    [CidCollection(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
    [FieldName("GBK2K-V", false)]
    GBK2K_V,

    /// <summary>
    /// The slots are not always equal. Here the second slot holds Adobe-GB1-2 while the third and
    /// fourth hold Adobe-GB1-4, so which slot is read changes the collection that results.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-H")]
    [CidCollection(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
    [FieldName("UniGB-UCS2-H", false)]
    UniGB_UCS2_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-V")]
    [CidCollection(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
    [FieldName("UniGB-UCS2-V", false)]
    UniGB_UCS2_V,

    /// <summary>
    /// Only the fourth slot is set. The first three are null, so any lookup through an earlier slot
    /// finds no collection for this member.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-H")]
    [CidCollection(null, null, null, "Adobe-GB1-4")]
    [FieldName("UniGB-UTF16-H", false)]
    UniGB_UTF16_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-V")]
    [CidCollection(null, null, null, "Adobe-GB1-4")]
    [FieldName("UniGB-UTF16-V", false)]
    UniGB_UTF16_V,

    /// <summary>
    /// The Big Five family is read from the Adobe-CNS1-7 folder but tagged with Adobe-CNS1-0.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-H")]
    [CidCollection("Adobe-CNS1-0")]
    [FieldName("B5pc-H", false)]
    B5pc_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-V")]
    [CidCollection("Adobe-CNS1-0")]
    [FieldName("B5pc-V", false)]
    B5pc_V,

    // See https://en.wikipedia.org/wiki/HK-GCCS
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-H")]
    [CidCollection(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
    [FieldName("HKscs-B5-H", false)]
    HKscs_B5_H,

    /// <summary>
    /// Only the last two slots are set, both to Adobe-CNS1-3, as for HKscs_B5_H.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-V")]
    [CidCollection(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
    [FieldName("HKscs-B5-V", false)]
    HKscs_B5_V,

    // ETen's extended B5
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-H")]
    [CidCollection("Adobe-CNS1-0")]
    [FieldName("ETen-B5-H", false)]
    ETen_B5_H,

    /// <summary>
    /// This uses the single-argument Adobe-CNS1-0 form, like its ETen_B5_H partner.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-V")]
    [CidCollection("Adobe-CNS1-0")]
    [FieldName("ETen-B5-V", false)]
    ETen_B5_V,

    /// <summary>
    /// The ETenms pair uses the four-slot form with a leading null, while the ETen pair above uses
    /// the single-argument form for the same collection.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-H")]
    [CidCollection(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
    [FieldName("ETenms-B5-H", false)]
    ETenms_B5_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-V")]
    [CidCollection(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
    [FieldName("ETenms-B5-V", false)]
    ETenms_B5_V,

    /// <summary>
    /// Both CNS-EUC members use the single-argument form with Adobe-CNS1-0.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-H")]
    [CidCollection("Adobe-CNS1-0")]
    [FieldName("CNS-EUC-H", false)]
    CNS_EUC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-V")]
    [CidCollection("Adobe-CNS1-0")]
    [FieldName("CNS-EUC-V", false)]
    CNS_EUC_V,

    // See https://en.wikipedia.org/wiki/CNS_11643
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-H")]
    [CidCollection(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
    [FieldName("UniCNS-UCS2-H", false)]
    UniCNS_UCS2_H,

    /// <summary>
    /// The second slot holds Adobe-CNS1-0 and the last two hold Adobe-CNS1-3, the same spread as
    /// UniCNS_UCS2_H.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-V")]
    [CidCollection(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
    [FieldName("UniCNS-UCS2-V", false)]
    UniCNS_UCS2_V,

    /// <summary>
    /// Only the fourth slot is set, to Adobe-CNS1-4. That is one supplement above the UCS2 members'
    /// top value.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-H")]
    [CidCollection(null, null, null, "Adobe-CNS1-4")]
    [FieldName("UniCNS-UTF16-H", false)]
    UniCNS_UTF16_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-V")]
    [CidCollection(null, null, null, "Adobe-CNS1-4")]
    [FieldName("UniCNS-UTF16-V", false)]
    UniCNS_UTF16_V,

    /// <summary>
    /// CMap names that start with a digit get a leading underscore, because a C# identifier cannot
    /// begin with one. Enum ToString therefore yields _83pv_RKSJ_H, while FieldName keeps
    /// 83pv-RKSJ-H. This member has no V partner in the enum.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/83pv-RKSJ-H")]
    [CidCollection("Adobe-Japan1-1")]
    [FieldName("83pv-RKSJ-H", false)]
    _83pv_RKSJ_H,

    /// <summary>
    /// The Japanese members are read from the Adobe-Japan1-6 folder but tagged with lower
    /// supplements, here Adobe-Japan1-2.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-H")]
    [CidCollection("Adobe-Japan1-2")]
    [FieldName("90ms-RKSJ-H", false)]
    _90ms_RKSJ_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-V")]
    [CidCollection("Adobe-Japan1-2")]
    [FieldName("90ms-RKSJ-V", false)]
    _90ms_RKSJ_V,

    /// <summary>
    /// The last three slots all name Adobe-Japan1-2, and the first is null.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-H")]
    [CidCollection(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
    [FieldName("90msp-RKSJ-H", false)]
    _90msp_RKSJ_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-V")]
    [CidCollection(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
    [FieldName("90msp-RKSJ-V", false)]
    _90msp_RKSJ_V,

    /// <summary>
    /// Like _83pv_RKSJ_H, this has no V partner here and uses the single-argument Adobe-Japan1-1
    /// form.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90pv-RKSJ-H")]
    [CidCollection("Adobe-Japan1-1")]
    [FieldName("90pv-RKSJ-H", false)]
    _90pv_RKSJ_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-H")]
    [CidCollection("Adobe-Japan1-1")]
    [FieldName("Add-RKSJ-H", false)]
    Add_RKSJ_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-V")]
    [CidCollection("Adobe-Japan1-1")]
    [FieldName("Add-RKSJ-V", false)]
    Add_RKSJ_V,

    /// <summary>
    /// The EUC pair takes the four-slot form, with a leading null and Adobe-Japan1-1 in the rest.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-H")]
    [CidCollection(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
    [FieldName("EUC-H", false)]
    EUC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-V")]
    [CidCollection(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
    [FieldName("EUC-V", false)]
    EUC_V,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-H")]
    [CidCollection("Adobe-Japan1-2")]
    [FieldName("Ext-RKSJ-H", false)]
    Ext_RKSJ_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-V")]
    [CidCollection("Adobe-Japan1-2")]
    [FieldName("Ext-RKSJ-V", false)]
    Ext_RKSJ_V,

    /// <summary>
    /// The CMap names here are the bare letters H and V, so the enum names and the FieldName text
    /// coincide.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/H")]
    [CidCollection("Adobe-Japan1-1")]
    [FieldName("H", false)]
    H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/V")]
    [CidCollection("Adobe-Japan1-1")]
    [FieldName("V", false)]
    V,

    /// <summary>
    /// The slots span two supplements: Adobe-Japan1-2 in the second slot and Adobe-Japan1-4 in the
    /// last two.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-H")]
    [CidCollection(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
    [FieldName("UniJIS-UCS2-H", false)]
    UniJIS_UCS2_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-V")]
    [CidCollection(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
    [FieldName("UniJIS-UCS2-V", false)]
    UniJIS_UCS2_V,

    /// <summary>
    /// The HW variants carry the same CidCollection slots as the plain UniJIS-UCS2 pair.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-H")]
    [CidCollection(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
    [FieldName("UniJIS-UCS2-HW-H", false)]
    UniJIS_UCS2_HW_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-V")]
    [CidCollection(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
    [FieldName("UniJIS-UCS2-HW-V", false)]
    UniJIS_UCS2_HW_V,

    /// <summary>
    /// Unlike the GB and CNS UTF16 members, which set only the fourth slot, this uses the
    /// single-argument form with Adobe-Japan1-5.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-H")]
    [CidCollection("Adobe-Japan1-5")]
    [FieldName("UniJIS-UTF16-H", false)]
    UniJIS_UTF16_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-V")]
    [CidCollection("Adobe-Japan1-5")]
    [FieldName("UniJIS-UTF16-V", false)]
    UniJIS_UTF16_V,

    /// <summary>
    /// The Korean members are read from the Adobe-Korea1-2 folder.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-H")]
    [CidCollection("Adobe-Korea1-0")]
    [FieldName("KSC-EUC-H", false)]
    KSC_EUC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-V")]
    [CidCollection("Adobe-Korea1-0")]
    [FieldName("KSC-EUC-V", false)]
    KSC_EUC_V,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-H")]
    [CidCollection("Adobe-Korea1-1")]
    [FieldName("KSCms-UHC-H", false)]
    KSCms_UHC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-V")]
    [CidCollection("Adobe-Korea1-1")]
    [FieldName("KSCms-UHC-V", false)]
    KSCms_UHC_V,

    /// <summary>
    /// The HW pair takes the four-slot form, while the plain KSCms-UHC pair above uses the
    /// single-argument form for the same Adobe-Korea1-1.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-H")]
    [CidCollection(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
    [FieldName("KSCms-UHC-HW-H", false)]
    KSCms_UHC_HW_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-V")]
    [CidCollection(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
    [FieldName("KSCms-UHC-HW-V", false)]
    KSCms_UHC_HW_V,

    /// <summary>
    /// This has no V partner in the enum.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCpc-EUC-H")]
    [CidCollection("Adobe-Korea1-0")]
    [FieldName("KSCpc-EUC-H", false)]
    KSCpc_EUC_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-H")]
    [CidCollection(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
    [FieldName("UniKS-UCS2-H", false)]
    UniKS_UCS2_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-V")]
    [CidCollection(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
    [FieldName("UniKS-UCS2-V", false)]
    UniKS_UCS2_V,

    /// <summary>
    /// This uses the single-argument form with Adobe-Korea1-2, the same supplement as its archive
    /// folder.
    /// </summary>
    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-H")]
    [CidCollection("Adobe-Korea1-2")]
    [FieldName("UniKS-UTF16-H", false)]
    UniKS_UTF16_H,

    [CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-V")]
    [CidCollection("Adobe-Korea1-2")]
    [FieldName("UniKS-UTF16-V", false)]
    UniKS_UTF16_V,

    /// <summary>
    /// This has no CMapResource, so no archive entry backs it. In PDF, Identity-H is a predefined
    /// CMap that maps each two-byte code to the CID of equal value.
    /// </summary>
    [CidCollection("Adobe-Identity-0")]
    [FieldName("Identity-H", false)]
    Identity_H,

    /// <summary>
    /// As the last member, Identity_V has the highest implicit value.
    /// </summary>
    [CidCollection("Adobe-Identity-0")]
    [FieldName("Identity-V", false)]
    Identity_V
}
