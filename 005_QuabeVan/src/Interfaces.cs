/*
 * Declares the contracts of the message classes: a batch of BatchItem objects that can be written
 * to and read back from an XmlDocument, insurers with their branches and a list of them,
 * facilities with their providers and a list of them, a set of integer message type codes, the
 * answers to a submit and to a void, and approved line items of adjuster responses. The two list
 * interfaces extend IDataType and are reached by index through a settable Count.
 */
using System;
using System.Xml;
using CyreVio;

namespace QuabeVan
{
	// The interfaces of 005's message classes that 004 does not declare in a form these classes
	// fit (004's name other types, or other members); IDataType, HCAIStatus, ErrorMessageInterface,
	// InsurerBranchInterface, ProviderRegistrationInterface and BatchItemInterface are 004's.

	public interface BatchInterface
	{
		/// <summary>
		/// Count has only a getter, so through this interface a batch grows only by AddItem, while
		/// GetItem and SetItem address items by index.
		/// </summary>
		int Count { get; }
		BatchItem GetItem(int i);
		void SetItem(int i, BatchItem v);
		void AddItem(BatchItem v);
		/// <summary>
		/// CreateXmlDocument and ParseXmlDocument are the two directions of the batch's XML form;
		/// ParseXmlDocument returns nothing, so what it reads must end up in the batch itself.
		/// </summary>
		XmlDocument CreateXmlDocument();
		void ParseXmlDocument(XmlDocument doc);
	}

	public interface InsurerInterface
	{
		string Insurer_ID { get; set; }
		string Insurer_Name { get; set; }
		string Insurer_Status { get; set; }
		/// <summary>
		/// Branches is a single InsurerBranch value, not a collection type, at this level.
		/// </summary>
		InsurerBranch Branches { get; set; }
	}

	public interface InsurerListInterface : IDataType
	{
		/// <summary>
		/// Count is settable and there is no add method, so the list is sized through Count and
		/// filled through SetInsurer; SetInsurer takes the insurer first and the index second, the
		/// reverse of BatchInterface.SetItem.
		/// </summary>
		int Count { get; set; }
		Insurer GetInsurer(int num);
		void SetInsurer(Insurer ns, int num);
	}

	public interface ProviderListInterface
	{
		/// <summary>
		/// These members describe one provider: a registry ID, the two name parts and its
		/// ProviderRegistration.
		/// </summary>
		string HCAI_Provider_Registry_ID { get; set; }
		string Provider_Last_Name { get; set; }
		string Provider_First_Name { get; set; }
		ProviderRegistration ProviderReg { get; set; }
	}

	public interface FacilityInterface
	{
		string HCAI_Facility_Registry_ID { get; set; }
		string Facility_Name { get; set; }
		string Address_Line_1 { get; set; }
		string Address_Line_2 { get; set; }
		string City { get; set; }
		string Province { get; set; }
		string Postal_Code { get; set; }
		string AISI_Facility_Number { get; set; }
		string Telephone_Number { get; set; }
		string Authorizing_Officer_First_Name { get; set; }
		string Authorizing_Officer_Last_Name { get; set; }
		string Authorizing_Officer_Title { get; set; }
		string Lock_Payable_Flag { get; set; }
		/// <summary>
		/// Providers is typed ProviderList, whose interface above carries the fields of one
		/// provider.
		/// </summary>
		ProviderList Providers { get; set; }
	}

	public interface FacilityListInterface : IDataType
	{
		/// <summary>
		/// Same shape as InsurerListInterface: a settable Count, index access, and SetFacility
		/// taking the value before the index.
		/// </summary>
		int Count { get; set; }
		Facility GetFacility(int num);
		void SetFacility(Facility f, int num);
	}

	public interface MessageTypeInterface
	{
		/// <summary>
		/// Each message type is an int read from a property, so the numbers themselves are fixed by
		/// the implementing class, not here.
		/// </summary>
		int Empty { get; }
		int RequestFacilityInfo { get; }
		int ReceivedFacilityInfo { get; }
		int RequestInsurerList { get; }
		int ReceivedInsurerList { get; }
		int SubmitResponse { get; }
		int SubmitOCF18 { get; }
		int SubmitOCF21C { get; }
		int SubmitOCF23 { get; }
		int SubmitOCF22 { get; }
		int SubmitOCF21B { get; }
		int RequestAdjusterResponse { get; }
		int SendAdjusterResponseAck { get; }
		int AdjusterResponseRecieved { get; }
		int Error { get; }
		int AdjusterResponseAcknowledged { get; }
		int VoidDocument { get; }
		int VoidDocumentResponse { get; }
		int RequestActivityList { get; }
		int ActivityListRecieved { get; }
		int BatchProcessingCompleted { get; }
		int DocumentExtracted { get; }
	}

	public interface SubmitResponseInterface
	{
		string HCAI_Document_Number { get; set; }
		string PMS_Document_Key { get; set; }
		string PMS_Patient_Key { get; set; }
	}

	public interface VoidDocumentResponseInterface
	{
		/// <summary>
		/// HCAI_DocumentNumber has no underscore between Document and Number, unlike
		/// HCAI_Document_Number in SubmitResponseInterface, so code handling both responses must
		/// use each name as declared.
		/// </summary>
		string HCAI_DocumentNumber { get; set; }
		string PMS_Document_Key { get; set; }
		string Result { get; set; }
	}

	public interface AdjusterResponseOCF21CPAFReimbursableLineItemInterface
	{
		/// <summary>
		/// Every field, costs and reason codes alike, is a string, so any numeric handling is left
		/// to the code that reads them.
		/// </summary>
		string OCF21C_PAFReimbursibleFees_Items_Item_PMSGSKey { get; set; }
		string OCF21C_PAFReimbursibleFees_Items_Item_Approved_LineCost { get; set; }
		string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCode { get; set; }
		string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCodeDesc { get; set; }
		string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_OtherReasonCode { get; set; }
		string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
	}

	public interface AdjusterResponseOCF22LineItemInterface
	{
		string OCF22_ProposedGoodsAndServices_Items_Item_PMSGSKey { get; set; }
		string OCF22_ProposedGoodsAndServices_Items_Item_Approved_GST { get; set; }
		string OCF22_ProposedGoodsAndServices_Items_Item_Approved_PST { get; set; }
		string OCF22_ProposedGoodsAndServices_Items_Item_Approved_LineCost { get; set; }
		string OCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup { get; set; }
		string OCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeDesc { get; set; }
		string OCF22_ProposedGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc { get; set; }
	}

	public interface AdjusterResponseOCF23OtherGSLineItemInterface
	{
		/// <summary>
		/// Unlike the other line item interfaces, the approved fields here have no Item segment
		/// after Items, so these names cannot be built from one pattern.
		/// </summary>
		string OCF23_OtherGoodsandServices_Items_Item_PMSGSKey { get; set; }
		string OCF23_OtherGoodsandServices_Items_Approved_LineCost { get; set; }
		string OCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCode { get; set; }
		string OCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCodeDesc { get; set; }
		string OCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_OtherReasonCodeDesc { get; set; }
	}

	public interface AdjusterResponseOCF9LineItemInterface
	{
		/// <summary>
		/// Only a reference number and the interest payable are carried for an OCF9 line item.
		/// </summary>
		string OCF9_GoodsAndServices_Items_Item_ReferenceNumber { get; set; }
		string OCF9_GoodsAndServices_Items_Item_InterestPayable { get; set; }
	}
}
