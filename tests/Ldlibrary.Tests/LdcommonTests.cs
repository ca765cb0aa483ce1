/*
 * Tests helpers of Ldcommon.ldclasslibrary that work from their arguments: date-range checks, the
 * Inputstringsplitter XML builder, the exchange-code map, description lookups across two tables
 * and the local address lookup. The session's connection is never opened. Only the null
 * exchange-code case writes to the error log, and that test checks each field of the entry.
 */
using System;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Ldlibrary.Tests
{
    public class LdcommonTests
    {
        private readonly Ldcommon.ldclasslibrary moSession = new Ldcommon.ldclasslibrary();
        /// <summary>
        /// datecheck's allowed range is calendar 2026.
        /// </summary>
        private static readonly DateTime gdJan1 = new DateTime(2026, 1, 1);
        private static readonly DateTime gdDec31 = new DateTime(2026, 12, 31);

        [Theory]
        [InlineData("2025-12-31", "2026-03-01", 0, "Please provide appropriate Start Date")]
        [InlineData("2026-01-01", "2027-01-01", 0, "Please provide appropriate End Date")]
        [InlineData("2026-05-02", "2026-05-01", 0, "End date should not be lesser than start date")]
        [InlineData("2026-01-01", "2026-01-01", 1, null)]
        public void datecheck_reports_the_first_failing_rule(string tcStart, string tcEnd, int tnExpected, string tcMessage)
        {
            // The rules apply in order: start date, end date, then date order. 2025-12-31 falls
            // before 1 Jan, 2027-01-01 falls after 31 Dec, and 2 May to 1 May is reversed. Equal
            // dates pass, return 1 and leave the message null.
            Assert.Equal(tnExpected, moSession.datecheck(DateTime.Parse(tcStart), DateTime.Parse(tcEnd), gdJan1, gdDec31));
            Assert.Equal(tcMessage, moSession.gcErrormessage);
        }

        [Theory]
        [InlineData(1, "<STOP_LOSS_ELEMENT><A>x<UPPER_VALUE>VAL_0A</UPPER_VALUE>x<LOWER_VALUE>VAL_0A</LOWER_VALUE>x</A><B>y<UPPER_VALUE>VAL_B</UPPER_VALUE>y<LOWER_VALUE>VAL_B</LOWER_VALUE>y</B></STOP_LOSS_ELEMENT>")]
        [InlineData(3, "<STOP_LOSS_ELEMENT><A>x<UPPER_VAL_0A/>x<LOWER_VAL_0A/>x</A><B>y<UPPER_VAL_B/>y<LOWER_VAL_B/>y</B></STOP_LOSS_ELEMENT>")]
        [InlineData(4, "<STOP_LOSS_ELEMENT><STOP_LOSS_0A/><STOP_LOSS_B/></STOP_LOSS_ELEMENT>")]
        [InlineData(5, "<TARGET_ELEMENT><TARGET_0A/><TARGET_B/></TARGET_ELEMENT>")]
        [InlineData(6, "<PROTECTIVE_STOP_ELEMENT><PROTECTIVE_STOP_0A/><PROTECTIVE_STOP_B/></PROTECTIVE_STOP_ELEMENT>")]
        [InlineData(7, "<TRADETYPE_VALUE><PROFIT_VAL_0A/><PROFIT_VAL_B/></TRADETYPE_VALUE>")]
        [InlineData(9, "<STOP_LOSS_ELEMENT><CashValues_0A>x<DISCOUNT/>x<PROFIT_LOSS_VALUE/>x<PROFIT_LOSS_VALUE_IN_CASH/>x</CashValues_0A><CashValues_B>y<DISCOUNT/>y<PROFIT_LOSS_VALUE/>y<PROFIT_LOSS_VALUE_IN_CASH/>y</CashValues_B></STOP_LOSS_ELEMENT>")]
        [InlineData(99, "<STOP_LOSS_ELEMENT></STOP_LOSS_ELEMENT>")]
        public void Inputstringsplitter_wraps_one_element_per_non_blank_item(int tnSelection, string tcExpected)
        {
            // Items are split on ';' and each name from its value on ','. The empty and blank
            // items are dropped, so only A and B appear. The first item is tagged 0A and the
            // second B. The selection chooses the wrapper and inner tags, and 99 gives an empty
            // STOP_LOSS_ELEMENT.
            Assert.Equal(tcExpected, moSession.Inputstringsplitter("A,x;;B,y; ", tnSelection));
        }

        [Theory]
        [InlineData("TD_WC_UPDATE", "O1")]
        [InlineData(" TD_MCX_UPDATE_AC ", "MX")]
        [InlineData("TD_NCDEX_UPDATE", "F1")]
        [InlineData("TD_BPOH", "C")]
        [InlineData("TD_FAO_NPOFR", "N")]
        [InlineData("td_wc_update", "")]
        public void getStockexchangecode_maps_known_types_and_gives_empty_for_others(string tcType, string tcExpected)
        {
            // Surrounding spaces are trimmed, but case matters: lower-case td_wc_update gives an
            // empty string.
            Assert.Equal(tcExpected, moSession.getStockexchangecode(tcType));
        }

        [Fact]
        public void getStockexchangecode_of_null_returns_null_and_logs_the_whole_line_number()
        {
            // Firm and user are set so the log entry can be matched on both.
            moSession.gcFirmnumber = "77";
            moSession.gcUserid = "logtester";

            // A null type makes the method return null and log the error. The message ends with
            // the method name and a line number, which must match the line in
            // ldclasslibrary.Helpers.cs shown in the logged trace.
            Assert.Null(moSession.getStockexchangecode(null));

            Match loReported = Regex.Match(moSession.gcErrormessage, @"Method name:getStockexchangecode;Error Line number:(\d+)$");
            Assert.True(loReported.Success, moSession.gcErrormessage);
            string lcLog = Database.ErrorLog();
            Assert.Contains("Method Name: getStockexchangecode", lcLog);
            Assert.Contains("Firm Number: 77", lcLog);
            Assert.Contains("User: logtester", lcLog);
            Assert.Contains("Error Message: " + moSession.gcErrormessage, lcLog);
            Assert.Contains("ldclasslibrary.Helpers.cs:line " + loReported.Groups[1].Value + Environment.NewLine, lcLog);
        }

        [Fact]
        public void getdescription_reads_first_table_codes_second_table_codes_and_an_empty_table()
        {
            DataTable loFirst = new DataTable();
            loFirst.Columns.Add("C1017THAI");
            loFirst.Rows.Add(" thai name ");
            DataTable loSecond = new DataTable();
            loSecond.Columns.Add("CSCRIPCODE");
            loSecond.Columns.Add("CDESC");
            loSecond.Rows.Add("C1003", "other");
            loSecond.Rows.Add("C1001", "scrip one");

            // ' C1017 ' is trimmed and read from the first table's C1017THAI column, and the cell
            // comes back untrimmed. C1001 is found by CSCRIPCODE in the second table.
            Assert.Equal(" thai name ", moSession.getdescription(" C1017 ", loFirst, loSecond));
            Assert.Equal("scrip one", moSession.getdescription("C1001", loFirst, loSecond));
            // The lookups leave the first table unchanged.
            Assert.Equal(1, loFirst.Rows.Count);
            // An empty first table gives an empty string without setting an error message.
            Assert.Equal("", moSession.getdescription("C1017", new DataTable(), loSecond));
            Assert.Equal("", moSession.gcErrormessage);
        }

        [Fact]
        public void GetLocalAddress_gives_the_first_address_of_this_host()
        {
            // The expected value is the first entry in this host's DNS address list.
            Assert.Equal(Dns.GetHostEntry(Dns.GetHostName()).AddressList[0], Ldcommon.ldclasslibrary.GetLocalAddress());
        }
    }
}
