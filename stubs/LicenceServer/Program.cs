// Stand-in for the maker's licence web service (Expirator). It answers the two SOAP calls that
// 006_UOThread makes, on 127.0.0.1, and always refuses: CheckExpiration says blocked, with no
// new expiry date and a connection limit of 0; CheckNameChanged says the name did not change.
//
//   dotnet LicenceServer.dll [port]        (default 8085; the service is at /Expirator.asmx)
using System.Net;
using System.Text;

int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("Licence server stand-in on http://127.0.0.1:" + port + "/Expirator.asmx");

while (true)
{
	HttpListenerContext ctx = listener.GetContext();
	string action = (ctx.Request.Headers["SOAPAction"] ?? "").Trim('"');
	string body;
	using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
		body = reader.ReadToEnd();
	string result;
	if (action.EndsWith("/CheckExpiration") || body.Contains("CheckExpiration"))
		result = "<CheckExpirationResponse xmlns=\"http://pelterel.example/\">"
			+ "<CheckExpirationResult>true</CheckExpirationResult>"
			+ "<newExpiration>0001-01-01T00:00:00</newExpiration>"
			+ "<newLimit>0</newLimit></CheckExpirationResponse>";
	else if (action.EndsWith("/CheckNameChanged") || body.Contains("CheckNameChanged"))
		result = "<CheckNameChangedResponse xmlns=\"http://pelterel.example/\">"
			+ "<CheckNameChangedResult>false</CheckNameChangedResult></CheckNameChangedResponse>";
	else
	{
		ctx.Response.StatusCode = 404;
		ctx.Response.Close();
		continue;
	}
	Console.WriteLine("refused: " + action);
	byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
		+ "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" "
		+ "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
		+ "<soap:Body>" + result + "</soap:Body></soap:Envelope>");
	ctx.Response.ContentType = "text/xml; charset=utf-8";
	ctx.Response.ContentLength64 = answer.Length;
	ctx.Response.OutputStream.Write(answer, 0, answer.Length);
	ctx.Response.Close();
}
