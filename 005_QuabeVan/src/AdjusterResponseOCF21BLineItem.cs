/*
 * Holds one approved item of the OCF21B response as seven strings exposed by plain get/set
 * properties, with values kept verbatim and starting null. It has no Count or TotalLineCost field,
 * unlike the OCF18 items, so it holds only a single line cost alongside the GST and PST strings
 * and the reason data.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// Attribute order has no effect. The Guid still defines the COM class identity,
    /// ClassInterfaceType.None limits COM access to the declared interface, and Serializable binds
    /// the saved form to the private field names.
    /// </summary>
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("060E8B8B-6EFE-4e2d-A9C0-3030549441AB")]
    public class AdjusterResponseOCF21BLineItem : AdjusterResponseOCF21BLineItemInterface
    {
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_PMSGSKey;
        /// <summary>
        /// GST, PST and LineCost are not summed or checked against each other; any arithmetic on
        /// them first requires parsing the strings, which this class never does.
        /// </summary>
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_GST;
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_PST;
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_LineCost;
        /// <summary>
        /// The ReasonCodeGroup segment only groups these names; the three reason values are plain
        /// separate strings that may each be null.
        /// </summary>
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode;
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc;
        private string mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc;

        public string OCF21B_ProposedGoodsAndServices_Items_Item_PMSGSKey
        { 
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_PMSGSKey; } 

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_PMSGSKey = value ;} 
        }

        public string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_GST
        {
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_GST; }

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_GST = value; }
        }

        public string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_PST
        {
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_PST; }

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_PST = value; }
        }

        public string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_LineCost
        {
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_LineCost; }

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_LineCost = value; }
        }

        public string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode
        {
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode; }

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCode = value; }
        }

        public string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc
        {
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc; }

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_ReasonCodeDesc = value; }
        }

        public string OCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc
        {
            get { return mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc; }

            set { mOCF21B_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup_OtherReasonCodeDesc = value; }
        }
    }
}
