/*
 * Exposes a fixed set of integer message codes, 0 through 21, as read-only properties, so a caller
 * holding a MessageTypeInterface can look a code up by name instead of writing the number. The
 * object holds no state, and every instance returns the same values.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
namespace QuabeVan
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D39E9839-B913-41e8-B8FE-256CFEF33F50")]
    [Serializable()]
    public class MessageType : MessageTypeInterface
    {
        /// <summary>
        /// Each getter returns a literal, and the codes run from 0 to 21 in declaration order with
        /// no gaps and no repeats.
        /// </summary>
        public int Empty
        {	
            get	{return 0;}
        }
        public int RequestFacilityInfo
        {	
            get	{return 1;}
        }
        public int ReceivedFacilityInfo
        {	
            get	{return 2;}
        }
        public int RequestInsurerList
        {	
            get	{return 3;}
        }
        public int ReceivedInsurerList
        {	
            get	{return 4;}
        }
        public int SubmitResponse
        {	
            get	{return 5;}
        }
        public int SubmitOCF18
        {	
            get	{return 6;}
        }
        public int SubmitOCF21C
        {	
            get	{return 7;}
        }
        public int SubmitOCF23
        {	
            get	{return 8;}
        }
        public int SubmitOCF22
        {	
            get	{return 9;}
        }
        public int SubmitOCF21B
        {	
            get	{return 10;}
        }
        public int RequestAdjusterResponse
        {	
            get	{return 11;}
        }
        public int SendAdjusterResponseAck
        {	
            get	{return 12;}
        }
        /// <summary>
        /// Spelled as the interface and callers use it; the name and its code 13 are read together.
        /// </summary>
        public int AdjusterResponseRecieved
        {	
            get	{return 13;}
        }
        public int Error
        {	
            get	{return 14;}
        }
        public int AdjusterResponseAcknowledged
        {	
            get	{return 15;}
        }
        public int VoidDocument
        {	
            get	{return 16;}
        }
        public int VoidDocumentResponse
        {	
            get	{return 17;}
        }
        public int RequestActivityList
        {	
            get	{return 18;}
        }
        public int ActivityListRecieved
        {	
            get	{return 19;}
        }
        public int BatchProcessingCompleted
        {	
            get	{return 20;}
        }
        public int DocumentExtracted
        {	
            get	{return 21;}
        }

        /// <summary>
        /// Nothing to set up, since every value is a constant.
        /// </summary>
        public MessageType()
        {
        }
    }
}
