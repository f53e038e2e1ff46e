/*
 * Holds one approved session line item of an adjuster response as seven string values behind plain
 * get/set properties. It carries no GST or PST fields, unlike the non-session item; otherwise the
 * storage rules match. Fields start null, values are kept verbatim, and nothing is parsed or
 * validated.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// The Guid fixes the COM identity of this class and must stay distinct from the other
    /// line-item classes. With ClassInterfaceType.None, COM clients reach it only through the
    /// declared interface. Serializable ties the serialized form to the private field names.
    /// </summary>
    [Serializable]
    [Guid("0EDA6F36-3BD3-455f-8E85-BF230390EB5D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AdjusterResponseOCF18SessionLineItem : AdjusterResponseOCF18SessionLineItemInterface
    {
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_PMSGSKey;
        /// <summary>
        /// Approved LineCost, Count and TotalLineCost are independent: storing "50" and "4" does
        /// not produce "200" in TotalLineCost, which keeps whatever was last assigned, or null.
        /// </summary>
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_LineCost;
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_Count;
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_TotalLineCost;
        /// <summary>
        /// The reason fields are independent strings; no rule here ties a description to the code
        /// it describes.
        /// </summary>
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCode;
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc;
        private string mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc;

        /// <summary>
        /// Getter and setter touch only the backing field, so reads never fail and a value stays
        /// until it is overwritten.
        /// </summary>
        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_PMSGSKey
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_PMSGSKey; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_PMSGSKey = value; }
        }

        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_LineCost
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_LineCost; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_LineCost = value; }
        }

        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_Count
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_Count; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_Count = value; }
        }

        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_TotalLineCost
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_TotalLineCost; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_TotalLineCost = value; }
        }

        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCode
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCode; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCode = value; }
        }

        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc = value; }
        }

        public string OCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc
        {
            get { return mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc; }

            set { mOCF18_ProposedGoodsAndServices_SessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc = value; }
        }
    }
}
