/*
 * Declares a COM dispatch contract for an indexed collection of BatchItem objects that can be
 * read, replaced, appended, counted and converted to and from an XmlDocument.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace CyreVio
{
   [Guid("8501D400-F947-4922-B6D7-A2C75172A7E4")]
   public interface BatchInterface
   {
      [DispId(2050)] BatchItem GetItem(int i);

      [DispId(2051)] void SetItem(int i, BatchItem v);

      [DispId(2052)] void AddItem(BatchItem v);

      [DispId(2053)] XmlDocument CreateXmlDocument();

      [DispId(2054)] void ParseXmlDocument(XmlDocument doc);

      [DispId(2055)] int Count
      {
         get;
      }
   }
}
