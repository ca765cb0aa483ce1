using System;
using System.Data;
using Xunit;

namespace Ldlibrary.Tests
{
    /// <summary>
    /// Every angle's given SQL is one that Oracle refuses (angle 1 sorted by value, for one, selects
    /// fno_unrealised twice in its WITH query and then reads it), so these follow the error path.
    /// </summary>
    public class ClientprintinformationTests
    {
        private readonly Ldcommon.ldclasslibrary moSession = Database.Session();

        private DataTable Run()
        {
            return new financialstatement.financestmt().getClientprintinformation(moSession, "", 2, new DateTime(2026, 1, 1),
                new DateTime(2026, 12, 31), 0, 1, "a.clientcode", 0, "");
        }

        [Fact]
        public void getClientprintinformation_refused_sql_returns_null_and_logs()
        {
            moSession.gcUserid = "printinfo";

            Database.AssertErrorPath(Run(), moSession, "GenErr:42702: column reference \"fno_unrealised\" is ambiguous", @"Line No:(\d+)$", "financestmt.2.cs");
        }

        [Theory]
        [InlineData("F1")]
        [InlineData("F1,F2")]
        public void getClientprintinformation_sub_branch_session_builds_sql_as_sound_as_head_office(string tcFamilies)
        {
            Run();
            string lcHeadoffice = moSession.gcErrormessage.Split('\n')[0];
            moSession.gcBranchid = "H01";
            moSession.gnSubho = 1;
            moSession.gaSubbranchho = new[] { "H01" };
            moSession.gnFamilyfilter = 1;
            moSession.gaSubbranchcode = tcFamilies.Split(',');
            moSession.gcConn.Open();

            Run();

            Assert.Equal(lcHeadoffice, moSession.gcErrormessage.Split('\n')[0]);
        }

        [Theory]
        [InlineData("23", "client_statutory_info_smry CIF")]
        [InlineData("7", "CLIENT_SMRY CIF")]
        public void getClientprintinformation_reads_the_summary_table_of_the_company(string tcCompanyid, string tcTable)
        {
            moSession.gcCompanyid = tcCompanyid;
            moSession.gcUserid = "company" + tcCompanyid;

            Run();

            string lcLog = Database.ErrorLog();
            string lcEntry = lcLog.Substring(lcLog.LastIndexOf("User: company" + tcCompanyid));
            Assert.Contains(", abcd, " + tcTable, lcEntry);
        }

        [Fact]
        public void getClientprintinformation_on_a_closed_connection_returns_null()
        {
            moSession.gcConn.Close();

            Assert.Null(Run());
            Assert.Equal("Database connection is not open", moSession.gcErrormessage);
        }
    }
}
