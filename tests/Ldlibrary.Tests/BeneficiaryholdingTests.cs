/*
 * Runs beneficiaryholding against the database behind Database.Session, with each test starting
 * from the same rows: bank branch B1 and two clients, K1/C1 in branch 0100 holding 10 of ISIN1 on
 * NSE, and K2/C2 in branch 0200 holding 0 on BSE. Run passes the angle, DP account and exchange
 * choice and fixes every date at gdUpto, and Codes reduces the returned table to its first-column
 * values. The tests check which clients each angle, branch setting and exchange choice returns,
 * the session's message, that the connection ends up closed, and that SQL the database refuses
 * takes the error path.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Ldlibrary.Tests
{
    public class BeneficiaryholdingTests
    {
        private static readonly DateTime gdUpto = new DateTime(2026, 12, 13);
        private readonly Ldcommon.ldclasslibrary moSession;

        public BeneficiaryholdingTests()
        {
            // xUnit builds a new instance for each test, so this constructor empties the tables
            // and re-adds the same rows before every test.
            Database.Execute("delete from clientmaster", "delete from accountmaster", "delete from bankbranch",
                "delete from clientdetails_ekyc", "delete from clientholding", "delete from mshareholding2",
                "delete from msharesettlement", "insert into bankbranch values ('B1', 'BR1', 1)");
            AddClient("K1", "C1", "Client One", "0100", "ID1", 10, "NSE");
            AddClient("K2", "C2", "Client Two", "0200", "ID2", 0, "BSE");
            moSession = Database.Session();
        }

        private static void AddClient(string tcClicode, string tcClientcode, string tcName, string tcBranch, string tcDpid, int tnHolding, string tcExchange)
        {
            Database.Execute(
                "insert into clientmaster values ('1', '" + tcClicode + "', '" + tcClientcode + "', '" + tcName + "', 1, 'ind')",
                "insert into accountmaster (firmnumber, clicode, clientcode, dpcode, dpid, branchcode) values ('1', '" + tcClicode + "', '" + tcClientcode + "', 'DP1', '" + tcDpid + "', '" + tcBranch + "')",
                "insert into clientdetails_ekyc values ('" + tcClicode + "', 'B1', 'BR1')",
                "insert into clientholding values ('1', '" + tcClicode + "', '" + tcClientcode + "', 'DP1', '" + tcDpid + "', 'ISIN1', 'd', 'N', '01-Dec-2026', " + tnHolding + ", '" + tcExchange + "')",
                "insert into mshareholding2 values ('1', '" + tcClicode + "', '" + tcClientcode + "', 'DP1', '" + tcDpid + "', 'ISIN1', '01-Dec-2026', 5, '" + tcExchange + "')",
                "insert into msharesettlement values ('1', '" + tcClicode + "', '" + tcClientcode + "', 'DP1', '" + tcDpid + "', 'ISIN1', '01-Dec-2026', 'S1', 'd', 'N', '01-Dec-2026', " + tnHolding + ", '" + tcExchange + "')");
        }

        private DataTable Run(int tnAngle, string tcDpcode = null, string tcDpid = null, int tnEntireexchange = 1, string tcExchangecode = "")
        {
            return new LdAddon.ldclasslibrary().beneficiaryholding(1, tnAngle, "", "", gdUpto, "", tcDpcode, tcDpid, tnEntireexchange,
                tcExchangecode, "", 0, "", gdUpto, gdUpto, moSession);
        }

        private static string[] Codes(DataTable toTable)
        {
            // A null table, which beneficiaryholding gives when nothing matches, becomes an empty
            // array, so tests can compare codes without a null check.
            return toTable == null ? new string[0] : toTable.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        [Fact]
        public void beneficiaryholding_returns_the_clients_that_hold_shares()
        {
            // C2 is left out: its holding is 0, while C1's is 10.
            DataTable loTable = Run(5);

            Assert.Equal(new[] { "C1" }, Codes(loTable));
            Assert.Equal("Client One", loTable.Rows[0]["description"]);
            Assert.Equal("No. of Rows Fetched : 1", moSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, moSession.gcConn.State);
        }

        [Fact]
        public void beneficiaryholding_binds_the_dp_account_of_angle_6()
        {
            // Angle 6 is limited to DP1/ID1, so K3's row under DP2/ID3 stays out, and K1 comes
            // back once although it now has two clientholding rows.
            Database.Execute("insert into clientholding values ('1', 'K1', 'C1', 'DP1', 'ID1', 'ISIN1', 'd', 'N', '02-Dec-2026', -10)",
                "insert into clientholding values ('1', 'K3', 'C3', 'DP2', 'ID3', 'ISIN1', 'd', 'N', '02-Dec-2026', 0)");

            Assert.Equal(new[] { "K1" }, Codes(Run(6, "DP1", "ID1")));
        }

        [Theory]
        [InlineData("0000", 0, null, "C1,C2")]
        [InlineData("0100", 0, null, "C1")]
        [InlineData("0500", 1, "0200", "C2")]
        [InlineData("0500", 1, "0200,0100", "C1,C2")]
        public void beneficiaryholding_limits_a_branch_session_to_its_branches(string tcBranchid, int tnSubho, string tcSubbranches, string tcExpected)
        {
            // With K2 holding 5 as well, only the branch settings decide: 0000 sees both clients,
            // 0100 only its own, and branch 0500 with gnSubho 1 sees the branches listed in
            // gaSubbranchho.
            Database.Execute("update clientholding set totalholding = 5 where clicode = 'K2'");
            moSession.gcBranchid = tcBranchid;
            moSession.gcBranchcode = tcBranchid;
            moSession.gnSubho = tnSubho;
            moSession.gaSubbranchho = tcSubbranches == null ? null : tcSubbranches.Split(',');

            Assert.Equal(tcExpected, string.Join(",", Codes(Run(5))));
        }

        [Fact]
        public void beneficiaryholding_without_matching_rows_says_no_data_found()
        {
            // No client uses DP9/ID9, so the result is null rather than an empty table.
            Assert.Null(Run(6, "DP9", "ID9"));
            Assert.Equal("No Data Found", moSession.gcErrormessage);
        }

        [Theory]
        [InlineData(3, 1, "", "DP1", "ID1", "C1")]
        [InlineData(4, 1, "", null, null, "C1,C2")]
        [InlineData(4, 0, "BSE", null, null, "C2")]
        [InlineData(4, 0, "NSE,BSE", null, null, "C1,C2")]
        [InlineData(8, 1, "", null, null, "K2 DP1 ID2")]
        [InlineData(9, 1, "", null, null, "C1")]
        public void beneficiaryholding_angles_list_the_holders_of_the_chosen_exchanges(int tnAngle, int tnEntireexchange, string tcExchangecode, string tcDpcode, string tcDpid, string tcExpected)
        {
            // With tnEntireexchange 0 only the listed exchanges count, so BSE gives C2 alone and
            // "NSE,BSE" gives both; for angle 8 the first column holds clicode, DP code and DP id
            // together.
            Assert.Equal(tcExpected, string.Join(",", Codes(Run(tnAngle, tcDpcode, tcDpid, tnEntireexchange, tcExchangecode))));
        }

        [Fact]
        public void beneficiaryholding_sql_that_the_database_refuses_ends_in_the_error_path()
        {
            moSession.gcUserid = "angle99";

            // Angle 99 is expected to produce SQL the database refuses, so the call should end in
            // the error path with a message beginning "Error : ".
            Database.AssertErrorPath(Run(99), moSession, "Error : ", null, null);
        }
    }
}
