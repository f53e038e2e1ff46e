/*
 * Pairs a command string with a Params array that the constructor leaves null.
 */
namespace QuabeVan
{
	public class UOMessage{
		public string Command;
	    public object[] Params;
			
		public UOMessage(string cmd){
			this.Command = cmd;
		}
	}
}
