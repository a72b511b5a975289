/// <summary>CJK CMap resource.</summary>
internal enum PredefinedCMap
{
	/// <summary>None.</summary>
	[ValueLabel(null, false)]
	Unknown,
	/// <summary>
	/// Every member from here through UniKS_UTF16_V has three attributes. ResourceLocation names
	/// one embedded zip archive and a path to an entry inside it. ValueLabel gives that entry's
	/// file name. NameList gives one or more collection names. The member name is the label with
	/// hyphens turned into underscores, plus a leading underscore when the label starts with a
	/// digit. No member is given an explicit value, so Unknown is 0 and this member is 1. Inserting
	/// a member anywhere shifts the integer of every member after it.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-H")]
	[ValueLabel("GB-EUC-H", false)]
	[NameList("Adobe-GB1-0")]
	GB_EUC_H,
	/// <summary>
	/// This -V member shares its archive folder and its NameList with the -H member above it. In
	/// common CMap naming, the suffix marks vertical rather than horizontal writing.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-V")]
	[ValueLabel("GB-EUC-V", false)]
	[NameList("Adobe-GB1-0")]
	GB_EUC_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-H")]
	[ValueLabel("GBpc-EUC-H", false)]
	[NameList("Adobe-GB1-0")]
	GBpc_EUC_H,
	/// <summary>
	/// NameList takes one of two forms: a single name, as on GBpc_EUC_H, or four slots where the
	/// leading slots may be null. Here the first slot is null and the other three repeat the same
	/// collection name.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-V")]
	[ValueLabel("GBpc-EUC-V", false)]
	[NameList(null, "Adobe-GB1-0", "Adobe-GB1-0", "Adobe-GB1-0")]
	GBpc_EUC_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-H")]
	[ValueLabel("GBK-EUC-H", false)]
	[NameList(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
	GBK_EUC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-V")]
	[ValueLabel("GBK-EUC-V", false)]
	[NameList(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
	GBK_EUC_V,
	/// <summary>
	/// With two leading nulls, only the last two slots name a collection. The GBK2K pair below has
	/// the same shape but names GB1-4 instead of GB1-2.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-H")]
	[ValueLabel("GBKp-EUC-H", false)]
	[NameList(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
	GBKp_EUC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-V")]
	[ValueLabel("GBKp-EUC-V", false)]
	[NameList(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
	GBKp_EUC_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-H")]
	[ValueLabel("GBK2K-H", false)]
	[NameList(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
	GBK2K_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-V")]
	[ValueLabel("GBK2K-V", false)]
	[NameList(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
	GBK2K_V,
	/// <summary>
	/// This UCS2 pair fills three slots and names two different collections: GB1-2 in the second
	/// slot and GB1-4 in the last two. So a four-slot list can vary by slot rather than repeat one
	/// name.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-H")]
	[ValueLabel("UniGB-UCS2-H", false)]
	[NameList(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
	UniGB_UCS2_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-V")]
	[ValueLabel("UniGB-UCS2-V", false)]
	[NameList(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
	UniGB_UCS2_V,
	/// <summary>
	/// This UTF16 pair sets only the fourth slot; the three before it are null.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-H")]
	[ValueLabel("UniGB-UTF16-H", false)]
	[NameList(null, null, null, "Adobe-GB1-4")]
	UniGB_UTF16_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-V")]
	[ValueLabel("UniGB-UTF16-V", false)]
	[NameList(null, null, null, "Adobe-GB1-4")]
	UniGB_UTF16_V,
	/// <summary>
	/// From here the entry paths use the CNS1-7 folder of the same archive, while NameList names
	/// CNS1 collections with smaller numbers. The folder name and the listed collection therefore
	/// need not match; the GB members show the same split between GB1-5 and GB1-0.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-H")]
	[ValueLabel("B5pc-H", false)]
	[NameList("Adobe-CNS1-0")]
	B5pc_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-V")]
	[ValueLabel("B5pc-V", false)]
	[NameList("Adobe-CNS1-0")]
	B5pc_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-H")]
	[ValueLabel("HKscs-B5-H", false)]
	[NameList(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
	HKscs_B5_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-V")]
	[ValueLabel("HKscs-B5-V", false)]
	[NameList(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
	HKscs_B5_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-H")]
	[ValueLabel("ETen-B5-H", false)]
	[NameList("Adobe-CNS1-0")]
	ETen_B5_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-V")]
	[ValueLabel("ETen-B5-V", false)]
	[NameList("Adobe-CNS1-0")]
	ETen_B5_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-H")]
	[ValueLabel("ETenms-B5-H", false)]
	[NameList(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
	ETenms_B5_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-V")]
	[ValueLabel("ETenms-B5-V", false)]
	[NameList(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
	ETenms_B5_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-H")]
	[ValueLabel("CNS-EUC-H", false)]
	[NameList("Adobe-CNS1-0")]
	CNS_EUC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-V")]
	[ValueLabel("CNS-EUC-V", false)]
	[NameList("Adobe-CNS1-0")]
	CNS_EUC_V,
	/// <summary>
	/// Like UniGB_UCS2, this UCS2 pair names CNS1-0 in the second slot and CNS1-3 in the third and
	/// fourth.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-H")]
	[ValueLabel("UniCNS-UCS2-H", false)]
	[NameList(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
	UniCNS_UCS2_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-V")]
	[ValueLabel("UniCNS-UCS2-V", false)]
	[NameList(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
	UniCNS_UCS2_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-H")]
	[ValueLabel("UniCNS-UTF16-H", false)]
	[NameList(null, null, null, "Adobe-CNS1-4")]
	UniCNS_UTF16_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-V")]
	[ValueLabel("UniCNS-UTF16-V", false)]
	[NameList(null, null, null, "Adobe-CNS1-4")]
	UniCNS_UTF16_V,
	/// <summary>
	/// A C# identifier cannot begin with a digit, so members whose label starts with one take a
	/// leading underscore, while ValueLabel keeps the label without it. This is the first member
	/// from the Japan1-6 folder, and it has no -V member beside it.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/83pv-RKSJ-H")]
	[ValueLabel("83pv-RKSJ-H", false)]
	[NameList("Adobe-Japan1-1")]
	_83pv_RKSJ_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-H")]
	[ValueLabel("90ms-RKSJ-H", false)]
	[NameList("Adobe-Japan1-2")]
	_90ms_RKSJ_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-V")]
	[ValueLabel("90ms-RKSJ-V", false)]
	[NameList("Adobe-Japan1-2")]
	_90ms_RKSJ_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-H")]
	[ValueLabel("90msp-RKSJ-H", false)]
	[NameList(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
	_90msp_RKSJ_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-V")]
	[ValueLabel("90msp-RKSJ-V", false)]
	[NameList(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
	_90msp_RKSJ_V,
	/// <summary>
	/// Like 83pv-RKSJ-H, 90pv-RKSJ-H has no vertical member. The enum therefore does not strictly
	/// alternate H and V, and a member's position alone does not identify its pair.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90pv-RKSJ-H")]
	[ValueLabel("90pv-RKSJ-H", false)]
	[NameList("Adobe-Japan1-1")]
	_90pv_RKSJ_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-H")]
	[ValueLabel("Add-RKSJ-H", false)]
	[NameList("Adobe-Japan1-1")]
	Add_RKSJ_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-V")]
	[ValueLabel("Add-RKSJ-V", false)]
	[NameList("Adobe-Japan1-1")]
	Add_RKSJ_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-H")]
	[ValueLabel("EUC-H", false)]
	[NameList(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
	EUC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-V")]
	[ValueLabel("EUC-V", false)]
	[NameList(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
	EUC_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-H")]
	[ValueLabel("Ext-RKSJ-H", false)]
	[NameList("Adobe-Japan1-2")]
	Ext_RKSJ_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-V")]
	[ValueLabel("Ext-RKSJ-V", false)]
	[NameList("Adobe-Japan1-2")]
	Ext_RKSJ_V,
	/// <summary>
	/// H and V have one-letter labels and unprefixed entry names, so the member names equal the
	/// labels unchanged.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/H")]
	[ValueLabel("H", false)]
	[NameList("Adobe-Japan1-1")]
	H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/V")]
	[ValueLabel("V", false)]
	[NameList("Adobe-Japan1-1")]
	V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-H")]
	[ValueLabel("UniJIS-UCS2-H", false)]
	[NameList(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	UniJIS_UCS2_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-V")]
	[ValueLabel("UniJIS-UCS2-V", false)]
	[NameList(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	UniJIS_UCS2_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-H")]
	[ValueLabel("UniJIS-UCS2-HW-H", false)]
	[NameList(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	UniJIS_UCS2_HW_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-V")]
	[ValueLabel("UniJIS-UCS2-HW-V", false)]
	[NameList(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	UniJIS_UCS2_HW_V,
	/// <summary>
	/// The UniGB and UniCNS UTF16 pairs fill only the fourth of four slots. This pair instead gives
	/// a single name, as UniKS_UTF16 does below.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-H")]
	[ValueLabel("UniJIS-UTF16-H", false)]
	[NameList("Adobe-Japan1-5")]
	UniJIS_UTF16_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-V")]
	[ValueLabel("UniJIS-UTF16-V", false)]
	[NameList("Adobe-Japan1-5")]
	UniJIS_UTF16_V,
	/// <summary>
	/// The Korean entries come from the Korea1-2 folder. KSC_EUC lists Korea1-0, while the KSCms
	/// members below list Korea1-1.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-H")]
	[ValueLabel("KSC-EUC-H", false)]
	[NameList("Adobe-Korea1-0")]
	KSC_EUC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-V")]
	[ValueLabel("KSC-EUC-V", false)]
	[NameList("Adobe-Korea1-0")]
	KSC_EUC_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-H")]
	[ValueLabel("KSCms-UHC-H", false)]
	[NameList("Adobe-Korea1-1")]
	KSCms_UHC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-V")]
	[ValueLabel("KSCms-UHC-V", false)]
	[NameList("Adobe-Korea1-1")]
	KSCms_UHC_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-H")]
	[ValueLabel("KSCms-UHC-HW-H", false)]
	[NameList(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	KSCms_UHC_HW_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-V")]
	[ValueLabel("KSCms-UHC-HW-V", false)]
	[NameList(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	KSCms_UHC_HW_V,
	/// <summary>
	/// Like 83pv-RKSJ-H and 90pv-RKSJ-H, KSCpc-EUC-H has no -V member. The next member starts the
	/// Korean UCS2 pair.
	/// </summary>
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCpc-EUC-H")]
	[ValueLabel("KSCpc-EUC-H", false)]
	[NameList("Adobe-Korea1-0")]
	KSCpc_EUC_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-H")]
	[ValueLabel("UniKS-UCS2-H", false)]
	[NameList(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	UniKS_UCS2_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-V")]
	[ValueLabel("UniKS-UCS2-V", false)]
	[NameList(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	UniKS_UCS2_V,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-H")]
	[ValueLabel("UniKS-UTF16-H", false)]
	[NameList("Adobe-Korea1-2")]
	UniKS_UTF16_H,
	[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-V")]
	[ValueLabel("UniKS-UTF16-V", false)]
	[NameList("Adobe-Korea1-2")]
	UniKS_UTF16_V,
	/// <summary>
	/// Identity_H and Identity_V carry no ResourceLocation, so no archive entry is attached to
	/// them, unlike every member from GB_EUC_H through UniKS_UTF16_V. Identity_H has the value 60:
	/// Unknown is 0, and 14 GB, 14 CNS, 20 Japan1 and 11 Korea1 members come before it.
	/// </summary>
	[ValueLabel("Identity-H", false)]
	[NameList("Adobe-Identity-0")]
	Identity_H,
	/// <summary>
	/// Identity_V is the last member, with value 61, and it shares the single Identity-0 NameList
	/// entry with Identity_H.
	/// </summary>
	[ValueLabel("Identity-V", false)]
	[NameList("Adobe-Identity-0")]
	Identity_V
}
