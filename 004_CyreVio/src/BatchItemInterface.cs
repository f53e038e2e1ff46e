using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
   /// <summary>
   /// when a user updates the status on a payment, the client collects all the status changes
   ///  into a list and sends to the server as a batch.
   /// </summary>
   [Guid("5D7E13BA-CBAD-4b0e-BAD1-A1583FB71398")]
   public interface BatchItemInterface
   {
      [DispId(2020)] string OCFType
      {
         get;
         set;
      }
      [DispId(2021)] string OCFID
      {
         get;
         set;
      }
      /// <summary>
      /// Status codes are passed as plain ints across COM.
      /// </summary>
      [DispId(2022)] int OldStatus
      {
         get;
         set;
      }
      [DispId(2023)] int NewStatus
      {
         get;
         set;
      }
      [DispId(2024)] string HCAINumber
      {
         get;
         set;
      }
      /// <summary>
      /// Single-precision float, so large or fractional totals lose accuracy.
      /// </summary>
      [DispId(2025)] float ATotal
      {
         get;
         set;
      }
      /// <summary>
      /// Date and time are carried as strings, with no format enforced here.
      /// </summary>
      [DispId(2026)] string StatusDate
      {
         get;
         set;
      }
      [DispId(2027)] string StatusTime
      {
         get;
         set;
      }
   }
}
