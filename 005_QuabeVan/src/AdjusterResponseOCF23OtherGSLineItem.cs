/*
 * Holds one approved item of the OCF23 other goods-and-services section as five string fields with
 * plain get/set properties. Only the key field name includes Item; the approved cost and reason
 * names go straight from Items to Approved, and callers must use the names as they stand.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    /// <summary>
    /// The Guid sets the COM identity, and ClassInterfaceType.None exposes only the declared
    /// interface. Serializable persists the private fields by name.
    /// </summary>
    [Serializable]
    [Guid("A0CCFFED-2F05-4b74-AFDC-F3557B99DC39")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AdjusterResponseOCF23OtherGSLineItem : AdjusterResponseOCF23OtherGSLineItemInterface
    {
        private string mOCF23_OtherGoodsandServices_Items_Item_PMSGSKey;
        /// <summary>
        /// Only a line cost is held, with no tax, count or total field, and it stays text.
        /// </summary>
        private string mOCF23_OtherGoodsandServices_Items_Approved_LineCost;
        /// <summary>
        /// The three reason strings are independent and may each be null.
        /// </summary>
        private string mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCode;
        private string mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCodeDesc;
        private string mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_OtherReasonCodeDesc;

        public string OCF23_OtherGoodsandServices_Items_Item_PMSGSKey
        {
            get { return mOCF23_OtherGoodsandServices_Items_Item_PMSGSKey;}    

            set { mOCF23_OtherGoodsandServices_Items_Item_PMSGSKey = value; }
        }

        public string OCF23_OtherGoodsandServices_Items_Approved_LineCost
        {
            get { return mOCF23_OtherGoodsandServices_Items_Approved_LineCost;}    

            set { mOCF23_OtherGoodsandServices_Items_Approved_LineCost = value; }
        }

        public string OCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCode
        {
            get { return mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCode;}    

            set { mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCode = value; }
        }

        public string OCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCodeDesc
        {
            get { return mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCodeDesc;}    

            set { mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_ReasonCodeDesc = value; }
        }

        public string OCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_OtherReasonCodeDesc
        {
            get { return mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_OtherReasonCodeDesc;}    

            set { mOCF23_OtherGoodsandServices_Items_Approved_ReasonCodeGroup_OtherReasonCodeDesc = value; }
        }
    }
}
