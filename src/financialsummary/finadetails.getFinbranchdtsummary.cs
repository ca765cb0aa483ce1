/*
 * Builds and runs an Oracle query that totals premium amounts by zone, region, branch, BDEO, BDM,
 * dealer and code up to an end date, and returns the rows in a DataTable named "BranchSummary".
 * getFinbranchdtsummary first checks process bitness and the shared connection held in loLdcommon.
 * It then adds zone, region, branch, firm and exchange filters as named bind-parameter IN lists
 * through BuildInList, plus a branch security filter built from loLdcommon's login state. All
 * parameters collect in one list that is attached to the adapter before Fill. Whether it succeeds
 * or fails, the open connection is closed and loLdcommon.gcErrormessage holds a record count or
 * error text; on failure it returns null and writes an error log entry that includes the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace financialsummary
{
    public partial class finadetails
    {
        /// <summary>
        /// Returns null on a bitness mismatch, a closed connection or any exception, and otherwise
        /// returns a table, which may have zero rows. A tnEntireZone, tnEntireregion or
        /// tnEntirebranch of 0 restricts to the matching '~'-separated list. A tnProductcode of -1
        /// means all carriers. Payments before tdStartdate count as curbefore, and those from
        /// tdStartdate up to, but not including, tdEnddate count as currentyear.
        /// </summary>
        public DataTable getFinbranchdtsummary(DateTime tdStartdate, DateTime tdEnddate, int tnAngleselection, int tnDatasessionid, string tcBackend, int tnParticularexchange, string tcExchangecode, int tnEntirebranch, string tcBranchcode, int tnProductcode, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, Ldcommon.ldclasslibrary loLdcommon, string tcFirmfilter)
        {
            string lcSqlcommand = string.Empty;
            DataTable loDatatable; 
            string lcZoneformat, lcRegionformat, lcSecurityfilter;
            int lnCounter;
            string lcDateFilter, lcProduct;
            int lnLinenumber;
            List<OracleParameter> loParameters = new List<OracleParameter>();
            
            try
            {
                // A 32-bit process on a 64-bit OS stops here, before any SQL is built, after
                // closing the connection if it is open.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = " Processor architecture of the application does not matches underlying installed OS";
                        if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                // The method never opens the connection, so the caller must open gcConn first; if
                // it is not open, the method sets the message and returns null.
                if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Get Branch Summary " + Environment.NewLine + "Please validate Oracle Connection Settings " + Environment.NewLine + "Network issue with server or oracle client is not installed properly on the system";
                    return null;
                }
                loDatatable = new DataTable();
                loDatatable.TableName = "BranchSummary";

                lcZoneformat = string.Empty;
                lcRegionformat = string.Empty;

                // Any value other than 0 leaves the zone clause empty. For example, tcZonefilter
                // "N~'S'" gives " AND A.Zone IN ( :pzone0, :pzone1 ) " bound to N and S.
                if (tnEntireZone == 0)
                {
                    lcZoneformat = " AND A.Zone IN ( " + BuildInList(tcZonefilter, "pzone", loParameters) + " ) " ; 

                }

                if (tnEntireregion == 0)
                {
                    lcRegionformat = " AND A.Region IN ( " + BuildInList(tcRegionfilter, "pregion", loParameters) + " ) " ;

                }

                // The branch clause is appended to lcRegionformat, so region and branch
                // restrictions reach the query together later.
                if (tnEntirebranch == 0)
                {
                    lcRegionformat = lcRegionformat + " AND Branch IN ( " + BuildInList(tcBranchcode, "pbranch", loParameters) + " ) " ;
                }

                lcSecurityfilter = string.Empty;

                // Only a gcBranchid starting with "H", other than "HO0014", gets a security
                // filter. An empty or null gcBranchid makes Substring throw, which ends in the
                // catch block and returns null.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "HO0014")
                    {
                        // When gnSubho is 1, the filter lists sub-branches from gaSubbranchho;
                        // otherwise it becomes a single equality on gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            lnCounter = 0;
                            lcSecurityfilter = " AND (A.Branch IN ( ";
                            // Emits each quoted value with commas between them, and closes with "
                            // ) ) " either after the last element or before the first blank
                            // element, which ends the loop. For example, {"B1","B2",""} gives "
                            // AND (A.Branch IN (  'B1' , 'B2' ) ) ".
                            for (lnCounter = 0; lnCounter <= loLdcommon.gaSubbranchho.Length - 1; lnCounter++)
                            {
                                lcSecurityfilter = lcSecurityfilter + " '" + loLdcommon.gaSubbranchho[lnCounter] + "'";
                                if (lnCounter + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " ,";
                                    }
                                    else
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " ) ) ";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcSecurityfilter = lcSecurityfilter + " ) ) ";
                                }
                            }

                            // When any role flag is 1, a second IN clause on A.Branch is ANDed on.
                            // Its prefix comes from the first set flag in the chain below, in the
                            // order F, SF, D, CD, cross-dealer, T, I; the final R case is reached
                            // only when the relationship flag alone is set.
                            if ((loLdcommon.gnFamilyfilter == 1) || (loLdcommon.gnSubFamilyfilter == 1) || (loLdcommon.gnDealerfilter == 1) 
                                || (loLdcommon.gnTeamleaderfilter == 1) || (loLdcommon.gnIntroducerfilter == 1) 
                                || (loLdcommon.gnRelationshipfilter == 1) || (loLdcommon.gnCurDealerfilter == 1)
                                || (loLdcommon.gnCurDealerfilter == 1) || (loLdcommon.gnCrossdealerfilter == 1))
                            {
                                lnCounter = 0;
                                lcSecurityfilter = lcSecurityfilter + " AND (A.Branch IN ( ";
                                for (lnCounter = 0; lnCounter <= loLdcommon.gaSubbranchcode.Length - 1; lnCounter++)
                                {
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        // For example, a code "X1" with the family flag gives
                                        // 'FX1'.
                                        lcSecurityfilter = lcSecurityfilter + " 'F" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " 'SF" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " 'D" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " 'CD" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer filter matches either the D-prefixed
                                        // branch or, through the row's own branch in the list, the
                                        // round column for the same code.
                                        lcSecurityfilter = lcSecurityfilter + " 'D" + loLdcommon.gaSubbranchcode[lnCounter] + "'" + ", CASE WHEN A.round = " + "'" + loLdcommon.gaSubbranchcode[lnCounter] + "' THEN A.Branch END";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " 'T" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " 'I" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    else
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " 'R" + loLdcommon.gaSubbranchcode[lnCounter] + "'";
                                    }
                                    
                                    // Closes the list with the same rule as the sub-branch loop: a
                                    // comma before a non-blank next code, and " ) ) " at the end
                                    // or at the first blank.
                                    if (lnCounter + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                        {
                                            lcSecurityfilter = lcSecurityfilter + " ,";
                                        }
                                        else
                                        {
                                            lcSecurityfilter = lcSecurityfilter + " ) ) ";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcSecurityfilter = lcSecurityfilter + " ) ) ";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without sub-branches the user is limited to the login branch code.
                            lcSecurityfilter = lcSecurityfilter + " AND A.Branch = " + "'" + loLdcommon.gcBranchcode + "'";
                        }
                    }
                }
                lcDateFilter = string.Empty;
                // The end date is exclusive. Both dates are inlined as dd-MMM-yyyy text and
                // compared with paymdate_in.
                lcDateFilter = " AND a.PaymDate_in " + "<'" +
                          tdEnddate.ToString("dd-MMM-yyyy") + "'";
                
                // A carrier other than -1 is inlined as a plain number.
                lcProduct = (tnProductcode == -1) ? "" : " AND carrier =  " + tnProductcode + " ";


                // The outer query groups on the same seven columns as the inner one under new
                // names. Each outer group therefore holds exactly one inner row, and each AVG
                // returns that row's sum unchanged.
                lcSqlcommand = lcSqlcommand + " SELECT zone, region, branch, bdeo, Bdm, dealer, code, AVG(principle) principle, AVG(rankmin) rankmin, AVG(curbefore) curbefore, AVG(currentyear) currentyear ";
                // NVL turns a sum with no non-null inputs into 0, so a group with no current-year
                // payments shows 0 rather than null.
                lcSqlcommand = lcSqlcommand + "             FROM (  SELECT circle_f zone, Region_f region, branch, bdeo, Bdm, dealer,round code,  NVL(SUM (principle), 0) principle , NVL(SUM (min_amt_in), 0) rankmin, NVL(SUM (curbefore), 0) curbefore, NVL(SUM (currentyear), 0) currentyear ";
                lcSqlcommand = lcSqlcommand + "                     FROM (SELECT a.accepted_basic_in, a.ext_member_id, minprem_in,a.accepted_basic_in principle, a.paymdate_in realdate, a.NETPREM, a.type_cl type_cl, a.carrier carrier,  CASE  WHEN a.type_cl <> 1 THEN  a.accepted_basic_in  Else a.netprem   END divinnetprem_cl , ";
                // Rows paid before the start date add accepted_basic_in to curbefore, and every
                // other row adds 0.
                lcSqlcommand = lcSqlcommand + "                           CASE WHEN a.paymdate_in < '" + tdStartdate.ToString("dd-MMM-yyyy") + "'   THEN  a.accepted_basic_in     Else 0  End curbefore, ";
                // Rows on or after the start date feed currentyear. Earlier rows yield null, which
                // SUM ignores.
                lcSqlcommand = lcSqlcommand + "                           CASE WHEN a.paymdate_in >= '" + tdStartdate.ToString("dd-MMM-yyyy") + "' THEN  a.accepted_basic_in END currentyear,  ";
                // rankmin uses minprem_in when type_cl is 1 and netprem for every other type.
                lcSqlcommand = lcSqlcommand + "                           CASE When A.type_cl = 1 THEN a.Minprem_in Else a.netprem END min_amt_in, ";
                // branch is f.channel, falling back to a.Channel_id when that is null. tc labels
                // type_cl 1 as 'Renewal' and every other value as 'New'.
                lcSqlcommand = lcSqlcommand + "                           UPPER (fa.fullname) family, UPPER (sf.fullname) subfamily, UPPER (s.fullname) dealer,c.value prodcode, circle_f, Region_f, coalesce(f.channel,a.Channel_id) branch, FN_BDMNAME(a.CHANNEL_ID) bdeo, Bdm,round,case    when A.TYPE_CL <>1 then 'New'    else 'Renewal' end tc,prod.PRODUCT_NAME prodname ";
                // Joins are written in the WHERE clause. The (+) marks on fa, sf and s are Oracle
                // outer joins, so rows without family, subfamily or dealer records keep null
                // names.
                lcSqlcommand = lcSqlcommand + "                                              FROM MELROFEN_RPTDATA_MV a, lmvcodes c, ex_table_rt_branches f, cb_orgheader d, fa_familyleadtotal fa, fa_familyleadtotal sf, fa_familyleadtotal s, product prod ";
                lcSqlcommand = lcSqlcommand + "                                             WHERE a.insurer_code = prod.INSURER_CODE AND a.product_code = prod.PRODUCT_CODE AND prod.RECORD_STATUS = 'A' ";
                lcSqlcommand = lcSqlcommand + " AND d.arn = f.arn AND d.layer1_arn = fa.arn(+) AND sf.firm_id(+) = d.firm_id AND d.layer2_arn = sf.arn(+) AND s.firm_id(+) = d.firm_id AND d.layer3_arn = s.arn(+)";
                            
                // A null or empty tcFirmfilter limits rows to the login firm; otherwise c.firm_id
                // must be in the '~'-separated list.
                if (string.IsNullOrEmpty(tcFirmfilter))
                {
                    lcSqlcommand = lcSqlcommand + " AND a.mfirm_id = " + "'" + loLdcommon.gcFirmnumber + "'";
                }
                else
                {
                    lcSqlcommand = lcSqlcommand + " and c.firm_id in(" + BuildInList(tcFirmfilter, "pfirm", loParameters) + " ) ";
                }

                // The security, date, product, exchange, zone, region and branch conditions all go
                // into the innermost WHERE clause, before the parenthesis that closes it.
                lcSqlcommand = lcSqlcommand + " " + lcSecurityfilter;

                lcSqlcommand = lcSqlcommand + " " + lcDateFilter + lcProduct;
                
                // The exchange list applies only when tnParticularexchange is exactly 1.
                if (tnParticularexchange == 1)
                {
                    lcSqlcommand = lcSqlcommand + " AND mnemonic IN ( " + BuildInList(tcExchangecode, "pexch", loParameters) + " ) ";
                }

                lcSqlcommand = lcSqlcommand + lcZoneformat + lcRegionformat;
                
                lcSqlcommand = lcSqlcommand + " ) " +
                        " GROUP BY circle_f,Region_f,branch, bdeo, Bdm, dealer,round ";

                lcSqlcommand = lcSqlcommand + " ) GROUP BY zone, region, branch, bdeo, Bdm, dealer, code ";

                // The adapter is stored on loLdcommon, replacing any earlier one. ODP.NET binds by
                // position by default. BindByName is needed because parameters are added in build
                // order, with zone and region first, while they appear last in the SQL text.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlcommand, loLdcommon.gcConn);
                loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                foreach (OracleParameter loParameter in loParameters)
                {
                    loLdcommon.moDataadapter.SelectCommand.Parameters.Add(loParameter);
                }
                // Fill leaves an already open connection open, so it is closed explicitly
                // afterwards.
                loLdcommon.moDataadapter.Fill(loDatatable);

                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Even zero rows count as success and return the empty table, with the count in
                // the message.
                loLdcommon.gcErrormessage = "Finance Email: Records Found:" + loDatatable.Rows.Count.ToString();
                return loDatatable;

            }
            catch (Exception ex)
            {

                lnLinenumber = 0;
                // Takes the line number from the first ":line N" in the stack trace, which exists
                // only when debug symbols are deployed, and keeps 0 otherwise.
                if ((Regex.IsMatch(ex.StackTrace, @":line\s\d\d\d\d\d\d|:line\s\d\d\d\d\d|:line\s\d\d\d|:line\s\d\d|:line\s\d")))
                {
                    if (Regex.Match(ex.StackTrace, @":line\s\d\d\d\d\d\d|:line\s\d\d\d\d\d|:line\s\d\d\d|:line\s\d\d|:line\s\d").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }
                // GetCurrentMethod puts the method name, not a file path, after "File Path:".
                loLdcommon.gcErrormessage = "Error Message: " + ex.Message + Environment.NewLine + "File Path: " +
                    System.Reflection.MethodBase.GetCurrentMethod().Name + " , Line No.: " + lnLinenumber;
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // lcSqlcommand may be empty or partial if the failure happened before the query
                // was fully built. The user id and login IP are joined with no separator.
                loLdcommon.WriteToErrorLog("GetFinancebranchsummary", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlcommand);

                return null;
            }
        }

        /// <summary>
        /// Splits tcValues on '~' and adds one Varchar2 input parameter per piece, named prefix
        /// plus index, to the shared list. It returns the placeholders joined by ", ", so "A~ 'B' "
        /// gives ":p0, :p1" bound to A and B. An empty string still yields one parameter with an
        /// empty value, and a null string throws, which ends in the caller's catch. Each call site
        /// uses a distinct prefix so names never collide in the one list.
        /// </summary>
        private static string BuildInList(string tcValues, string tcPrefix, List<OracleParameter> loParameters)
        {
            string[] laValues = tcValues.Split('~');
            string[] laNames = new string[laValues.Length];
            for (int lnIndex = 0; lnIndex < laValues.Length; lnIndex++)
            {
                string lcName = tcPrefix + lnIndex.ToString();
                laNames[lnIndex] = ":" + lcName;
                // Whitespace is trimmed before the quotes, so " 'X' " becomes X, while spaces
                // inside the quotes are kept.
                loParameters.Add(new OracleParameter(lcName, OracleDbType.Varchar2, laValues[lnIndex].Trim().Trim('\''), ParameterDirection.Input));
            }
            return string.Join(", ", laNames);
        }
    }
}
