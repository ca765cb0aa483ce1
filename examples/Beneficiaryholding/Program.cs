/*
 * Sets up a session for firm 1 with branch id and code "0000", opens its connection from
 * LDLIBRARY_CONNECTION or a local default, and asks beneficiaryholding for angle 5 as of today. It
 * prints each returned client's code and description, then the session's message.
 */
using System;
using System.Data;

// Lists the clients of firm 1 that hold shares (beneficiaryholding, angle 5), as a web page would.
Ldcommon.ldclasslibrary loSession = new Ldcommon.ldclasslibrary();
loSession.gcFirmnumber = "1";
loSession.gcBranchid = "0000";
loSession.gcBranchcode = "0000";
loSession.gcConn.ConnectionString = Environment.GetEnvironmentVariable("LDLIBRARY_CONNECTION") ??
    "Data Source=localhost:5432/ldlibrary;User Id=ldlibrary;Password=ldlibrary";
loSession.gcConn.Open();

DataTable loClients = new LdAddon.ldclasslibrary().beneficiaryholding(1, 5, "", "", DateTime.Today, "", null, null, 1, "", "", 0, "",
    DateTime.Today, DateTime.Today, loSession);
// A null table means nothing matched; the session's message then says why.
if (loClients != null)
{
    foreach (DataRow loRow in loClients.Rows)
    {
        Console.WriteLine(loRow["clientcode"] + "  " + loRow["description"]);
    }
}
Console.WriteLine(loSession.gcErrormessage);
