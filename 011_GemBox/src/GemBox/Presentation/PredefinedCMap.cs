/*
 * Enumerates predefined PDF CMaps, attaching to each member its CMap name through CMapInfo, its
 * ordering strings through CMapOrdering and, for every member except Unknown, Identity_H and
 * Identity_V, an entry inside the GemBox.Pdf.Resources.cmap-resources-master.zip resource through
 * CMapResource. The enum has no logic; all lookup data lives in the attributes. Members get
 * implicit values from zero in declaration order, so inserting or reordering a member shifts every
 * later value. Entries are grouped by the Adobe-GB1, Adobe-CNS1, Adobe-Japan1 and Adobe-Korea1
 * folders they read from, with the Identity pair last.
 */
namespace GemBox.Presentation;

/// <summary>
/// Member names are the CMap names with each hyphen changed to an underscore and, where the name
/// starts with a digit, a leading underscore added, because C# identifiers allow neither; the real
/// name must be read from CMapInfo, not from the member name.
/// </summary>
enum PredefinedCMap
{
	/// <summary>
	/// Unknown is the zero, default value; its CMapInfo name is null and it has neither ordering
	/// nor resource, so it names no CMap. The second CMapInfo argument is false on every member of
	/// this enum.
	/// </summary>
	[CMapInfo(null, false)]
	Unknown,
	/// <summary>
	/// Most names come in pairs ending -H and -V, the horizontal and vertical writing forms of one
	/// CMap. Every GB entry reads its file from the Adobe-GB1-5 folder of the zip, whatever
	/// supplement its ordering names; this pair uses the single-argument CMapOrdering form with
	/// Adobe-GB1-0.
	/// </summary>
	[CMapInfo("GB-EUC-H", false), CMapOrdering("Adobe-GB1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-H")]
	GB_EUC_H,
	[CMapInfo("GB-EUC-V", false), CMapOrdering("Adobe-GB1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-V")]
	GB_EUC_V,
	[CMapInfo("GBpc-EUC-H", false), CMapOrdering("Adobe-GB1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-H")]
	GBpc_EUC_H,
	/// <summary>
	/// CMapOrdering also takes four positional arguments; here the first is null and the other
	/// three repeat Adobe-GB1-0. GBpc_EUC_V uses this four-argument form while its partner
	/// GBpc_EUC_H uses the single-argument form, so the pair is not written alike.
	/// </summary>
	[CMapInfo("GBpc-EUC-V", false), CMapOrdering(null, "Adobe-GB1-0", "Adobe-GB1-0", "Adobe-GB1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-V")]
	GBpc_EUC_V,
	/// <summary>
	/// The GBK pair follows the same pattern, a null first slot and Adobe-GB1-2 in the remaining
	/// three.
	/// </summary>
	[CMapInfo("GBK-EUC-H", false), CMapOrdering(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-H")]
	GBK_EUC_H,
	[CMapInfo("GBK-EUC-V", false), CMapOrdering(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-V")]
	GBK_EUC_V,
	/// <summary>
	/// The GBKp pair leaves the first two slots null, so only the last two carry Adobe-GB1-2; the
	/// GBK2K pair below keeps that shape with Adobe-GB1-4.
	/// </summary>
	[CMapInfo("GBKp-EUC-H", false), CMapOrdering(null, null, "Adobe-GB1-2", "Adobe-GB1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-H")]
	GBKp_EUC_H,
	[CMapInfo("GBKp-EUC-V", false), CMapOrdering(null, null, "Adobe-GB1-2", "Adobe-GB1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-V")]
	GBKp_EUC_V,
	[CMapInfo("GBK2K-H", false), CMapOrdering(null, null, "Adobe-GB1-4", "Adobe-GB1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-H")]
	GBK2K_H,
	[CMapInfo("GBK2K-V", false), CMapOrdering(null, null, "Adobe-GB1-4", "Adobe-GB1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-V")]
	GBK2K_V,
	/// <summary>
	/// The UCS2 pair mixes values across slots: null, then Adobe-GB1-2, then Adobe-GB1-4 twice.
	/// UniCNS_UCS2 and UniJIS_UCS2 further down follow the same shape with their own supplements.
	/// </summary>
	[CMapInfo("UniGB-UCS2-H", false), CMapOrdering(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-H")]
	UniGB_UCS2_H,
	[CMapInfo("UniGB-UCS2-V", false), CMapOrdering(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-V")]
	UniGB_UCS2_V,
	/// <summary>
	/// The UTF16 pair fills only the fourth slot, with Adobe-GB1-4, and leaves the first three
	/// null.
	/// </summary>
	[CMapInfo("UniGB-UTF16-H", false), CMapOrdering(null, null, null, "Adobe-GB1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-H")]
	UniGB_UTF16_H,
	[CMapInfo("UniGB-UTF16-V", false), CMapOrdering(null, null, null, "Adobe-GB1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-V")]
	UniGB_UTF16_V,
	/// <summary>
	/// Every CNS entry reads its file from the Adobe-CNS1-7 folder of the zip; the B5pc pair here
	/// uses the single-argument form with Adobe-CNS1-0.
	/// </summary>
	[CMapInfo("B5pc-H", false), CMapOrdering("Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-H")]
	B5pc_H,
	[CMapInfo("B5pc-V", false), CMapOrdering("Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-V")]
	B5pc_V,
	/// <summary>
	/// HKscs leaves the two leading slots null and gives Adobe-CNS1-3 in the last two, matching the
	/// GBKp layout.
	/// </summary>
	[CMapInfo("HKscs-B5-H", false), CMapOrdering(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-H")]
	HKscs_B5_H,
	[CMapInfo("HKscs-B5-V", false), CMapOrdering(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-V")]
	HKscs_B5_V,
	/// <summary>
	/// ETen_B5 and CNS_EUC below both use the single-argument form with Adobe-CNS1-0, while
	/// ETenms_B5 between them uses the four-argument form with a null first slot.
	/// </summary>
	[CMapInfo("ETen-B5-H", false), CMapOrdering("Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-H")]
	ETen_B5_H,
	[CMapInfo("ETen-B5-V", false), CMapOrdering("Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-V")]
	ETen_B5_V,
	[CMapInfo("ETenms-B5-H", false), CMapOrdering(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-H")]
	ETenms_B5_H,
	[CMapInfo("ETenms-B5-V", false), CMapOrdering(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-V")]
	ETenms_B5_V,
	[CMapInfo("CNS-EUC-H", false), CMapOrdering("Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-H")]
	CNS_EUC_H,
	[CMapInfo("CNS-EUC-V", false), CMapOrdering("Adobe-CNS1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-V")]
	CNS_EUC_V,
	/// <summary>
	/// UniCNS_UCS2 differs between slots: null, Adobe-CNS1-0, then Adobe-CNS1-3 twice.
	/// </summary>
	[CMapInfo("UniCNS-UCS2-H", false), CMapOrdering(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-H")]
	UniCNS_UCS2_H,
	[CMapInfo("UniCNS-UCS2-V", false), CMapOrdering(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-V")]
	UniCNS_UCS2_V,
	/// <summary>
	/// UniCNS_UTF16 sets only the last slot, to Adobe-CNS1-4.
	/// </summary>
	[CMapInfo("UniCNS-UTF16-H", false), CMapOrdering(null, null, null, "Adobe-CNS1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-H")]
	UniCNS_UTF16_H,
	[CMapInfo("UniCNS-UTF16-V", false), CMapOrdering(null, null, null, "Adobe-CNS1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-V")]
	UniCNS_UTF16_V,
	/// <summary>
	/// Every Adobe-Japan1 entry reads from the Adobe-Japan1-6 folder, and names starting with a
	/// digit gain a leading underscore. _83pv_RKSJ_H has no vertical partner in this enum, and
	/// neither has _90pv_RKSJ_H further down.
	/// </summary>
	[CMapInfo("83pv-RKSJ-H", false), CMapOrdering("Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/83pv-RKSJ-H")]
	_83pv_RKSJ_H,
	[CMapInfo("90ms-RKSJ-H", false), CMapOrdering("Adobe-Japan1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-H")]
	_90ms_RKSJ_H,
	[CMapInfo("90ms-RKSJ-V", false), CMapOrdering("Adobe-Japan1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-V")]
	_90ms_RKSJ_V,
	/// <summary>
	/// The 90msp pair switches to the four-argument form with a null first slot, while the 90ms
	/// pair above uses the single-argument form with the same Adobe-Japan1-2.
	/// </summary>
	[CMapInfo("90msp-RKSJ-H", false), CMapOrdering(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-H")]
	_90msp_RKSJ_H,
	[CMapInfo("90msp-RKSJ-V", false), CMapOrdering(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-V")]
	_90msp_RKSJ_V,
	[CMapInfo("90pv-RKSJ-H", false), CMapOrdering("Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90pv-RKSJ-H")]
	_90pv_RKSJ_H,
	/// <summary>
	/// Add_RKSJ and Ext_RKSJ below stay on the single-argument form, with Adobe-Japan1-1 and
	/// Adobe-Japan1-2 respectively; the EUC pair between them uses the four-argument form.
	/// </summary>
	[CMapInfo("Add-RKSJ-H", false), CMapOrdering("Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-H")]
	Add_RKSJ_H,
	[CMapInfo("Add-RKSJ-V", false), CMapOrdering("Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-V")]
	Add_RKSJ_V,
	[CMapInfo("EUC-H", false), CMapOrdering(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-H")]
	EUC_H,
	[CMapInfo("EUC-V", false), CMapOrdering(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-V")]
	EUC_V,
	[CMapInfo("Ext-RKSJ-H", false), CMapOrdering("Adobe-Japan1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-H")]
	Ext_RKSJ_H,
	[CMapInfo("Ext-RKSJ-V", false), CMapOrdering("Adobe-Japan1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-V")]
	Ext_RKSJ_V,
	/// <summary>
	/// These two members have one-letter CMap names, so their member names need no underscore
	/// changes.
	/// </summary>
	[CMapInfo("H", false), CMapOrdering("Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/H")]
	H,
	[CMapInfo("V", false), CMapOrdering("Adobe-Japan1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/V")]
	V,
	/// <summary>
	/// UniJIS_UCS2 and its HW variant share one ordering layout: null, Adobe-Japan1-2, then
	/// Adobe-Japan1-4 twice.
	/// </summary>
	[CMapInfo("UniJIS-UCS2-H", false), CMapOrdering(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-H")]
	UniJIS_UCS2_H,
	[CMapInfo("UniJIS-UCS2-V", false), CMapOrdering(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-V")]
	UniJIS_UCS2_V,
	[CMapInfo("UniJIS-UCS2-HW-H", false), CMapOrdering(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-H")]
	UniJIS_UCS2_HW_H,
	[CMapInfo("UniJIS-UCS2-HW-V", false), CMapOrdering(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-V")]
	UniJIS_UCS2_HW_V,
	/// <summary>
	/// UniJIS_UTF16 uses the single-argument form with Adobe-Japan1-5, unlike the GB and CNS UTF16
	/// pairs, which set only the fourth slot.
	/// </summary>
	[CMapInfo("UniJIS-UTF16-H", false), CMapOrdering("Adobe-Japan1-5"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-H")]
	UniJIS_UTF16_H,
	[CMapInfo("UniJIS-UTF16-V", false), CMapOrdering("Adobe-Japan1-5"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-V")]
	UniJIS_UTF16_V,
	/// <summary>
	/// Every Adobe-Korea1 entry reads from the Adobe-Korea1-2 folder; KSC_EUC uses the
	/// single-argument form with Adobe-Korea1-0.
	/// </summary>
	[CMapInfo("KSC-EUC-H", false), CMapOrdering("Adobe-Korea1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-H")]
	KSC_EUC_H,
	[CMapInfo("KSC-EUC-V", false), CMapOrdering("Adobe-Korea1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-V")]
	KSC_EUC_V,
	[CMapInfo("KSCms-UHC-H", false), CMapOrdering("Adobe-Korea1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-H")]
	KSCms_UHC_H,
	[CMapInfo("KSCms-UHC-V", false), CMapOrdering("Adobe-Korea1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-V")]
	KSCms_UHC_V,
	/// <summary>
	/// The HW variant of KSCms_UHC moves to the four-argument form with a null first slot, while
	/// the plain pair above uses the single-argument form with the same Adobe-Korea1-1.
	/// </summary>
	[CMapInfo("KSCms-UHC-HW-H", false), CMapOrdering(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-H")]
	KSCms_UHC_HW_H,
	[CMapInfo("KSCms-UHC-HW-V", false), CMapOrdering(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-V")]
	KSCms_UHC_HW_V,
	/// <summary>
	/// KSCpc_EUC_H has no vertical partner here.
	/// </summary>
	[CMapInfo("KSCpc-EUC-H", false), CMapOrdering("Adobe-Korea1-0"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCpc-EUC-H")]
	KSCpc_EUC_H,
	[CMapInfo("UniKS-UCS2-H", false), CMapOrdering(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-H")]
	UniKS_UCS2_H,
	[CMapInfo("UniKS-UCS2-V", false), CMapOrdering(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-V")]
	UniKS_UCS2_V,
	/// <summary>
	/// UniKS_UTF16 uses the single-argument form with Adobe-Korea1-2, the same supplement as its
	/// resource folder.
	/// </summary>
	[CMapInfo("UniKS-UTF16-H", false), CMapOrdering("Adobe-Korea1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-H")]
	UniKS_UTF16_H,
	[CMapInfo("UniKS-UTF16-V", false), CMapOrdering("Adobe-Korea1-2"), CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-V")]
	UniKS_UTF16_V,
	/// <summary>
	/// The Identity pair has no CMapResource, so no zip entry stands behind it; only its name and
	/// the Adobe-Identity-0 ordering are given.
	/// </summary>
	[CMapInfo("Identity-H", false), CMapOrdering("Adobe-Identity-0")]
	Identity_H,
	[CMapInfo("Identity-V", false), CMapOrdering("Adobe-Identity-0")]
	Identity_V,
}
