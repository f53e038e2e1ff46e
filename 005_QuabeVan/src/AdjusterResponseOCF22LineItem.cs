/*
 * Holds one approved item of the OCF22 response as seven strings behind plain get/set properties,
 * storing values verbatim with no parsing or validation. The reason data here is a single
 * ReasonCodeGroup string next to ReasonCodeDesc and OtherReasonCodeDesc, with no separate
 * ReasonCode field, so a caller fills the group value directly.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// The Guid fixes the COM class identity and Serializable ties the serialized form to the
    /// private field names, so changing either affects existing consumers. ClassInterfaceType.None
    /// limits COM access to the declared interface.
    /// </summary>
    [Serializable]
    [Guid("6F550A58-40D8-4399-84BE-B1EFA01DCE4F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AdjusterResponseOCF22LineItem : AdjusterResponseOCF22LineItemInterface
    {
        private string mOCF22_ProposedGoodsAndServices_Items_Item_PMSGSKey;
        /// <summary>
        /// GST, PST and LineCost are independent strings; no total is derived from them.
        /// </summary>
        private string mOCF22_ProposedGoodsAndServices_Items_Item_Approved_GST;
        private string mOCF22_ProposedGoodsAndServices_Items_Item_Approved_PST;
        private string mOCF22_ProposedGoodsAndServices_Items_Item_Approved_LineCost;
        /// <summary>
        /// A single string for the reason group; its content is set entirely by the caller.
        /// </summary>
        private string mOCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup;
        private string mOCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeDesc;
        private string mOCF22_ProposedGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc;

        /// <summary>
        /// Pass-through property; nulls and empty strings are accepted and returned unchanged.
        /// </summary>
        public string OCF22_ProposedGoodsAndServices_Items_Item_PMSGSKey
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_PMSGSKey; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_PMSGSKey = value; }
        }

        public string OCF22_ProposedGoodsAndServices_Items_Item_Approved_GST
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_Approved_GST; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_Approved_GST = value; }
        }

        public string OCF22_ProposedGoodsAndServices_Items_Item_Approved_PST
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_Approved_PST; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_Approved_PST = value; }
        }

        public string OCF22_ProposedGoodsAndServices_Items_Item_Approved_LineCost
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_Approved_LineCost; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_Approved_LineCost = value; }
        }

        public string OCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeGroup = value; }
        }

        public string OCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeDesc
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeDesc; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_Approved_ReasonCodeDesc = value; }
        }

        public string OCF22_ProposedGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc
        {
            get { return mOCF22_ProposedGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc; }

            set { mOCF22_ProposedGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc = value; }
        }
    }
}
