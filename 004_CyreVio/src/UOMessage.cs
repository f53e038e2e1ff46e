/*
 * Carries a command name, an object array of parameters, a separately set count and an
 * XML-expected flag.
 */
namespace CyreVio
{
   public class UOMessage
   {
      public object[] Params;

      public UOMessage(string cmd)
      {
         Command = cmd;
      }

      public int ParamCount { get; set; }
      #region Properties
      public string Command { get; set; }
      #endregion
      public bool XmlExpected { get; set; }

   }
}
