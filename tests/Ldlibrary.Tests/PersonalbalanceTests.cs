/*
 * Tests finadetails.Personalbalance for client CL1 against seeded invoice, client, balance and
 * USD-rate rows, with a fresh session per test. Angle 2 first looks for the session user in
 * miclientresponsibility. Without a matching row it returns null, and with one it goes on to a
 * query that fails. Angles 1 and -3 return balances converted at the seeded rate of 2.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace Ldlibrary.Tests
{
    public class PersonalbalanceTests
    {
        private readonly Ldcommon.ldclasslibrary moSession;
        private readonly financialsummary.finadetails moFinadetails = new financialsummary.finadetails();

        public PersonalbalanceTests()
        {
            Database.Execute("delete from miclientresponsibility", "delete from miclient", "delete from capimccybalance",
                "delete from currencybalance", "delete from ldapppersonal", "delete from mitinvoicedetail", "delete from anna_usdrate",
                "insert into anna_usdrate values ('1', 'USD', 'C', '01-Jan-2026', 2)",
                "insert into mitinvoicedetail values ('1', 'CL1', 7, 'N', 0, '202612', 0, 'INV')",
                "insert into miclient values ('1', 'CL1', 7, 0)", "insert into ldapppersonal values ('1', 'P1')",
                "insert into currencybalance values ('1', 'CL1', 'P1', 'USD', 100, '01-Dec-2026')",
                "insert into capimccybalance values ('1', 'CL1', 'P1', 'USD', 50, '01-Dec-2026', 7, 'N')");
            moSession = Database.Session();
        }

        [Fact]
        public void Personalbalance_angle_2_without_responsibility_returns_null()
        {
            // The one row with '1' in its first column names another user, and tester's row holds
            // CL1 there, so tester has no responsibility.
            Database.Execute("insert into miclientresponsibility values ('1', 'someoneelse', 'RC1')",
                "insert into miclientresponsibility values ('CL1', 'tester', 'RC1')");

            Assert.Null(moFinadetails.Personalbalance("CL1", 2, moSession));
            Assert.Equal("You do not have responsibily to view the balance.", moSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, moSession.gcConn.State);
        }

        [Theory]
        [InlineData(1, "100,200")]
        [InlineData(-3, "200")]
        public void Personalbalance_sums_the_balances_in_us_dollars(int tnAngle, string tcExpected)
        {
            DataTable loTable = moFinadetails.Personalbalance("CL1", tnAngle, moSession);

            // Rate 2 doubles each balance: capimccybalance's 50 becomes 100 and currencybalance's
            // 100 becomes 200. Angle -3 returns only the 200.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r["balance"])).OrderBy(n => n)));
        }

        [Fact]
        public void Personalbalance_angle_2_naming_a_table_outside_its_from_is_refused_and_logged()
        {
            moSession.gcUserid = "balance2";
            // With matching rows for balance2, the responsibility check passes and the balance
            // query runs.
            Database.Execute("insert into miclientresponsibility values ('1', 'balance2', 'RC1')",
                "insert into miclientresponsibility values ('1', 'balance2', 'RC2')");

            // The query fails with 42P01. The number after ' - Line: ' must match the line that
            // the logged trace gives for finadetails.Personalbalance.cs.
            Database.AssertErrorPath(moFinadetails.Personalbalance("CL1", 2, moSession), moSession,
                "Message: 42P01: missing FROM-clause entry for table \"micntransactionheader\"", @" - Line: (\d+)$", "finadetails.Personalbalance.cs");
        }

        [Fact]
        public void Personalbalance_on_a_closed_connection_returns_null()
        {
            moSession.gcConn.Close();

            Assert.Null(moFinadetails.Personalbalance("CL1", 1, moSession));
            // A closed connection makes the method return null with this message before any query
            // runs.
            Assert.Equal("Connection to server is closed.", moSession.gcErrormessage);
        }
    }
}
