/*
 * Holds one approved item from the OCF21C PAF reimbursable-fees section as six string fields with
 * plain get/set properties. It has no tax, count or total fields, only a line cost and reason
 * data. Besides the other-reason description, it keeps a separate OtherReasonCode value.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// The Guid is the COM identity, and ClassInterfaceType.None exposes only the declared
    /// interface. Serializable makes the private field names part of the stored form.
    /// </summary>
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8C5D0F27-B442-41ee-9C3B-02D1DC842C9A")]
    public class AdjusterResponseOCF21CPAFReimbursableLineItem : AdjusterResponseOCF21CPAFReimbursableLineItemInterface
    {
        private string mOCF21C_PAFReimbursibleFees_Items_Item_PMSGSKey;
        /// <summary>
        /// The approved line cost is text kept as given; with no count field, nothing here
        /// multiplies or totals it.
        /// </summary>
        private string mOCF21C_PAFReimbursibleFees_Items_Item_Approved_LineCost;
        private string mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCode;
        private string mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCodeDesc;
        /// <summary>
        /// OtherReasonCode and OtherReasonCodeDesc are separate strings; setting one leaves the
        /// other unchanged.
        /// </summary>
        private string mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_OtherReasonCode;
        private string mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc;

        /// <summary>
        /// Direct field access; the getter gives null before any set.
        /// </summary>
        public string OCF21C_PAFReimbursibleFees_Items_Item_PMSGSKey
        { 
            get { return mOCF21C_PAFReimbursibleFees_Items_Item_PMSGSKey; } 

            set { mOCF21C_PAFReimbursibleFees_Items_Item_PMSGSKey = value ;} 
        }

        public string OCF21C_PAFReimbursibleFees_Items_Item_Approved_LineCost
        {
            get { return mOCF21C_PAFReimbursibleFees_Items_Item_Approved_LineCost; }

            set { mOCF21C_PAFReimbursibleFees_Items_Item_Approved_LineCost = value; }
        }

        public string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCode
        {
            get { return mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCode; }

            set { mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCode = value; }
        }

        public string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCodeDesc
        {
            get { return mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCodeDesc; }

            set { mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_ReasonCodeDesc = value; }
        }

        public string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_OtherReasonCode
        {
            get { return mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_OtherReasonCode; }

            set { mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ResonCodeGroup_OtherReasonCode = value; }
        }

        public string OCF21C_PAFReimbursibleFees_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc
        {
            get { return mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc; }

            set { mOCF21C_PAFReimbursibleFees_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc = value; }
        }
    }
}
