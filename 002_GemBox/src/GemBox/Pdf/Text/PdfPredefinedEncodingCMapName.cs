/*
 * Names the predefined CMaps that a PDF font's encoding can refer to. They are grouped into
 * Chinese GB, Chinese CNS, Japanese, Korean and generic Identity sets, mostly in pairs ending in H
 * and V for horizontal and vertical writing. Every member after Unknown has a PostScriptName
 * string and a CidSystemInfo argument list. All but the Identity pair also have a ResourceLocation
 * naming one zip resource and the path of the CMap file inside it. The numeric values cover 0 to
 * 61, each used exactly once.
 */
namespace GemBox.Pdf.Text
{
	internal enum PdfPredefinedEncodingCMapName
	{
		/// <summary>
		/// Unknown is the default value 0 and the only member with a null PostScriptName; it has no
		/// CidSystemInfo or ResourceLocation.
		/// </summary>
		[PostScriptName(null)]
		Unknown = 0,

		// Chinese (GB)
		[PostScriptName("GB-EUC-H")]
		[CidSystemInfo("Adobe-GB1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-H")]
		GB_EUC_H = 1,
		/// <summary>
		/// Identifiers follow the CMap file name with hyphens written as underscores, since C#
		/// identifiers cannot contain hyphens; the path here ends in GB-EUC-V under the Adobe-GB1-5
		/// folder.
		/// </summary>
		[PostScriptName("GB-EUC-V")]
		[CidSystemInfo("Adobe-GB1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GB-EUC-V")]
		GB_EUC_V = 2,
		/// <summary>
		/// GBpc-EUC-H and GBpc-EUC-V carry an empty PostScriptName; their CMap file is still
		/// addressed through the ResourceLocation path, which uses the hyphenated name.
		/// </summary>
		[PostScriptName("")]
		[CidSystemInfo("Adobe-GB1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-H")]
		GBpc_EUC_H = 3,
		/// <summary>
		/// Unlike GBpc-EUC-H, whose CidSystemInfo is the single argument Adobe-GB1-0, this member
		/// uses the four-argument form with null first and Adobe-GB1-0 in the other three slots.
		/// </summary>
		[PostScriptName("")]
		[CidSystemInfo(null, "Adobe-GB1-0", "Adobe-GB1-0", "Adobe-GB1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBpc-EUC-V")]
		GBpc_EUC_V = 4,
		/// <summary>
		/// GBK-EUC-H and -V leave only the first of the four CidSystemInfo slots null and give
		/// Adobe-GB1-2 in the other three.
		/// </summary>
		[PostScriptName("GBK-EUC-H")]
		[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-H")]
		GBK_EUC_H = 5,
		[PostScriptName("GBK-EUC-V")]
		[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-2", "Adobe-GB1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK-EUC-V")]
		GBK_EUC_V = 6,
		/// <summary>
		/// GBKp-EUC-H and -V leave the first two CidSystemInfo slots null and give Adobe-GB1-2 in
		/// the last two.
		/// </summary>
		[PostScriptName("GBKp-EUC-H")]
		[CidSystemInfo(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-H")]
		GBKp_EUC_H = 7,
		[PostScriptName("GBKp-EUC-V")]
		[CidSystemInfo(null, null, "Adobe-GB1-2", "Adobe-GB1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBKp-EUC-V")]
		GBKp_EUC_V = 8,
		/// <summary>
		/// GBK2K-H and -V follow the same two-null pattern with Adobe-GB1-4.
		/// </summary>
		[PostScriptName("GBK2K-H")]
		[CidSystemInfo(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-H")]
		GBK2K_H = 9,
		[PostScriptName("GBK2K-V")]
		[CidSystemInfo(null, null, "Adobe-GB1-4", "Adobe-GB1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/GBK2K-V")]
		GBK2K_V = 10,
		/// <summary>
		/// The UCS2 members give two different values: Adobe-GB1-2 in the second slot and
		/// Adobe-GB1-4 in the third and fourth.
		/// </summary>
		[PostScriptName("UniGB-UCS2-H")]
		[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-H")]
		UniGB_UCS2_H = 11,
		[PostScriptName("UniGB-UCS2-V")]
		[CidSystemInfo(null, "Adobe-GB1-2", "Adobe-GB1-4", "Adobe-GB1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UCS2-V")]
		UniGB_UCS2_V = 12,
		/// <summary>
		/// The UTF16 members fill only the last CidSystemInfo slot, Adobe-GB1-4, and leave the
		/// first three null.
		/// </summary>
		[PostScriptName("UniGB-UTF16-H")]
		[CidSystemInfo(null, null, null, "Adobe-GB1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-H")]
		UniGB_UTF16_H = 13,
		[PostScriptName("UniGB-UTF16-V")]
		[CidSystemInfo(null, null, null, "Adobe-GB1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-GB1-5/CMap/UniGB-UTF16-V")]
		UniGB_UTF16_V = 14,
		// Chinese (CNS) (Taiwan)
		[PostScriptName("")]
		[CidSystemInfo("Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-H")]
		B5pc_H = 15,
		/// <summary>
		/// The CNS group starts at 15, right after UniGB-UTF16-V at 14, and all its files sit under
		/// the Adobe-CNS1-7 folder of the same zip; like the GBpc pair, B5pc-H and B5pc-V have an
		/// empty PostScriptName.
		/// </summary>
		[PostScriptName("")]
		[CidSystemInfo("Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/B5pc-V")]
		B5pc_V = 16,
		/// <summary>
		/// HKscs-B5-H and -V also carry an empty PostScriptName and use the two-null CidSystemInfo
		/// form with Adobe-CNS1-3.
		/// </summary>
		[PostScriptName("")]
		[CidSystemInfo(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-H")]
		HKscs_B5_H = 17,
		[PostScriptName("")]
		[CidSystemInfo(null, null, "Adobe-CNS1-3", "Adobe-CNS1-3")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/HKscs-B5-V")]
		HKscs_B5_V = 18,
		/// <summary>
		/// The ETen-B5 and CNS-EUC pairs use the single-argument CidSystemInfo form with
		/// Adobe-CNS1-0.
		/// </summary>
		[PostScriptName("ETen-B5-H")]
		[CidSystemInfo("Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-H")]
		ETen_B5_H = 19,
		[PostScriptName("ETen-B5-V")]
		[CidSystemInfo("Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETen-B5-V")]
		ETen_B5_V = 20,
		/// <summary>
		/// ETenms-B5 differs from ETen-B5 by using the one-null four-argument form, with
		/// Adobe-CNS1-0 in all three filled slots.
		/// </summary>
		[PostScriptName("ETenms-B5-H")]
		[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-H")]
		ETenms_B5_H = 21,
		[PostScriptName("ETenms-B5-V")]
		[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-0", "Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/ETenms-B5-V")]
		ETenms_B5_V = 22,
		[PostScriptName("CNS-EUC-H")]
		[CidSystemInfo("Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-H")]
		CNS_EUC_H = 23,
		[PostScriptName("CNS-EUC-V")]
		[CidSystemInfo("Adobe-CNS1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/CNS-EUC-V")]
		CNS_EUC_V = 24,
		/// <summary>
		/// As in the GB group, the UCS2 members give Adobe-CNS1-0 in the second slot and
		/// Adobe-CNS1-3 in the third and fourth.
		/// </summary>
		[PostScriptName("UniCNS-UCS2-H")]
		[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-H")]
		UniCNS_UCS2_H = 25,
		[PostScriptName("UniCNS-UCS2-V")]
		[CidSystemInfo(null, "Adobe-CNS1-0", "Adobe-CNS1-3", "Adobe-CNS1-3")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UCS2-V")]
		UniCNS_UCS2_V = 26,
		/// <summary>
		/// The UTF16 members fill only the last slot, here with Adobe-CNS1-4.
		/// </summary>
		[PostScriptName("UniCNS-UTF16-H")]
		[CidSystemInfo(null, null, null, "Adobe-CNS1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-H")]
		UniCNS_UTF16_H = 27,
		[PostScriptName("UniCNS-UTF16-V")]
		[CidSystemInfo(null, null, null, "Adobe-CNS1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-CNS1-7/CMap/UniCNS-UTF16-V")]
		UniCNS_UTF16_V = 28,
		// Japanese
		[PostScriptName("83pv-RKSJ-H")]
		[CidSystemInfo("Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/83pv-RKSJ-H")]
		_83pv_RKSJ_H = 29,
		/// <summary>
		/// The Japanese group starts at 29 with 83pv-RKSJ-H; that identifier and those of the 90ms,
		/// 90msp and 90pv members gain a leading underscore because a C# identifier cannot start
		/// with a digit. Their files sit under the Adobe-Japan1-6 folder.
		/// </summary>
		[PostScriptName("90ms-RKSJ-H")]
		[CidSystemInfo("Adobe-Japan1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-H")]
		_90ms_RKSJ_H = 30,
		[PostScriptName("90ms-RKSJ-V")]
		[CidSystemInfo("Adobe-Japan1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90ms-RKSJ-V")]
		_90ms_RKSJ_V = 31,
		/// <summary>
		/// 90msp-RKSJ uses the one-null four-argument form with Adobe-Japan1-2, while 90ms-RKSJ
		/// gives Adobe-Japan1-2 as a single argument.
		/// </summary>
		[PostScriptName("90msp-RKSJ-H")]
		[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-H")]
		_90msp_RKSJ_H = 32,
		[PostScriptName("90msp-RKSJ-V")]
		[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-2", "Adobe-Japan1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90msp-RKSJ-V")]
		_90msp_RKSJ_V = 33,
		/// <summary>
		/// 83pv-RKSJ-H, 90pv-RKSJ-H and the Add-RKSJ pair take the single argument Adobe-Japan1-1.
		/// </summary>
		[PostScriptName("90pv-RKSJ-H")]
		[CidSystemInfo("Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/90pv-RKSJ-H")]
		_90pv_RKSJ_H = 34,
		[PostScriptName("Add-RKSJ-H")]
		[CidSystemInfo("Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-H")]
		Add_RKSJ_H = 35,
		[PostScriptName("Add-RKSJ-V")]
		[CidSystemInfo("Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Add-RKSJ-V")]
		Add_RKSJ_V = 36,
		/// <summary>
		/// EUC_H has no explicit value, so C# gives it the previous value plus one: Add_RKSJ_V is
		/// 36, so EUC_H is 37 and EUC_V is 38, just below Ext_RKSJ_H at 39. Adding a member without
		/// a value right after Add_RKSJ_V would push EUC_V to 39, a duplicate that C# accepts
		/// without error.
		/// </summary>
		[PostScriptName("EUC-H")]
		[CidSystemInfo(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-H")]
		EUC_H,
		[PostScriptName("EUC-V")]
		[CidSystemInfo(null, "Adobe-Japan1-1", "Adobe-Japan1-1", "Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/EUC-V")]
		EUC_V,
		/// <summary>
		/// Explicit numbering resumes here; the Ext-RKSJ pair takes Adobe-Japan1-2 as its single
		/// argument.
		/// </summary>
		[PostScriptName("Ext-RKSJ-H")]
		[CidSystemInfo("Adobe-Japan1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-H")]
		Ext_RKSJ_H = 39,
		[PostScriptName("Ext-RKSJ-V")]
		[CidSystemInfo("Adobe-Japan1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/Ext-RKSJ-V")]
		Ext_RKSJ_V = 40,
		/// <summary>
		/// H and V are also implicit: after Ext_RKSJ_V at 40 they become 41 and 42, directly before
		/// UniJIS_UCS2_H at 43, so the same care applies when adding members near them. Their
		/// PostScriptName is the bare letter and their CidSystemInfo is Adobe-Japan1-1.
		/// </summary>
		[PostScriptName("H")]
		[CidSystemInfo("Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/H")]
		H,
		[PostScriptName("V")]
		[CidSystemInfo("Adobe-Japan1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/V")]
		V,
		/// <summary>
		/// The UniJIS UCS2 members, including the HW variants, give Adobe-Japan1-2 in the second
		/// slot and Adobe-Japan1-4 in the last two.
		/// </summary>
		[PostScriptName("UniJIS-UCS2-H")]
		[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-H")]
		UniJIS_UCS2_H = 43,
		[PostScriptName("UniJIS-UCS2-V")]
		[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-V")]
		UniJIS_UCS2_V = 44,
		/// <summary>
		/// The HW pair has its own CMap file path but shares the CidSystemInfo of the plain UCS2
		/// pair.
		/// </summary>
		[PostScriptName("UniJIS-UCS2-HW-H")]
		[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-H")]
		UniJIS_UCS2_HW_H = 45,
		[PostScriptName("UniJIS-UCS2-HW-V")]
		[CidSystemInfo(null, "Adobe-Japan1-2", "Adobe-Japan1-4", "Adobe-Japan1-4")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UCS2-HW-V")]
		UniJIS_UCS2_HW_V = 46,
		/// <summary>
		/// Unlike the GB and CNS UTF16 members, UniJIS-UTF16 uses the single-argument form,
		/// Adobe-Japan1-5.
		/// </summary>
		[PostScriptName("UniJIS-UTF16-H")]
		[CidSystemInfo("Adobe-Japan1-5")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-H")]
		UniJIS_UTF16_H = 47,
		[PostScriptName("UniJIS-UTF16-V")]
		[CidSystemInfo("Adobe-Japan1-5")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Japan1-6/CMap/UniJIS-UTF16-V")]
		UniJIS_UTF16_V = 48,
		// Korean
		[PostScriptName("KSC-EUC-H")]
		[CidSystemInfo("Adobe-Korea1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-H")]
		KSC_EUC_H = 49,
		/// <summary>
		/// The Korean group runs from 49 to 59 with files under the Adobe-Korea1-2 folder; KSC-EUC
		/// and KSCpc-EUC-H take the single argument Adobe-Korea1-0.
		/// </summary>
		[PostScriptName("KSC-EUC-V")]
		[CidSystemInfo("Adobe-Korea1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSC-EUC-V")]
		KSC_EUC_V = 50,
		/// <summary>
		/// KSCms-UHC uses the single argument Adobe-Korea1-1, while its HW variant below uses the
		/// one-null four-argument form with the same value.
		/// </summary>
		[PostScriptName("KSCms-UHC-H")]
		[CidSystemInfo("Adobe-Korea1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-H")]
		KSCms_UHC_H = 51,
		[PostScriptName("KSCms-UHC-V")]
		[CidSystemInfo("Adobe-Korea1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-V")]
		KSCms_UHC_V = 52,
		[PostScriptName("KSCms-UHC-HW-H")]
		[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-H")]
		KSCms_UHC_HW_H = 53,
		[PostScriptName("KSCms-UHC-HW-V")]
		[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCms-UHC-HW-V")]
		KSCms_UHC_HW_V = 54,
		[PostScriptName("KSCpc-EUC-H")]
		[CidSystemInfo("Adobe-Korea1-0")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/KSCpc-EUC-H")]
		KSCpc_EUC_H = 55,
		/// <summary>
		/// UniKS-UCS2 gives Adobe-Korea1-1 in all three filled slots, unlike the UCS2 members of
		/// the other groups, which mix two values.
		/// </summary>
		[PostScriptName("UniKS-UCS2-H")]
		[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-H")]
		UniKS_UCS2_H = 56,
		[PostScriptName("UniKS-UCS2-V")]
		[CidSystemInfo(null, "Adobe-Korea1-1", "Adobe-Korea1-1", "Adobe-Korea1-1")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UCS2-V")]
		UniKS_UCS2_V = 57,
		/// <summary>
		/// UniKS-UTF16 takes the single argument Adobe-Korea1-2.
		/// </summary>
		[PostScriptName("UniKS-UTF16-H")]
		[CidSystemInfo("Adobe-Korea1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-H")]
		UniKS_UTF16_H = 58,
		[PostScriptName("UniKS-UTF16-V")]
		[CidSystemInfo("Adobe-Korea1-2")]
		[ResourceLocation("GemBox.Pdf.Resources.cmap-resources-master.zip", "Adobe-Korea1-2/CMap/UniKS-UTF16-V")]
		UniKS_UTF16_V = 59,
		// Generic
		[PostScriptName("Identity-H")]
		[CidSystemInfo("Adobe-Identity-0")]
		Identity_H = 60,
		/// <summary>
		/// Identity-H and Identity-V are the only members after Unknown without a ResourceLocation,
		/// so no CMap file path is attached to them; both name Adobe-Identity-0.
		/// </summary>
		[PostScriptName("Identity-V")]
		[CidSystemInfo("Adobe-Identity-0")]
		Identity_V = 61
	}
}
