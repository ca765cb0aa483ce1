/*
 * Tests finadetails.getFinbranchdtsummary against five seeded rows spread around the April 2026 to
 * March 2027 window. The constructor clears the lookup and report tables and adds the rows, and
 * only then opens the session. Run turns a null zone or region list into flag 1, so each test can
 * vary one filter. Branches reduces a result to a sorted comma-separated list, so row order never
 * affects an assertion.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Ldlibrary.Tests
{
    public class FinbranchdtsummaryTests
    {
        /// <summary>
        /// Rows dated before gdStart count toward curbefore and rows inside the window count toward
        /// currentyear; a row dated on gdEnd itself is left out.
        /// </summary>
        private static readonly DateTime gdStart = new DateTime(2026, 4, 1);
        private static readonly DateTime gdEnd = new DateTime(2027, 3, 31);
        private readonly Ldcommon.ldclasslibrary moSession;

        public FinbranchdtsummaryTests()
        {
            Database.Execute("delete from melrofen_rptdata_mv", "delete from lmvcodes", "delete from ex_table_rt_branches",
                "delete from cb_orgheader", "delete from fa_familyleadtotal", "delete from product", "delete from bdmmaster",
                "insert into product values ('I1', 'P1', 'Plan', 'A')", "insert into lmvcodes values ('1', 'V1')",
                "insert into ex_table_rt_branches values ('ARN1', null)",
                "insert into cb_orgheader values ('ARN1', '1', 'FAM1', 'SUB1', 'DLR1')",
                "insert into fa_familyleadtotal values ('FAM1', '1', 'family one')",
                "insert into bdmmaster values ('CH1', 'Manager One')");
            // CH1 has one row before the window and one inside it, CH2 has one inside and one on
            // the end date, and CH3 belongs to firm 2. Each row's amount and minimum feed the
            // principle and rankmin sums.
            AddRow("1", "CH1", "N", "R1", 1, "01-Mar-2026", 100, 10);
            AddRow("1", "CH1", "N", "R1", 1, "15-Jun-2026", 200, 20);
            AddRow("1", "CH2", "S", "R2", 2, "01-Jul-2026", 300, 30);
            AddRow("1", "CH2", "S", "R2", 2, "31-Mar-2027", 1000, 100);
            AddRow("2", "CH3", "N", "R1", 1, "01-Jul-2026", 400, 40);
            moSession = Database.Session();
        }

        /// <summary>
        /// Channel, zone and region each fill two columns. The fixed values BDM and RD1 come back
        /// as the bdm and code columns, and tnCarrier is the value that product 2 selects.
        /// </summary>
        private static void AddRow(string tcFirm, string tcChannel, string tcZone, string tcRegion, int tnCarrier, string tcPaid, int tnAmount, int tnMinimum)
        {
            Database.Execute("insert into melrofen_rptdata_mv values ('" + tcFirm + "', 'M', 'I1', 'P1', '" + tcChannel + "', '" + tcZone + "', '" +
                tcRegion + "', '" + tcChannel + "', '" + tcZone + "', '" + tcRegion + "', 'BDM', 'RD1', 'NSE', " + tnCarrier + ", 1, '" +
                tcPaid + "', " + tnAmount + ", " + tnMinimum + ", 0)");
        }

        /// <summary>
        /// A null list passes flag 1 with a null list, and a given list passes flag 0 with it.
        /// Product -1 and an empty firm list keep every product and the login firm only.
        /// </summary>
        private DataTable Run(int tnProduct = -1, string tcZones = null, string tcRegions = null, string tcFirms = "")
        {
            return new financialsummary.finadetails().getFinbranchdtsummary(gdStart, gdEnd, 1, 1, "", 0, "", 1, "", tnProduct,
                tcZones == null ? 1 : 0, tcZones, tcRegions == null ? 1 : 0, tcRegions, moSession, tcFirms);
        }

        private static string Branches(DataTable toTable)
        {
            // A null result becomes the text "null", so a failed call shows up as a mismatch
            // instead of an exception.
            return toTable == null ? "null" : string.Join(",", toTable.Rows.Cast<DataRow>().Select(r => r["branch"].ToString()).OrderBy(b => b));
        }

        [Fact]
        public void getFinbranchdtsummary_sums_each_branch_up_to_the_end_date()
        {
            DataTable loTable = Run();

            Assert.Equal("BranchSummary", loTable.TableName);
            Assert.Equal("CH1,CH2", Branches(loTable));
            DataRow loFirst = loTable.Select("branch = 'CH1'")[0];
            // For CH1, principle 300 = 100 + 200 and rankmin 30 = 10 + 20, split into curbefore
            // 100 for the March 2026 row and currentyear 200 for the June row. Its bdeo name comes
            // from bdmmaster.
            Assert.Equal(new object[] { "N", "R1", "Manager One", "BDM", DBNull.Value, "RD1", 300m, 30m, 100m, 200m },
                new[] { "zone", "region", "bdeo", "bdm", "dealer", "code", "principle", "rankmin", "curbefore", "currentyear" }.Select(c => loFirst[c]));
            DataRow loSecond = loTable.Select("branch = 'CH2'")[0];
            // CH2 keeps only its July row, giving 300 in principle and currentyear and nothing
            // before. The 1000 row dated on the end date is not counted, and with no bdmmaster row
            // its bdeo is null.
            Assert.Equal(new object[] { DBNull.Value, 300m, 30m, 0m, 300m },
                new[] { "bdeo", "principle", "rankmin", "curbefore", "currentyear" }.Select(c => loSecond[c]));
            // On success the message reports how many branch rows were found.
            Assert.Equal("Finance Email: Records Found:2", moSession.gcErrormessage);
        }

        [Theory]
        [InlineData("N", null, "CH1")]
        [InlineData("'N'", null, "CH1")]
        [InlineData("N~'S'", null, "CH1,CH2")]
        [InlineData(null, "R2", "CH2")]
        [InlineData(null, "'R2'~R9", "CH2")]
        public void getFinbranchdtsummary_binds_the_zone_and_region_lists(string tcZones, string tcRegions, string tcExpected)
        {
            // Items are split on '~' and may be quoted or bare, so N~'S' selects N and S. An item
            // with no matching row, such as R9, adds nothing.
            Assert.Equal(tcExpected, Branches(Run(-1, tcZones, tcRegions)));
        }

        [Theory]
        [InlineData("", "CH1,CH2")]
        [InlineData("1", "CH1,CH2,CH3")]
        [InlineData("7~8", "")]
        public void getFinbranchdtsummary_limits_to_the_login_firm_unless_given_a_firm_list(string tcFirms, string tcExpected)
        {
            // An empty list keeps login firm 1. A given list lifts that limit: '1' also returns
            // CH3 of firm 2, while 7~8 returns nothing.
            Assert.Equal(tcExpected, Branches(Run(-1, null, null, tcFirms)));
        }

        [Theory]
        [InlineData(-1, "CH1,CH2")]
        [InlineData(2, "CH2")]
        public void getFinbranchdtsummary_filters_the_product_unless_minus_one(int tnProduct, string tcExpected)
        {
            // -1 keeps every product; 2 keeps only CH2, whose rows were added with carrier value
            // 2.
            Assert.Equal(tcExpected, Branches(Run(tnProduct)));
        }

        [Theory]
        [InlineData("0000", 0, null, null, "CH1,CH2")]
        [InlineData("H01", 0, null, null, "CH1")]
        [InlineData("H01", 1, "CH2", null, "CH2")]
        [InlineData("H01", 1, "CH2,CH1", null, "CH1,CH2")]
        [InlineData("H01", 1, "CH2,CH1", "RD1", "CH1,CH2")]
        public void getFinbranchdtsummary_limits_a_branch_login_to_its_branches(string tcBranchid, int tnSubho, string tcSubbranches, string tcCrossdealers, string tcExpected)
        {
            // Branch id 0000 sees both firm-1 branches. Any other id limits the result to
            // gcBranchcode CH1, unless gnSubho 1 supplies gaSubbranchho, whose codes replace it.
            // The cross-dealer filter with RD1, the code on every seeded row, removes nothing.
            moSession.gcBranchid = tcBranchid;
            moSession.gcBranchcode = "CH1";
            moSession.gnSubho = tnSubho;
            moSession.gaSubbranchho = tcSubbranches == null ? null : tcSubbranches.Split(',');
            moSession.gnCrossdealerfilter = tcCrossdealers == null ? 0 : 1;
            moSession.gaSubbranchcode = tcCrossdealers == null ? null : tcCrossdealers.Split(',');

            Assert.Equal(tcExpected, Branches(Run()));
        }

        [Fact]
        public void getFinbranchdtsummary_on_a_closed_connection_returns_null()
        {
            moSession.gcConn.Close();

            Assert.Null(Run());
            // The message starts with the method's own label, not a database error.
            Assert.StartsWith("Get Branch Summary", moSession.gcErrormessage);
        }

        [Fact]
        public void getFinbranchdtsummary_database_error_returns_null_and_logs()
        {
            // The trailing quote in the firm number makes the database reject the statement with
            // syntax error 42601.
            moSession.gcFirmnumber = "1'";
            moSession.gcUserid = "branchsummary";

            // The line after 'Line No.:' must equal the one the logged trace gives for
            // finadetails.getFinbranchdtsummary.cs.
            Database.AssertErrorPath(Run(), moSession, "Error Message: 42601: ", @"Line No\.: (\d+)$", "finadetails.getFinbranchdtsummary.cs");
        }
    }
}
