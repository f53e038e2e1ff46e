/*
 * Holds one approved non-session line item of an adjuster response as nine independent string
 * values, each exposed through a plain get/set property with no parsing, validation or cross-field
 * logic. An instance starts with every field null and keeps whatever a caller assigns. Costs and
 * counts are therefore carried as text, and any conversion happens in the code that fills or reads
 * the object.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// Serializable means binary serialization captures the private m-prefixed fields by name, so
    /// renaming one breaks reading data serialized earlier. The fixed Guid is the COM class
    /// identity. ClassInterfaceType.None means COM callers see only members of the declared
    /// interface, not the class itself.
    /// </summary>
    [Serializable]
    [Guid("C8C9F96D-FCB1-497f-A07C-75CFA1EC8888")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AdjusterResponseOCF18NonSessionLineItem : AdjusterResponseOCF18NonSessionLineItemInterface
    {
        /// <summary>
        /// Key of the line item, kept as given; nothing here checks it for null, empty or duplicate
        /// values across items.
        /// </summary>
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_PMSGSKey;
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_GST;
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_PST;
        /// <summary>
        /// LineCost, Count and TotalLineCost are three separate strings. Setting LineCost to
        /// "10.00" and Count to "3" leaves TotalLineCost unchanged, so whoever fills the object
        /// must set the total, e.g. "30.00", itself if the values should agree.
        /// </summary>
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_LineCost;
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_Count;
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_TotalLineCost;
        /// <summary>
        /// ReasonCode and the two description fields are stored without checking against each
        /// other; an OtherReasonCodeDesc can be set while ReasonCode is still null.
        /// </summary>
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCode;
        private string mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc;
        private string
            mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc;

        /// <summary>
        /// Each property passes straight through to its backing field, so the getter returns null
        /// until the setter has run, and null or an empty string is accepted as is.
        /// </summary>
        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_PMSGSKey
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_PMSGSKey; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_PMSGSKey = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_GST
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_GST; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_GST = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_PST
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_PST; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_PST = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_LineCost
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_LineCost; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_LineCost = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_Count
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_Count; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_Count = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_TotalLineCost
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_TotalLineCost; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_TotalLineCost = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCode
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCode; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCode = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_ReasonCodeDesc = value; }
        }

        public string OCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc
        {
            get { return mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc; }

            set { mOCF18_ProposedGoodsAndServices_NonSessionGoodsAndServices_Items_Item_Approved_OtherReasonCodeDesc = value; }
        }
    }
}
