/// <summary>
/// Specifies the CMap.
/// </summary>
internal enum CMapName
{
	/// <summary>
	/// Unknown is the zero default and has a null Hash string with no CidSystemInfo or
	/// CMapResource, so it names no CMap, collection or resource.
	/// </summary>
	[Hash(null, false)]
	Unknown = 0,

	/// <summary>
	/// Each named member's identifier is its Hash string with every '-' turned into '_', e.g.
	/// "GB-EUC-H" becomes GB_EUC_H; the last segment of the CMapResource path repeats that same
	/// string, and every member with a CMapResource names the same zip resource.
	/// </summary>
	[Hash("GB-EUC-H", false)]
	[CidSystemInfo("Adobe-GB1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-H")]
	GB_EUC_H = 1,

	/// <summary>
	/// Where both exist, a V name directly follows its H name with the next value, here 1 then 2; a
	/// member without a V partner makes the next value start a new name.
	/// </summary>
	[Hash("GB-EUC-V", false)]
	[CidSystemInfo("Adobe-GB1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-V")]
	GB_EUC_V = 2,

	[Hash("GBpc-EUC-H", false)]
	[CidSystemInfo("Adobe-GB1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-H")]
	GBpc_EUC_H = 3,

	/// <summary>
	/// From here some members use the four-argument CidSystemInfo form instead of the
	/// single-argument one; in every four-argument use the first argument is null.
	/// </summary>
	[Hash("GBpc-EUC-V", false)]
	[CidSystemInfo(null, "Adobe-GB1-0", "Adobe-GB1-0", "Adobe-GB1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-V")]
	GBpc_EUC_V = 4,

	/// <summary>
	/// The CidSystemInfo collection can carry a lower suffix than the resource folder, here
	/// "Adobe-GB1-2" against "Adobe-GB1-5"; every GB member, values 1 to 14, loads from that one
	/// folder whatever its CidSystemInfo says.
	/// </summary>
	[Hash("GBK-EUC-H", false)]
	[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-H")]
	GBK_EUC_H = 5,

	[Hash("GBK-EUC-V", false)]
	[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-V")]
	GBK_EUC_V = 6,

	/// <summary>
	/// Here the first two positions are null; across all four-argument uses, once a position holds
	/// a value every later position holds one too.
	/// </summary>
	[Hash("GBKp-EUC-H", false)]
	[CidSystemInfo(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-H")]
	GBKp_EUC_H = 7,

	[Hash("GBKp-EUC-V", false)]
	[CidSystemInfo(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-V")]
	GBKp_EUC_V = 8,

	/// <summary>
	/// Both positions that are set hold "Adobe-GB1-4", the highest GB collection used in
	/// CidSystemInfo.
	/// </summary>
	[Hash("GBK2K-H", false)]
	[CidSystemInfo(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-H")]
	GBK2K_H = 9,

	[Hash("GBK2K-V", false)]
	[CidSystemInfo(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-V")]
	GBK2K_V = 10,

	/// <summary>
	/// Set positions can differ, here "Adobe-GB1-2" then "Adobe-GB1-4" twice; in every such mix the
	/// suffix never drops from one position to the next.
	/// </summary>
	[Hash("UniGB-UCS2-H", false)]
	[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-H")]
	UniGB_UCS2_H = 11,

	[Hash("UniGB-UCS2-V", false)]
	[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-V")]
	UniGB_UCS2_V = 12,

	/// <summary>
	/// Only the last of the four CidSystemInfo positions is set for the GB and CNS UTF16 names.
	/// </summary>
	[Hash("UniGB-UTF16-H", false)]
	[CidSystemInfo(null, null, null, "Adobe-GB1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-H")]
	UniGB_UTF16_H = 13,

	[Hash("UniGB-UTF16-V", false)]
	[CidSystemInfo(null, null, null, "Adobe-GB1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-V")]
	UniGB_UTF16_V = 14,

	/// <summary>
	/// The CNS members take values 15 to 28 and all load from the "Adobe-CNS1-7" folder, while
	/// their CidSystemInfo values use suffixes 0, 3 or 4.
	/// </summary>
	[Hash("B5pc-H", false)]
	[CidSystemInfo("Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-H")]
	B5pc_H = 15,

	[Hash("B5pc-V", false)]
	[CidSystemInfo("Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-V")]
	B5pc_V = 16,

	/// <summary>
	/// The HKscs pair leaves the first two positions null and sets "Adobe-CNS1-3" in the other two.
	/// </summary>
	[Hash("HKscs-B5-H", false)]
	[CidSystemInfo(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-H")]
	HKscs_B5_H = 17,

	[Hash("HKscs-B5-V", false)]
	[CidSystemInfo(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-V")]
	HKscs_B5_V = 18,

	/// <summary>
	/// ETen and CNS-EUC use the single-argument form with "Adobe-CNS1-0", the same as B5pc.
	/// </summary>
	[Hash("ETen-B5-H", false)]
	[CidSystemInfo("Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-H")]
	ETen_B5_H = 19,

	[Hash("ETen-B5-V", false)]
	[CidSystemInfo("Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-V")]
	ETen_B5_V = 20,

	/// <summary>
	/// The ETenms pair repeats "Adobe-CNS1-0" in each of the three set positions.
	/// </summary>
	[Hash("ETenms-B5-H", false)]
	[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-H")]
	ETenms_B5_H = 21,

	[Hash("ETenms-B5-V", false)]
	[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-V")]
	ETenms_B5_V = 22,

	[Hash("CNS-EUC-H", false)]
	[CidSystemInfo("Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-H")]
	CNS_EUC_H = 23,

	[Hash("CNS-EUC-V", false)]
	[CidSystemInfo("Adobe-CNS1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-V")]
	CNS_EUC_V = 24,

	/// <summary>
	/// The UniCNS UCS2 pair mixes suffixes, "Adobe-CNS1-0" then "Adobe-CNS1-3", keeping the
	/// non-decreasing order along the positions.
	/// </summary>
	[Hash("UniCNS-UCS2-H", false)]
	[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-H")]
	UniCNS_UCS2_H = 25,

	[Hash("UniCNS-UCS2-V", false)]
	[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-V")]
	UniCNS_UCS2_V = 26,

	/// <summary>
	/// As with the GB UTF16 pair, only the last position is set, here to "Adobe-CNS1-4".
	/// </summary>
	[Hash("UniCNS-UTF16-H", false)]
	[CidSystemInfo(null, null, null, "Adobe-CNS1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-H")]
	UniCNS_UTF16_H = 27,

	[Hash("UniCNS-UTF16-V", false)]
	[CidSystemInfo(null, null, null, "Adobe-CNS1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-V")]
	UniCNS_UTF16_V = 28,

	/// <summary>
	/// A C# identifier cannot start with a digit, so "83pv-RKSJ-H" becomes _83pv_RKSJ_H; it has no
	/// V partner, so value 30 starts the next name. The Japanese members take values 29 to 48 and
	/// load from the "Adobe-Japan1-6" folder.
	/// </summary>
	[Hash("83pv-RKSJ-H", false)]
	[CidSystemInfo("Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/83pv-RKSJ-H")]
	_83pv_RKSJ_H = 29,

	/// <summary>
	/// The 90ms pair uses the single-argument form with "Adobe-Japan1-2", while the related 90msp
	/// pair uses the four-argument form.
	/// </summary>
	[Hash("90ms-RKSJ-H", false)]
	[CidSystemInfo("Adobe-Japan1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-H")]
	_90ms_RKSJ_H = 30,

	[Hash("90ms-RKSJ-V", false)]
	[CidSystemInfo("Adobe-Japan1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-V")]
	_90ms_RKSJ_V = 31,

	[Hash("90msp-RKSJ-H", false)]
	[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-H")]
	_90msp_RKSJ_H = 32,

	[Hash("90msp-RKSJ-V", false)]
	[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-V")]
	_90msp_RKSJ_V = 33,

	/// <summary>
	/// Like 83pv, 90pv has only an H member, so Add_RKSJ_H takes the next value, 35.
	/// </summary>
	[Hash("90pv-RKSJ-H", false)]
	[CidSystemInfo("Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90pv-RKSJ-H")]
	_90pv_RKSJ_H = 34,

	[Hash("Add-RKSJ-H", false)]
	[CidSystemInfo("Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-H")]
	Add_RKSJ_H = 35,

	[Hash("Add-RKSJ-V", false)]
	[CidSystemInfo("Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-V")]
	Add_RKSJ_V = 36,

	/// <summary>
	/// The EUC pair sets "Adobe-Japan1-1" in each of the last three positions.
	/// </summary>
	[Hash("EUC-H", false)]
	[CidSystemInfo(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-H")]
	EUC_H = 37,

	[Hash("EUC-V", false)]
	[CidSystemInfo(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-V")]
	EUC_V = 38,

	[Hash("Ext-RKSJ-H", false)]
	[CidSystemInfo("Adobe-Japan1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-H")]
	Ext_RKSJ_H = 39,

	[Hash("Ext-RKSJ-V", false)]
	[CidSystemInfo("Adobe-Japan1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-V")]
	Ext_RKSJ_V = 40,

	/// <summary>
	/// The Hash strings "H" and "V" are single letters, so the identifiers match them unchanged;
	/// the resource paths end in "CMap/H" and "CMap/V".
	/// </summary>
	[Hash("H", false)]
	[CidSystemInfo("Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/H")]
	H = 41,

	[Hash("V", false)]
	[CidSystemInfo("Adobe-Japan1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/V")]
	V = 42,

	/// <summary>
	/// The UniJIS UCS2 names, including the HW variants that follow, all carry the same mix of
	/// "Adobe-Japan1-2" then "Adobe-Japan1-4".
	/// </summary>
	[Hash("UniJIS-UCS2-H", false)]
	[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-H")]
	UniJIS_UCS2_H = 43,

	[Hash("UniJIS-UCS2-V", false)]
	[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-V")]
	UniJIS_UCS2_V = 44,

	[Hash("UniJIS-UCS2-HW-H", false)]
	[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-H")]
	UniJIS_UCS2_HW_H = 45,

	[Hash("UniJIS-UCS2-HW-V", false)]
	[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-V")]
	UniJIS_UCS2_HW_V = 46,

	/// <summary>
	/// Unlike the GB and CNS UTF16 pairs, the UniJIS UTF16 pair uses the single-argument form, with
	/// "Adobe-Japan1-5".
	/// </summary>
	[Hash("UniJIS-UTF16-H", false)]
	[CidSystemInfo("Adobe-Japan1-5")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-H")]
	UniJIS_UTF16_H = 47,

	[Hash("UniJIS-UTF16-V", false)]
	[CidSystemInfo("Adobe-Japan1-5")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-V")]
	UniJIS_UTF16_V = 48,

	/// <summary>
	/// The Korean members take values 49 to 59 and all load from the "Adobe-Korea1-2" folder.
	/// </summary>
	[Hash("KSC-EUC-H", false)]
	[CidSystemInfo("Adobe-Korea1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-H")]
	KSC_EUC_H = 49,

	[Hash("KSC-EUC-V", false)]
	[CidSystemInfo("Adobe-Korea1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-V")]
	KSC_EUC_V = 50,

	[Hash("KSCms-UHC-H", false)]
	[CidSystemInfo("Adobe-Korea1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-H")]
	KSCms_UHC_H = 51,

	[Hash("KSCms-UHC-V", false)]
	[CidSystemInfo("Adobe-Korea1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-V")]
	KSCms_UHC_V = 52,

	/// <summary>
	/// The KSCms HW pair switches to the four-argument form, although the plain KSCms pair above
	/// uses the single-argument one with the same collection.
	/// </summary>
	[Hash("KSCms-UHC-HW-H", false)]
	[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-H")]
	KSCms_UHC_HW_H = 53,

	[Hash("KSCms-UHC-HW-V", false)]
	[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-V")]
	KSCms_UHC_HW_V = 54,

	/// <summary>
	/// KSCpc has only an H member, so UniKS_UCS2_H takes value 56.
	/// </summary>
	[Hash("KSCpc-EUC-H", false)]
	[CidSystemInfo("Adobe-Korea1-0")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCpc-EUC-H")]
	KSCpc_EUC_H = 55,

	[Hash("UniKS-UCS2-H", false)]
	[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-H")]
	UniKS_UCS2_H = 56,

	[Hash("UniKS-UCS2-V", false)]
	[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-V")]
	UniKS_UCS2_V = 57,

	/// <summary>
	/// The UniKS UTF16 pair uses the single-argument form, and its collection suffix matches the
	/// resource folder's, both "Adobe-Korea1-2".
	/// </summary>
	[Hash("UniKS-UTF16-H", false)]
	[CidSystemInfo("Adobe-Korea1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-H")]
	UniKS_UTF16_H = 58,

	[Hash("UniKS-UTF16-V", false)]
	[CidSystemInfo("Adobe-Korea1-2")]
	[CMapResource("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-V")]
	UniKS_UTF16_V = 59,

	/// <summary>
	/// Only the two Identity members have no CMapResource, so no zip entry is named for them; both
	/// carry "Adobe-Identity-0".
	/// </summary>
	[Hash("Identity-H", false)]
	[CidSystemInfo("Adobe-Identity-0")]
	Identity_H = 60,

	/// <summary>
	/// Identity_V has the highest value, 61, which puts 62 members in the enum, Unknown included.
	/// </summary>
	[Hash("Identity-V", false)]
	[CidSystemInfo("Adobe-Identity-0")]
	Identity_V = 61,
}
