using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ldlibrary.Tests
{
    /// <summary>The test database, reached through the Oracle stand-in as the library reaches it.</summary>
    public static class Database
    {
        public static readonly string ConnectionString =
            Environment.GetEnvironmentVariable("LDLIBRARY_CONNECTION") ??
            "Data Source=localhost:5432/ldlibrary;User Id=ldlibrary;Password=ldlibrary";

        /// <summary>A head-office session of firm 1 with its connection open.</summary>
        public static Ldcommon.ldclasslibrary Session()
        {
            Ldcommon.ldclasslibrary loSession = new Ldcommon.ldclasslibrary();
            loSession.gcFirmnumber = "1";
            loSession.gcBranchid = "0000";
            loSession.gcBranchcode = "0000";
            loSession.gcUserid = "tester";
            loSession.gnFinancialyear = 2026;
            loSession.gcConn.ConnectionString = ConnectionString;
            loSession.gcConn.Open();
            return loSession;
        }

        /// <summary>Runs each statement (inserts and deletes that set up a test).</summary>
        public static void Execute(params string[] taStatements)
        {
            OracleConnection loConnection = new OracleConnection();
            loConnection.ConnectionString = ConnectionString;
            loConnection.Open();
            foreach (string lcStatement in taStatements)
            {
                new OracleDataAdapter(lcStatement, loConnection).Fill(new DataTable());
            }
            loConnection.Close();
        }

        /// <summary>
        /// A method's error path: a null result, the reason at the start of gcErrormessage, the
        /// connection closed, and an entry in the error log, the newest for the session's user, that
        /// holds the message. Where tcLinepattern is given, the line number it captures is the one
        /// that the entry's stack trace shows for the method's own file tcFile.
        /// </summary>
        public static void AssertErrorPath(object toResult, Ldcommon.ldclasslibrary toSession, string tcStart, string tcLinepattern, string tcFile)
        {
            Assert.Null(toResult);
            Assert.StartsWith(tcStart, toSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, toSession.gcConn.State);
            string lcLog = ErrorLog();
            int lnUser = lcLog.LastIndexOf("User: " + toSession.gcUserid + Environment.NewLine);
            Assert.True(lnUser >= 0, "No log entry for " + toSession.gcUserid);
            string lcEntry = lcLog.Substring(lnUser, lcLog.IndexOf("-----", lnUser) - lnUser);
            Assert.Contains("Error Message: " + toSession.gcErrormessage + Environment.NewLine, lcEntry);
            if (tcLinepattern != null)
            {
                Match loReported = Regex.Match(toSession.gcErrormessage, tcLinepattern);
                Assert.True(loReported.Success, toSession.gcErrormessage);
                Assert.Contains(tcFile + ":line " + loReported.Groups[1].Value + Environment.NewLine, lcEntry);
            }
        }

        public static string ErrorLog()
        {
            string lcFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog", "errorlog.txt");
            return File.Exists(lcFile) ? File.ReadAllText(lcFile) : string.Empty;
        }
    }
}
