// Stand-in for the HCAI web service (an outside service that can't be had here). A small HTTP
// program on 127.0.0.1 that does the work 005's HCAIModule asks of it: the insurer and facility
// lists from its own data file, submissions (numbered and stored in its state file), voids,
// one adjuster response queued for each plan (OCF18, OCF22, OCF23) until it is acknowledged,
// its decision following the plan's insurer and total, and the activity list by submission date. Requests are POSTed XML:
// <request FacilityID Login Password>payload</request>; answers are <root> with a basicmessage
// whose MessageType is the code 005's MessageType gives.
//
//   dotnet HCAI.dll [port] [state file]       (default 8090, hcai-state.xml in the working folder)
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;

int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
string stateFile = Path.GetFullPath(args.Length > 1 ? args[1] : "hcai-state.xml");
var data = new XmlDocument();
data.Load(Path.Combine(AppContext.BaseDirectory, "hcai-data.xml"));
var state = new XmlDocument();
if (File.Exists(stateFile))
	state.Load(stateFile);
else
	state.LoadXml("<state NextNumber=\"10000001\" />");
object gate = new object();

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("HCAI stand-in on http://127.0.0.1:" + port + "/, state in " + stateFile);

while (true)
{
	HttpListenerContext ctx = listener.GetContext();
	string answer;
	try
	{
		var req = new XmlDocument();
		req.XmlResolver = null;
		req.Load(ctx.Request.InputStream);
		lock (gate)
			answer = Handle(ctx.Request.Url!.AbsolutePath.Trim('/'), req.DocumentElement!);
	}
	catch (Exception e)
	{
		answer = Error("Request", e.Message);
	}
	byte[] body = Encoding.UTF8.GetBytes(answer);
	try
	{
		ctx.Response.ContentType = "text/xml; charset=utf-8";
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}
	catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
	{
		// the caller went away before its answer: the next one is answered all the same
		Console.WriteLine("answer not delivered: " + e.Message);
	}
}

string Handle(string operation, XmlElement request)
{
	bool known = data.SelectNodes("/hcai/account")!.Cast<XmlElement>().Any(a =>
		a.GetAttribute("FacilityID") == request.GetAttribute("FacilityID")
		&& a.GetAttribute("Login") == request.GetAttribute("Login")
		&& a.GetAttribute("Password") == request.GetAttribute("Password"));
	if (!known)
		return Error("Authentication", "The facility, login or password is not known to HCAI.");
	var payload = request.FirstChild as XmlElement;
	string facility = request.GetAttribute("FacilityID");
	switch (operation)
	{
		case "insurers": return List(4, "/hcai/insurer");
		case "facilities": return List(2, "/hcai/facility");
		case "submit": return Submit(facility, payload!);
		case "void": return Void(facility, payload!);
		case "adjusterresponse": return NextAdjusterResponse(facility);
		case "adjusterresponse/ack": return Ack(facility, payload!);
		case "activity": return Activity(facility, payload!);
		default: return Error("Request", "Unknown operation " + operation);
	}
}

string Header(int type, string extra = "")
{
	var now = DateTime.Now;
	return "<basicmessage MessageType=\"" + type + "\" MessageDate=\"" + now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
		+ "\" MessageTime=\"" + now.ToString("hh:mm tt", CultureInfo.InvariantCulture) + "\" MessageOCFType=\"\"" + extra + " />";
}

string Error(string type, string text)
{
	var doc = new XmlDocument();
	var e = doc.CreateElement("errormessage");
	e.SetAttribute("Error_HCAI_ErrorType", type);
	e.SetAttribute("Error_ErrorType", "1");
	e.SetAttribute("Error_ErrorList", text);
	return "<root>" + Header(14) + e.OuterXml + "</root>";
}

string List(int type, string path)
{
	var items = data.SelectNodes(path)!.Cast<XmlElement>().ToList();
	return "<root>" + Header(type, " Count=\"" + items.Count + "\"") + string.Concat(items.Select(i => i.OuterXml)) + "</root>";
}

IEnumerable<XmlElement> Documents(string facility)
{
	return state.DocumentElement!.ChildNodes.Cast<XmlElement>().Where(d => d.GetAttribute("FacilityID") == facility);
}

XmlElement Find(string facility, string number)
{
	return Documents(facility).FirstOrDefault(d => d.GetAttribute("HCAI_Document_Number") == number);
}

void Save()
{
	state.Save(stateFile);
}

string Submit(string facility, XmlElement document)
{
	string type = document.GetAttribute("OCFType");
	if (type == "" || document.GetAttribute("PMS_Document_Key") == "")
		return Error("Validation", "The document has no type or key.");
	var root = state.DocumentElement!;
	string number = root.GetAttribute("NextNumber");
	root.SetAttribute("NextNumber", (long.Parse(number) + 1).ToString());
	var stored = (XmlElement)state.ImportNode(document, true);
	stored.SetAttribute("FacilityID", facility);
	stored.SetAttribute("HCAI_Document_Number", number);
	stored.SetAttribute("Submission_Date", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
	bool plan = type.StartsWith("OCF18") || type.StartsWith("OCF22") || type.StartsWith("OCF23");
	// a plan waits for the adjuster: its response is queued until acknowledged
	stored.SetAttribute("Document_Status", plan ? "Pending" : "Delivered");
	if (plan)
		stored.SetAttribute("AdjusterResponse", "Queued");
	root.AppendChild(stored);
	Save();
	Console.WriteLine("submitted " + type + " " + document.GetAttribute("PMS_Document_Key") + " as " + number);
	return "<root>" + Header(5) + "<submitresponse HCAI_Document_Number=\"" + number + "\" PMS_Document_Key=\""
		+ document.GetAttribute("PMS_Document_Key") + "\" /></root>";
}

string Void(string facility, XmlElement request)
{
	var doc = Find(facility, request.GetAttribute("HCAI_Document_Number"));
	// a document can be voided until the adjuster has answered it
	bool granted = doc != null && doc.GetAttribute("Document_Status") != "Voided" && doc.GetAttribute("AdjusterResponse") != "Acknowledged";
	if (granted)
	{
		doc!.SetAttribute("Document_Status", "Voided");
		doc.RemoveAttribute("AdjusterResponse");
		Save();
	}
	return "<root>" + Header(17) + "<voidresponse HCAI_DocumentNumber=\"" + request.GetAttribute("HCAI_Document_Number")
		+ "\" PMS_Document_Key=\"" + request.GetAttribute("PMS_Document_Key") + "\" Result=\"" + (granted ? "Granted" : "Denied") + "\" /></root>";
}

string NextAdjusterResponse(string facility)
{
	var doc = Documents(facility).FirstOrDefault(d => d.GetAttribute("AdjusterResponse") == "Queued");
	if (doc == null)
		return "<root>" + Header(0) + "</root>";
	// the plan's insurer decides: a total within the most it approves for a plan is Approved, one
	// above it PartiallyApproved with that most; an insurer HCAI does not know, NotApproved
	double total = doc.GetAttribute("Total") == "" ? 0 : double.Parse(doc.GetAttribute("Total"), CultureInfo.InvariantCulture);
	var insurer = data.SelectNodes("/hcai/insurer")!.Cast<XmlElement>().FirstOrDefault(i => i.GetAttribute("Insurer_Name") == doc.GetAttribute("MVAInsName"));
	double most = insurer == null ? 0 : double.Parse(insurer.GetAttribute("Plan_Approval_Limit"), CultureInfo.InvariantCulture);
	string decision = insurer == null ? "NotApproved" : total <= most ? "Approved" : "PartiallyApproved";
	return "<root>" + Header(13) + "<adjusterresponse HCAI_Document_Number=\"" + doc.GetAttribute("HCAI_Document_Number")
		+ "\" PMS_Document_Key=\"" + doc.GetAttribute("PMS_Document_Key") + "\" OCFType=\"" + doc.GetAttribute("OCFType")
		+ "\" Decision=\"" + decision + "\" Approved_Total=\"" + Math.Min(total, most).ToString(CultureInfo.InvariantCulture) + "\" /></root>";
}

string Ack(string facility, XmlElement ack)
{
	var doc = Find(facility, ack.GetAttribute("HCAI_Document_Number"));
	if (doc == null || doc.GetAttribute("AdjusterResponse") != "Queued")
		return Error("Validation", "No adjuster response waits for " + ack.GetAttribute("HCAI_Document_Number") + ".");
	doc.SetAttribute("AdjusterResponse", "Acknowledged");
	doc.SetAttribute("Document_Status", "Approved");
	Save();
	return "<root>" + Header(15) + "</root>";
}

string Activity(string facility, XmlElement period)
{
	DateTime from = DateTime.Parse(period.GetAttribute("From"), CultureInfo.InvariantCulture);
	DateTime to = DateTime.Parse(period.GetAttribute("To"), CultureInfo.InvariantCulture);
	var sb = new StringBuilder("<root>" + Header(19));
	foreach (var d in Documents(facility))
	{
		DateTime submitted = DateTime.Parse(d.GetAttribute("Submission_Date"), CultureInfo.InvariantCulture);
		if (submitted < from || submitted > to)
			continue;
		var a = new XmlDocument().CreateElement("activity");
		foreach (string name in new[] { "HCAI_Document_Number", "PMS_Document_Key", "OCFType", "Submission_Date", "Document_Status" })
			a.SetAttribute(name, d.GetAttribute(name));
		sb.Append(a.OuterXml);
	}
	return sb.Append("</root>").ToString();
}
