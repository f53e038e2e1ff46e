/*
 * Declares the COM contract for an adjuster response record and for four kinds of per-item
 * approval detail. Each interface is pinned to a fixed GUID, and every member carries an explicit
 * dispatch id. The main interface extends IDataType and holds header, claimant and insurer fields,
 * followed by approved amounts and reason codes grouped by form prefix. Nearly all of these values
 * are strings. Line-item properties each hold one object of a separate line-item class, while the
 * four smaller interfaces describe per-item approval fields with ids in the 2000s. No behaviour
 * lives here, so implementers and late-bound callers depend only on the GUIDs, ids, names and
 * types staying stable.
 */
using System.Runtime.InteropServices;
using CyreVio;

namespace QuabeVan
{
    /// <summary>
    /// The GUID becomes the interface identifier that COM clients query for. Changing it stops
    /// already-compiled clients from obtaining the interface. Members inherited from IDataType are
    /// part of this contract as well.
    /// </summary>
    [GuidAttribute("1AFA0984-01A8-4665-85C1-C557178299DB")]
    public interface AdjusterResponseInterface : IDataType
    {
        /// <summary>
        /// A DispId fixes the number a late-bound caller uses through IDispatch to reach the
        /// property, whatever the property's name or position. Ids need not be contiguous, but a
        /// duplicate on the same interface would make two members answer to one number.
        /// </summary>
        [DispId(1010)]
        string HCAI_Document_Number { get; set; }
        [DispId(1011)]
        string PMS_Document_Key { get; set; }
        /// <summary>
        /// Dates like this one are typed as string, so the interface imposes no format. Any parsing
        /// or validation happens in the code that fills or reads the record.
        /// </summary>
        [DispId(1012)]
        string Submission_Date { get; set; }
        [DispId(1013)]
        string Submission_Source { get; set; }
        [DispId(1014)]
        string Adjuster_Response_Date { get; set; }
        /// <summary>
        /// Even flag-like values such as this one are strings. The only boolean on the record is
        /// IsOCF9Present.
        /// </summary>
        [DispId(1015)]
        string In_Dispute { get; set; }
        [DispId(1016)]
        string Document_Type { get; set; }
        [DispId(1017)]
        string Document_Status { get; set; }
        [DispId(1018)]
        string Attachments_Received_Date { get; set; }
        /// <summary>
        /// The claimant block uses consecutive ids 1019 to 1030. Reordering these declarations
        /// leaves the ids unchanged. For a dual interface, which is the default when no interface
        /// type is given, it does move the vtable slots that early-bound clients call.
        /// </summary>
        [DispId(1019)]
        string Claimant_First_Name { get; set; }
        [DispId(1020)]
        string Claimant_Middle_Name { get; set; }
        [DispId(1021)]
        string Claimant_Last_Name { get; set; }
        [DispId(1022)]
        string Claimant_Date_Of_Birth { get; set; }
        [DispId(1023)]
        string Claimant_Gender { get; set; }
        [DispId(1024)]
        string Claimant_Telephone { get; set; }
        [DispId(1025)]
        string Claimant_Extension { get; set; }
        [DispId(1026)]
        string Claimant_Address1 { get; set; }
        [DispId(1027)]
        string Claimant_Address2 { get; set; }
        [DispId(1028)]
        string Claimant_City { get; set; }
        [DispId(1029)]
        string Claimant_Province { get; set; }
        [DispId(1030)]
        string Claimant_Postal_Code { get; set; }
        /// <summary>
        /// These two insurer identifiers are the top-level pair. The OCF22 group further down has
        /// its own pair at 1200 and 1201, and both pairs can be set independently.
        /// </summary>
        [DispId(1031)]
        string Insurer_IBCInsurerID { get; set; }
        [DispId(1032)]
        string Insurer_IBCBranchID { get; set; }
        /// <summary>
        /// Typed as a single AdjusterResponseOCF18SessionLineItem object rather than a collection,
        /// so this property exposes one item at a time. The object's own fields carry the per-item
        /// approvals.
        /// </summary>
        [DispId(1033)]
        AdjusterResponseOCF18SessionLineItem OCF18_Session_LineItem { get; set; }
        [DispId(1034)]
        AdjusterResponseOCF18NonSessionLineItem OCF18_NonSession_LineItem { get; set; }
        /// <summary>
        /// Declared here with id 1054, although it sits between ids 1034 and 1035. Dispatch lookup
        /// matches by number, so this placement only affects vtable order.
        /// </summary>
        [DispId(1054)]
        string OCF18_InsurerSignature_ApplicantSignatureWaived { get; set; }
        /// <summary>
        /// From here most approved totals follow one pattern: a LineCost value plus a
        /// ReasonCodeGroup of ReasonCode, ReasonCodeDesc and OtherReasonCodeDesc. Adding another
        /// total in this style means four members and four new ids.
        /// </summary>
        [DispId(1035)]
        string OCF18_InsurerTotals_MOH_Approved_LineCost { get; set; }
        [DispId(1036)]
        string OCF18_InsurerTotals_MOH_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1037)]
        string OCF18_InsurerTotals_MOH_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1038)]
        string OCF18_InsurerTotals_MOH_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1039)]
        string OCF18_InsurerTotals_OtherInsurers_Approved_LineCost { get; set; }
        [DispId(1040)]
        string OCF18_InsurerTotals_OtherInsurers_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1041)]
        string OCF18_InsurerTotals_OtherInsurers_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1042)]
        string OCF18_InsurerTotals_OtherInsurers_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// AutoInsurerTotal_Approved stands alone with no LineCost suffix and no reason-code group,
        /// unlike the MOH and OtherInsurers totals around it.
        /// </summary>
        [DispId(1043)]
        string OCF18_InsurerTotals_AutoInsurerTotal_Approved { get; set; }
        /// <summary>
        /// Id 1370 breaks the local sequence. GST_Approved and GST_Approved_LineCost (1044) are
        /// distinct members, so a caller must choose the one matching the value it means to read or
        /// write.
        /// </summary>
        [DispId(1370)]
        string OCF18_InsurerTotals_GST_Approved { get; set; }
        [DispId(1044)]
        string OCF18_InsurerTotals_GST_Approved_LineCost { get; set; }
        [DispId(1045)]
        string OCF18_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1046)]
        string OCF18_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1047)]
        string OCF18_InsurerTotals_GST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// As with GST, the OCF18 PST total exists both as a bare value and as a LineCost with its
        /// own reason-code group.
        /// </summary>
        [DispId(1048)]
        string OCF18_InsurerTotals_PST_Approved { get; set; }
        [DispId(1049)]
        string OCF18_InsurerTotals_PST_Approved_LineCost { get; set; }
        [DispId(1050)]
        string OCF18_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1051)]
        string OCF18_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1052)]
        string OCF18_InsurerTotals_PST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// The subtotal and the count below it carry no reason-code group. Count is a string like
        /// every amount here, so any arithmetic needs a parse first.
        /// </summary>
        [DispId(1055)]
        string OCF18_InsurerTotals_SubTotal_Approved { get; set; }
        [DispId(1056)]
        string OCF18_InsurerTotals_TotalCount_Approved { get; set; }
        /// <summary>
        /// A second document-number string, held independently of HCAI_Document_Number at 1010.
        /// </summary>
        [DispId(1060)]
        string HCAI_Plan_Document_Number { get; set; }
        /// <summary>
        /// One OCF21B item object per record through this property. Its per-item fields, including
        /// reason codes, live on that object rather than here.
        /// </summary>
        [DispId(1063)]
        AdjusterResponseOCF21BLineItem OCF21B_LineItem { get; set; }
        /// <summary>
        /// Other insurance amounts come in three fixed slots: MOH, Insurer1 and Insurer2. Each slot
        /// has a LineCost and a reason-code group, so supporting a third insurer would need new
        /// members and ids.
        /// </summary>
        [DispId(1064)]
        string OCF21B_OtherInsuranceAmounts_MOH_Total_Approved_LineCost { get; set; }
        [DispId(1065)]
        string OCF21B_OtherInsuranceAmounts_MOH_Total_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1066)]
        string OCF21B_OtherInsuranceAmounts_MOH_Total_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1067)]
        string OCF21B_OtherInsuranceAmounts_MOH_Total_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1068)]
        string OCF21B_OtherInsuranceAmounts_Insurer1_Total_Approved_LineCost { get; set; }
        [DispId(1069)]
        string OCF21B_OtherInsuranceAmounts_Insurer1_Total_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1070)]
        string OCF21B_OtherInsuranceAmounts_Insurer1_Total_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1071)]
        string OCF21B_OtherInsuranceAmounts_Insurer1_Total_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1072)]
        string OCF21B_OtherInsuranceAmounts_Insurer2_Total_Approved_LineCost { get; set; }
        [DispId(1073)]
        string OCF21B_OtherInsuranceAmounts_Insurer2_Total_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1074)]
        string OCF21B_OtherInsuranceAmounts_Insurer2_Total_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1075)]
        string OCF21B_OtherInsuranceAmounts_Insurer2_Total_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// Unlike the OCF18 totals, these three OCF21B insurer totals are bare values with no
        /// LineCost or reason-code group. Their per-insurer breakdown sits in the
        /// OtherInsuranceAmounts members above.
        /// </summary>
        [DispId(1076)]
        string OCF21B_InsurerTotals_MOH_Approved { get; set; }
        [DispId(1077)]
        string OCF21B_InsurerTotals_OtherInsurers_Approved { get; set; }
        [DispId(1078)]
        string OCF21B_InsurerTotals_AutoInsurerTotal_Approved { get; set; }
        /// <summary>
        /// GST and PST for OCF21B exist only in LineCost-plus-reason form. There is no bare
        /// GST_Approved or PST_Approved member as OCF18 has.
        /// </summary>
        [DispId(1079)]
        string OCF21B_InsurerTotals_GST_Approved_LineCost { get; set; }
        [DispId(1080)]
        string OCF21B_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1081)]
        string OCF21B_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1082)]
        string OCF21B_InsurerTotals_GST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1084)]
        string OCF21B_InsurerTotals_PST_Approved_LineCost { get; set; }
        [DispId(1085)]
        string OCF21B_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1086)]
        string OCF21B_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1087)]
        string OCF21B_InsurerTotals_PST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// Ids 1083, 1088 and 1090 are not used in this run. A new member may take a free id,
        /// provided it duplicates none already declared.
        /// </summary>
        [DispId(1089)]
        string OCF21B_InsurerTotals_SubTotalProposedGoodsAndServices_Approved { get; set; }
        /// <summary>
        /// Interest has its own LineCost and reason-code group, following the same four-member
        /// pattern as the tax totals.
        /// </summary>
        [DispId(1091)]
        string OCF21B_InsurerTotals_Interest_Approved_LineCost { get; set; }
        [DispId(1092)]
        string OCF21B_InsurerTotals_Interest_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1093)]
        string OCF21B_InsurerTotals_Interest_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1094)]
        string OCF21B_InsurerTotals_Interest_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// Another standalone document-number string, kept separately from both
        /// HCAI_Document_Number and HCAI_Plan_Document_Number.
        /// </summary>
        [DispId(1100)]
        string HCAI_OCF23_Document_Number { get; set; }
        /// <summary>
        /// OCF21C splits items into two properties of different line-item types, PAF reimbursable
        /// and other reimbursable. Each is a single object, not a list.
        /// </summary>
        [DispId(1103)]
        AdjusterResponseOCF21CPAFReimbursableLineItem OCF21C_PAFReimbursable_LineItem { get; set; }
        [DispId(1104)]
        AdjusterResponseOCF21COtherReimbursableLineItem OCF21C_OtherReimbursable_LineItem { get; set; }
        [DispId(1105)]
        string OCF21C_OtherInsuranceAmounts_MOH_Total_Approved_LineCost { get; set; }
        [DispId(1106)]
        string OCF21C_OtherInsuranceAmounts_MOH_Total_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1107)]
        string OCF21C_OtherInsuranceAmounts_MOH_Total_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1108)]
        string OCF21C_OtherInsuranceAmounts_MOH_Total_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1109)]
        string OCF21C_OtherInsuranceAmounts_Insurer1_Total_Approved_LineCost { get; set; }
        [DispId(1110)]
        string OCF21C_OtherInsuranceAmounts_Insurer1_Total_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1111)]
        string OCF21C_OtherInsuranceAmounts_Insurer1_Total_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1112)]
        string OCF21C_OtherInsuranceAmounts_Insurer1_Total_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1113)]
        string OCF21C_OtherInsuranceAmounts_Insurer2_Total_Approved_LineCost { get; set; }
        [DispId(1114)]
        string OCF21C_OtherInsuranceAmounts_Insurer2_Total_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1115)]
        string OCF21C_OtherInsuranceAmounts_Insurer2_Total_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1116)]
        string OCF21C_OtherInsuranceAmounts_Insurer2_Total_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// The OCF21C totals mirror the OCF21B layout: bare MOH, OtherInsurers and AutoInsurerTotal
        /// values, then GST, PST and Interest in LineCost-plus-reason form.
        /// </summary>
        [DispId(1117)]
        string OCF21C_InsurerTotals_MOH_Approved { get; set; }
        [DispId(1118)]
        string OCF21C_InsurerTotals_OtherInsurers_Approved { get; set; }
        [DispId(1119)]
        string OCF21C_InsurerTotals_AutoInsurerTotal_Approved { get; set; }
        [DispId(1120)]
        string OCF21C_InsurerTotals_GST_Approved_LineCost { get; set; }
        [DispId(1121)]
        string OCF21C_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1122)]
        string OCF21C_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1123)]
        string OCF21C_InsurerTotals_GST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1124)]
        string OCF21C_InsurerTotals_PST_Approved_LineCost { get; set; }
        [DispId(1125)]
        string OCF21C_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1126)]
        string OCF21C_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1127)]
        string OCF21C_InsurerTotals_PST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1128)]
        string OCF21C_InsurerTotals_Interest_Approved_LineCost { get; set; }
        [DispId(1129)]
        string OCF21C_InsurerTotals_Interest_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1130)]
        string OCF21C_InsurerTotals_Interest_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1131)]
        string OCF21C_InsurerTotals_Interest_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// Callers resolving members by name through IDispatch must use the spelling exactly as
        /// declared here.
        /// </summary>
        [DispId(1132)]
        string OCF21C_InsurerTotals_SubTotalOtherReimbursibleGoodsAndServices_Approved { get; set; }
        /// <summary>
        /// Two separate subtotals are kept for OCF21C, one for other reimbursable and one for
        /// pre-approved items. Nothing in the interface ties either one to the other totals.
        /// </summary>
        [DispId(1133)]
        string OCF21C_InsurerTotals_SubTotalPreApproved_Approved { get; set; }

        /// <summary>
        /// The OCF22 block starts a new id range at 1200. It carries its own insurer identifiers,
        /// separate from Insurer_IBCInsurerID and Insurer_IBCBranchID.
        /// </summary>
        [DispId(1200)]
        string OCF22_Insurer_IBCInsurerID { get; set; }
        [DispId(1201)]
        string OCF22_Insurer_IBCBranchID { get; set; }
        [DispId(1202)]
        AdjusterResponseOCF22LineItem OCF22_LineItem { get; set; }
        /// <summary>
        /// In the OCF22 block, all LineCost and subtotal members come first. Their reason-code
        /// groups follow from 1209 onward, rather than being interleaved as in OCF18 and OCF21.
        /// </summary>
        [DispId(1203)]
        string OCF22_InsurerTotals_MOH_Approved_LineCost { get; set; }
        [DispId(1204)]
        string OCF22_InsurerTotals_OtherInsurers_Approved_LineCost { get; set; }
        [DispId(1205)]
        string OCF22_InsurerTotals_AutoInsurerTotal_Approved { get; set; }
        [DispId(1206)]
        string OCF22_InsurerTotals_GST_Approved_LineCost { get; set; }
        [DispId(1208)]
        string OCF22_InsurerTotals_SubTotalProposedGoodsAndServices_Approved { get; set; }
        [DispId(1209)]
        string OCF22_InsurerTotals_MOH_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1210)]
        string OCF22_InsurerTotals_MOH_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1211)]
        string OCF22_InsurerTotals_MOH_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1212)]
        string OCF22_InsurerTotals_OtherInsurers_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1213)]
        string OCF22_InsurerTotals_OtherInsurers_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1214)]
        string OCF22_InsurerTotals_OtherInsurers_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        [DispId(1215)]
        string OCF22_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1216)]
        string OCF22_InsurerTotals_GST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1217)]
        string OCF22_InsurerTotals_GST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// PST_Approved_LineCost at 1218 is declared after the GST reason group and directly ahead
        /// of its own PST reason group.
        /// </summary>
        [DispId(1218)]
        string OCF22_InsurerTotals_PST_Approved_LineCost { get; set; }
        [DispId(1219)]
        string OCF22_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(1220)]
        string OCF22_InsurerTotals_PST_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(1221)]
        string OCF22_InsurerTotals_PST_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
        /// <summary>
        /// OCF23 exposes one line-item object and three bare totals, none with a reason-code group.
        /// </summary>
        [DispId(1302)]
        AdjusterResponseOCF23OtherGSLineItem OCF23_OtherGS_LineItem { get; set; }
        [DispId(1303)]
        string OCF23_InsurerTotals_AutoInsurerTotal_Approved { get; set; }
        [DispId(1304)]
        string OCF23_InsurerTotals_SubTotalOtherGoodsandServices_Approved { get; set; }
        [DispId(1305)]
        string OCF23_InsurerTotals_SubTotalPreApproved_Approved { get; set; }
        /// <summary>
        /// The signature and confirmation members are strings, so any yes/no meaning is set by the
        /// code that fills them.
        /// </summary>
        [DispId(1306)]
        string OCF23_InsurerSignature_ApplicantSignatureWaived { get; set; }
        [DispId(1307)]
        string OCF23_InsurerSignature_ResponseForOtherGoodsAndServices { get; set; }
        [DispId(1308)]
        string OCF23_InsurerSignature_PolicyInForceConfirmation { get; set; }
        /// <summary>
        /// Despite its OCF22 prefix, this member takes id 1309 within the 1300s range used by the
        /// OCF23 group. Lookup is by number, so the prefix has no effect on dispatch.
        /// </summary>
        [DispId(1309)]
        string OCF22_InsurerSignature_ApplicantSignatureWaivedForOCF18 { get; set; }

        /// <summary>
        /// The OCF9 group holds version, parent-document, attachment, revision-date and comment
        /// strings, plus one line-item object.
        /// </summary>
        [DispId(1350)]
        string OCF9_OCFVersion { get; set; }
        [DispId(1351)]
        string Parent_Document_Number { get; set; }
        [DispId(1352)]
        string OCF9_AttachmentsBeingSent { get; set; }
        [DispId(1354)]
        string OCF9_Header_DateRevised { get; set; }
        [DispId(1368)]
        AdjusterResponseOCF9LineItem OCF9_LineItem { get; set; }
        [DispId(1369)]
        string OCF9_AdditionalComments { get; set; }
        /// <summary>
        /// The only bool on the record. Through COM automation a bool is marshalled as VARIANT_BOOL
        /// by default, so script callers see true or false rather than a string.
        /// </summary>
        [DispId(1367)]
        bool IsOCF9Present { get; set; }
    }

    /// <summary>
    /// Per-item approval fields for OCF18 non-session goods and services. This interface does not
    /// extend IDataType. Its ids start at 2010 so they do not overlap the session item's 2000 to
    /// 2006.
    /// </summary>
    [GuidAttribute("B00A9959-3D2A-4d32-BB35-3569DB7368AA")]
    public interface AdjusterResponseOCF18NonSessionLineItemInterface
    {
        /// <summary>
        /// Each item interface begins with a PMSGSKey string before its approval fields.
        /// </summary>
        [DispId(2010)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_PMSGSKey { get; set; }
        [DispId(2011)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_GST { get; set; }
        [DispId(2012)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_PST { get; set; }
        /// <summary>
        /// Line cost, count and total line cost are three separate strings. The interface does not
        /// require that the total equal cost times count; any such check happens in code outside
        /// this contract.
        /// </summary>
        [DispId(2013)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_LineCost { get; set; }
        [DispId(2014)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_Count { get; set; }
        [DispId(2015)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_TotalLineCost { get; set; }
        [DispId(2016)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCode { get; set; }
        [DispId(2017)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc { get; set; }
        [DispId(2018)]
        string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc { get; set; }
    }

    /// <summary>
    /// Per-item approval fields for OCF18 session goods and services. Unlike the non-session item,
    /// this one has no GST or PST members.
    /// </summary>
    [GuidAttribute("AD171B81-6E79-43d0-BF3B-9D927E7BB63A")]
    public interface AdjusterResponseOCF18SessionLineItemInterface
    {
        [DispId(2000)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_PMSGSKey { get; set; }
        [DispId(2001)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_LineCost { get; set; }
        [DispId(2002)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_Count { get; set; }
        [DispId(2003)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_TotalLineCost { get; set; }
        [DispId(2004)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCode { get; set; }
        [DispId(2005)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc { get; set; }
        [DispId(2006)]
        string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc { get; set; }
    }

    /// <summary>
    /// Per-item approval fields for OCF21B goods and services, with ids from 2020. It has GST, PST
    /// and LineCost, but no Count or TotalLineCost, unlike the OCF18 items.
    /// </summary>
    [GuidAttribute("C46C061E-4700-442b-9EC3-0FF3C680FC07")]
    public interface AdjusterResponseOCF21BLineItemInterface
    {
        [DispId(2020)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_PMSGSKey { get; set; }
        [DispId(2021)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_GST { get; set; }
        [DispId(2022)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_PST { get; set; }
        [DispId(2023)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_LineCost { get; set; }
        /// <summary>
        /// Here the reason fields keep the ReasonCodeGroup segment in their names, while the OCF18
        /// item members omit it. Name-based callers must match each interface's own spelling.
        /// </summary>
        [DispId(2024)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(2025)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(2026)]
        string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
    }

    /// <summary>
    /// Per-item approval fields for OCF21C other reimbursable goods and services, with ids from
    /// 2040. Its seven members follow the same shape as the OCF21B item.
    /// </summary>
    [GuidAttribute("2B64D97C-8ECE-47ec-8D63-C9E20202DE13")]
    public interface AdjusterResponseOCF21COtherReimbursableLineItemInterface
    {
        [DispId(2040)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_PMSGSKey { get; set; }
        [DispId(2041)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_GST { get; set; }
        [DispId(2042)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_PST { get; set; }
        [DispId(2043)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_LineCost { get; set; }
        [DispId(2044)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode { get; set; }
        [DispId(2045)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
        [DispId(2046)]
        string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
    }
}
