/*
 * Builds and runs one Oracle SELECT for a holdings or settlement lookup, and the absolute value of
 * tnAngleselection chooses which query. It first checks process bitness and that the connection in
 * loLdcommon is open. It then derives a branch or hierarchy restriction from loLdcommon's branch
 * settings, and an exchange IN-list made of named bind variables. Each case joins its query text
 * from fixed SQL, the firm number, formatted dates, the caller's tcMainstring fragment and those
 * clauses; only the dp code, dp id and exchange codes travel as bind parameters. Rows are filled
 * into a DataTable, loLdcommon.gcErrormessage is set on every return path, and the connection is
 * closed on every path after the open check, so callers reopen it before the next call.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Data.Common;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using System.Reflection;


namespace LdAddon 
{
        /// <summary>
        /// Keeps no state of its own: all session data (connection, branch settings, firm number,
        /// error text, adapter) is read from and written to the loLdcommon argument.
        /// </summary>
        public class ldclasslibrary
        {

            #region - UDFs -
            /// <summary>
            /// Returns the filled table, or null when there are no rows or a failure occurs; the
            /// reason is left in loLdcommon.gcErrormessage. Only tnAngleselection, the three dates,
            /// tcDpcode, tcDpid, tnEntireexchange, tcExchangecode and tcMainstring shape the query.
            /// tcMainstring is pasted as raw SQL after other conditions, so it must be empty or
            /// start with a connective such as "and". The columns returned depend on the case
            /// chosen, so callers must read them per selection.
            /// </summary>
            public DataTable beneficiaryholding(int tnDatasessionid, int tnAngleselection, string tcDbfalias, string tcBackend, DateTime tdUptodate, string tcOperation, string tcDpcode, string tcDpid, int tnEntireexchange, string tcExchangecode, string tcMainstring, int tnHaircut, string tcClispecfilter, DateTime tdMarketdate, DateTime tdIllstartdate, Ldcommon.ldclasslibrary loLdcommon)
            {
                // Starts empty and stays empty for a selection no case handles; the catch block
                // also logs whatever text had been built by the time of a failure.
                string lcSql = String.Empty;

                DataTable loDatatable;
                string lcBranchidclause;
                int lnI;
                string lcExchangeclause;
                // Stays null when the whole exchange is chosen; the binding step near the end
                // tests this null to skip adding exchange parameters.
                string[] laExchangecodes = null;
                // Set to true only by cases 3 and 6, the two queries whose text contains :dpcode
                // and :dpid, so those two parameters are added only when the SQL names them.
                bool llDpbind = false;

                Int32 lnLineNum;
                try
                {
                    // The check runs only on a 64-bit OS. There, a 64-bit process falls through
                    // the empty branch and a 32-bit process is rejected. On a 32-bit OS nothing is
                    // checked.
                    if (System.Environment.Is64BitOperatingSystem)
                    {
                        if (Environment.Is64BitProcess)
                        {
                        }
                        else
                        {
                            // The connection is closed before returning, as on every later exit,
                            // so the caller must reopen it.
                            loLdcommon.gcErrormessage = "Please set the platform target to 'Any CPU' first.";
                            if (loLdcommon.gcConn.State == ConnectionState.Open)
                            {
                                loLdcommon.gcConn.Close();
                            }
                            return null;
                        }
                    }

                    // A closed connection is taken as an expired session. It is not closed again
                    // here, and null is returned before any SQL is built.
                    if (loLdcommon.gcConn.State != ConnectionState.Open)
                    {
                        loLdcommon.gcErrormessage = "Your session has expired...Please Login Again.";
                        return null;
                    }
                    loDatatable = new DataTable();
                    // An empty clause means no branch restriction is added to the WHERE text.
                    lcBranchidclause = string.Empty;
                    // A restriction is built only when gcBranchid starts with "0" and is not
                    // "0000". Any other id, such as "0000" itself or one starting with another
                    // digit, leaves the clause empty. An empty gcBranchid makes Substring throw,
                    // and control goes to the catch block.
                    if (loLdcommon.gcBranchid.Substring(0, 1) == "0")
                    {
                        if (loLdcommon.gcBranchid != "0000")
                        {
                            // With gnSubho equal to 1, the clause lists several branches from
                            // gaSubbranchho. Otherwise the else branch allows just '0000' and
                            // gcBranchcode.
                            if (loLdcommon.gnSubho == 1)
                            {
                                lnI = 0;
                                // Branch '0000' is always the first alternative, so its rows pass
                                // together with the listed sub-branches.
                                lcBranchidclause = " and (a.branchcode='0000'";
                                // Appends one OR alternative per entry and closes the parenthesis
                                // once. Example with gaSubbranchho = {"A","B",""}: A is added; the
                                // next entry B is non-blank, so the loop continues. B is added;
                                // the next entry is blank, so ")" is appended and the loop breaks.
                                // The result is " and (a.branchcode='0000' or a.branchcode='A' or
                                // a.branchcode='B')". The first entry is added without a blank
                                // check.
                                for (lnI = 0; lnI <= loLdcommon.gaSubbranchho.Length - 1; lnI++)
                                {
                                    lcBranchidclause = lcBranchidclause + " or a.branchcode='" + loLdcommon.gaSubbranchho[lnI] + "'";

                                    // Looks one entry ahead: a blank next entry ends the list
                                    // early, which lets the array carry trailing blank slots.
                                    if (lnI + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[lnI + 1].Trim() != string.Empty)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            lcBranchidclause += ")";
                                            break;
                                        }
                                    }
                                    // Reached only on the last array entry, when no look-ahead is
                                    // possible. It closes the group for a full array with no blank
                                    // slots.
                                    lcBranchidclause += ")";
                                }

                                // When any hierarchy flag is set, a second AND group narrows the
                                // rows further, built from gaSubbranchcode with the same
                                // look-ahead and closing logic as the branch list above.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 ||  loLdcommon.gnTeamleaderfilter == 1 ||loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1||
                                    loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)

                                {
                                    lnI = 0;
                                    // This group also begins with branch '0000', so rows of that
                                    // branch pass regardless of the hierarchy codes listed after
                                    // it.
                                    lcBranchidclause += " and (a.branchcode='0000'";

                                    for (lnI = 0; lnI <= loLdcommon.gaSubbranchcode.Length - 1; lnI++)
                                    {
                                        // Only one flag decides the column compared, tested in the
                                        // order family, sub-family, dealer, current dealer, cross
                                        // dealer, team leader, introducer. The earliest set flag
                                        // wins when several are 1. The final else is reached only
                                        // when gnRelationshipfilter is the flag that made the
                                        // outer condition true. The cross-dealer branch adds two
                                        // alternatives per code, matching either a.dealcode or
                                        // a.inva_wfdealer.
                                        if (loLdcommon.gnFamilyfilter == 1)
                                            lcBranchidclause = lcBranchidclause + " or a.introbrok='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                            lcBranchidclause = lcBranchidclause + " or ac.sbrokcode='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else if (loLdcommon.gnDealerfilter == 1)
                                            lcBranchidclause = lcBranchidclause + "  or a.dealcode='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                            lcBranchidclause = lcBranchidclause + "or acl.currentdealer='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else if (loLdcommon.gnCrossdealerfilter == 1)
                                            lcBranchidclause = lcBranchidclause + "  or a.dealcode='" + loLdcommon.gaSubbranchcode[lnI] + "' or a.inva_wfdealer='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                            lcBranchidclause = lcBranchidclause + " or b.bkemail='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                            lcBranchidclause = lcBranchidclause + " or b.dolivoppno='" + loLdcommon.gaSubbranchcode[lnI] + "'";
                                        else
                                            lcBranchidclause = lcBranchidclause + "  or acr.refcode='" + loLdcommon.gaSubbranchcode[lnI] + "'";


                                        // Same look-ahead as the branch list. Example with
                                        // gaSubbranchcode = {"D1",""} and the dealer flag set: D1
                                        // is added, the next entry is blank, so ")" closes the
                                        // group after one code.
                                        if (lnI + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[lnI + 1].Trim() != string.Empty)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                lcBranchidclause += ")";
                                                break;
                                            }
                                        }
                                        lcBranchidclause += ")";
                                    }
                                }
                                
                            }
                            else
                            {
                                // Without the sub-branch option, the restriction allows just
                                // branch '0000' and the session's own gcBranchcode.
                                lcBranchidclause = "  and (a.branchcode='0000' or a.branchcode='" + loLdcommon.gcBranchcode + "')";
                            }
                        }
                    }

                    // A value of 1 drops the exchange filter entirely, and tcExchangecode is then
                    // ignored. Any other value filters on the comma-separated codes.
                    if (tnEntireexchange == 1)
                    {
                        lcExchangeclause = "";
                    }
                    else
                    {
                        // Split does not trim, so a space after a comma stays part of the next
                        // code's bound value.
                        laExchangecodes = tcExchangecode.Split(',');
                        string lcExchangebinds = string.Empty;
                        // Builds one named placeholder per code instead of pasting the codes into
                        // the text. Example: "NSE,BSE" gives ":exchangecode0,:exchangecode1", and
                        // the values are bound later in the same order.
                        for (int lnE = 0; lnE < laExchangecodes.Length; lnE++)
                        {
                            if (lnE > 0)
                            {
                                lcExchangebinds += ",";
                            }
                            lcExchangebinds += ":exchangecode" + lnE;
                        }
                        // The column name is unqualified, so in each query it must resolve to
                        // exactly one table in that query's FROM list.
                        lcExchangeclause = "  and exchangecode in (" + lcExchangebinds + ") ";
                    }
                    // The sign of the selection is ignored, so -4 and 4 build the same query.
                    // Int32.MinValue makes Math.Abs throw OverflowException, which lands in the
                    // catch block.
                    switch (Math.Abs(tnAngleselection))
                    {
                        // Lists clients with their bank details. Holdings come from an Oracle (+)
                        // outer join to a filtered mshareholding subquery, so clients without
                        // holdings rows are kept. Here the exchange clause is applied inside that
                        // subquery.
                        case 3:
                            lcSql = lcSql + " select  c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql = lcSql + " from   clientmaster c,accountmaster a,bankbranch bb,clientdetails_ekyc ce,(";
                            lcSql = lcSql + "select * from mshareholding s where ";
                            lcSql = lcSql + "s.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + ") from1 where c.clientcode=from1.clientcode(+)";
                            lcSql = lcSql + " and a.firmnumber=c.firmnumber and a.clicode=c.clicode" + lcBranchidclause;
                            // Binds the dp code and id instead of embedding them; llDpbind tells
                            // the binding step to add both parameters.
                            lcSql = lcSql + " and a.dpcode = :dpcode and a.dpid = :dpid" + tcMainstring + " ";
                            llDpbind = true;
                            lcSql = lcSql + " and bb.acnobank=1 and bb.bankcode=ce.bank_code and bb.branchcode = ce.branch_code and ce.clicode=a.clicode order by  description";
                            break;
                        case 4:
                            // DISTINCT is used only when tcMainstring is empty. With a caller
                            // filter present, duplicate client rows from the joins are returned as
                            // they are.
                            string lcPrefix4 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix4 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   clientmaster c,accountmaster a,bankbranch bb,clientdetails_ekyc ce";
                            lcSql += ",mshareholding2 f where a.firmnumber=c.firmnumber";
                            lcSql += " and a.clicode=f.clicode  and  c.clientcode = f.clientcode";
                            lcSql += " and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " and  c.open_closed=1 and c.categorycode !='wht' ";
                            // Evaluates the same as a.dpcode = f.dpcode, which the line with the
                            // second firm-number check also requires.
                            lcSql += " and(1=0 or a.dpcode = f.dpcode)";
                            lcSql = lcSql + " and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " ";
                            lcSql = lcSql + "  " + lcBranchidclause;
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.dpcode = f.dpcode";
                            lcSql += " and a.dpid = f.dpid";
                            lcSql += " and f.shareisin is not null";
                            // The subquery takes the latest settlementdate per clicode and ISIN
                            // with no date bound. A pair whose newest entry is after tdUptodate
                            // therefore drops out, rather than falling back to an earlier row.
                            // Dates are embedded as dd-MMM-yyyy text, and MMM uses the current
                            // culture's abbreviated month names.
                            lcSql = lcSql + " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "' and f.settlementdate =(select max(settlementdate) from mshareholding2 d where f.clicode = d.clicode and f.shareisin = d.shareisin)";
                            // Positions whose latest total is zero are excluded, so only open
                            // holdings list a client.
                            lcSql += " and f.totalholding != 0";
                            lcSql += " order by  description";
                            break;
                        // Same shape as case 4, but it reads msharesettlement and keeps, per
                        // clicode and ISIN, the row with the highest settlementnumber. That
                        // maximum is not limited by date either. The outer settlementdate check is
                        // inclusive of tdUptodate.
                        case 7:
                            string lcPrefix7 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix7 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   clientmaster c,accountmaster a,bankbranch bb,clientdetails_ekyc ce";
                            lcSql += ",msharesettlement f where a.firmnumber=c.firmnumber";
                            lcSql += " and a.clicode=f.clicode  and  c.clientcode = f.clientcode";
                            lcSql += " and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " and  c.open_closed=1 and c.categorycode !='wht' ";
                            lcSql = lcSql + " and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " " + lcBranchidclause;
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.dpcode = f.dpcode";
                            lcSql += " and a.dpid = f.dpid";
                            lcSql += "  ";
                            lcSql += " and f.shareisin is not null";
                            lcSql = lcSql + " and f.settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            // Only the single row with the maximum settlement number per client
                            // and ISIN survives. If it is dated after tdUptodate, the earlier
                            // line's date check removes it.
                            lcSql += " and f.settlementnumber = (select max(settlementnumber) from msharesettlement d where d.clicode = f.clicode and d.shareisin = f.shareisin)";
                            lcSql += " order by  description";
                            break;
                        // Lists clients whose clientholding rows sum to a non-zero total across
                        // all their rows. DISTINCT is never added here.
                        case 5:
                            lcSql = lcSql + " select  c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql = lcSql + " from   clientmaster c,accountmaster a,bankbranch bb,clientdetails_ekyc ce";
                            lcSql = lcSql + ",clientholding f";
                            lcSql = lcSql + " where   a.clicode=c.clicode";
                            lcSql = lcSql + " and a.clicode=f.clicode  and  c.clientcode = f.clientcode";
                            lcSql = lcSql + " and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql = lcSql + " and  c.open_closed=1 and c.categorycode !='wht' ";
                            lcSql = lcSql + " and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.dpcode = f.dpcode";
                            lcSql = lcSql + "  " + lcBranchidclause;
                            lcSql = lcSql + " and a.dpid = f.dpid";
                            lcSql = lcSql + " and f.shareisin is not null";
                            // tcMainstring is applied only inside this subquery, so its column
                            // references resolve against clientholding and not against the outer
                            // tables. Negative and positive totals that cancel to exactly zero
                            // exclude the client.
                            lcSql = lcSql + " and a.clicode in ( select clicode from clientholding where 1=1 " + tcMainstring + " group by clicode having  abs(sum(totalholding)) != 0 ) ";
                            lcSql = lcSql + "  order by  description";
                            break;
                        // Returns accounts with sharestatus 'd' whose totalholding sums to exactly
                        // zero over transactions strictly before tdUptodate. Each row carries
                        // clicode, clientcode, dpcode and dpid, with the minimum clientcode (or
                        // clicode when that is null) as description.
                        case 6:
                            lcSql = lcSql + " select a.clicode clicode,a.clientcode,a.dpcode,a.dpid,nvl(min(clientcode),clicode) description";
                            lcSql = lcSql + " from clientholding a where a.sharestatus ='d'";
                            lcSql = lcSql + " and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " and a.dpcode = :dpcode and a.dpid = :dpid ";
                            llDpbind = true;
                            lcSql = lcSql + " and a.transactionDate < '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + "  " + tcMainstring;
                            // The grouping is per account and dp pair, so a client with one zeroed
                            // dp account and one open dp account appears only for the zeroed one.
                            lcSql = lcSql + " group by a.clicode,a.dpcode,a.dpid,a.clientcode having sum(totalholding) = 0   order by  description";
                            break;
                        // Returns a single text column, details, joining trimmed clicode, dpcode
                        // and dpid with single spaces. For example, ' C1 ', 'D1' and 'X' become
                        // 'C1 D1 X'. Several sources are combined with set operators into that one
                        // column.
                        case 8:
                            string lcPrefix8 = string.Empty;
                            lcSql = lcSql + " select " + lcPrefix8 + " ";
                            // The first source, aliased x, merges zero-sum accounts from
                            // clientholding with lthholdingvalidation rows, then keeps open,
                            // non-'wht' clients that have at least one clientholding row of this
                            // firm dated on or before tdMarketdate.
                            lcSql = lcSql + " ltrim(rtrim(clicode))||' '||ltrim(rtrim(dpcode))||' '||ltrim(rtrim(dpid)) details";
                            lcSql = lcSql + " from ( select  c.clientcode,a.clicode,a.dpcode,a.dpid ";
                            lcSql = lcSql + " from ( select clicode,dpcode,dpid from  clientholding";
                            lcSql = lcSql + "   where sharestatus ='d'";
                            lcSql = lcSql + "   and exchangetype not in ( 'M','I')";
                            lcSql = lcSql + " group by clicode,dpcode,dpid having sum(totalholding) = 0";
                            lcSql = lcSql + "  UNION";
                            lcSql = lcSql + " select clicode,dpcode,dpid from lthholdingvalidation";
                            // The CASE computes an expected tostatus from each row's dpcode; a
                            // validation row is kept only when its tostatus equals that computed
                            // value.
                            lcSql = lcSql + "   where tostatus = (case when dpcode like '%S_9001300' then 'S_9001300'";
                            lcSql = lcSql + " when dpcode in ('IN304371','IN304351','IN302951')  then 'IN301658'";
                            lcSql = lcSql + " when dpcode like 'IN3%' or dpcode like 'IN%' then dpcode";
                            lcSql = lcSql + " else 'S_9001300' end)";
                            lcSql = lcSql + " union all";
                            lcSql = lcSql + " select a.clicode,a.dpcode,a.dpid";
                            lcSql = lcSql + " from lthholdingvalidation a";
                            lcSql = lcSql + " where a.tostatus = a.dpcode";
                            lcSql = lcSql + " group by a.clicode,a.dpcode,a.dpid";
                            lcSql = lcSql + " ) a, accountmaster b,clientmaster c";
                            lcSql = lcSql + " where a.clicode = b.clicode";
                            lcSql = lcSql + " and b.firmnumber=c.firmnumber";
                            lcSql = lcSql + " and c.clientcode=b.clientcode";
                            lcSql = lcSql + " and c.open_closed=1";
                            lcSql = lcSql + " and c.categorycode !='wht' ";
                            lcSql = lcSql + " group by a.clicode,a.dpcode,a.dpid, c.clientcode";
                            lcSql = lcSql + " ) x";
                            lcSql = lcSql + " where 1=1";
                            lcSql = lcSql + " and exists (select 1 from clientholding h where h.clicode = x.clicode and h.firmnumber='" + loLdcommon.gcFirmnumber + "'";
                            lcSql = lcSql + " and h.transactiondate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + ")";
                            // The second source applies this call's exchange, tcMainstring and
                            // branch restrictions, and keeps account and dp combinations whose
                            // holdings sum to zero before tdUptodate. The first source applies
                            // none of these filters.
                            lcSql = lcSql + " union select ltrim(rtrim(a.clicode))||' '||ltrim(rtrim(a.dpcode))||' '||ltrim(rtrim(a.dpid)) details from clientholding a, accountmaster b, clientmaster c where a.clicode = b.clicode and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "'";
                            lcSql = lcSql + " and b.firmnumber=c.firmnumber and c.clicode=b.clicode " + lcBranchidclause + " ";
                            lcSql = lcSql + " and a.sharestatus ='d'";
                            lcSql = lcSql + " and a.exchangetype not in ( 'M','I')";
                            lcSql = lcSql + " and c.open_closed=1 and c.categorycode !='wht' ";
                            lcSql = lcSql + " and a.transactiondate < '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + " group by a.clicode,a.dpcode,a.dpid";
                            lcSql = lcSql + " having sum(a.totalholding) = 0";
                            // The remaining sources read lthholdingvalidation rows that have a
                            // validationdate, for three tostatus conditions. Oracle evaluates set
                            // operators left to right, so the final UNION removes duplicates from
                            // everything combined before it, and ORDER BY sorts the whole result.
                            lcSql = lcSql + "  UNION";
                            lcSql = lcSql + " select ltrim(rtrim(v.clicode))||' '||ltrim(rtrim(v.dpcode))||' '||ltrim(rtrim(v.dpid)) details";
                            lcSql = lcSql + " from lthholdingvalidation v";
                            lcSql = lcSql + " where v.tostatus = v.dpcode";
                            lcSql = lcSql + " and v.validationdate is not null";
                            lcSql = lcSql + " group by v.clicode,v.dpcode,v.dpid";
                            lcSql = lcSql + " union all";
                            lcSql = lcSql + " select ltrim(rtrim(w.clicode))||' '||ltrim(rtrim(w.dpcode))||' '||ltrim(rtrim(w.dpid)) details";
                            lcSql = lcSql + " from lthholdingvalidation w";
                            lcSql = lcSql + " where w.tostatus = 'S_9001300'";
                            lcSql = lcSql + " and w.validationdate is not null";
                            lcSql = lcSql + " group by w.clicode,w.dpcode,w.dpid";
                            lcSql = lcSql + " union";
                            lcSql = lcSql + " select ltrim(rtrim(y.clicode))||' '||ltrim(rtrim(y.dpcode))||' '||ltrim(rtrim(y.dpid)) details";
                            lcSql = lcSql + " from lthholdingvalidation y";
                            lcSql = lcSql + " where y.tostatus = 'IN301658'";
                            lcSql = lcSql + " and y.validationdate is not null";
                            lcSql = lcSql + " group by y.clicode,y.dpcode,y.dpid";
                            lcSql = lcSql + " order by details";
                            break;
                        // Groups msharesettlement rows per client and keeps clients whose
                        // sharestatus 'd' rows, excluding exchangetype M and I, sum to a non-zero
                        // total. Transaction dates must be on or before tdMarketdate, and
                        // settlement dates on or before tdUptodate.
                        case 9:
                            string lcPrefix9 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix9 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   clientmaster c,accountmaster a,bankbranch bb,clientdetails_ekyc ce";
                            lcSql += ",msharesettlement f where a.firmnumber=c.firmnumber";
                            lcSql += " and a.clicode=f.clicode  and  c.clientcode = f.clientcode";
                            lcSql += " and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " and  c.open_closed=1 and c.categorycode !='wht' ";
                            lcSql += " and f.sharestatus ='d' and f.exchangetype not in ( 'M','I')";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'";
                            lcSql = lcSql + " and f.transactiondate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + " and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += "  ";
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + " and f.settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            lcSql += " group by c.clientcode, c.name";
                            // Every group already holds at least one row, so the count test keeps
                            // every group that passes the sum test.
                            lcSql += " having sum(f.totalholding) != 0";
                            lcSql += " and count(*) > 0";
                            lcSql += " order by  description";
                            break;
                        // Returns clicode, description and the minimum client name for open,
                        // non-'wht' clients. It filters bankshare and branchshare on branch code
                        // 20000. The branch restriction built earlier is not applied in this case.
                        case 10:
                            lcSql = lcSql + " Select acc.clicode clicode,nvl(client.clientcode,acc.clicode) description,min(client.name) name from";
                            lcSql = lcSql + " bankshare Bank,branchshare Branch,accountmaster acc,clientmaster client ";
                            lcSql = lcSql + " where acc.firmnumber=client.firmnumber and Client.Clicode =acc.Clicode and Bank.Firmnumber=Branch.Firmnumber   and Bank.Bankcode = Branch.bankcode";
                            lcSql = lcSql + " and acc.firmnumber='" + loLdcommon.gcFirmnumber + "'";
                            lcSql = lcSql + lcExchangeclause + " " + tcMainstring + " and client.open_closed=1 and client.categorycode !='wht' ";
                            lcSql = lcSql + " And Branch.Branchcode =20000";
                            lcSql = lcSql + " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + " Group By Acc.Clicode,client.clientcode  ";
                            // Drops clients whose every name is null, since MIN ignores nulls and
                            // yields null only then.
                            lcSql = lcSql + " having min(client.name) is not null";
                            lcSql += " order by description";
                            break;
                        // Lists clients with pending B or S rows in presettlementdetails2 whose
                        // settlement number is below the per-dp, per-ISIN maximum and whose
                        // correction date is on or before tdMarketdate.
                        case 11:
                        case 12:
                            string lcMaxdatechk = string.Empty;
                            // Case 11 includes settlements dated exactly on tdUptodate; case 12
                            // uses a strict comparison and leaves that day out.
                            if (Math.Abs(tnAngleselection) == 11)
                            {
                                lcMaxdatechk = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            }
                            else
                            {
                                lcMaxdatechk = " and settlementdate < '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            }
                            string lcPrefix11 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix11 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   accountmaster a,clientmaster c,bankbranch bb,clientdetails_ekyc ce,presettlementdetails2 f";
                            lcSql += " where   a.clicode=c.clicode";
                            lcSql += " and a.clicode=f.clicode and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " AND f.transactionstatus in ('B', 'S')";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            // The maximum is taken over the text of settlementnumber joined with
                            // extended, per firm, dp code, dp id and ISIN. Every row is then
                            // compared against that joined value.
                            lcSql = lcSql + lcMaxdatechk + " AND f.settlementnumber < (Select Max(settlementnumber || extended) from presettlementdetails2 s where s.firmnumber=f.firmnumber and s.dpcode=f.dpcode AND s.dpid=f.dpid AND s.isin=f.isin)";
                            lcSql = lcSql + " and f.correctionserialnumberdate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql += " group by c.clientcode, c.name order by  description";
                            break;
                        // Same as cases 11 and 12, with the same inclusive or strict split on
                        // tdUptodate, but restricted further to the account's own branch and
                        // exchange type.
                        case 16:
                        case 17:
                            string lcMaxdatechk16 = string.Empty;
                            if (Math.Abs(tnAngleselection) == 16)
                            {
                                lcMaxdatechk16 = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            }
                            else
                            {
                                lcMaxdatechk16 = " and settlementdate < '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            }
                            string lcPrefix16 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix16 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   accountmaster a,clientmaster c,bankbranch bb,clientdetails_ekyc ce,presettlementdetails2 f";
                            lcSql += " where   a.clicode=c.clicode";
                            lcSql += " and a.clicode=f.clicode and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " AND f.transactionstatus in ('B', 'S') AND f.broker_wfbranchcode = a.branchcode";
                            lcSql += " and f.exchangetype = a.exchangetype";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + lcMaxdatechk16 + " AND f.settlementnumber < (Select Max(settlementnumber || extended) from presettlementdetails2 s where s.firmnumber=f.firmnumber and s.dpcode=f.dpcode AND s.dpid=f.dpid AND s.isin=f.isin)";
                            lcSql = lcSql + " and f.correctionserialnumberdate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            // Further limits to the session's financial year, trade dates on or
                            // after tdIllstartdate, and billflag '1'. gnFinancialyear is pasted as
                            // an unquoted number.
                            lcSql = lcSql + " and f.financialyear = " + loLdcommon.gnFinancialyear + " ";
                            lcSql = lcSql + " and f.tradedate >= '" + tdIllstartdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql += " and f.billflag = '1'";
                            lcSql += " group by c.clientcode, c.name order by  description";
                            break;
                        // Returns one row per settlement line rather than per client. settlementid
                        // joins clicode, market_type, dp code, dp id, ISIN and settlementnumber
                        // with spaces, and the share name is the details column. Only B and S rows
                        // dated on or before tdUptodate qualify.
                        case 13:
                            string lcMaxdatechk1 = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            string lcPrefix13 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix13 + " ";
                            // The clientmaster table is not joined here, so the open and category
                            // checks of other cases do not apply.
                            lcSql = lcSql + "clicode || ' ' || market_type || ' ' || f.dpcode || ' ' || f.dpid || ' ' || isin || ' ' ||settlementnumber settlementid, shname details";
                            lcSql = lcSql + " From presettlementdetails2 f, shareparameter2 b, accountmaster a where f.isin = b.shareisin and f.clicode = a.clicode";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause + " " + tcMainstring + " " + lcBranchidclause;
                            lcSql = lcSql + " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + lcMaxdatechk1 + " AND f.transactionstatus in ('B', 'S')";
                            lcSql = lcSql + " order by settlementid";
                            break;
                        // Lists clients having B or S rows whose correction date is on or after
                        // tdUptodate, the reverse of the other cases. DISTINCT is never used.
                        case 14:
                            string lcPrefix14 = "";
                            lcSql = lcSql + " select " + lcPrefix14 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql = lcSql + " from   clientmaster c,accountmaster a,presettlementdetails2 f";
                            lcSql = lcSql + " where a.clicode=f.clicode and c.clicode=a.clicode and f.correctionserialnumberdate >= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + " AND f.transactionstatus in ('B', 'S')";
                            // tcMainstring follows the exchange clause directly with no added
                            // space. With the whole exchange selected, it therefore sits right
                            // after the firm-number quote.
                            lcSql = lcSql + " and a.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause + tcMainstring + " " + lcBranchidclause;
                            lcSql = lcSql + " and a.firmnumber=c.firmnumber";
                            lcSql = lcSql + " order by  description";
                            break;
                        // Like case 10 but without the branch code 20000 and name checks or the
                        // category filter. It keeps only open clients, groups per account and
                        // client code, and sorts by clicode instead of description.
                        case 15:
                            lcSql = lcSql + " select acc.clicode clicode,nvl(client.clientcode,acc.clicode) description,min(client.name) name from";
                            lcSql = lcSql + " bankshare Bank,branchshare Branch,accountmaster acc,clientmaster client ";
                            lcSql = lcSql + " where acc.firmnumber=client.firmnumber and Client.Clicode =acc.Clicode and Bank.Firmnumber=Branch.Firmnumber   and Bank.Bankcode = Branch.bankcode";
                            lcSql = lcSql + " and acc.firmnumber='" + loLdcommon.gcFirmnumber + "'";
                            lcSql = lcSql + lcExchangeclause + " " + tcMainstring + " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "' ";
                            lcSql = lcSql + " and client.open_closed=1";
                            lcSql = lcSql + " group by  acc.clicode,client.clientcode";
                            lcSql = lcSql + " order by acc.clicode";
                            break;

                        // Like case 211, but the account branch must equal broker_wfbranchcode,
                        // and the maximum settlement subquery is also split by that branch code.
                        case 111:
                            string lcMaxdateconnectedrecords = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            string lcPrefix111 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix111 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   accountmaster a,clientmaster c,bankbranch bb,clientdetails_ekyc ce,presettlementdetails2 f";
                            lcSql += " where   a.clicode=c.clicode and f.broker_wfbranchcode = a.branchcode";
                            lcSql += " and a.clicode=f.clicode and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " AND f.transactionstatus in ('B', 'S')";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + lcMaxdateconnectedrecords + " AND f.settlementnumber < (Select Max(settlementnumber || extended) from presettlementdetails2 s where s.firmnumber=f.firmnumber and s.dpcode=f.dpcode AND s.dpid=f.dpid AND s.isin=f.isin AND s.broker_wfbranchcode=f.broker_wfbranchcode)";
                            lcSql = lcSql + " and f.correctionserialnumberdate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            // Excludes a line when any matching rematerialization_request exists
                            // for the same firm, ISIN, dp and client with reject_approve_other A
                            // or O and state sa or oa.
                            lcSql += " and (select count(*) from rematerialization_request r where r.firmnumber=f.firmnumber and r.shareisin=f.isin and r.dpcode=f.dpcode and r.dpid=f.dpid and r.clicode=f.clicode and r.reject_approve_other in ('A', 'O') and r.state in ('sa', 'oa'))=0";
                            lcSql += " group by c.clientcode, c.name order by  description";
                            break;
                        // Like case 16 (inclusive on tdUptodate), with the added requirement that
                        // the client is open and not in category 'wht'.
                        case 116:
                            string lcMaxDatecheck = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            string lcPrefix116 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix116 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   accountmaster a,clientmaster c,bankbranch bb,clientdetails_ekyc ce,presettlementdetails2 f";
                            lcSql += " where   a.clicode=c.clicode";
                            lcSql += " and a.clicode=f.clicode and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " AND f.transactionstatus in ('B', 'S') AND f.broker_wfbranchcode = a.branchcode";
                            lcSql += " and f.exchangetype = a.exchangetype and  c.open_closed=1 and c.categorycode !='wht' ";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + lcMaxDatecheck + " AND f.settlementnumber < (Select Max(settlementnumber || extended) from presettlementdetails2 s where s.firmnumber=f.firmnumber and s.dpcode=f.dpcode AND s.dpid=f.dpid AND s.isin=f.isin)";
                            lcSql = lcSql + " and f.correctionserialnumberdate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + " and f.financialyear = " + loLdcommon.gnFinancialyear + " ";
                            lcSql = lcSql + " and f.tradedate >= '" + tdIllstartdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql += " and f.billflag = '1' ";
                            lcSql += " group by c.clientcode, c.name  order by description";
                            break;
                        // Same filters as case 11, inclusive of tdUptodate, without the branch or
                        // exchange-type match of the 1xx cases.
                        case 211:
                            string lcMaxDateCheck = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            string lcPrefix211 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix211 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   accountmaster a,clientmaster c,bankbranch bb,clientdetails_ekyc ce,presettlementdetails2 f";
                            lcSql += " where   a.clicode=c.clicode ";
                            lcSql += " and a.clicode=f.clicode and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " AND f.transactionstatus in ('B', 'S')";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + lcMaxDateCheck + " AND f.settlementnumber < (Select Max(settlementnumber || extended) from presettlementdetails2 s where s.firmnumber=f.firmnumber and s.dpcode=f.dpcode AND s.dpid=f.dpid AND s.isin=f.isin)";
                            lcSql = lcSql + " and f.correctionserialnumberdate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql += " group by c.clientcode, c.name order by  description";
                            break;
                        // Like case 116 but without the exchange type match and without the open
                        // and category checks; the account branch must still equal
                        // broker_wfbranchcode.
                        case 216:
                            string lcMaxDateCheck216 = " and settlementdate <= '" + tdUptodate.ToString("dd-MMM-yyyy") + "'";
                            string lcPrefix216 = string.IsNullOrEmpty(tcMainstring) ? "distinct " : "";
                            lcSql = lcSql + " select " + lcPrefix216 + " c.clientcode clientcode,  nvl(c.name,c.clientcode) description";
                            lcSql += " from   accountmaster a,clientmaster c,bankbranch bb,clientdetails_ekyc ce,presettlementdetails2 f";
                            lcSql += " where  a.clicode=c.clicode";
                            lcSql += " and a.clicode=f.clicode and bb.acnobank=1 and bb.bankcode=ce.bank_code  and bb.branchcode = ce.branch_code  and ce.clicode=a.clicode";
                            lcSql += " AND f.transactionstatus in ('B', 'S') AND f.broker_wfbranchcode = a.branchcode";
                            lcSql = lcSql + " and f.firmnumber='" + loLdcommon.gcFirmnumber + "'" + lcExchangeclause;
                            lcSql = lcSql + " " + tcMainstring + " and c.firmnumber='" + loLdcommon.gcFirmnumber + "' and a.firmnumber=c.firmnumber" + lcBranchidclause;
                            lcSql += " and f.dpcode = a.dpcode and f.dpid = a.dpid";
                            lcSql = lcSql + lcMaxDateCheck216 + " AND f.settlementnumber < (Select Max(settlementnumber || extended) from presettlementdetails2 s where s.firmnumber=f.firmnumber and s.dpcode=f.dpcode AND s.dpid=f.dpid AND s.isin=f.isin)";
                            lcSql = lcSql + " and f.correctionserialnumberdate <= '" + tdMarketdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql = lcSql + " and f.financialyear = " + loLdcommon.gnFinancialyear + " ";
                            lcSql = lcSql + " and f.tradedate >= '" + tdIllstartdate.ToString("dd-MMM-yyyy") + "'";
                            lcSql += " and f.billflag = '1' ";
                            lcSql += " group by c.clientcode, c.name order by  description";
                            break;
                        // Any other selection leaves lcSql empty, and that empty text is what the
                        // adapter below receives.
                        default:
                            break;
                    }

                    // The adapter executes on the connection that was checked as open at the
                    // start.
                    OracleDataAdapter loAdapter = new OracleDataAdapter(lcSql, loLdcommon.gcConn);
                    // Parameters are matched by name instead of position. This matters because the
                    // placeholders appear in a different order from how they are added: in case 3,
                    // the exchange placeholders come before :dpcode in the text, while dp
                    // parameters are added first.
                    loAdapter.SelectCommand.BindByName = true;
                    // Only cases 3 and 6 set the flag. Adding these parameters for other queries
                    // would supply names the text does not contain.
                    if (llDpbind)
                    {
                        // A null dp code or id is sent as DBNull; under SQL '=' comparison that
                        // matches no rows, so those cases then return no data.
                        loAdapter.SelectCommand.Parameters.Add("dpcode", OracleDbType.Varchar2).Value = (object)tcDpcode ?? DBNull.Value;
                        loAdapter.SelectCommand.Parameters.Add("dpid", OracleDbType.Varchar2).Value = (object)tcDpid ?? DBNull.Value;
                    }
                    // Exchange values are added only when codes were split and the text actually
                    // names the placeholders. The empty SQL of an unhandled selection therefore
                    // gets none.
                    if (laExchangecodes != null && lcSql.Contains(":exchangecode"))
                    {
                        for (int lnE = 0; lnE < laExchangecodes.Length; lnE++)
                        {
                            // The parameter names follow the same index as the placeholders built
                            // earlier, so codes are bound as given, including any untrimmed
                            // spaces.
                            loAdapter.SelectCommand.Parameters.Add("exchangecode" + lnE, OracleDbType.Varchar2).Value = laExchangecodes[lnE];
                        }
                    }
                    // Stored on loLdcommon before Fill, so the caller can still reach the adapter
                    // and its command after this method returns.
                    loLdcommon.moDataadapter = loAdapter;
                    loLdcommon.moDataadapter.Fill(loDatatable);
                    // An empty result returns null instead of an empty table, so callers tell "no
                    // rows" from a failure only by gcErrormessage.
                    if (loDatatable.Rows.Count == 0)
                    {
                        loLdcommon.gcErrormessage = "No Data Found";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                    // On success, the status text carries the count; for example, 12 rows gives
                    // "No. of Rows Fetched : 12".
                    loLdcommon.gcErrormessage = "No. of Rows Fetched : " + loDatatable.Rows.Count;
                    // The connection is closed even on success, so each call uses up the open
                    // connection and the next call would report an expired session unless it is
                    // reopened.
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return loDatatable;
                }
                catch (Exception exp)
                {
                    // Defaults to 0 when no line number can be found in the stack trace.
                    lnLineNum = 0;
                    // A line number is read only when the text "Ldlibrary" occurs in the trace at
                    // a position after its start; a match at index 0 leaves the number at 0.
                    if (Regex.IsMatch(exp.StackTrace, "Ldlibrary"))
                    {
                        if (Regex.Match(exp.StackTrace, "Ldlibrary").Index > 0)
                        {
                            // Takes the first "line N" anywhere in the trace, which may belong to
                            // a different frame from the one matched above. When the trace has no
                            // line numbers, the group is empty, Val returns 0, and Convert.ToInt32
                            // turns that double into 0.
                            lnLineNum = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(exp.StackTrace, @"line (\d+)").Groups[1].Value));
                        }
                    }
                    // Produces text such as "Error : <message>", a new line, then " Function :
                    // beneficiaryholding Line : 0", since GetCurrentMethod names this method.
                    loLdcommon.gcErrormessage = "Error : " + exp.Message + "" + Environment.NewLine + " Function : " + MethodInfo.GetCurrentMethod().Name + " Line : " + lnLineNum;
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    // The log receives the stack trace, the composed message, the firm number, the
                    // user id and login IP joined with no separator, and whatever SQL text was
                    // built before the failure.
                    loLdcommon.WriteToErrorLog("Application", exp.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress,lcSql);
                    return null;
                }
            }

        }
        #endregion
}
