using System.Data;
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
                "delete from currencybalance", "delete from ldapppersonal",
                "insert into miclient values ('1', 'CL1', 7, 0)", "insert into ldapppersonal values ('1', 'P1')",
                "insert into currencybalance values ('1', 'CL1', 'P1', 'USD', 100, '01-Dec-2026')",
                "insert into capimccybalance values ('1', 'CL1', 'P1', 'USD', 50, '01-Dec-2026', 7, 'N')");
            moSession = Database.Session();
        }

        [Fact]
        public void Personalbalance_angle_2_without_responsibility_returns_null()
        {
            Database.Execute("insert into miclientresponsibility values ('CL1', 'someoneelse', 'RC1')");

            Assert.Null(moFinadetails.Personalbalance("CL1", 2, moSession));
            Assert.Equal("You do not have responsibily to view the balance.", moSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, moSession.gcConn.State);
        }

        [Theory]
        [InlineData(2, "micntransactionheader")]
        [InlineData(1, "mitinvoicedetail")]
        [InlineData(-3, "mitinvoicedetail")]
        public void Personalbalance_balance_sql_naming_a_table_outside_its_from_is_refused_and_logged(int tnAngle, string tcTable)
        {
            moSession.gcUserid = "balance" + tnAngle;
            Database.Execute("insert into miclientresponsibility values ('CL1', '" + moSession.gcUserid + "', 'RC1')",
                "insert into miclientresponsibility values ('CL1', '" + moSession.gcUserid + "', 'RC2')");

            Database.AssertErrorPath(moFinadetails.Personalbalance("CL1", tnAngle, moSession), moSession,
                "Message: 42P01: missing FROM-clause entry for table \"" + tcTable + "\"", @" - Line: (\d+)$", "finadetails.2.cs");
        }

        [Fact]
        public void Personalbalance_on_a_closed_connection_returns_null()
        {
            moSession.gcConn.Close();

            Assert.Null(moFinadetails.Personalbalance("CL1", 1, moSession));
            Assert.Equal("Connection to server is closed.", moSession.gcErrormessage);
        }
    }
}
