/*
 * Holds one approved item from the OCF21C other-reimbursable section as seven string fields behind
 * plain get/set properties. Its shape matches the OCF21B item field for field, but it is a
 * separate class with its own Guid and interface. An instance of one therefore cannot be passed
 * where the other type is expected. Values are stored as given, start as null, and are never
 * parsed.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// Serializable records the private fields by name, and the Guid gives COM a stable class
    /// identifier. ClassInterfaceType.None leaves the declared interface as the only COM-visible
    /// surface, so a property added only here is not seen by COM callers.
    /// </summary>
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D0B6A23C-06D5-4ce6-AC32-8A586471AA0C")]
    public class AdjusterResponseOCF21COtherReimbursableLineItem : AdjusterResponseOCF21COtherReimbursableLineItemInterface
    {
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_PMSGSKey;
        /// <summary>
        /// The tax and cost strings are held separately; e.g. GST "1.30" and LineCost "10.00" are
        /// not combined into any total by this class.
        /// </summary>
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_GST;
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_PST;
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_LineCost;
        /// <summary>
        /// The reason code and its two descriptions can be set in any order and in any combination,
        /// including all null.
        /// </summary>
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode;
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc;
        private string mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc;

        /// <summary>
        /// Pass-through property with no trimming and no format check; it returns null until
        /// assigned.
        /// </summary>
        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_PMSGSKey
        { 
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_PMSGSKey; } 

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_PMSGSKey = value ;} 
        }

        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_GST
        {
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_GST; }

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_GST = value; }
        }

        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_PST
        {
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_PST; }

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_PST = value; }
        }

        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_LineCost
        {
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_LineCost; }

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_LineCost = value; }
        }

        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode
        {
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode; }

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode = value; }
        }

        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc
        {
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc; }

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc = value; }
        }

        public string OCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc
        {
            get { return mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc; }

            set { mOCF21C_OtherReimbursableGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc = value; }
        }
    }
}
