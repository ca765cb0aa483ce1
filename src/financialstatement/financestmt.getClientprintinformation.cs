/*
 * Builds one Oracle query that returns a row per client with holdings, cash, F&O and commodity
 * figures, plus contact, bank and demat details, then fills a DataTable from it. The caller passes
 * a shared loLdcommon object. It carries an already open connection, the session's branch, firm
 * and user settings, the filter flags, the slot for the data adapter and the error message text.
 * The method first builds an optional branch clause in lcSubbranchho from those settings. It then
 * picks one query shape by tnAngleselection, binds :mainstring when the text uses it, fills the
 * table and closes the connection. Failures are reported as a null result with details in
 * gcErrormessage, not as thrown exceptions, so the caller must read that field and reopen the
 * connection before the next call.
 */
using System;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using System.Reflection;
using Microsoft.VisualBasic;

namespace financialstatement
{
    public partial class financestmt
    {
        /// <summary>
        /// tcClientFilter is compared against client codes, and in cases 3, 103 and 4 also against
        /// c1.branchcode. tnSortorder 1 lists distinct rows by client code; any other value uses
        /// the ordering of the chosen shape. tdStartdate and tdEnddate bound v.created_on_date.
        /// tnOnlyclients 1 keeps client_type C. tnAngleselection picks the shape: 1 or 101, 2, 3 or
        /// 103, or 4. tcMainstring is bound to :mainstring. tnParticularexchange 1 with
        /// tcExchangecode limits the rows to one exchange.
        /// </summary>
        public System.Data.DataTable getClientprintinformation(Ldcommon.ldclasslibrary loLdcommon, String tcClientFilter,
           int tnSortorder, DateTime tdStartdate, DateTime tdEnddate, int tnOnlyclients, int tnAngleselection, String tcMainstring, int tnParticularexchange, String tcExchangecode)
        {
            // Starts empty and stays empty when tnAngleselection is 102 or any unlisted value. The
            // same variable is passed to the error log in the catch block, so a failure records
            // whatever text had been built by then.
            string loSql = string.Empty;
            // lcSubbranchho is appended to the WHERE clause of every query shape, so it must be
            // either empty or a complete " and (...)" term.
            string lcTablename, lcTablename1, lcTablename2, lcSubbranchho;
            int lnResultcls;
            // Doubles each single quote so the filter can sit inside a quoted SQL literal; for
            // example AB'C becomes AB''C. A null filter stays null, and C# concatenation then
            // inserts it as empty text.
            string lcClientfilter = tcClientFilter == null ? null : tcClientFilter.Replace("'", "''");
            // Remains null unless the whole build and Fill complete; the catch block sets it back
            // to null, so callers get either a filled table or null.
            System.Data.DataTable loClientinfo = null;
            try
            {

                // The connection must already be open on entry. This early return leaves the
                // connection alone, while every later exit closes it, so the caller has to reopen
                // it before each call.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Database connection is not open";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected with a message about the IIS
                // application pool setting. A 64-bit process, or any process on a 32-bit OS,
                // passes this check.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Please set TalleFen Webservice Application Pool to Enable 32-Bit Applications to True" + System.Environment.NewLine + "Settings IIS->App Pools->Advanced Settings->General->Enable 32-Bit Applications";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            // Unlike the first check, the connection is open at this point, so it
                            // is closed before returning and the caller finds the same closed
                            // state as on the other exits.
                            loLdcommon.gcConn.Close();
                        }

                        return null;
                    }
                }


                // All four texts are reset to empty so that branch ids which skip the filtering
                // below leave them empty. Appending an empty lcSubbranchho then adds no branch
                // condition to the query.
                lcTablename = "";
                lcTablename1 = "";
                lcTablename2 = "";
                lcSubbranchho = "";

                // Only branch ids that start with H, other than exactly "HO", get branch
                // filtering, so "HO" and any id not starting with H see all branches. An empty
                // gcBranchid makes Substring throw, which ends in the catch block and returns
                // null.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {

                    if (loLdcommon.gcBranchid != "HO")
                    {
                        // gnSubho equal to 1 builds the filters from the gaSubbranchho and
                        // gaSubbranchcode arrays. Any other value falls to the else branch, which
                        // uses the single gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            lnResultcls = 0;

                            // Lists of 75 entries or fewer, or an individual login, produce
                            // explicit OR lists of codes. Longer lists switch to subqueries keyed
                            // on firm number and user id instead.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                // The three texts share one OR chain over different columns:
                                // rbranchcode for clienthodetmaster and dealercode for
                                // clientdetailmaster. The first two also require refbrokercode to
                                // equal gcUsername, along with a positive margin column.
                                lcTablename = " Select clienthocode From broker.clienthodetmaster Where refbrokercode='" + loLdcommon.gcUsername + "' and marginh>0 and (";
                                lcTablename1 = " Select clientcode From broker.clientdetailmaster Where refbrokercode='" + loLdcommon.gcUsername + "' and marginp>0 and (";
                                lcTablename2 = " Select clientcode From Broker.clientdetailmaster Where marginp>0 and (";

                                lnResultcls = 0;
                                // The loop stops before the last element, and the parenthesis is
                                // closed only when a blank entry follows. For ["B1","B2",""],
                                // index 0 appends B1 and, since B2 is non-blank, " or "; index 1
                                // appends B2, finds "" next, appends " ) " and breaks.
                                for (lnResultcls = 0; lnResultcls < loLdcommon.gaSubbranchho.Length - 1; lnResultcls++)
                                {
                                    lcTablename = lcTablename + " rbranchcode='" + loLdcommon.gaSubbranchho[lnResultcls] + "'";
                                    lcTablename1 = lcTablename1 + " dealercode='" + loLdcommon.gaSubbranchho[lnResultcls] + "'";
                                    lcTablename2 = lcTablename2 + " dealercode='" + loLdcommon.gaSubbranchho[lnResultcls] + "'";

                                    // Inside this loop the index never exceeds Length-2, so this
                                    // test holds on every pass and the next entry is always
                                    // inspected.
                                    if (lnResultcls + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if ((loLdcommon.gaSubbranchho[lnResultcls + 1].Trim() != string.Empty))
                                        {
                                            lcTablename += " or ";
                                            lcTablename1 += " or ";
                                            lcTablename2 += " or ";
                                        }
                                        else
                                        {
                                            lcTablename += " ) ";
                                            lcTablename1 += " ) ";
                                            lcTablename2 += " ) ";
                                            break;
                                        }
                                    }

                                }


                            }
                            else
                            {
                                // Each text becomes a parenthesised subquery. gcFirmnumber is
                                // spliced in without quotes as a number, and gcUserid is spliced
                                // in inside quotes.
                                lcTablename = "(Select clienthocode from broker.clienthodetmaster";
                                lcTablename = lcTablename + " where Firm_no=" + loLdcommon.gcFirmnumber + " and user_id='" + loLdcommon.gcUserid + "'";
                                lcTablename += ")";
                                lcTablename1 = "(Select clientcode from broker.clientdetailmaster";
                                lcTablename1 = lcTablename1 + " where Firm_no=" + loLdcommon.gcFirmnumber + " and user_id='" + loLdcommon.gcUserid + "'";
                                lcTablename1 += ")";
                                lcTablename2 = "(Select clientcode from Broker.clientdetailmaster";
                                lcTablename2 = lcTablename2 + " where Firm_no=" + loLdcommon.gcFirmnumber + " and user_id='" + loLdcommon.gcUserid + "'";
                                lcTablename2 += ")";

                            }


                            // Any of the eight flags builds lcSubbranchho. The column comes from
                            // the first set flag in this order: family, subfamily, dealer, current
                            // dealer, cross dealer, team leader, introducer. The referral branch
                            // runs only when gnRelationshipfilter is the sole flag set.
                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                            {
                                lnResultcls = 0;
                                // The clause opens with " and (" because it is appended after
                                // other conditions in each query; the loop below adds the matching
                                // " ) ".
                                lcSubbranchho += " and (";
                                // Unlike the loop above, this one covers every index up to and
                                // including the last, so a list without a trailing blank entry
                                // still gets closed.
                                for (lnResultcls = 0; lnResultcls <= loLdcommon.gaSubbranchcode.Length - 1; lnResultcls++)
                                {
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchho = lcSubbranchho + " ref_fmlycode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchho = lcSubbranchho + " sup_ref_fmlycode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcSubbranchho = lcSubbranchho + " dealercode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchho = lcSubbranchho + " refcurdealercode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        // Each cross-dealer term needs dealercode equal to the
                                        // entry and clientcode different from it. For entry D1, a
                                        // row with clientcode D1 is not matched by that term.
                                        lcSubbranchho = lcSubbranchho + " dealercode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "' and clientcode!='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchho = lcSubbranchho + " refteamldrcode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchho = lcSubbranchho + " refintrdrcode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    else
                                    {
                                        lcSubbranchho = lcSubbranchho + " refreferalcode='" + loLdcommon.gaSubbranchcode[lnResultcls] + "'";
                                    }

                                    // There are three outcomes: a non-blank next entry adds " or
                                    // ", a blank next entry closes and stops, and the last entry
                                    // closes. With the dealer flag, ["D1","D2"] gives " and (
                                    // dealercode='D1' or  dealercode='D2' ) ", and ["D1","","D3"]
                                    // gives " and ( dealercode='D1' ) ", dropping D3.
                                    if (lnResultcls + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if ((loLdcommon.gaSubbranchcode[lnResultcls + 1].Trim() != string.Empty))
                                        {
                                            lcSubbranchho += " or ";
                                        }

                                        else
                                        {
                                            lcSubbranchho += " ) ";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcSubbranchho += " ) ";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When gnSubho is not 1, the subqueries are keyed on the single
                            // gcBranchcode rather than on the arrays.
                            lcTablename = "(Select clienthocode from broker.clienthodetmaster where rbranchcode='" + loLdcommon.gcBranchcode + "')";
                            lcTablename1 = "(Select clientcode from broker.clientdetailmaster where dealercode='" + loLdcommon.gcBranchcode + "'";
                            lcTablename2 = "(Select clientcode from broker.clientdetailmaster where dealercode='" + loLdcommon.gcBranchcode + "'";
                        }
                    }

                }

                // Stays empty unless tnParticularexchange is 1. Cases 1, 101, 3, 103 and 4 splice
                // it into their FROM lists; case 2 does not.
                string lcExchangetablename = string.Empty;
                if (tnParticularexchange == 1)
                {
                    // The derived table ex keeps pricing_clients rows whose exchcode contains
                    // tcExchangecode anywhere, with its quotes doubled. A null tcExchangecode with
                    // the flag set throws here and the method returns null.
                    lcExchangetablename = " , (select clientcode,exchcode from Broker.pricing_clients where exchcode like '%" + tcExchangecode.Replace("'", "''") + "%') ex";
                }

                // The table is created before the query text is built so that Fill has a target.
                // It is returned as is, so a query that matches nothing yields an empty table, not
                // null.
                loClientinfo = new System.Data.DataTable();
                // Selections 1/101 and 3/103 differ only by the login-alias join added for 101 and
                // 103. Selection 102, like any unlisted value, builds no SQL.
                switch (tnAngleselection)
                {
                    case 1:
                    case 101:
                        // Case 1 and 101 build the CTE abc with one row per client joined from
                        // four per-firm summary tables. Their names end in gcFirmnumber, so firm 7
                        // reads dpsummaryRT7, fnosummaryRT7, cashsummaryRT7 and multicashbalRT7.
                        loSql = "With abc as (select  a.eff_date, a.clientcode, v.short_name, c2.username, v.deladdr , c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                        // share_value is b.fnoprevinvestibility minus any positive excess of
                        // (a.usance_dpbal + b.usance_dpbal + b.usance_collbal -
                        // fnoprevinvestibility - b.cash). With prev 1000, balances 300, 200 and
                        // 100, and cash 50, the excess is -450, so share_value is 1000. With prev
                        // 100, the excess is 450, so share_value is -350.
                        loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0) - decode(sign(nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) -nvl(b.cash,";
                        loSql += " 0)),1, nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) - nvl(b.cash, 0), 0)) share_value,";
                        // cash is the absolute value of the four summed cash columns: a total of
                        // -500 is reported as 500, and a total of 300 stays 300.
                        loSql += " decode(sign(nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)),";
                        loSql += " -1, -1 * (nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)), nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)) cash, (nvl(b.fnointerest_obligation, 0) - nvl(b.interest_obligation, 0)) interest_obligation,";
                        // These DECODEs have no default, so Oracle returns NULL when the value is
                        // zero or positive. A negative value is rounded to a whole number and kept
                        // negative: -12.6 gives -13, and 4 gives NULL.
                        loSql += " (nvl(b.fno_f_o_margin, 0) - nvl(b.f_o_margin, 0)) f_o_margin, decode(sign(nvl(b.fno_realised,0)),-1,round(abs(nvl(b.fno_realised,0)),0)*-1) fno_realised, decode(sign(nvl(b.fno_unrealised,0)),-1,round(abs(nvl(b.fno_unrealised,0)),0)*-1) fno_unrealised,";
                        loSql += " decode(sign(nvl(b.commodity_realised, 0)),-1,round(abs(nvl(b.commodity_realised, 0)),0)*-1) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)),-1,round(abs(nvl(b.commodity_unrealised, 0)),0)*-1) commodity_unrealised, decode(sign(nvl(b.commodity_mtm, 0)),-1,round(abs(nvl(b.commodity_mtm, 0)),0)*-1) commodity_mtm,";
                        loSql += " v.active_flag,a.usance_collbal,a.usance_dpbal,b.fno_usance_collbal,";
                        loSql += "b.fno_usance_dpbal,b.realised,b.fno_realised1,b.unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                        // The two string pieces join into the Oracle || operator, so the text
                        // reads v.bank_ifsc_code ||' - '|| v.bank_branch_name under the alias
                        // bank_ifsc_code.
                        loSql += "  v.bank_impsaccno, v.bank_ifsc_code |";
                        loSql += "|' - '|| v.bank_branch_name bank_ifsc_code ";
                        loSql += ", v.bank_address, abcd.refhocode branchhocode ";
                        loSql += ", v.demat_acc_no demat_acc_no";
                        loSql += ", NVL(v.demat_dp_id, '-') demat_dp_id";
                        // A missing creation date is replaced by a fixed default before formatting
                        // as dd-Mon-yyyy, so client_since is never null.
                        loSql += ", to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since ";
                        loSql += ", v.dp_name";
                        // Only 101 selects the login alias; the user_login_account table it reads
                        // is added to the FROM list below on the same condition.
                        if (tnAngleselection == 101)
                        {
                            loSql += ", L.alias loginid ";
                        }
                        // Without a client filter, the query adds location columns defaulting to
                        // '-', cutoffcode, and cashtotal. cashtotal keeps the sign that cash
                        // drops, so a -500 total shows as cash 500 and cashtotal -500.
                        if (string.IsNullOrEmpty(tcClientFilter))
                        {
                            loSql += ", NVL(CIF.city_desc,'-') city_desc, NVL(CIF.state_desc,'-') state_desc ";
                            loSql += ", NVL(CIF.zip, '-') zip";
                            loSql = loSql + ", abcd.cutcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode) cutoffcode, (nvl(a.CASH,0)+nvl(b.CASH,0)+nvl(c.CASH,0)+nvl(d.CASH,0)) cashtotal";
                        }
                        // The CIF source table is chosen by comparing gcCompanyid with "23". The
                        // exchange derived table and the login table are added only when their
                        // flags call for them.
                        loSql = loSql + " From dpsummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b,cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, broker.clientpasmaster c1, broker.admin_users c2, abcd, " + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + " CIF " + lcExchangetablename + (tnAngleselection == 101 ? ", broker.user_login_account L" : "");
                        // Oracle (+) marks outer joins. A client needs rows in a and v, while b, c
                        // and d are optional, and their missing columns become 0 through the nvl
                        // calls above.
                        loSql = loSql + " where (abcd.refhocode=refcode) and (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+))";
                        if (string.IsNullOrEmpty(tcClientFilter))
                        {
                            // Without a filter, the trimmed b, c and d client codes joined with
                            // '|' must equal abcd.cutcode||cut_cd(...). For codes X, Y and Z, the
                            // left side is "X|Y|Z". Rows whose cutoff text is '0|0|0' are
                            // excluded.
                            loSql = loSql + " and (trim(b.clientcode)||'|'||trim(c.clientcode)||'|'||trim(d.clientcode)=abcd.cutcode ||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode))";
                            loSql = loSql + " and CIF.clientcode(+) = v.clientcode ";
                            loSql = loSql + " and ((abcd.cutcode||cut_cd('" + loLdcommon.gcFirmnumber + "',a.clientcode))!='0|0|0')";
                            loSql = loSql + " and (c2.username = c1.branchcode)";
                        }
                        else
                        {
                            // DECODE swaps the client whose code equals :mainstring for the letter
                            // 'A' before comparing. With :mainstring X1 and filter A, client X1
                            // matches; with filter C9, client C9 matches unless :mainstring is
                            // also C9.
                            loSql = loSql + " and (decode(a.clientcode, :mainstring, 'A', a.clientcode) = '" + lcClientfilter + "')";
                        }
                        if (tnAngleselection == 101)
                        {
                            // The same :mainstring placeholder appears a second time here. The
                            // named binding set up before Fill supplies one value to every
                            // occurrence.
                            loSql = loSql + " and abcd.clientcode = L.clientcode and L.ctg=:mainstring";
                        }
                        loSql = loSql + " and (show_horho = 1) and (c2.firm_no = " + loLdcommon.gcFirmnumber + ")";
                        // A client is kept only if at least one balance pair or cash column is
                        // nonzero. A client with zero collateral, zero DP balance and zero cash
                        // everywhere is dropped.
                        loSql = loSql + " and (NVL(a.usance_collbal,0) +NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0 )";
                        // Appends the branch clause built above. It is empty when no branch
                        // filtering applied, so the query is unchanged in that case.
                        loSql = loSql + " " + lcSubbranchho;
                        if (tnOnlyclients == 1)
                        {
                            // NVL counts a null client_type as 'C', so unclassified accounts pass
                            // this restriction.
                            loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                        }

                        if (string.IsNullOrEmpty(tcClientFilter))
                        {
                            // The date range applies only without a client filter and is inclusive
                            // at both ends. The dates are spliced in as dd-MMM-yyyy text and
                            // compared to Oracle dates.
                            loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "'))";
                        }

                        // The optional loginid and location columns are added here under the same
                        // two conditions that put them in the CTE, which keeps this select list
                        // consistent with abc.
                        if (tnSortorder == 1)
                        {
                            loSql = loSql + ")  select  distinct a.eff_date, a.clientcode, a.short_name, a.username, a.deladdr, a.usrhoname, a.mgfamilycode, a.phone1, a.emailaddr1, a.entity_type_code, a.dp, a.pan, a.share_value, a.cash, a.interest_obligation, a.f_o_margin, a.fno_realised, a.fno_unrealised, a.commodity_realised, a.commodity_unrealised, a.commodity_mtm, a.active_flag,a.usance_collbal,a.usance_dpbal,a.fno_usance_collbal,a.fno_usance_dpbal,a.realised,a.unrealised,a.fno_realised1,a.fno_unrealised,a.personal_account_code, a.corporate_identity_number,a.mobile_number,a.emailaddr2,a.email_id,a.bank_ac_no,a.bankname,a.bank_impsaccno,a.bank_ifsc_code, a.bank_address, a.branchhocode, a.demat_acc_no, a.demat_dp_id, a.client_since" + (tnAngleselection == 101 ? ", a.loginid" : "") + (string.IsNullOrEmpty(tcClientFilter) ? ",a.city_desc,a.state_desc, zip,cutoffcode,cashtotal, a.dp_name" : "") + " from abc a order by a.clientcode";

                        }
                        else
                        {
                            // Joins abc to itself as a, b and c on username, so a username shared
                            // by n rows yields n×n×n combinations before DISTINCT. Share value,
                            // cash, interest, margin and P&L are summed across the three aliases,
                            // and rows are ordered by a combined balance descending, then by
                            // client code.
                            loSql = loSql + ") select distinct a.eff_date, a.clientcode, a.short_name, a.username, a.deladdr, a.usrhoname, a.mgfamilycode, a.phone1, a.emailaddr1, a.entity_type_code, a.dp, a.pan, (a.share_value+b.share_value+c.share_value) share_value, (a.cash+b.cash+c.cash) cash, (a.interest_obligation+b.interest_obligation+c.interest_obligation) interest_obligation, (a.f_o_margin+b.f_o_margin+c.f_o_margin) f_o_margin, a.fno_realised, a.fno_unrealised, a.commodity_realised, a.commodity_unrealised, a.commodity_mtm, a.active_flag,a.usance_collbal,a.usance_dpbal,a.fno_usance_collbal,a.fno_usance_dpbal,(a.realised+b.realised+c.realised) realised,(a.unrealised+b.unrealised+c.unrealised) unrealised,a.fno_realised1+b.fno_realised1+c.fno_realised1 fno_realised1, a.fno_unrealised+b.fno_unrealised+c.fno_unrealised fno_unrealised, a.personal_account_code, a.corporate_identity_number,a.mobile_number,a.emailaddr2,a.email_id,a.bank_ac_no,a.bankname,a.bank_impsaccno,a.bank_ifsc_code, a.bank_address, branchhocode , a.demat_acc_no, a.demat_dp_id, a.client_since" + (tnAngleselection == 101 ? ", a.loginid" : "") + (string.IsNullOrEmpty(tcClientFilter) ? ",a.city_desc,a.state_desc, zip,cutoffcode,(a.cash+b.cash+c.cash) cashtotal, a.dp_name" : "") + " from abc a,abc b,abc c where (b.username=a.username(+)) and (c.username=a.username(+)) order by a.usance_collbal+a.usance_dpbal+b.fno_usance_collbal+b.fno_usance_dpbal+c.cash desc,a.clientcode";
                        }
                        break;
                    case 2:
                        {
                            // Case 2 reads inter_branch_holding instead of the DP, cash and
                            // multicash tables. share_value subtracts any positive excess of
                            // interbranch DP plus collateral over fnoprevinvestibility: prev 500,
                            // DP 400 and collateral 300 give an excess of 200, so share_value is
                            // 300.
                            loSql = "With abc as (select  a.eff_date, a.clientcode, v.short_name, c2.username, v.deladdr, c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                            loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0)-decode(sign(nvl(a.interbranch_dpbal,0)+nvl(a.interbranch_collbal,0)-nvl(b.fnoprevinvestibility, 0)),1,nvl(a.interbranch_dpbal,0)+nvl(a.interbranch_collbal,0)-nvl(b.fnoprevinvestibility, 0),0)) share_value, ";
                            // Here cash is a.cash as stored, signed and without the absolute value
                            // used in case 1.
                            loSql += " a.cash, (nvl(b.fnointerest_obligation,0)-nvl(b.interest_obligation,0)) interest_obligation,(nvl(b.fno_f_o_margin,0)-nvl(b.f_o_margin,0)) f_o_margin, ";
                            loSql += "decode(sign(nvl(b.fno_realised,0)),-1,round(abs(nvl(b.fno_realised,0)),0)*-1) fno_realised, decode(sign(nvl(b.fno_unrealised,0)),-1,round(abs(nvl(b.fno_unrealised,0)),0)*-1) fno_unrealised,";
                            loSql += "decode(sign(nvl(b.commodity_realised, 0)),-1,round(abs(nvl(b.commodity_realised, 0)),0)*-1) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)),-1,round(abs(nvl(b.commodity_unrealised, 0)),0)*-1) commodity_unrealised, decode(sign(nvl(b.commodity_mtm, 0)),-1,round(abs(nvl(b.commodity_mtm, 0)),0)*-1) commodity_mtm,";
                            loSql += " v.active_flag,a.interbranch_collbal,a.interbranch_dpbal,b.fno_interbranch_collbal,";
                            loSql += "b.fno_interbranch_dpbal,b.interbranch_realised,b.fno_realised1,b.interbranch_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                            loSql += "v.bank_impsaccno,v.bank_ifsc_code,v.bank_address, abcd.refhocode branchhocode ";
                            loSql += ", v.demat_acc_no demat_acc_no ";
                            loSql += ", NVL(v.demat_dp_id, '-') demat_dp_id";
                            loSql += ", to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since ";
                            loSql += ", v.dp_name ";
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql += " ,NVL(CIF.city_desc,'-') city_desc, NVL(CIF.state_desc,'-') state_desc ";
                                loSql += ", NVL(CIF.zip, '-') zip";
                                loSql = loSql + ",abcd.cutcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode) cutoffcode";
                            }
                            // Case 2 has no exchange table and no login table, so
                            // tnParticularexchange and the 101/103 login variants have no effect
                            // on it.
                            loSql = loSql + " From inter_branch_holding" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b, Broker.clientdetailmaster v, broker.clientpasmaster c1, broker.admin_users c2, abcd, " + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + " CIF";
                            loSql = loSql + " where (abcd.refhocode=refcode) and (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+))";
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql = loSql + " and (a.clientcode = b.clientcode(+))";
                                // Without a filter, b's trimmed client code must equal the trimmed
                                // cutcode joined with cut_cd(...). This is a single code, not the
                                // three-part match used in the other cases.
                                loSql = loSql + " and (trim(b.clientcode) = trim(abcd.cutcode) ||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode)) and (c2.username = c1.branchcode)";
                                loSql = loSql + " and CIF.clientcode(+) = v.clientcode ";
                                loSql = loSql + " and ((abcd.cutcode||cut_cd('" + loLdcommon.gcFirmnumber + "',a.clientcode))!='0|0|0')";
                            }
                            else
                            {
                                loSql = loSql + " and (decode(a.clientcode, :mainstring, 'A', a.clientcode) = '" + lcClientfilter + "')";
                            }
                            loSql += " and (show_horho = 1) and (c2.firm_no = " + loLdcommon.gcFirmnumber + ")";
                            // A client is kept when its interbranch holdings, its F&O interbranch
                            // holdings or its cash are nonzero.
                            loSql += " and(NVL(a.interbranch_collbal, 0) + NVL(a.interbranch_dpbal, 0)!=0 or NVL(b.fno_interbranch_collbal, 0) + NVL(b.fno_interbranch_dpbal,0)!=0 or NVL(a.cash, 0)!= 0)";

                            // No separator is added because lcSubbranchho, when built, already
                            // starts with " and (".
                            loSql += lcSubbranchho;
                            if (tnOnlyclients == 1)
                            {
                                loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                            }

                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "'))";
                            }

                            if (tnSortorder == 1)
                            {
                                loSql = loSql + ")  select  distinct a.eff_date, a.clientcode, a.short_name, a.username, a.deladdr, a.usrhoname, a.mgfamilycode, a.phone1, a.emailaddr1, a.entity_type_code, a.dp, a.pan, a.share_value, a.cash, a.interest_obligation, a.f_o_margin,a.fno_realised, a.fno_unrealised, a.commodity_realised, a.commodity_unrealised, a.commodity_mtm, a.active_flag,a.interbranch_collbal,a.interbranch_dpbal,a.fno_interbranch_collbal,a.fno_interbranch_dpbal,a.interbranch_realised,a.interbranch_unrealised,a.fno_realised1,a.fno_unrealised,a.personal_account_code, a.corporate_identity_number,a.mobile_number,a.emailaddr2,a.email_id,a.bank_ac_no,a.bankname,a.bank_impsaccno,a.bank_ifsc_code, a.bank_address, branchhocode , a.demat_acc_no, a.demat_dp_id, a.client_since" + (string.IsNullOrEmpty(tcClientFilter) ? ",a.city_desc, a.state_desc, zip, cutoffcode, a.dp_name" : "") + " from abc a order by a.CLIENTCODE";

                            }
                            else
                            {
                                // Uses the same triple self-join on username as case 1, but orders
                                // by a.share_value + b.share_value + c.cash descending, then by
                                // client code.
                                loSql = loSql + ")  select  distinct a.eff_date, a.clientcode, a.short_name, a.username, a.deladdr, a.usrhoname, a.mgfamilycode, a.phone1, a.emailaddr1, a.entity_type_code, a.dp, a.pan, (a.share_value+b.share_value+c.share_value) share_value, (a.cash+b.cash+c.cash) cash, (a.interest_obligation+b.interest_obligation+c.interest_obligation) interest_obligation, (a.f_o_margin+b.f_o_margin+c.f_o_margin) f_o_margin, a.fno_realised, a.fno_unrealised, a.commodity_realised, a.commodity_unrealised, a.commodity_mtm, a.active_flag,a.interbranch_collbal,a.interbranch_dpbal,a.fno_interbranch_collbal,a.fno_interbranch_dpbal,(a.interbranch_realised+b.interbranch_realised+c.interbranch_realised) interbranch_realised,(a.interbranch_unrealised+b.interbranch_unrealised+c.interbranch_unrealised) interbranch_unrealised,a.fno_realised1+b.fno_realised1+c.fno_realised1 fno_realised1, a.fno_unrealised+b.fno_unrealised+c.fno_unrealised fno_unrealised, a.personal_account_code, a.corporate_identity_number,a.mobile_number,a.emailaddr2,a.email_id,a.bank_ac_no,a.bankname,a.bank_impsaccno,a.bank_ifsc_code, a.bank_address, branchhocode , a.demat_acc_no, a.demat_dp_id, a.client_since" + (string.IsNullOrEmpty(tcClientFilter) ? ",a.city_desc, a.state_desc, zip, cutoffcode, (a.cash+b.cash+c.cash) cashtotal, a.dp_name" : "") + " from abc a,abc b,abc c where (b.username=a.username(+)) and (c.username=a.username(+)) order by a.share_value+b.share_value+c.cash desc, a.clientcode";

                            }

                            break;
                        }
                    case 3:
                    case 103:
                        {
                            // In cases 3 and 103, abc holds only client codes. The decode filter
                            // on tcClientFilter is applied unconditionally here, and lcSubbranchho
                            // is spliced in just before the show_horho condition.
                            loSql = "With abc as (select v.clientcode from dpSummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b, cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, broker.clientpasmaster c1, broker.admin_users c2, (" + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + ") CIF where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+)) and (c2.username = c1.branchcode) and decode(a.clientcode,:mainstring,'A',a.clientcode) = '" + lcClientfilter + "'" + lcSubbranchho + " and show_horho = 1 and c2.firm_no = " + loLdcommon.gcFirmnumber + " and (NVL(a.usance_collbal,0)+NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0)";
                            if (tnOnlyclients == 1)
                            {
                                loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                            }
                            // The date range is applied here unconditionally. The outer firm_no
                            // tests on b, c and d keep summary rows of other firms from joining.
                            loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "')) and (b.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (c.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (d.firm_no(+) = " + loLdcommon.gcFirmnumber + "))";
                            // Starts the second part, which joins abc with a derived table of
                            // computed columns per client.
                            loSql = loSql + " select distinct * from abc,( ";
                            loSql = loSql + "select v.clientcode, v.eff_date, v.short_name, c2.username, v.deladdr, c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                            loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0) - decode(sign(nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) -nvl(b.cash,";
                            loSql += " 0)),1, nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) - nvl(b.cash, 0), 0)) share_value,";
                            // Here cash is the signed sum, and each DECODE has a default, so
                            // non-negative values pass through unchanged: -12.6 gives -13, and 4
                            // gives 4.
                            loSql += " (nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)) cash, (nvl(b.fnointerest_obligation, 0) - nvl(b.interest_obligation, 0)) interest_obligation," +
                                " (nvl(b.fno_f_o_margin, 0) - nvl(b.f_o_margin, 0)) f_o_margin, decode(sign(nvl(b.fno_realised, 0)), -1, round(abs(nvl(b.fno_realised, 0)), 0) * -1, nvl(b.fno_realised, 0)) fno_realised, decode(sign(nvl(b.fno_unrealised, 0)), -1, round(abs(nvl(b.fno_unrealised, 0)), 0) * -1, nvl(b.fno_unrealised, 0)) fno_unrealised," +
                                " decode(sign(nvl(b.commodity_realised, 0)), -1, round(abs(nvl(b.commodity_realised, 0)), 0) * -1, nvl(b.commodity_realised, 0)) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)), -1, round(abs(nvl(b.commodity_unrealised, 0)), 0) * -1, nvl(b.commodity_unrealised, 0)) commodity_unrealised, decode(sign(nvl(b.commodity_mtm,0)),-1,round(abs(nvl(b.commodity_mtm,0)),0)*-1,nvl(b.commodity_mtm,0)) commodity_mtm,";
                            loSql += " v.active_flag, a.usance_collbal,a.usance_dpbal,b.fno_usance_collbal,";
                            // fno_realised2 is read here and renamed fno_realised1 in the outer
                            // select, so the column name matches what case 1 returns.
                            loSql += " b.fno_usance_dpbal,b.realised,b.fno_realised2,b.unrealised,b.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                            loSql += " v.bank_impsaccno, v.bank_ifsc_code |";
                            loSql += "|' - '|| v.bank_branch_name bank_ifsc_code ";
                            loSql += ",v.bank_address ";
                            loSql += ",v.demat_acc_no demat_acc_no ";
                            loSql += ",NVL(v.demat_dp_id, '-') demat_dp_id";
                            loSql += ", to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since ";
                            loSql += ", v.dp_name";
                            if (tnAngleselection == 103)
                            {
                                loSql += ", L.alias loginid ";
                            }
                            loSql = loSql + " ,NVL(CIF.city_desc,'-') city_desc, NVL(CIF.state_desc,'-') state_desc ";
                            loSql += ", NVL(CIF.zip, '-') zip";
                            // Unlike case 1, cutoffcode is built from c1.branchcode rather than
                            // abcd.cutcode.
                            loSql = loSql + ", c1.branchcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode) cutoffcode, (nvl(a.CASH,0)+nvl(b.CASH,0)+nvl(c.CASH,0)+nvl(d.CASH,0)) cashtotal";
                            loSql = loSql + " From dpsummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b,cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, (" + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + ") CIF " + (tnParticularexchange == 1 ? lcExchangetablename : "") + ", broker.clientpasmaster c1, broker.admin_users c2";

                            loSql += " where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+))";
                            // The three-part b|c|d code must equal c1.branchcode||cut_cd(...), and
                            // the '0|0|0' result is excluded just below.
                            loSql = loSql + " and (trim(b.clientcode)||'|'||trim(c.clientcode)||'|'||trim(d.clientcode)=c1.branchcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode))";
                            loSql = loSql + " and CIF.clientcode(+) = v.clientcode ";
                            loSql = loSql + " and ((c1.branchcode||cut_cd('" + loLdcommon.gcFirmnumber + "',a.clientcode))!='0|0|0')";

                            loSql += " and (c2.username = c1.branchcode)";
                            loSql = loSql + " and (decode(a.clientcode, :mainstring, 'A', a.clientcode) = '" + lcClientfilter + "')";
                            if (tnAngleselection == 103)
                            {
                                loSql = loSql + " and v.clientcode = L.clientcode and L.ctg=:mainstring";
                            }
                            // Besides the decode test, c1.branchcode must equal the same filter
                            // text, so both checks have to match one value.
                            loSql += " and c1.branchcode='" + lcClientfilter + "'";
                            loSql += lcSubbranchho;

                            loSql += " and (show_horho = 1) and (c2.firm_no = " + loLdcommon.gcFirmnumber + ")";
                            loSql = loSql + " and (NVL(a.usance_collbal,0) +NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0 )";
                            if (tnOnlyclients == 1)
                            {
                                loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                            }

                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "'))";
                            }

                            if (tnSortorder == 1)
                            {
                                // With sort order 1, the outer select reads abc as v, joins it to
                                // a derived table on client code, and orders by client code.
                                loSql = loSql + ")  select  distinct v.eff_date, v.clientcode, v.short_name, v.username, v.deladdr, v.usrhoname, v.mgfamilycode, v.phone1, v.emailaddr1, v.entity_type_code, v.dp, v.pan, v.share_value, v.cash, v.interest_obligation, v.f_o_margin, v.fno_realised, v.fno_unrealised, v.commodity_realised, v.commodity_unrealised, v.commodity_mtm, v.active_flag,v.usance_collbal,v.usance_dpbal,v.fno_usance_collbal,v.fno_usance_dpbal,v.realised,v.unrealised,v.fno_realised2 fno_realised1, v.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,v.bank_impsaccno,v.bank_ifsc_code, v.bank_address, v.demat_acc_no, v.demat_dp_id, v.client_since" + (tnAngleselection == 103 ? ", v.loginid" : "") + (string.IsNullOrEmpty(tcClientFilter) ? ",city_desc,state_desc, zip, cutoffcode,cashtotal, dp_name" : "") + " from abc v,(";
                                // This derived table repeats the figure calculations from the
                                // query above, but without the CIF and exchange tables in its FROM
                                // list.
                                loSql = loSql + "select  a.clientcode, v.eff_date, v.short_name, c2.username, v.deladdr, c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                                loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0) - decode(sign(nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) -nvl(b.cash,";
                                loSql += " 0)),1, nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) - nvl(b.cash, 0), 0)) share_value,";
                                loSql += " decode(sign(nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)),";
                                loSql += " -1, -1 * (nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)), nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)) cash, (nvl(b.fnointerest_obligation, 0) - nvl(b.interest_obligation, 0)) interest_obligation,";
                                loSql += " (nvl(b.fno_f_o_margin, 0) - nvl(b.f_o_margin, 0)) f_o_margin,";
                                loSql += " decode(sign(nvl(b.fno_realised,0)),-1,round(abs(nvl(b.fno_realised,0)),0)*-1,nvl(b.fno_realised,0)) fno_realised, ";
                                loSql += " decode(sign(nvl(b.fno_unrealised,0)),-1,round(abs(nvl(b.fno_unrealised,0)),0)*-1,nvl(b.fno_unrealised,0)) fno_unrealised,";
                                loSql += " decode(sign(nvl(b.commodity_realised, 0)),-1,round(abs(nvl(b.commodity_realised, 0)),0)*-1,nvl(b.commodity_realised, 0)) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)),-1,round(abs(nvl(b.commodity_unrealised, 0)),0)*-1,nvl(b.commodity_unrealised, 0)) commodity_unrealised, decode(sign(nvl(b.commodity_mtm, 0)),-1,round(abs(nvl(b.commodity_mtm, 0)),0)*-1,nvl(b.commodity_mtm, 0)) commodity_mtm,";
                                loSql += " v.active_flag,a.usance_collbal,a.usance_dpbal,b.fno_usance_collbal,";
                                loSql += " b.fno_usance_dpbal, b.realised,b.fno_realised2,b.unrealised,b.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                                loSql += " v.bank_impsaccno,v.bank_ifsc_code, v.bank_address, demat_acc_no, demat_dp_id, to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since, v.dp_name";
                                loSql = loSql + " From dpsummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b,cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, broker.clientpasmaster c1, broker.admin_users c2 ";
                                loSql = loSql + " where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+)) and (c2.username = c1.branchcode) and decode(a.clientcode,:mainstring,'A',a.clientcode) = '" + lcClientfilter + "'";

                                // When tnParticularexchange is 1, adds a clientcode equality
                                // against a.clientcode. The balance test drops clients whose
                                // balances are all zero.
                                loSql = loSql + lcSubbranchho + " and show_horho = 1 and c2.firm_no = " + loLdcommon.gcFirmnumber + (tnParticularexchange == 1 ? " and clientcode=a.clientcode" : "") + " and (NVL(a.usance_collbal,0)+NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0)";
                                if (tnOnlyclients == 1)
                                {
                                    loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                                }
                                // The date range and firm_no conditions are added only when no
                                // client filter was given.
                                if (string.IsNullOrEmpty(tcClientFilter))
                                {
                                    loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "')) and (b.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (c.firm_no(+) = " + loLdcommon.gcFirmnumber + ")  and (d.firm_no(+) = " + loLdcommon.gcFirmnumber + ") ";
                                }

                                // Closes the derived table as a and keeps only the rows whose
                                // client code is in abc.
                                loSql = loSql + ") a where v.clientcode=a.clientcode  order by v.clientcode ";
                            }
                            else
                            {
                                // For other sort orders, the derived table is wrapped one level
                                // deeper: the outer layer selects a.* plus the demat, date and,
                                // without a filter, the location columns.
                                loSql = loSql + ")  select  distinct v.eff_date, v.clientcode, v.short_name, v.username, v.deladdr, v.usrhoname, v.mgfamilycode, v.phone1, v.emailaddr1, v.entity_type_code, v.dp, v.pan, v.share_value, v.cash, v.interest_obligation, v.f_o_margin, v.fno_realised, v.fno_unrealised, v.commodity_realised, v.commodity_unrealised, v.commodity_mtm, v.active_flag,v.usance_collbal,v.usance_dpbal,v.fno_usance_collbal,v.fno_usance_dpbal,v.realised,v.unrealised,v.fno_realised2 fno_realised1, v.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,v.bank_impsaccno,v.bank_ifsc_code, v.bank_address, v.demat_acc_no, v.demat_dp_id, v.client_since" + (tnAngleselection == 103 ? ", v.loginid" : "") + (string.IsNullOrEmpty(tcClientFilter) ? ",city_desc,state_desc, zip, cutoffcode,cashtotal, dp_name" : "") + " from abc v,(";
                                loSql += "select a.*, demat_acc_no, demat_dp_id, client_since, dp_name";
                                if (string.IsNullOrEmpty(tcClientFilter))
                                {
                                    loSql = loSql + " ,city_desc,state_desc, zip, cutoffcode,cashtotal";
                                }
                                loSql = loSql + " from (";
                                loSql = loSql + "select  a.clientcode, v.eff_date, v.short_name, c2.username, v.deladdr, c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                                loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0) - decode(sign(nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) -nvl(b.cash,";
                                loSql += " 0)),1, nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) - nvl(b.cash, 0), 0)) share_value,";
                                loSql += " decode(sign(nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)),";
                                loSql = loSql + "-1, -1 * (nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)), nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)) cash, (nvl(b.fnointerest_obligation, 0) - nvl(b.interest_obligation, 0)) interest_obligation,";
                                loSql += " (nvl(b.fno_f_o_margin, 0) - nvl(b.f_o_margin, 0)) f_o_margin,";
                                loSql += " decode(sign(nvl(b.fno_realised,0)),-1,round(abs(nvl(b.fno_realised,0)),0)*-1,nvl(b.fno_realised,0)) fno_realised, ";
                                loSql += " decode(sign(nvl(b.fno_unrealised,0)),-1,round(abs(nvl(b.fno_unrealised,0)),0)*-1,nvl(b.fno_unrealised,0)) fno_unrealised,";
                                loSql += " decode(sign(nvl(b.commodity_realised, 0)),-1,round(abs(nvl(b.commodity_realised, 0)),0)*-1,nvl(b.commodity_realised, 0)) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)),-1,round(abs(nvl(b.commodity_unrealised, 0)),0)*-1,nvl(b.commodity_unrealised, 0)) commodity_unrealised, decode(sign(nvl(b.commodity_mtm, 0)),-1,round(abs(nvl(b.commodity_mtm, 0)),0)*-1,nvl(b.commodity_mtm, 0)) commodity_mtm,";
                                loSql += " v.active_flag,a.usance_collbal,a.usance_dpbal,b.fno_usance_collbal,";
                                loSql += " b.fno_usance_dpbal, b.realised,b.fno_realised2,b.unrealised,b.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                                loSql += " v.bank_impsaccno,v.bank_ifsc_code, v.bank_address, demat_acc_no, demat_dp_id, to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since, v.dp_name";
                                loSql = loSql + " From dpsummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b,cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, broker.clientpasmaster c1, broker.admin_users c2 ";
                                // CIF joins only without a filter. The columns requested and its
                                // join conditions follow the same test, so they appear together.
                                if (string.IsNullOrEmpty(tcClientFilter))
                                {
                                    loSql = loSql + ", (" + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + ") CIF ";
                                }
                                loSql = loSql + " where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+)) and (c2.username = c1.branchcode) and decode(a.clientcode,:mainstring,'A',a.clientcode) = '" + lcClientfilter + "'";
                                if (string.IsNullOrEmpty(tcClientFilter))
                                {
                                    loSql = loSql + " and CIF.clientcode(+) = a.clientcode ";
                                    // Here the cutoff text is built from a.clientcode rather than
                                    // c1.branchcode.
                                    loSql = loSql + " and ((a.clientcode||cut_cd('" + loLdcommon.gcFirmnumber + "',a.clientcode))!='0|0|0')";

                                    loSql = loSql + " and (trim(b.clientcode)||'|'||trim(c.clientcode)||'|'||trim(d.clientcode)=a.clientcode ||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode))";
                                }

                                loSql = loSql + lcSubbranchho + " and show_horho = 1 and c2.firm_no = " + loLdcommon.gcFirmnumber + (tnParticularexchange == 1 ? " and clientcode=a.clientcode" : "") + " and (NVL(a.usance_collbal,0)+NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0)";

                                if (tnOnlyclients == 1)
                                {
                                    loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                                }

                                if (string.IsNullOrEmpty(tcClientFilter))
                                {
                                    loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "')) and (b.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (c.firm_no(+) = " + loLdcommon.gcFirmnumber + ")  and (d.firm_no(+) = " + loLdcommon.gcFirmnumber + ") ";
                                }

                                // Two closings are needed: the first ends the innermost select and
                                // the second ends its wrapper, each aliased a.
                                loSql = loSql + ") a ";
                                loSql = loSql + ") a ";

                                // For 103, the login table joins after the wrapper and is bound to
                                // :mainstring in the final WHERE.
                                if (tnAngleselection == 103)
                                {
                                    loSql = loSql + ", broker.user_login_account L ";
                                }

                                // Orders by a total descending, then by client code. Share 1000,
                                // cash 500, margin -200 and mtm 50, plus abs(-300+100) = 200, give
                                // a total of 1550.
                                loSql = loSql + " where v.clientcode=a.clientcode " + (tnAngleselection == 103 ? "and v.clientcode = L.clientcode and L.ctg=:mainstring" : "") + " order by v.share_value+v.cash+v.interest_obligation+v.f_o_margin+v.commodity_mtm+abs(v.fno_realised+v.fno_unrealised+v.commodity_realised+v.commodity_unrealised) desc,v.clientcode";
                            }
                            break;
                        }
                    case 4:
                        {
                            // Case 4 builds the same client-code CTE as case 3, with the decode
                            // filter and the date range applied unconditionally.
                            loSql = "With abc as (select v.clientcode from dpSummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b, cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, broker.clientpasmaster c1, broker.admin_users c2, (" + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + ") CIF where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+)) and (c2.username = c1.branchcode) and decode(a.clientcode,:mainstring,'A',a.clientcode) = '" + lcClientfilter + "'" + lcSubbranchho + " and show_horho = 1 and c2.firm_no = " + loLdcommon.gcFirmnumber + " and (NVL(a.usance_collbal,0)+NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0)";
                            if (tnOnlyclients == 1)
                            {
                                loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                            }
                            loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "')) and (b.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (c.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (d.firm_no(+) = " + loLdcommon.gcFirmnumber + "))";
                            loSql = loSql + " select distinct * from abc,( ";
                            loSql = loSql + "select v.clientcode, v.eff_date, v.short_name, c2.username, v.deladdr, c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                            loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0) - decode(sign(nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) -nvl(b.cash,";
                            loSql += " 0)),1, nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) - nvl(b.cash, 0), 0)) share_value,";
                            loSql += " (nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)) cash, (nvl(b.fnointerest_obligation, 0) - nvl(b.interest_obligation, 0)) interest_obligation," +
                                " (nvl(b.fno_f_o_margin, 0) - nvl(b.f_o_margin, 0)) f_o_margin, decode(sign(nvl(b.fno_realised, 0)), -1, round(abs(nvl(b.fno_realised, 0)), 0) * -1, nvl(b.fno_realised, 0)) fno_realised, decode(sign(nvl(b.fno_unrealised, 0)), -1, round(abs(nvl(b.fno_unrealised, 0)), 0) * -1, nvl(b.fno_unrealised, 0)) fno_unrealised," +
                                " decode(sign(nvl(b.commodity_realised, 0)), -1, round(abs(nvl(b.commodity_realised, 0)), 0) * -1, nvl(b.commodity_realised, 0)) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)), -1, round(abs(nvl(b.commodity_unrealised, 0)), 0) * -1, nvl(b.commodity_unrealised, 0)) commodity_unrealised, decode(sign(nvl(b.commodity_mtm,0)),-1,round(abs(nvl(b.commodity_mtm,0)),0)*-1,nvl(b.commodity_mtm,0)) commodity_mtm,";
                            loSql += " v.active_flag, a.usance_collbal,a.usance_dpbal,b.fno_usance_collbal,";
                            loSql += "b.fno_usance_dpbal,b.realised,b.fno_realised2,b.unrealised,b.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                            // Here the IFSC code and branch name are joined in a single string
                            // rather than across two appends.
                            loSql += "v.bank_impsaccno,v.bank_ifsc_code||' - '||v.bank_branch_name bank_ifsc_code,v.bank_address, v.demat_acc_no, NVL(v.demat_dp_id, '-') demat_dp_id, to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since, v.dp_name";
                            loSql = loSql + ", NVL(CIF.city_desc,'-') city_desc, NVL(CIF.state_desc,'-') state_desc ";
                            loSql += ", NVL(CIF.zip, '-') zip, c1.branchcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode) cutoffcode, (nvl(a.CASH,0)+nvl(b.CASH,0)+nvl(c.CASH,0)+nvl(d.CASH,0)) cashtotal";
                            loSql = loSql + " From dpsummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b,cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v, (" + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + ") CIF " + (tnParticularexchange == 1 ? lcExchangetablename : "") + ", broker.clientpasmaster c1, broker.admin_users c2";
                            loSql = loSql + " where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+)) and (c2.username = c1.branchcode) and decode(a.clientcode,:mainstring,'A',a.clientcode) = '" + lcClientfilter + "'";

                            // Adds the exchange equality only when tnParticularexchange is 1; the
                            // exchange derived table was already added to the FROM list on the
                            // same flag.
                            loSql = loSql + lcSubbranchho + " and show_horho = 1 and c2.firm_no = " + loLdcommon.gcFirmnumber + (tnParticularexchange == 1 ? " and clientcode=a.clientcode" : "");
                            loSql = loSql + " and (NVL(a.usance_collbal,0) +NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0 )";
                            if (tnOnlyclients == 1)
                            {
                                loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                            }
                            loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "')) and (b.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (c.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (d.firm_no(+) = " + loLdcommon.gcFirmnumber + ")";
                            loSql = loSql + " and CIF.clientcode(+) = v.clientcode ";
                            loSql = loSql + " and ((c1.branchcode||cut_cd('" + loLdcommon.gcFirmnumber + "',a.clientcode))!='0|0|0')";

                            loSql += " and (c2.username = c1.branchcode)";
                            // As in case 3, c1.branchcode must equal the filter text as well as
                            // passing the decode test.
                            loSql += " and c1.branchcode='" + lcClientfilter + "'";

                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                // Without a filter, the three-part b|c|d code must equal
                                // c1.branchcode||cut_cd(...).
                                loSql = loSql + " and trim(b.clientcode)||'|'||trim(c.clientcode)||'|'||trim(d.clientcode)=c1.branchcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode)";
                            }

                            // The final select lists the columns of the derived table defined
                            // below, including location, cutoffcode and cashtotal unconditionally,
                            // unlike cases 1 and 3.
                            loSql += " ) select distinct a.clientcode , a.eff_date, a.short_name, a.username, a.deladdr, a.usrhoname, a.mgfamilycode, a.phone1, a.emailaddr1, a.entity_type_code, a.dp, a.pan, a.share_value, a.cash, a.interest_obligation, a.f_o_margin, a.fno_realised, a.fno_unrealised, a.commodity_realised, a.commodity_unrealised, a.commodity_mtm, a.active_flag,a.usance_collbal,a.usance_dpbal,a.fno_usance_collbal,a.fno_usance_dpbal,a.realised,a.unrealised,a.fno_realised1,a.fno_unrealised,a.personal_account_code, a.corporate_identity_number,a.mobile_number,a.emailaddr2,a.email_id,a.bank_ac_no,a.bankname,a.bank_impsaccno,a.bank_ifsc_code,a.bank_address, demat_acc_no, demat_dp_id, client_since";
                            loSql = loSql + ", a.city_desc, a.state_desc ";
                            loSql += ", zip, cutoffcode, cashtotal, a.dp_name ";
                            loSql = loSql + " from abc a,( ";
                            loSql = loSql + "select v.clientcode, v.eff_date, v.short_name, c2.username, v.deladdr, c1.usrhoname, v.mgfamilycode, c1.phone1, c1.emailaddr1, v.entity_type_code,";
                            loSql += " v.dp, v.pan, (nvl(b.fnoprevinvestibility, 0) - decode(sign(nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) -nvl(b.cash,";
                            loSql += " 0)),1, nvl(a.usance_dpbal, 0) + nvl(b.usance_dpbal, 0) + nvl(b.usance_collbal, 0) - nvl(b.fnoprevinvestibility, 0) - nvl(b.cash, 0), 0)) share_value,";
                            loSql += " (nvl(a.cash, 0) + nvl(b.cash, 0) + nvl(c.cash, 0) + nvl(d.cash, 0)) cash, (nvl(b.fnointerest_obligation, 0) - nvl(b.interest_obligation, 0)) interest_obligation,";
                            loSql += " (nvl(b.fno_f_o_margin, 0) - nvl(b.f_o_margin, 0)) f_o_margin,";
                            loSql += " decode(sign(nvl(b.fno_realised,0)),-1,round(abs(nvl(b.fno_realised,0)),0)*-1,nvl(b.fno_realised,0)) fno_realised, ";
                            loSql += " decode(sign(nvl(b.fno_unrealised,0)),-1,round(abs(nvl(b.fno_unrealised,0)),0)*-1,nvl(b.fno_unrealised,0)) fno_unrealised,";
                            loSql += " decode(sign(nvl(b.commodity_realised, 0)),-1,round(abs(nvl(b.commodity_realised, 0)),0)*-1,nvl(b.commodity_realised, 0)) commodity_realised,decode(sign(nvl(b.commodity_unrealised, 0)),-1,round(abs(nvl(b.commodity_unrealised, 0)),0)*-1,nvl(b.commodity_unrealised, 0)) commodity_unrealised, decode(sign(nvl(b.commodity_mtm, 0)),-1,round(abs(nvl(b.commodity_mtm, 0)),0)*-1,nvl(b.commodity_mtm, 0)) commodity_mtm,";
                            loSql += " v.active_flag,a.usance_collbal,a.usance_dpbal,b.fno_usance_collbal,";
                            loSql += "b.fno_usance_dpbal,b.realised,b.fno_realised2,b.unrealised,b.fno_unrealised,v.personal_account_code, v.corporate_identity_number,v.mobile_number,v.emailaddr2,v.email_id,v.bank_ac_no,v.bankname,";
                            loSql += "v.bank_impsaccno,v.bank_ifsc_code||' - '||v.bank_branch_name bank_ifsc_code,v.bank_address, v.demat_acc_no, NVL(v.demat_dp_id, '-') demat_dp_id, to_char(nvl(v.created_on_date,'01-Jan-1956'),'dd-Mon-yyyy') client_since, v.dp_name";
                            loSql = loSql + ", NVL(CIF.city_desc,'-') city_desc, NVL(CIF.state_desc,'-') state_desc ";
                            loSql += ", NVL(CIF.zip, '-') zip, c1.branchcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode) cutoffcode, (nvl(a.CASH,0)+nvl(b.CASH,0)+nvl(c.CASH,0)+nvl(d.CASH,0)) cashtotal";
                            loSql = loSql + " From dpsummaryRT" + loLdcommon.gcFirmnumber + " a,fnosummaryRT" + loLdcommon.gcFirmnumber + " b,cashsummaryRT" + loLdcommon.gcFirmnumber + " c,multicashbalRT" + loLdcommon.gcFirmnumber + " d, Broker.clientdetailmaster v";
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql += ", (" + (loLdcommon.gcCompanyid == "23" ? "client_statutory_info_smry" : "CLIENT_SMRY") + ") CIF";
                            }
                            loSql = loSql + " , broker.clientpasmaster c1, broker.admin_users c2";
                            loSql = loSql + " where (a.clientcode = v.clientcode) and (a.clientcode = b.clientcode(+)) and (a.clientcode = c.clientcode(+)) and (a.clientcode = d.clientcode(+)) and (c2.username = c1.branchcode) and decode(a.clientcode,:mainstring,'A',a.clientcode) = '" + lcClientfilter + "'";
                            // Without a filter, the right side of this three-part match is built
                            // from a.clientcode, while the later condition uses c1.branchcode.
                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql = loSql + " and (trim(b.clientcode)||'|'||trim(c.clientcode)||'|'||trim(d.clientcode)=a.clientcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode))" + "  and CIF.clientcode(+) = v.clientcode  and ((c1.branchcode||cut_cd('" + loLdcommon.gcFirmnumber + "',a.clientcode))!='0|0|0')";
                            }

                            loSql = loSql + lcSubbranchho + " and show_horho = 1 and c2.firm_no = " + loLdcommon.gcFirmnumber + (tnParticularexchange == 1 ? " and clientcode=a.clientcode" : "");
                            loSql = loSql + " and (NVL(a.usance_collbal,0) +NVL(a.usance_dpbal,0)!=0 or NVL(b.fno_usance_collbal,0) + NVL(b.fno_usance_dpbal,0)!=0 or NVL(c.cash,0)!=0 or NVL(d.cash,0)!=0 )";
                            if (tnOnlyclients == 1)
                            {
                                loSql = loSql + " and (nvl(v.client_type,'C') = 'C')";
                            }
                            loSql = loSql + " and ((nvl(v.created_on_date,'01-Jan-1956') >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "') and (nvl(v.created_on_date,'01-Jan-1956') <= '" + tdEnddate.ToString("dd-MMM-yyyy") + "')) and (b.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (c.firm_no(+) = " + loLdcommon.gcFirmnumber + ") and (d.firm_no(+) = " + loLdcommon.gcFirmnumber + ")";

                            if (string.IsNullOrEmpty(tcClientFilter))
                            {
                                loSql = loSql + " and trim(b.clientcode)||'|'||trim(c.clientcode)||'|'||trim(d.clientcode)=c1.branchcode||cut_cd(" + loLdcommon.gcFirmnumber + ",a.clientcode)";
                            }

                            loSql = loSql + " ) a where a.clientcode=abc.clientcode";
                            // Uses the same total as case 3 but with no DESC, so rows come out
                            // smallest total first, and ties are left in any order.
                            loSql = loSql + " order by a.share_value+a.cash+a.interest_obligation+a.f_o_margin+a.commodity_mtm+abs(a.fno_realised+a.fno_unrealised+a.commodity_realised+a.commodity_unrealised)";

                            break;
                        }
                    // Selection 102 builds nothing, so loSql stays empty when it reaches the
                    // adapter.
                    case 102:
                        break;
                }
                // The adapter is built from the finished text and stored on loLdcommon, replacing
                // any adapter left by an earlier call, and it uses the shared connection.
                loLdcommon.moDataadapter = new OracleDataAdapter(loSql, loLdcommon.gcConn);
                // The parameter is bound only when the text contains the placeholder; case 2
                // without a filter has none. BindByName lets one parameter named mainstring fill
                // every occurrence, and a null tcMainstring is sent as DBNull.
                if (loSql.Contains(":mainstring"))
                {
                    loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                    loLdcommon.moDataadapter.SelectCommand.Parameters.Add("mainstring", OracleDbType.Varchar2).Value = (object)tcMainstring ?? DBNull.Value;
                }
                // Fill adds the rows to loClientinfo on the connection that is already open; a
                // query matching nothing leaves the table empty.
                loLdcommon.moDataadapter.Fill(loClientinfo);
                // The success path also writes gcErrormessage, for example "No of Rows Filled12"
                // with no space, so a non-empty message by itself does not signal failure.
                loLdcommon.gcErrormessage = "No of Rows Filled" + loClientinfo.Rows.Count;

                // Closing here on success matches the catch block and the bitness check, so the
                // caller must reopen the connection before the next call.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

            }
            catch (Exception ex)
            {
                // lnResultcls is reused to hold the source line number; it stays 0 when the stack
                // trace carries no line information.
                lnResultcls = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line \d+$"))
                {
                    if (Regex.Match(ex.StackTrace, @":line \d+$").Index > 0)
                    {
                        lnResultcls = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }

                // The message joins the exception text, a blank line, the method name from
                // reflection and the parsed line number, and it replaces any earlier message.
                loLdcommon.gcErrormessage = "GenErr:" + ex.Message + System.Environment.NewLine + System.Environment.NewLine + "Source:" + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nLine No:" + lnResultcls;

                // Closes the connection so the error path leaves it in the same closed state as
                // success.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }

                // The log entry receives the stack trace, the message, the firm number, the user
                // id joined directly to the login IP, and the SQL text as far as it had been
                // built.
                loLdcommon.WriteToErrorLog("Source=" + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, loSql);

                // Discards any partly filled table so callers receive null and look in
                // gcErrormessage for the cause.
                loClientinfo = null;

            }

            // Returns the filled table on success; on any caught failure it returns null, with the
            // reason left in gcErrormessage.
            return loClientinfo;

        }
    }
}
