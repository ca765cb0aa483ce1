using System;
using Xunit;

namespace Ldlibrary.Tests
{
    /// <summary>
    /// These methods build their SQL and messages from the string table, whose stand-in decodes
    /// nothing: on an open connection each runs to its own error path and returns null.
    /// </summary>
    public class HiddenStringTests
    {
        /// <summary>
        /// The end date appears in the logged SQL as 31/Mar/2027.
        /// </summary>
        private static readonly DateTime gdStart = new DateTime(2026, 4, 1);
        private static readonly DateTime gdEnd = new DateTime(2027, 3, 31);
        private readonly Ldcommon.ldclasslibrary moSession = Database.Session();
        private readonly financialsummary.finadetails moFinadetails = new financialsummary.finadetails();

        /// <summary>
        /// Lighter than Database.AssertErrorPath: it checks no message prefix and no log line
        /// number, only a null result, a message and a closed connection.
        /// </summary>
        private void AssertErrorPath(object toResult)
        {
            Assert.Null(toResult);
            Assert.False(string.IsNullOrEmpty(moSession.gcErrormessage));
            Assert.Equal(System.Data.ConnectionState.Closed, moSession.gcConn.State);
        }

        /// <summary>The newest error log entry of the session's user, which holds the SQL built.</summary>
        private string LogEntry()
        {
            string lcLog = Database.ErrorLog();
            // Because each test uses its own user id, LastIndexOf lands on this test's entry, and
            // the substring runs to the end of the log.
            return lcLog.Substring(lcLog.LastIndexOf("User: " + moSession.gcUserid + Environment.NewLine));
        }

        [Fact]
        public void getFinancialstatement_filters_up_to_the_end_date_and_closes_the_sub_branch_lists()
        {
            moSession.gcUserid = "statement";
            moSession.gcBranchid = "H01";
            moSession.gnSubho = 1;
            moSession.gaSubbranchho = new[] { "H1", "H2" };
            moSession.gnFamilyfilter = 1;
            moSession.gaSubbranchcode = new[] { "F1", "F2" };
            System.Globalization.CultureInfo loCulture = System.Globalization.CultureInfo.CurrentCulture;
            // Switching to fr-FR shows the date is written with the English month Mar whatever the
            // thread culture is. The finally block restores the culture so later tests are
            // unaffected.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try
            {
                AssertErrorPath(new financialstatement.financestmt().getFinancialstatement(gdStart, gdEnd, 0, 3, 1, "", "", "", "", 1, 0, 0, "", 0, "", "1", moSession));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = loCulture;
            }

            string lcEntry = LogEntry();
            Assert.Contains("(a.glm_trxdte <= to_date('31/Mar/2027','DD/Mon/yyyy'))", lcEntry);
            // The sub-branch codes form a quoted, closed IN list, and each family code becomes its
            // own select joined by union.
            Assert.Contains("Cxn_Subbranch in ('H1','H2') ", lcEntry);
            Assert.Contains("SELECT Cxn_Firmno FROM Tmfirm WHERE Cxn_Firmno in (select Cxn_Firmno from Tmfirm where Cxn_Famno = 'F1' union select Cxn_Firmno from Tmfirm where Cxn_Famno = 'F2')", lcEntry);
        }

        [Fact]
        public void getCurrentandfuturedrcr_binds_the_filters_and_closes_the_sub_branch_conditions()
        {
            moSession.gcUserid = "drcr";
            moSession.gcBranchid = "A1";
            moSession.gnSubho = 1;
            moSession.gaSubbranchho = new[] { "B1", "B2" };
            moSession.gnDealerfilter = 1;
            moSession.gaSubbranchcode = new[] { "D1" };

            AssertErrorPath(moFinadetails.getCurrentandfuturedrcr(gdStart, gdEnd, 0, 1, 1, "", "", "", "", gdEnd, 0, "", "'F1||F2'", "", 1, "", 1, "", 1, "", 1, "", moSession));

            string lcEntry = LogEntry();
            // 'F1||F2' becomes two bound parameters, :pfirm0 and :pfirm1. Each OR list of branch
            // or dealer codes ends in 1=-1, a term that is never true and closes the list.
            Assert.Contains(" and firmname in (:pfirm0, :pfirm1)  And ( branchhocd='B1' or  branchhocd='B2' or  1=-1) And ( dealercode='D1' or  1=-1)", lcEntry);
        }

        [Fact]
        public void getFinancialsummary_quotes_the_branch_list_and_ignoring_the_start_date_ends_at_the_end_date()
        {
            moSession.gcUserid = "summary";

            AssertErrorPath(moFinadetails.getFinancialsummary(gdStart, gdEnd, 0, 105, 1, "", "", "", "", 1, 0, "", 0, "B1|B2", "1", 1, "", 1, "", moSession, new Ldmasters.ldclasslibrary(), new LdAddon.ldclasslibrary()));

            string lcEntry = LogEntry();
            // Only an upper bound on d_trandate is written, and the start date does not appear.
            // 'B1|B2' becomes the quoted list ('B1','B2').
            Assert.Contains("a.d_trandate  <= to_date('31/Mar/2027' ,'DD/Mon/YYYY' )", lcEntry);
            Assert.Contains(" and a.x_cocode in ('B1','B2') ", lcEntry);
        }

        [Fact]
        public void getFinForsummary_joins_the_bill_date_firm_and_branch_conditions_with_and()
        {
            moSession.gcUserid = "forsummary";
            moSession.gcBranchid = "701";
            moSession.gcBranchcode = "B1";

            AssertErrorPath(moFinadetails.getFinForsummary(gdStart, gdEnd, 0, 1, 1, "", "", "", "", 1, "", 1, "", "1", 1, "", 1, "", moSession, new Ldmasters.ldclasslibrary(), new LdAddon.ldclasslibrary(), gdEnd, gdEnd));

            // With branch id 701, the branch code B1 becomes the customer condition. It is joined
            // to the bill-date and firm conditions with AND.
            Assert.Contains("trb.billdate <= '31/Mar/2027') AND tr.firmnumber = '1' AND  trim(CUSTOMERCODE) = 'B1'", LogEntry());
        }

        [Fact]
        public void getFinGroupsummary_quotes_the_zone_list()
        {
            moSession.gcUserid = "groupsummary";

            AssertErrorPath(moFinadetails.getFinGroupsummary(gdStart, gdEnd, 0, 1, 1, "", "", "", "", 1, "", 1, "", "1", 0, "N", 1, "", moSession));

            // The check stops at the quoted zone N at the start of the IN list.
            Assert.Contains("AND (ZONES.ZONECODE IN ('N", LogEntry());
        }

        [Fact]
        public void mulfinbalance()
        {
            // Only the error path is checked; no SQL fragment is asserted.
            AssertErrorPath(moFinadetails.mulfinbalance(1, gdStart, gdEnd, 1, "", "", "", 0, "", "", "", "1", moSession));
        }

        [Fact]
        public void TodoDataAccess_queries_and_its_own_log()
        {
            Resources.TodoDataAccess loTodo = new Resources.TodoDataAccess();
            loTodo.UserId = "tester";
            loTodo.DateText = "2026-12-13";
            loTodo.Connection.ConnectionString = Database.ConnectionString;
            loTodo.Connection.Open();
            // The status 'open' must appear four times in the command text that QueryWorkItems
            // built.
            Assert.Null(loTodo.QueryWorkItems("open", "", "", ""));
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(loTodo.Adapter.SelectCommand.CommandText, "open").Count);
            // The connection is opened again for the second query. After that query and the
            // explicit log write, it must end up closed.
            loTodo.Connection.Open();
            Assert.Null(loTodo.QueryByCategory("open", "law"));
            loTodo.WriteErrorLog("QueryByCategory", Environment.StackTrace, loTodo.Message, loTodo.UserId, "");
            Assert.Equal(System.Data.ConnectionState.Closed, loTodo.Connection.State);
        }
    }
}
