/*
 * Computes one client's balance and returns it as a DataTable. The angle selection picks one of
 * three Oracle queries, and the method runs it through the adapter and open connection held on the
 * shared Ldcommon object. For angle 2 it first reads the response centres the logged-in user holds
 * and turns them into a bound IN filter, which it adds to both halves of the balance query. The
 * caller must open Ldcommon.gcConn beforehand; the method never opens it and closes it if it is
 * open before it returns. Failure returns null with the reason in Ldcommon.gcErrormessage, and
 * success also overwrites that message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using Oracle.DataAccess.Client;

namespace financialsummary
{
    public partial class finadetails
    {
        /// <summary>
        /// Only the absolute value of tnAngleselection matters, so -2 and 2 behave alike. Any value
        /// other than 1 or 2 falls to the final else branch. tcClientcode is bound as :clientcode
        /// and never pasted into the SQL text.
        /// </summary>
        public DataTable Personalbalance(string tcClientcode, int tnAngleselection, Ldcommon.ldclasslibrary Ldcommon)
        {
            string lcSqlstatement = string.Empty;
            string lcCndynamiccode;

            DataTable loDatatable;
            int lnCtr;
            int lnLinenumber;
            List<string> loResponsecenters = new List<string>();

            try
            {
                // Only a 32-bit process on a 64-bit OS is refused here. A 64-bit process, or any
                // process on a 32-bit OS, goes on to the connection check.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        Ldcommon.gcErrormessage = "This version of software will not run in windows 64 bit OS. Kindly contact support.";

                        if (Ldcommon.gcConn.State == ConnectionState.Open)
                            Ldcommon.gcConn.Close();
                        return null;
                    }
                }

                // The method depends on the caller's open connection and does not try to
                // reconnect. There is no Close here, because the connection is already not open.
                if (Ldcommon.gcConn.State != ConnectionState.Open)
                {
                    Ldcommon.gcErrormessage = "Connection to server is closed.";

                    return null;
                }

                // Stays empty for every angle except 2, so appending it into the angle 2 query
                // text is the only place it has an effect.
                lcCndynamiccode = string.Empty;

                // For angle 2 the figures are limited to the response centres the logged-in user
                // holds in this firm. Centres are read newest-first by the ORDER BY DESC.
                if (Math.Abs(tnAngleselection) == 2)
                {
                    loDatatable = new DataTable();
                    lcSqlstatement = string.Empty;
                    lcSqlstatement = "SELECT responsecenter  " +
                                    "FROM MICLIENTRESPONSIBILITY";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  Where MICLIENTRESPONSIBILITY.Firmnumber = :firmnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  AND MICLIENTRESPONSIBILITY.Personalcode = :userid";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  ORDER BY responsecenter DESC";

                    // Replaces whatever adapter Ldcommon.moDataadapter held. The balance query at
                    // the end replaces it again, so this adapter is used for this one Fill only.
                    Ldcommon.moDataadapter = new OracleDataAdapter(lcSqlstatement, Ldcommon.gcConn);
                    // BindByName makes Oracle match parameters by name rather than by position, so
                    // the order of the two Add calls below does not matter.
                    Ldcommon.moDataadapter.SelectCommand.BindByName = true;
                    Ldcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firmnumber", Ldcommon.gcFirmnumber));
                    Ldcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("userid", Ldcommon.gcUserid));
                    Ldcommon.moDataadapter.Fill(loDatatable);

                    // This check also keeps the SQL valid. With zero rows the loop below would
                    // never run, and the fragment would end in an unclosed "in (".
                    if (loDatatable.Rows.Count == 0)
                    {
                        Ldcommon.gcErrormessage = "You do not have responsibily to view the balance.";

                        if (Ldcommon.gcConn.State == ConnectionState.Open)
                            Ldcommon.gcConn.Close();
                        return null;
                    }

                    // Builds a named placeholder for each allowed centre, for example " and
                    // nvl(...,' ') in (:responsecenter0,:responsecenter1,:responsecenter2)" for
                    // three rows. Values are bound below, not pasted into the SQL. A null
                    // response centre is compared as a single space.
                    lcCndynamiccode = " and nvl( micntransactionheader.responsecenter ,' ') in (";

                    for (int lnctr = 0; lnctr <= loDatatable.Rows.Count - 1; lnctr++)
                    {
                        lcCndynamiccode = lcCndynamiccode + ":responsecenter" + lnctr.ToString();
                        // The values are stored in the same index order as the placeholder names,
                        // so the binding loop later can pair "responsecenter" + i with
                        // loResponsecenters[i].
                        loResponsecenters.Add(loDatatable.Rows[lnctr]["responsecenter"].ToString());

                        // Each index except the last gets a comma and the last gets the closing
                        // parenthesis. For three rows, indexes 0 and 1 add "," and index 2 adds
                        // ")".
                        if (lnctr + 1 <= loDatatable.Rows.Count - 1)
                        {
                            lcCndynamiccode += ",";
                        }
                        else
                        {
                            lcCndynamiccode += ")";
                        }
                    }
                    // Ends the fragment with a line break so the "And ..." clause that follows in
                    // the angle 2 query starts on its own line.
                    lcCndynamiccode += Environment.NewLine;
                }

                lcSqlstatement = string.Empty;
                var loDatatableforbalance = new DataTable();

                // Angle 1 adds two sums with a UNION, one over currencybalance and one over
                // capimccybalance. Each sum passes every amount through ANNA_FN_GetUsdvalue with
                // its firm, currency code and effective date, using SYSDATE when the date is null.
                // The nvl(...,0) makes each half yield a row holding 0 even when nothing matches.
                // UNION returns distinct rows, so the table holds one or two rows.
                if (Math.Abs(tnAngleselection) == 1)
                {
                    lcSqlstatement += "  SELECT nvl(SUM(ANNA_FN_GetUsdvalue  (currencybalance.firmnumber,currencybalance.currencycode,balanceamount,";
                    lcSqlstatement += "                                nvl(currencybalance.effectivedate,Sysdate),'C')), 0) AS balance";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "   from currencybalance" + Environment.NewLine;

                    lcSqlstatement += " INNER JOIN miclient                                           ON miclient.firmnumber = currencybalance.firmnumber";
                    lcSqlstatement += " AND currencybalance.clientnumber = miclient.clientnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " INNER JOIN ldapppersonal                                          ON ldapppersonal.firmnumber = currencybalance.firmnumber";
                    lcSqlstatement += "                                                      AND currencybalance.personalcode = ldapppersonal.personalcode";
                    // mitinvoicedetail is joined on firm number only here. The WHERE clause
                    // narrows it to the client's primary invoice detail through
                    // primaryinvoicedetailseqno = seqno.
                    lcSqlstatement += " INNER JOIN mitinvoicedetail ON mitinvoicedetail.firmnumber = miclient.firmnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  WHERE currencybalance.firmnumber = :firmnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " AND currencybalance.clientnumber = :clientcode";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  and miclient.firmnumber = miclient.firmnumber   " + Environment.NewLine;
                    lcSqlstatement += "  and miclient.primaryinvoicedetailseqno = mitinvoicedetail.seqno and mitinvoicedetail.typeflag <> 'S' " + Environment.NewLine;
                    // Only clients with suspenseflag 0 are counted. Invoice details with typeflag
                    // 'S' are left out of this half.
                    lcSqlstatement += "  and miclient.suspenseflag = 0 ";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "   union" + Environment.NewLine;
                    lcSqlstatement += "   SELECT distinct  nvl(SUM(ANNA_FN_GetUsdvalue  (capimccybalance.firmnumber,capimccybalance.currencycode,balanceamount," + Environment.NewLine;
                    lcSqlstatement += "                                nvl(capimccybalance.effectivedate,SYSDATE),'C')), 0) AS balance" + Environment.NewLine;

                    lcSqlstatement += "   from capimccybalance" + Environment.NewLine;
                    lcSqlstatement += " INNER JOIN miclient                                           ON miclient.firmnumber = capimccybalance.firmnumber";
                    lcSqlstatement += " AND capimccybalance.clientnumber = miclient.clientnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " INNER JOIN ldapppersonal                                          ON ldapppersonal.firmnumber = capimccybalance.firmnumber";
                    lcSqlstatement += "                                                      AND capimccybalance.personalcode = ldapppersonal.personalcode";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  WHERE capimccybalance.firmnumber = :firmnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  And capimccybalance.clientnumber = :clientcode";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "   and miclient.firmnumber = miclient.firmnumber   " + Environment.NewLine;
                    // In this half the capimccybalance row is matched to the client's primary
                    // invoice detail through its own Invoicedetseqno column, with no join to
                    // mitinvoicedetail.
                    lcSqlstatement += "   and miclient.primaryinvoicedetailseqno = capimccybalance.Invoicedetseqno and capimccybalance.typeflag <> 'S' " + Environment.NewLine;
                    lcSqlstatement += "   and miclient.suspenseflag = 0 ";
                }
                else if (Math.Abs(tnAngleselection) == 2)
                {
                    lcSqlstatement += "SELECT ANNA_FN_GetUsdvalue(capimccybalance.firmnumber,capimccybalance.currencycode,balanceamount," + Environment.NewLine;
                    lcSqlstatement += " nvl(capimccybalance.effectivedate,SYSDATE),'C') AS balance" + Environment.NewLine;
                    lcSqlstatement += "FROM capimccybalance" + Environment.NewLine;

                    lcSqlstatement += " INNER JOIN miclient ON miclient.firmnumber = capimccybalance.firmnumber";
                    lcSqlstatement += "                    AND capimccybalance.clientnumber = miclient.clientnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " INNER JOIN ldapppersonal ON ldapppersonal.firmnumber = capimccybalance.firmnumber";
                    lcSqlstatement += " AND capimccybalance.personalcode = ldapppersonal.personalcode";
                    lcSqlstatement += Environment.NewLine;

                    // The same response-centre fragment and placeholder names are also added to
                    // the UNION's second query below. With BindByName one bound parameter fills
                    // every occurrence of its name, just as :clientcode is bound once for both.
                    lcSqlstatement = lcSqlstatement + " WHERE capimccybalance.clientnumber = :clientcode" + "" + lcCndynamiccode + Environment.NewLine;

                    lcSqlstatement += "And capimccybalance.invoicedetseqno      = miclient.primaryinvoicedetailseqno";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " AND capimccybalance.typeflag <> 'S'";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " AND miclient.suspenseflag                 =0";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " UNION";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " SELECT mitinvoicedetail.orgtransamt AS balance";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " FROM mitinvoicedetail";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " INNER JOIN miclient ON miclient.firmnumber = mitinvoicedetail.firmnumber";
                    lcSqlstatement += "                    AND mitinvoicedetail.clientnumber = miclient.clientnumber";
                    lcSqlstatement += Environment.NewLine;

                    // The invoice-detail half uses the same :clientcode and response-centre
                    // placeholders as the first half, so the bound values below apply to both.
                    lcSqlstatement = lcSqlstatement + " WHERE mitinvoicedetail.Clientnumber                     = :clientcode" + "" + lcCndynamiccode + Environment.NewLine;

                    // closeperiod is read as a year in characters 1-4 and a month in characters
                    // 5-6. Rows whose period is the current month or the next month are excluded.
                    // LPAD turns month 3 into "03" so it compares with the two-character
                    // substring.
                    lcSqlstatement += " AND NOT ((SUBSTR(mitinvoicedetail.closeperiod,5,2)= LPAD(EXTRACT(month FROM sysdate),2,0) AND SUBSTR(mitinvoicedetail.closeperiod,1,4)= EXTRACT(YEAR FROM sysdate))";
                    lcSqlstatement += Environment.NewLine;

                    // ADD_MONTHS with TO_CHAR takes care of the year change. When the current
                    // month is 12, the next period is month 01 of the following year.
                    lcSqlstatement += " OR SUBSTR(mitinvoicedetail.closeperiod,5,2)= TO_CHAR(ADD_MONTHS(sysdate,1),'MM') AND SUBSTR(mitinvoicedetail.closeperiod,1,4)= TO_CHAR(ADD_MONTHS(sysdate,1),'YYYY'))";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " AND mitinvoicedetail.distributioncenter       =0";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " AND mitinvoicedetail.typeflag <> 'S'" + Environment.NewLine;
                    // Besides the period rule, invoice details count only when distributioncenter
                    // is 0, typeflag is not 'S' and the transaction type is not ADV or PRO.
                    lcSqlstatement += "  and mitinvoicedetail.transtypecode not in ( 'ADV','PRO')" + Environment.NewLine;
                    lcSqlstatement += " AND miclient.suspenseflag                      =0";
                    lcSqlstatement += Environment.NewLine;
                }
                else
                {
                    lcSqlstatement += "  SELECT nvl(SUM(ANNA_FN_GetUsdvalue  (currencybalance.firmnumber,currencybalance.currencycode,balanceamount,";
                    lcSqlstatement += "                                nvl(currencybalance.effectivedate,Sysdate),'C')), 0) AS balance";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "   from currencybalance" + Environment.NewLine;

                    lcSqlstatement += " INNER JOIN miclient                                           ON miclient.firmnumber = currencybalance.firmnumber";
                    lcSqlstatement += " AND currencybalance.clientnumber = miclient.clientnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " INNER JOIN ldapppersonal                                          ON ldapppersonal.firmnumber = currencybalance.firmnumber";
                    lcSqlstatement += "                                                      AND currencybalance.personalcode = ldapppersonal.personalcode";
                    lcSqlstatement += " INNER JOIN mitinvoicedetail ON mitinvoicedetail.firmnumber = miclient.firmnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  WHERE currencybalance.firmnumber = :firmnumber";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += " AND currencybalance.clientnumber = :clientcode";
                    lcSqlstatement += Environment.NewLine;

                    lcSqlstatement += "  and miclient.firmnumber = miclient.firmnumber   " + Environment.NewLine;
                    lcSqlstatement += "  and miclient.primaryinvoicedetailseqno = mitinvoicedetail.seqno and mitinvoicedetail.typeflag <> 'S' " + Environment.NewLine;
                    lcSqlstatement += "  and miclient.suspenseflag = 0 ";
                    lcSqlstatement += Environment.NewLine;
                }
                // The adapter from the response-centre lookup is replaced here. The connection
                // stays the same one checked as open above.
                Ldcommon.moDataadapter = new OracleDataAdapter(lcSqlstatement, Ldcommon.gcConn);
                Ldcommon.moDataadapter.SelectCommand.BindByName = true;
                // :clientcode appears in both halves of the angle 1 and angle 2 queries. With
                // BindByName this single parameter fills every occurrence.
                Ldcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("clientcode", tcClientcode));

                // Only angle 2 binds response centres, and only the other angles bind :firmnumber,
                // because each query text contains only its own set of placeholders. The names
                // must match those built in the fragment loop index for index.
                if (Math.Abs(tnAngleselection) == 2)
                {
                    for (int lnctr = 0; lnctr <= loResponsecenters.Count - 1; lnctr++)
                        Ldcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("responsecenter" + lnctr.ToString(), loResponsecenters[lnctr]));
                }
                else
                {
                    Ldcommon.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firmnumber", Ldcommon.gcFirmnumber));
                }

                Ldcommon.moDataadapter.Fill(loDatatableforbalance);

                // This message is set even on success. A caller must test the returned table for
                // null, not the message, to tell success from failure.
                Ldcommon.gcErrormessage = "Record count:" + loDatatableforbalance.Rows.Count.ToString();

                // The connection is closed after every successful call. A second call on the same
                // Ldcommon needs the caller to reopen it first, or it returns null at the
                // connection check.
                if (Ldcommon.gcConn.State == ConnectionState.Open)
                    Ldcommon.gcConn.Close();

                return loDatatableforbalance;
            }
            catch (Exception tException)
            {
                lnLinenumber = 0;

                // ".cs:line N" shows up in a stack trace only when line information is available.
                // Without it the reported line stays 0.
                if (Regex.IsMatch(tException.StackTrace, @"\.cs:line \d+") == true)
                {
                    // The number comes from the first "line N" in the trace, which is the
                    // innermost frame listed. Val reads its leading digits and Convert.ToInt32
                    // turns them into the integer shown in the message.
                    if (Regex.Match(tException.StackTrace, @"\.cs:line \d+").Index > 0)
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(tException.StackTrace, @"line (\d+)").Groups[1].Value));
                }

                // GetCurrentMethod reports this method's name, Personalbalance, so the log entry
                // names where the failure happened.
                Ldcommon.gcErrormessage = "Message: " + tException.Message + Environment.NewLine + "  - Soruce: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " - Line: " + lnLinenumber;

                if (Ldcommon.gcConn.State == ConnectionState.Open)
                    Ldcommon.gcConn.Close();

                // lcSqlstatement holds whichever statement was built last: the response-centre
                // lookup, the balance query, or empty if the failure came earlier. The log
                // therefore shows the SQL that was being prepared when the exception occurred. The
                // user id and login IP address are joined into one argument.
                Ldcommon.WriteToErrorLog("Customer/annak_financialsummary.aspx.cs", tException.StackTrace, Ldcommon.gcErrormessage, Ldcommon.gcFirmnumber, Ldcommon.gcUserid + Ldcommon.gcLoginipaddress, lcSqlstatement);

                // Callers get null for exceptions just as for the earlier checks, and the detail
                // is left in Ldcommon.gcErrormessage.
                return null;
            }
        }
    }
}
