/*
 * Tests getClientprintinformation of financestmt through a head-office session that xUnit creates
 * afresh for each test. Run pins the period to calendar 2026 and lets a test change only the
 * angle, sort order and main string. Its defaults are the call that ends on the error path, so the
 * logging tests simply call Run(). The theory first clears and refills the client, balance and
 * login tables for one client, C1, and checks the rows that come back.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Ldlibrary.Tests
{
    /// <summary>
    /// Angles 1, 2 and 101 sorted by client run; sorted by value, angle 1 still reads branchhocode from three
    /// copies of its WITH query without naming one, which Oracle refuses, so it follows the error path.
    /// </summary>
    public class ClientprintinformationTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own open session and
        /// may change its fields without affecting the others.
        /// </summary>
        private readonly Ldcommon.ldclasslibrary moSession = Database.Session();

        /// <summary>
        /// The defaults are sort order 2 and main string a.clientcode, which is the value-sorted
        /// angle 1 call, so a bare Run() reaches the error path.
        /// </summary>
        private DataTable Run(int tnAngle = 1, int tnSortorder = 2, string tcMainstring = "a.clientcode")
        {
            return new financialstatement.financestmt().getClientprintinformation(moSession, "", tnSortorder, new DateTime(2026, 1, 1),
                new DateTime(2026, 12, 31), 0, tnAngle, tcMainstring, 0, "");
        }

        [Theory]
        [InlineData(1, "C1")]
        [InlineData(101, "C1")]
        [InlineData(2, "")]
        public void getClientprintinformation_sorted_by_client_lists_the_clients_with_balances(int tnAngle, string tcExpected)
        {
            // Deleting before inserting gives every run the same state: one client, C1, with a row
            // in each summary table, a detail row created 01-Mar-2026, an abcd row and a WEB login
            // account.
            Database.Execute("delete from dpsummaryrt1", "delete from fnosummaryrt1", "delete from cashsummaryrt1", "delete from multicashbalrt1",
                "delete from broker.clientdetailmaster", "delete from broker.clientpasmaster", "delete from broker.admin_users",
                "delete from abcd", "delete from broker.user_login_account",
                "insert into dpsummaryrt1 values ('C1', '01-Dec-2026', 0, 100, 0)", "insert into fnosummaryrt1 (clientcode, firm_no) values ('C1', 1)",
                "insert into cashsummaryrt1 values ('C1', 1, 0)", "insert into multicashbalrt1 values ('C1', 1, 0)",
                "insert into broker.clientdetailmaster (clientcode, short_name, created_on_date, refcode) values ('C1', 'One', '01-Mar-2026', 'R1')",
                "insert into broker.clientpasmaster values ('U1', 'HO', '', '')", "insert into broker.admin_users values ('U1', 1, 1)",
                "insert into abcd values ('C1', 'R1', 'C1')", "insert into broker.user_login_account values ('C1', 'WEB', 'one')");

            // Sort order 1 sorts by client; WEB is the login type seeded for C1.
            DataTable loTable = Run(tnAngle, 1, "WEB");

            // Angles 1 and 101 list C1, while angle 2 returns no rows, which join to an empty
            // string.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["clientcode"])));
            if (loTable.Rows.Count > 0)
            {
                // client_since comes back as the seeded creation date in dd-Mon-yyyy text, not as
                // a DateTime.
                Assert.Equal("01-Mar-2026", loTable.Rows[0]["client_since"]);
            }
        }

        [Fact]
        public void getClientprintinformation_refused_sql_returns_null_and_logs()
        {
            // A user id of its own lets AssertErrorPath find this test's entry as the newest one
            // for that user in the shared log.
            moSession.gcUserid = "printinfo";

            // The logged entry's stack trace must give the same line for
            // financestmt.getClientprintinformation.cs as the number after 'Line No:' in the
            // message.
            Database.AssertErrorPath(Run(), moSession, "GenErr:42702: column reference \"branchhocode\" is ambiguous", @"Line No:(\d+)$", "financestmt.getClientprintinformation.cs");
        }

        [Theory]
        [InlineData("F1")]
        [InlineData("F1,F2")]
        public void getClientprintinformation_sub_branch_session_builds_sql_as_sound_as_head_office(string tcFamilies)
        {
            Run();
            // The head-office run fails, and the first line of its message, the database error, is
            // kept as the baseline.
            string lcHeadoffice = moSession.gcErrormessage.Split('\n')[0];
            // These settings turn the session into a sub-branch head office that filters by one or
            // two family codes.
            moSession.gcBranchid = "H01";
            moSession.gnSubho = 1;
            moSession.gaSubbranchho = new[] { "H01" };
            moSession.gnFamilyfilter = 1;
            moSession.gaSubbranchcode = tcFamilies.Split(',');
            // The failed first run left the connection closed, so it is reopened before the second
            // call.
            moSession.gcConn.Open();

            Run();

            // An equal first line means the sub-branch and family conditions do not change the
            // error the database reports.
            Assert.Equal(lcHeadoffice, moSession.gcErrormessage.Split('\n')[0]);
        }

        [Theory]
        [InlineData("23", "client_statutory_info_smry CIF")]
        [InlineData("7", "CLIENT_SMRY CIF")]
        public void getClientprintinformation_reads_the_summary_table_of_the_company(string tcCompanyid, string tcTable)
        {
            // The company id chooses the summary table: 23 expects client_statutory_info_smry and
            // 7 expects CLIENT_SMRY, each aliased CIF.
            moSession.gcCompanyid = tcCompanyid;
            moSession.gcUserid = "company" + tcCompanyid;

            Run();

            string lcLog = Database.ErrorLog();
            // Cutting the log at this user's last entry stops SQL logged by an earlier run from
            // satisfying the check.
            string lcEntry = lcLog.Substring(lcLog.LastIndexOf("User: company" + tcCompanyid));
            // The logged SQL holds the FROM list, so the table must appear directly after abcd.
            Assert.Contains(", abcd, " + tcTable, lcEntry);
        }

        [Fact]
        public void getClientprintinformation_on_a_closed_connection_returns_null()
        {
            // Closing the connection first makes the method return before any query, with its own
            // message.
            moSession.gcConn.Close();

            Assert.Null(Run());
            Assert.Equal("Database connection is not open", moSession.gcErrormessage);
        }
    }
}
