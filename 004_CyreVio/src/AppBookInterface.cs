/*
 * Declares a COM contract with a fixed GUID that adds one read-write string, AppBookString, to
 * IDataType.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
   /// <summary>
   /// Summary description for AppBook.
   /// </summary>
   [Guid("0A25AA51-D629-45d0-913E-B0983567C1FD")]
   public interface AppBookInterface : IDataType
   {
      [DispId(2000)] string AppBookString
      {
         get;
         set;
      }
   }
}
