/*
 * Holds one OCF9 line item as two strings, a reference number and an interest-payable value. Each
 * sits behind a plain get/set property that stores the value unchanged and returns null until set.
 */
using System;
using System.Runtime.InteropServices;

namespace QuabeVan
{
    [Serializable]
    [Guid("DC43D111-8740-407c-A436-C40E23BF6761")]
    [ClassInterface(ClassInterfaceType.None)]
    public class AdjusterResponseOCF9LineItem : AdjusterResponseOCF9LineItemInterface
    {
        /// <summary>
        /// Interest payable is text; nothing here parses or computes it.
        /// </summary>
        private string mOCF9_GoodsAndServices_Items_Item_InterestPayable;
        private string mOCF9_GoodsAndServices_Items_Item_ReferenceNumber;

        public string OCF9_GoodsAndServices_Items_Item_ReferenceNumber
        {
            get { return mOCF9_GoodsAndServices_Items_Item_ReferenceNumber;}

            set { mOCF9_GoodsAndServices_Items_Item_ReferenceNumber = value; }
        }

        public string OCF9_GoodsAndServices_Items_Item_InterestPayable
        {
            get { return mOCF9_GoodsAndServices_Items_Item_InterestPayable; }

            set { mOCF9_GoodsAndServices_Items_Item_InterestPayable = value; }
        }
    }
}
