/*
 * Builds one Oracle query by joining SQL text fragments returned by GetText with dates in
 * day/three-letter-month/four-digit-year form and filter strings derived from the caller's
 * arguments and the session state held in loLdcommon. It then fills a DataTable through an
 * OracleDataAdapter on the shared loLdcommon.gcConn connection and returns it. The connection must
 * already be open, and the process must not be 32-bit on a 64-bit OS, or null comes back with
 * gcErrormessage set. The zone and region flags choose which fragments, joins and ID filters are
 * spliced into the query. After the connection check, every exit closes gcConn, and failures are
 * written to the error log.
 */
using System;
using System.Data;
using System.Reflection;
using Ldmasters;
using Ldcommon;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Microsoft.VisualBasic;
using LdAddon;

namespace financialsummary
{
    public partial class finadetails
    {
        /// <summary>
        /// tdStartdate and tdEnddate bound the reporting period. tdCashBilldate and tdFoBilldate
        /// are separate upper limits on bill dates, spliced beside different fragments. A flag
        /// value of 1 for tnEntirezone or tnEntireregion means that dimension is not filtered.
        /// </summary>
        public DataTable getFinForsummary(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, int tnEntireexchange, string tcExchangecode, int tnEntirebranch, string tcBranchcode, string tcFirmfilter,
                                   int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, Ldcommon.ldclasslibrary loLdcommon, Ldmasters.ldclasslibrary loLdmasters, LdAddon.ldclasslibrary loLdAddon, DateTime tdCashBilldate, DateTime tdFoBilldate)
        {
            // Declared outside the try block so the catch block can pass whatever query text was
            // built before the failure to WriteToErrorLog.
            string lcSqlstring = string.Empty;
            int lnCounter = 0;
            string lcOuterApply, lcCondition, lcRegTab, lcTran_Table, lcInnJoin, lcZoneFilter, lcRegionFilter, lcCondBil, lcCondTran;
            DataTable loConsReportData;
            lcTran_Table = string.Empty;
            try
            {
                // Returns null without touching the connection, leaving GetText(1) in
                // gcErrormessage. The caller must open gcConn before each call, because the other
                // exit paths close it.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = GetText(1);
                    return null;
                }

                else
                {
                    // A 32-bit process on a 64-bit OS is refused: the connection is closed and
                    // null is returned with an explanatory message.
                    if (Environment.Is64BitOperatingSystem && (Environment.Is64BitProcess == false))
                    {
                        loLdcommon.gcErrormessage = "Please kill the process and restart as it is running as 32-bit process instead of 64-bit";

                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                lcCondition = string.Empty;
                lcCondBil = string.Empty;
                lcCondTran = string.Empty;

                // Inclusive bill-date window on alias trb, from the period start up to the cash
                // bill date rather than tdEnddate.
                lcCondBil = "(trb.billdate >= '" + tdStartdate.ToString("dd/MMM/yyyy") + "' AND trb.billdate <= '" + tdCashBilldate.ToString("dd/MMM/yyyy") + "')";
                // With tnIgnorefirmnumber 0, rows are limited to the session firm, with quotes
                // escaped. Otherwise the caller's tcFirmfilter is used: the GetText(1033) text in
                // it is replaced with Firmnumber, "tr." is prefixed and ")" is appended, so the
                // filter must open the parenthesis that this closes.
                lcCondTran = (tnIgnorefirmnumber == 0) ? "tr.firmnumber = '" + EscapeQuotes(loLdcommon.gcFirmnumber) + "'" : "tr." + tcFirmfilter.Replace(GetText(1033), "Firmnumber") + ")";

                // Reused in six places in the query below, so all those subqueries read the same
                // table fragment.
                lcTran_Table = GetText(100298);

                #region Region and  Zone Filter
                lcCondition = "";

                // Only branch ids starting with "7", other than "78B", get a customer restriction.
                // For every other branch lcCondition stays empty and nothing is added at the join
                // step. An empty gcBranchid makes Substring throw, which ends in the catch block.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "7" && loLdcommon.gcBranchid != "78B")
                {
                    // gnSubho 1 builds an OR list of customer codes. Any other value compares
                    // against the single session branch code.
                    if (loLdcommon.gnSubho == 1)
                    {

                        lnCounter = 0;

                        lcCondition = "(";
                        // Closing parentheses are appended only when a blank entry follows, and
                        // the loop stops there. For {"A","B",""} the result is "((
                        // TRIM(customercode) = 'A') OR ( TRIM(customercode) = 'B')) ". The used
                        // entries are therefore expected to be followed by a blank one.
                        for (lnCounter = 0; lnCounter <= loLdcommon.gaSubbranchho.Length - 1; lnCounter++)
                        {
                            lcCondition = lcCondition + "( TRIM(customercode) = '" + EscapeQuotes(loLdcommon.gaSubbranchho[lnCounter]) + "'";
                            if ((lnCounter + 1) <= loLdcommon.gaSubbranchho.Length - 1)
                            {
                                if (loLdcommon.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                {
                                    lcCondition = lcCondition + ")" + " OR ";
                                }
                                else
                                {
                                    lcCondition = lcCondition + ")" + ") ";
                                    break;
                                }
                            }
                        }

                        // When the client filter flag is 1, the sub-branch list just built is
                        // discarded and lcCondition is rebuilt from gaSubbranchclient. Each entry
                        // is prefixed by GetText(100328), and the same blank-terminator rule
                        // applies.
                        if (loLdcommon.gnClientfilter == 1)
                        {

                            lnCounter = 0;
                            lcCondition = "(";
                            for (lnCounter = 0; lnCounter <= loLdcommon.gaSubbranchclient.Length - 1; lnCounter++)
                            {
                                lcCondition = lcCondition + GetText(100328) + EscapeQuotes(loLdcommon.gaSubbranchclient[lnCounter]) + "'";
                                if ((lnCounter + 1) <= loLdcommon.gaSubbranchclient.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchclient[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcCondition = lcCondition + ")" + " OR ";
                                    }
                                    else
                                    {
                                        lcCondition = lcCondition + ")" + ") ";
                                        break;
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        // Single comparison with no outer parentheses; it is still ANDed in as one
                        // term at the join step.
                        lcCondition = " trim(CUSTOMERCODE) = '" + EscapeQuotes(loLdcommon.gcBranchcode) + "'";
                    }

                }

                ///Region Derivation
                lcOuterApply = "";
                lcRegTab = "";
                lcInnJoin = "";
                lcZoneFilter = "";
                lcRegionFilter = "";

                // Four cases. Both flags 1: outer-apply and region-table fragments only, with no
                // joins or filters. Zone 0 and region 1: zone filter plus four join fragments.
                // Zone 1 and region 0: region filter plus two join fragments. Both 0: both filters
                // plus four join fragments. Filters replace GetText(1033) in the caller's list
                // with a column name and wrap it in IN (...).
                if (tnEntireregion == 1 && tnEntirezone == 1)
                {
                    lcOuterApply = GetText(118035);
                    lcRegTab = GetText(100365);
                }
                else if (tnEntirezone == 0 && tnEntireregion == 1)
                {
                    lcOuterApply = GetText(118100);
                    lcRegTab = GetText(100420);
                    lcInnJoin = GetText(100630) + GetText(100794) + GetText(100984) + GetText(101105);
                    // The zone list is rewritten against BRANCH_ID, while the resulting condition
                    // tests Zone_Id.
                    lcZoneFilter = " AND Zone_Id IN (" + tcZonefilter.Replace(GetText(1033), "BRANCH_ID") + ")";
                }
                else if (tnEntirezone == 1 && tnEntireregion == 0)
                {
                    lcOuterApply = GetText(118278);
                    lcRegTab = GetText(101210);
                    lcInnJoin = GetText(100630) + GetText(100794);
                    lcRegionFilter = " AND Region_Id IN (" + tcRegionfilter.Replace(GetText(1033), "REGION_ID") + ")";
                }
                else
                {
                    lcOuterApply = GetText(118414);
                    lcRegTab = GetText(100420);
                    lcInnJoin = GetText(100630) + GetText(100794) + GetText(100984) + GetText(101105);
                    lcZoneFilter = " AND Zone_Id IN (" + tcZonefilter.Replace(GetText(1033), "BRANCH_ID") + ")";
                    lcRegionFilter = " AND Region_Id IN (" + tcRegionfilter.Replace(GetText(1033), "REGION_ID") + ")";
                }

                #endregion

                loConsReportData = new DataTable();

                // The query text comes from fixed fragments, so only the spliced dates, filters,
                // table fragment and financial year vary between calls. The order of the
                // concatenations below is the order of the SQL text.
                lcSqlstring = GetText(38303) + lcOuterApply;
                lcSqlstring = lcSqlstring + GetText(118592) + GetText(118655) + GetText(101606) + GetText(101689) + GetText(101770) + GetText(101855);
                lcSqlstring = lcSqlstring + GetText(101940) + GetText(102031) + GetText(102122) + GetText(102231) + GetText(103564);
                // Two subquery blocks over lcTran_Table that take only the period start date. They
                // differ only in the fragments at the end of each block.
                lcSqlstring = lcSqlstring + GetText(118736) + lcTran_Table + GetText(102504);
                lcSqlstring = lcSqlstring + GetText(118829) + tdStartdate.ToString("dd/MMM/yyyy") + GetText(99452);
                lcSqlstring = lcSqlstring + GetText(103779) + GetText(69018) + GetText(69055) + GetText(118916) + GetText(103564);
                lcSqlstring = lcSqlstring + GetText(118736) + lcTran_Table + GetText(102504);
                lcSqlstring = lcSqlstring + GetText(118829) + tdStartdate.ToString("dd/MMM/yyyy") + GetText(99452);
                lcSqlstring = lcSqlstring + GetText(103901) + GetText(69018) + GetText(69055) + GetText(118969) + GetText(103564);
                // Two blocks bounded by both tdStartdate and tdEnddate, again differing only in
                // their closing fragments.
                lcSqlstring = lcSqlstring + GetText(103595) + lcTran_Table + GetText(20409);
                lcSqlstring = lcSqlstring + GetText(103690) + tdStartdate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119022) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(99452);
                lcSqlstring = lcSqlstring + GetText(103779) + GetText(69018) + GetText(69055) + GetText(119111) + GetText(103564);
                lcSqlstring = lcSqlstring + GetText(103595) + lcTran_Table + GetText(20409);
                lcSqlstring = lcSqlstring + GetText(103690) + tdStartdate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119022) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(99452);
                lcSqlstring = lcSqlstring + GetText(103901) + GetText(69018) + GetText(69055) + GetText(119168) + GetText(88483) + GetText(102348);

                // Four similar blocks follow. Each one uses tdEnddate twice, then caps one part at
                // tdCashBilldate and another at tdFoBilldate.
                lcSqlstring = lcSqlstring + GetText(119225) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(119330);
                lcSqlstring = lcSqlstring + GetText(119369) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119476) + tdCashBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119581);
                lcSqlstring = lcSqlstring + GetText(119785) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119476) + tdFoBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119890) + GetText(102618) + GetText(102731) + GetText(120098) + GetText(120155) + GetText(62919);

                lcSqlstring = lcSqlstring + GetText(120220) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(119330);
                lcSqlstring = lcSqlstring + GetText(120323) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(120428) + tdCashBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(120531);
                lcSqlstring = lcSqlstring + GetText(120733) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(120428) + tdFoBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(120836) + GetText(62643) + GetText(62754) + GetText(62805) + GetText(62964);
                lcSqlstring = lcSqlstring + GetText(63009) + GetText(86434) + GetText(121042) + GetText(88483) + GetText(102348);

                lcSqlstring = lcSqlstring + GetText(119225) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(119330);
                lcSqlstring = lcSqlstring + GetText(119369) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119476) + tdCashBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119581);
                lcSqlstring = lcSqlstring + GetText(119785) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119476) + tdFoBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119890) + GetText(102618) + GetText(102731) + GetText(120098) + GetText(121089) + GetText(121154);

                lcSqlstring = lcSqlstring + GetText(121207) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(119330);
                lcSqlstring = lcSqlstring + GetText(121318) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(121431) + tdCashBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(121542);
                lcSqlstring = lcSqlstring + GetText(121752) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(121431) + tdFoBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(121863) + GetText(122077) + GetText(122196) + GetText(122255) + GetText(122318);
                lcSqlstring = lcSqlstring + GetText(86407) + GetText(86434) + GetText(122373) + GetText(122418);

                // Two blocks over lcTran_Table that combine the end date with the cash and FO bill
                // dates.
                lcSqlstring = lcSqlstring + GetText(122447) + lcTran_Table + GetText(20409);
                lcSqlstring = lcSqlstring + GetText(122540) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(122629) + tdCashBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(122720);
                lcSqlstring = lcSqlstring + GetText(122910) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119022) + tdFoBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(122999) + GetText(103779) + GetText(69284) + GetText(69055) + GetText(123191) + GetText(122418);

                lcSqlstring = lcSqlstring + GetText(122447) + lcTran_Table + GetText(20409);
                lcSqlstring = lcSqlstring + GetText(122540) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119022) + tdCashBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(123246);
                lcSqlstring = lcSqlstring + GetText(123434) + tdEnddate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(119022) + tdFoBilldate.ToString("dd/MMM/yyyy") + GetText(21953);
                lcSqlstring = lcSqlstring + GetText(122999) + GetText(103901) + GetText(69284) + GetText(69055) + GetText(123521);

                // Tail of the query: the region table fragment, then the bill-date window and firm
                // condition joined by AND.
                lcSqlstring = lcSqlstring + GetText(123574) + lcRegTab;
                lcSqlstring = lcSqlstring + GetText(10809) + lcCondBil + " AND " + lcCondTran;
                // lcCondition gets a leading AND only when it is non-empty. tcMainstring and
                // tcSubstring are appended verbatim, so they must carry their own connectors.
                lcSqlstring = lcSqlstring + (string.IsNullOrEmpty(lcCondition) ? "" : " AND " + lcCondition) + tcMainstring + tcSubstring + GetText(10832) + lcInnJoin;
                lcSqlstring = lcSqlstring + GetText(54532) + GetText(92115);
                // gnFinancialyear is concatenated with its default string form.
                lcSqlstring = lcSqlstring + GetText(16957) + loLdcommon.gnFinancialyear + GetText(10832);
                // The zone and region filters are empty in the cases that do not set them, and
                // each begins with " AND " when present.
                lcSqlstring = lcSqlstring + lcZoneFilter + GetText(10832) + lcRegionFilter;
                lcSqlstring = lcSqlstring + GetText(13742) + GetText(62447) + GetText(14037) + GetText(63184);

                // The adapter is stored on the shared loLdcommon object, replacing any previous
                // one.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlstring, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loConsReportData);
                // On success gcErrormessage carries the row count rather than an error, e.g.
                // "TotalRecords:12" for twelve rows.
                loLdcommon.gcErrormessage = "TotalRecords:" + loConsReportData.Rows.Count.ToString();
                // Closing here means the next call fails the open check unless the caller reopens
                // gcConn.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return loConsReportData;
            }
            catch (Exception ex)
            {
                int lnrow = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "line [0-9][0-9]*"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "line [0-9][0-9]*").Index > 0)
                    {
                        lnrow = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }
                // Fields are separated by <br>, e.g.
                // "Msg:...<br>Module:getFinForsummary<br>Line:231". The module name comes from
                // reflection on the running method.
                loLdcommon.gcErrormessage = "Msg:" + ex.Message + "<br>Module:" + MethodBase.GetCurrentMethod().Name + "<br>Line:" + lnrow;
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The user id and login IP are concatenated into one argument. The SQL passed is
                // the text built so far, which is empty if the failure came before query assembly
                // began.
                loLdcommon.WriteToErrorLog("financialsummary", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlstring);
                // Null is returned here, after the failed open check and after the 32-bit refusal,
                // so callers must read gcErrormessage to tell these apart.
                return null;

            }
        }
    }
}
