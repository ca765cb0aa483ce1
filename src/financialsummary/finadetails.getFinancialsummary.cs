/*
 * Builds one Oracle SQL query for a financial summary, runs it on the shared open connection in
 * loLdcommon and returns the rows as a DataTable. Most of the SQL text comes from
 * Resources.StringTable through GetText by numeric id, and the caller's dates, firm, exchange,
 * branch, zone and region choices are spliced between those fragments. The absolute value of
 * tnAngleselection picks one of several query shapes. The two union helpers supply the shared
 * inner parts of those shapes. Success and failure are both reported through
 * loLdcommon.gcErrormessage, and the connection is closed before every return that follows the
 * open-connection check.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;

namespace financialsummary
{
    public partial class finadetails
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, when the check on
        /// 32-bit processes fails, or when any step throws. In each null case gcErrormessage holds
        /// the reason. The connection must already be open on entry, and this method closes it, so
        /// each further call needs the caller to reopen it first.
        /// </summary>
        public DataTable getFinancialsummary(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, int tnIgnorestartdate, int tnIgnoreExchange, string tcExchangecode, int tnEntirebranch, string tcBranchcode, string tcFirmfilter, int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, Ldcommon.ldclasslibrary loLdcommon, Ldmasters.ldclasslibrary loLdmasters, LdAddon.ldclasslibrary loLdAddon)
        {
            string lcSummaryqry = string.Empty;
            string lcExchangefilter, lcEnddate, lcFirmfilter, lcSubcorporatecode, lcMasterqrystgwise, lcMainqrystgwise, lcSubbranchcode;
            int lnj;
            string lcExchangecode, lcBranchfilter, lcClientfamilyfilter;
            DataTable loDatatable;
            string lcBranchfilterstrings, lcWhere_RegionZone, lcZonefilterstrings, lcRegionfilterstrings;

            try
            {
                // The method never opens the connection itself, so a closed one fails at once and
                // returns before anything is built.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Database Connection Not Established. Please Re-Start Your Application";
                    return null;
                }

                // On a 64-bit OS the method runs only in a 64-bit process. A 32-bit process closes
                // the connection and returns null. On a 32-bit OS this check passes.
                if (System.Environment.Is64BitOperatingSystem)
                {
                    if (!System.Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "This operation not allowed in 32bit Machine";
                        if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                        return null;
                    }
                }

                lcExchangefilter = string.Empty;
                lcEnddate = string.Empty;
                lcFirmfilter = string.Empty;
                lcSubcorporatecode = string.Empty;
                lcMasterqrystgwise = string.Empty;
                lcMainqrystgwise = string.Empty;
                lcSubbranchcode = string.Empty;
                lnj = 0;
                lcExchangecode = "";
                lcBranchfilter = "";
                lcClientfamilyfilter = "";

                // The table is created before the query is built. A query that matches nothing
                // still yields an empty table rather than null.
                loDatatable = new DataTable();

                // Chooses between an upper bound only and a start-to-end range on a.d_trandate.
                // For example, tnIgnorestartdate 0 with angle -103 gives an absolute value of 103,
                // which is over 100 and not 117, so only "<= end" is used. With angle 117 or 50, a
                // BETWEEN range on both dates is used. Dates are written with the invariant
                // culture as dd/MMM/yyyy so the text matches Oracle's DD/Mon/YYYY mask.
                if (tnIgnorestartdate == 1)
                {
                    lcEnddate = "  a.d_trandate  <= to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ,'DD/Mon/YYYY' )  ";
                }
                else
                {
                    if ((Math.Abs(tnAngleselection) > 100) && (Math.Abs(tnAngleselection) != 117))
                    {
                        lcEnddate = "  a.d_trandate  <= to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ,'DD/Mon/YYYY' )  ";
                    }
                    else
                    {
                        lcEnddate = " a.d_trandate between to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ,'DD/Mon/YYYY' )  and  to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ,'DD/Mon/YYYY' )  ";
                    }
                }

                // With tnIgnorefirmnumber 0 the filter uses the logged-in firm only. Otherwise the
                // pipe list becomes a numeric IN list, so "1|2" gives "in (1,2)". A null
                // tcFirmfilter in that case makes Replace throw, and the catch returns null.
                lcFirmfilter = (tnIgnorefirmnumber == 0) ? " and a.n_firmnumber = " + loLdcommon.gcFirmnumber + " " : " and a.n_firmnumber in (" + EscapeQuotes(tcFirmfilter).Replace("|", ",") + ") ";

                // This is the same firm choice applied to E.X_SUBCORPORATECODE, but as quoted
                // strings, so "1|2" becomes "in ('1','2')".
                lcSubcorporatecode = (tnIgnorefirmnumber == 0) ? " AND E.X_SUBCORPORATECODE = " + loLdcommon.gcFirmnumber + " " : "  AND E.X_SUBCORPORATECODE in ('" + EscapeQuotes(tcFirmfilter).Replace("|", "','") + "') ";

                // A nonzero tnIgnoreExchange other than 1 keeps the default fragment. Only exactly
                // 1 switches to the alternative.
                lcExchangefilter = GetText(10832);
                if (tnIgnoreExchange == 1)
                {
                    lcExchangefilter = GetText(100239);
                }
                // These fixed fragments are passed into the union helpers and the queries for
                // cases 109 and 110. They are not built from caller input.
                lcMasterqrystgwise = GetText(100298);
                lcMainqrystgwise = GetText(100307);
                lcSubbranchcode = "";

                // The sub-branch restriction is built only when the first character of gcBranchid
                // equals fragment 1404 and the whole id differs from fragment 1407. Otherwise
                // lcSubbranchcode stays empty and no such restriction is added. An empty
                // gcBranchid makes Substring throw, which ends in the catch.
                if (loLdcommon.gcBranchid.Substring(0, 1) == GetText(1404))
                {
                    if (loLdcommon.gcBranchid != GetText(1407))
                    {
                        if (loLdcommon.gnSubho == 1)
                        {
                            // When there are at most 75 sub-branch entries, or the login is
                            // individual, the entries are listed one by one. Larger sets use the
                            // firm and user based fragments in the else branch.
                            if (loLdcommon.gaSubbranchho.Length <= 75 || loLdcommon.gnIndividuallogin == 1)
                            {
                                lcSubbranchcode = GetText(1418);
                                // Each entry is appended after fragment 1431. A following
                                // non-blank entry adds separator 1477. A following blank entry
                                // adds 1486 and stops the loop. For example, {"A","B",""} gives
                                // open, A, separator, B, then 1486, and the loop breaks at index
                                // 1.
                                for (lnj = 0; lnj <= loLdcommon.gaSubbranchho.Length - 1; lnj++)
                                {
                                    lcSubbranchcode = lcSubbranchcode + GetText(1431) + loLdcommon.gaSubbranchho[lnj] + " ";
                                    if (lnj + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[lnj + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchcode += GetText(1477);
                                        }
                                        else
                                        {
                                            lcSubbranchcode += GetText(1486);
                                            break;
                                        }
                                    }
                                }
                                // When the client filter is on, the list built from gaSubbranchho
                                // is discarded. The restriction restarts from fragment 1418 and is
                                // rebuilt from gaSubbranchclient using the same blank-terminated
                                // rule.
                                if (loLdcommon.gnClientfilter == 1)
                                {
                                    lcSubbranchcode = GetText(1418);
                                    for (lnj = 0; lnj <= loLdcommon.gaSubbranchclient.Length - 1; lnj++)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(100328) + loLdcommon.gaSubbranchclient[lnj] + " ";
                                        if (lnj + 1 <= loLdcommon.gaSubbranchclient.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchclient[lnj + 1].Trim() != string.Empty)
                                            {
                                                lcSubbranchcode += GetText(1477);
                                            }
                                            else
                                            {
                                                lcSubbranchcode += GetText(1486);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // This is the path for more than 75 entries without individual
                                // login. It uses the firm number and user id instead of listing
                                // entries.
                                lcSubbranchcode = GetText(19448);
                                lcSubbranchcode = lcSubbranchcode + GetText(19229) + loLdcommon.gcFirmnumber + GetText(19302) + loLdcommon.gcUserid + " ";
                                lcSubbranchcode += GetText(19363);
                            }
                            // The family-type restriction is appended (+=) after whatever
                            // sub-branch text was built above. Only the first enabled flag in the
                            // if-chain decides the fragment for every entry. The order is family,
                            // sub-family, dealer, current dealer, cross dealer, team leader,
                            // introducer, and then the final branch, which is reached when only
                            // gnRelationshipfilter is set.
                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                            {
                                lcSubbranchcode += GetText(1418);
                                for (lnj = 0; lnj <= loLdcommon.gaSubbranchcode.Length - 1; lnj++)
                                {
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1489) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1522) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1561) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1602) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer path writes each code twice: once after
                                        // the same fragment that the dealer path uses, and once
                                        // after fragment 1651.
                                        lcSubbranchcode = lcSubbranchcode + GetText(1561) + loLdcommon.gaSubbranchcode[lnj] + GetText(1651) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1708) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1751) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    else
                                    {
                                        lcSubbranchcode = lcSubbranchcode + GetText(1802) + loLdcommon.gaSubbranchcode[lnj] + " ";
                                    }
                                    if (lnj + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[lnj + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchcode += GetText(1477);
                                        }
                                        else
                                        {
                                            lcSubbranchcode += GetText(1486);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without the sub-HO flag, the restriction is a single fragment
                            // followed by the user's own gcBranchcode.
                            lcSubbranchcode = GetText(1857) + loLdcommon.gcBranchcode + " ";
                        }
                    }
                }

                lcBranchfilterstrings = string.Empty;
                lcWhere_RegionZone = string.Empty;
                lcZonefilterstrings = string.Empty;
                lcRegionfilterstrings = string.Empty;

                // Picks the branch, zone and region fragments. If both the entire region and the
                // entire zone are chosen, the short form is used. A partial zone with the entire
                // region, or angle 116 or 137, adds the four region-zone fragments. The entire
                // zone with a partial region adds two of them. Any other mix adds all four plus
                // both filters. These tests compare the signed tnAngleselection, so -116 does not
                // count as 116 here.
                if ((tnEntireregion == 1) && (tnEntirezone == 1) && (tnAngleselection != 116) && (tnAngleselection != 137))
                {
                    lcBranchfilterstrings = GetText(100365);
                }
                else if (((tnEntirezone == 0) && (tnEntireregion == 1)) || (tnAngleselection == 116 || tnAngleselection == 137))
                {
                    lcBranchfilterstrings = GetText(100420);
                    lcWhere_RegionZone = GetText(100630);
                    lcWhere_RegionZone += GetText(100794);
                    lcWhere_RegionZone += GetText(100984);
                    lcWhere_RegionZone += GetText(101105);
                    // On this path the zone list is added only when one was supplied. The pipe
                    // separators are replaced by fragment 45546.
                    if (!string.IsNullOrEmpty(tcZonefilter))
                    {
                        lcZonefilterstrings = GetText(45485) + EscapeQuotes(tcZonefilter).Replace("|", GetText(45546)) + ") ";
                    }
                    // Only for angles 116 and 117 does this block also set lcBranchfilter and the
                    // region list. Case 116 in the switch below keeps that lcBranchfilter.
                    if (tnAngleselection == 116 || tnAngleselection == 117)
                    {
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = " and a.x_cocode in ('" + EscapeQuotes(tcBranchcode).Replace("|", "','") + "') ";
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilterstrings = GetText(45605) + EscapeQuotes(tcRegionfilter).Replace("|", GetText(45668)) + ") ";
                        }
                    }
                }
                else if ((tnEntirezone == 1) && (tnEntireregion == 0))
                {
                    lcBranchfilterstrings = GetText(101210);
                    lcWhere_RegionZone = GetText(100630);
                    lcWhere_RegionZone += GetText(100794);
                    // tcRegionfilter is not checked for null or empty on this path, so a null
                    // value makes Replace throw and the catch returns null.
                    lcRegionfilterstrings = GetText(45605) + EscapeQuotes(tcRegionfilter).Replace("|", GetText(45668)) + ") ";
                }
                else
                {
                    // This fallback also covers tnEntirezone or tnEntireregion values other than 0
                    // and 1. Both the zone and region filters are required here.
                    lcBranchfilterstrings = GetText(100420);
                    lcWhere_RegionZone = GetText(100630);
                    lcWhere_RegionZone += GetText(100794);
                    lcWhere_RegionZone += GetText(100984);
                    lcWhere_RegionZone += GetText(101105);
                    lcZonefilterstrings = GetText(45485) + EscapeQuotes(tcZonefilter).Replace("|", GetText(45546)) + ") ";
                    lcRegionfilterstrings = GetText(45605) + EscapeQuotes(tcRegionfilter).Replace("|", GetText(45668)) + ") ";
                }

                // The query shape depends on the absolute value, so 103 and -103 build the same
                // SQL. Values not listed leave lcSummaryqry empty.
                switch (Math.Abs(tnAngleselection))
                {
                    case 103:
                    case 104:
                    case 105:
                    case 112:
                    case 125:
                        // These three filters are cleared first, so only the inner switch decides
                        // them for this group of cases.
                        lcExchangecode = "";
                        lcClientfamilyfilter = "";
                        lcBranchfilter = "";
                        switch (Math.Abs(tnAngleselection))
                        {
                            case 103:
                                // Case 103 always adds the exchange list. An empty tcExchangecode
                                // gives "in ('')", and a null one throws.
                                lcExchangecode = " and a.x_exchcode in ('" + EscapeQuotes(tcExchangecode).Replace("|", "','") + "') ";
                                break;
                            case 105:
                            case 112:
                                if (tnEntirebranch == 0)
                                {
                                    lcBranchfilter = " and a.x_cocode in ('" + EscapeQuotes(tcBranchcode).Replace("|", "','") + "') ";
                                }
                                // Case 112 is case 105 plus a condition that excludes rows whose
                                // x_clientcode2 is '*'.
                                if (Math.Abs(tnAngleselection) == 112)
                                {
                                    lcClientfamilyfilter = " and a.x_clientcode2<>'*'";
                                }
                                if (!string.IsNullOrEmpty(tcExchangecode))
                                {
                                    lcExchangecode = " and a.x_exchcode in ('" + EscapeQuotes(tcExchangecode).Replace("|", "','") + "') ";
                                }
                                break;
                            case 104:
                                if (tnEntirebranch == 0)
                                {
                                    lcBranchfilter = " and a.x_cocode in ( '" + EscapeQuotes(tcBranchcode).Replace("|", "','") + "') ";
                                }
                                break;
                            default:
                                if (!string.IsNullOrEmpty(tcExchangecode))
                                {
                                    lcExchangecode = " and a.x_exchcode in ('" + EscapeQuotes(tcExchangecode).Replace("|", "','") + "') ";
                                }
                                break;
                        }
                        // The assembly order is: header fragments, the ledger union, the branch
                        // fragment, then the WHERE part. The WHERE part holds the date bound,
                        // firm, sub-corporate, sub-branch, exchange, the caller's strings, the
                        // exchange filter, branch and client filters, and then the region and zone
                        // tail. Moving a piece changes which part of the SQL it filters.
                        lcSummaryqry += GetText(101435, 101452, 101513, 101606, 101689, 101770, 101855, 101940, 102031, 102122, 102231);
                        lcSummaryqry += GetLedgerUnion(lcMasterqrystgwise, tdStartdate);
                        lcSummaryqry = lcSummaryqry + GetText(104541) + lcBranchfilterstrings;
                        lcSummaryqry = lcSummaryqry + GetText(104556) + lcEnddate + lcFirmfilter + lcSubcorporatecode;
                        // tcMainstring and tcSubstring are appended as given, without
                        // EscapeQuotes.
                        lcSummaryqry = lcSummaryqry + lcSubbranchcode + lcExchangecode + tcMainstring + tcSubstring + lcExchangefilter;
                        lcSummaryqry = lcSummaryqry + lcBranchfilter + lcClientfamilyfilter;
                        lcSummaryqry += GetText(104581, 104670);
                        lcSummaryqry = lcSummaryqry + GetText(10832) + lcWhere_RegionZone + lcZonefilterstrings + lcRegionfilterstrings;
                        lcSummaryqry += GetText(13742, 62447, 14037, 104767);
                        break;
                    // Case 134 adds a client-family fragment and optional exchange and branch
                    // lists. Case 136 adds only the optional exchange list. Both use a longer
                    // header block and do not use lcBranchfilterstrings.
                    case 134:
                    case 136:
                        lcExchangecode = "";
                        lcClientfamilyfilter = "";
                        lcBranchfilter = "";
                        if (Math.Abs(tnAngleselection) == 134)
                        {
                            lcClientfamilyfilter = GetText(104834);
                            if (!string.IsNullOrEmpty(tcExchangecode))
                            {
                                lcExchangecode = " and a.x_exchcode in ('" + EscapeQuotes(tcExchangecode).Replace("|", "','") + "') ";
                            }
                            if (tnEntirebranch == 0)
                            {
                                lcBranchfilter = " and a.x_cocode in ( '" + EscapeQuotes(tcBranchcode).Replace("|", "','") + "') ";
                            }
                        }
                        else if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            lcExchangecode = " and a.x_exchcode in ('" + EscapeQuotes(tcExchangecode).Replace("|", "','") + "') ";
                        }
                        lcSummaryqry += GetText(101435, 101452, 101513, 101606, 101689, 101770, 101855, 101940, 102031, 102122, 102231);
                        lcSummaryqry += GetText(104909, 105012, 105103, 105198, 105293, 105386, 105479, 105566, 105665, 105752, 105875, 105998, 106134,
                            106270, 106406, 106542, 106678, 106832, 106986, 107116, 107246, 107388, 107530, 107660, 107790, 107920);
                        lcSummaryqry += GetLedgerUnion(lcMasterqrystgwise, tdStartdate);
                        lcSummaryqry += GetText(97895, 108050, 108115, 108206, 108305, 108380, 108479, 108570, 108681, 108800, 108905, 109012,
                            109150, 109271, 109346, 109445, 109532, 109619, 109724);
                        // gnFinancialyear is placed between a fragment and fragment 10832 in each
                        // of the repeated blocks that follow.
                        lcSummaryqry = lcSummaryqry + GetText(109823) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(109900, 109975, 110074);
                        lcSummaryqry = lcSummaryqry + GetText(110169) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(110240, 110343, 110458);
                        lcSummaryqry = lcSummaryqry + GetText(110583) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(110668, 110771, 110886);
                        lcSummaryqry = lcSummaryqry + GetText(111020) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(111105, 111216, 111335);
                        lcSummaryqry = lcSummaryqry + GetText(111481) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(111570, 111677);
                        lcSummaryqry = lcSummaryqry + GetText(111815) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(111902, 112060, 112167);
                        lcSummaryqry = lcSummaryqry + GetText(112303) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(112390, 112546, 112661);
                        lcSummaryqry = lcSummaryqry + GetText(112801) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(112892, 113060, 113167);
                        lcSummaryqry = lcSummaryqry + GetText(113307) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(113394, 113554, 113677);
                        lcSummaryqry = lcSummaryqry + GetText(113821) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(113916, 114096, 114207);
                        lcSummaryqry = lcSummaryqry + GetText(114353) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(114442, 114604, 114715);
                        lcSummaryqry = lcSummaryqry + GetText(114855) + loLdcommon.gnFinancialyear + GetText(10832);
                        lcSummaryqry += GetText(114944, 115100, 115232, 115359);
                        lcSummaryqry = lcSummaryqry + GetText(115478) + loLdcommon.gnFinancialyear + GetText(10832);
                        // The shared filter sequence is appended after the financial-year blocks,
                        // in the same order as the ledger-based cases.
                        lcSummaryqry = lcSummaryqry + GetText(104556) + lcEnddate + lcFirmfilter + lcSubcorporatecode;
                        lcSummaryqry = lcSummaryqry + lcSubbranchcode + lcExchangecode + tcMainstring + tcSubstring + lcExchangefilter;
                        lcSummaryqry = lcSummaryqry + lcBranchfilter + lcClientfamilyfilter;
                        lcSummaryqry = lcSummaryqry + GetText(10832) + lcWhere_RegionZone + lcZonefilterstrings + lcRegionfilterstrings;
                        lcSummaryqry += GetText(13742, 62447, 14037, 104767);
                        break;
                    // Case 108 adds the exchange and branch lists whenever they are non-empty. It
                    // ignores tnEntirebranch, and it appends fragment 115577 after the usual
                    // closing fragments.
                    case 108:
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            lcExchangecode = " and a.x_exchcode in ('" + EscapeQuotes(tcExchangecode).Replace("|", "','") + "') ";
                        }
                        if (!string.IsNullOrEmpty(tcBranchcode))
                        {
                            lcBranchfilter = " and a.x_cocode in ('" + EscapeQuotes(tcBranchcode).Replace("|", "','") + "') ";
                        }
                        lcSummaryqry += GetText(101435, 101452, 101513, 101606, 101689, 101770, 101855, 101940, 102031, 102122, 102231);
                        lcSummaryqry += GetLedgerUnion(lcMasterqrystgwise, tdStartdate);
                        lcSummaryqry = lcSummaryqry + GetText(104541) + lcBranchfilterstrings;
                        lcSummaryqry = lcSummaryqry + GetText(104556) + lcEnddate + lcFirmfilter + lcSubcorporatecode;
                        lcSummaryqry = lcSummaryqry + lcSubbranchcode + lcExchangecode + tcMainstring + tcSubstring + lcExchangefilter;
                        lcSummaryqry = lcSummaryqry + lcBranchfilter + lcClientfamilyfilter;
                        lcSummaryqry += GetText(104581, 104670, 115577);
                        lcSummaryqry = lcSummaryqry + GetText(10832) + lcWhere_RegionZone + lcZonefilterstrings + lcRegionfilterstrings;
                        lcSummaryqry += GetText(13742, 62447, 14037, 104767);
                        break;
                    // Case 109 uses the schedule union and fragment 10809 before the date bound.
                    // It has no sub-corporate, branch, zone or region filters, and
                    // lcMainqrystgwise comes near the end.
                    case 109:
                        lcSummaryqry += GetText(115650, 115715);
                        lcSummaryqry += GetScheduleUnion(lcMasterqrystgwise, tdStartdate);
                        lcSummaryqry += GetText(116653);
                        lcSummaryqry = lcSummaryqry + GetText(10809) + lcEnddate + lcFirmfilter + tcMainstring + tcSubstring;
                        lcSummaryqry = lcSummaryqry + lcExchangefilter + lcSubbranchcode + GetText(116748) + lcMainqrystgwise + " ";
                        lcSummaryqry += GetText(16789, 116795, 13742, 116959, 14037, 117006);
                        break;
                    // Case 110 follows the same pattern as 109 with its own header and tail.
                    // lcMainqrystgwise is placed after fragment 117351.
                    case 110:
                        lcSummaryqry += GetText(117063, 117126);
                        lcSummaryqry += GetScheduleUnion(lcMasterqrystgwise, tdStartdate);
                        lcSummaryqry += GetText(117199);
                        lcSummaryqry = lcSummaryqry + GetText(10809) + lcEnddate + lcFirmfilter + tcMainstring;
                        lcSummaryqry = lcSummaryqry + tcSubstring + lcExchangefilter + lcSubbranchcode;
                        lcSummaryqry += GetText(92115, 117266);
                        lcSummaryqry = lcSummaryqry + GetText(117351) + lcMainqrystgwise + " ";
                        lcSummaryqry += GetText(117410, 117431, 117478, 36598, 117478);
                        break;
                    case 116:
                    case 137:
                        // Only the client-family fragment is reset here. lcBranchfilter keeps any
                        // value set in the region block for angle 116, and lcExchangecode stays
                        // empty.
                        lcClientfamilyfilter = "";
                        if (Math.Abs(tnAngleselection) == 116)
                        {
                            lcClientfamilyfilter = GetText(16653);
                        }
                        else
                        {
                            lcClientfamilyfilter = GetText(117525);
                        }
                        lcSummaryqry += GetText(101435, 117671, 117750, 105103, 105198, 105293, 105386);
                        lcSummaryqry += GetLedgerUnion(lcMasterqrystgwise, tdStartdate);
                        lcSummaryqry = lcSummaryqry + GetText(104541) + lcBranchfilterstrings;
                        lcSummaryqry = lcSummaryqry + GetText(104556) + lcEnddate + lcFirmfilter + lcSubcorporatecode;
                        lcSummaryqry = lcSummaryqry + lcSubbranchcode + lcExchangecode + tcMainstring + tcSubstring + lcExchangefilter;
                        // The region and zone lists appear in this condition and again after
                        // fragment 10832 below.
                        lcSummaryqry = lcSummaryqry + lcBranchfilter + lcClientfamilyfilter + lcRegionfilterstrings + lcZonefilterstrings;
                        lcSummaryqry += GetText(104581, 104670);
                        lcSummaryqry = lcSummaryqry + GetText(10832) + lcWhere_RegionZone + lcZonefilterstrings + lcRegionfilterstrings;
                        lcSummaryqry += GetText(13742, 117853, 14037, 117902);
                        break;
                    // These listed angles build no SQL, so the adapter below receives an empty
                    // command text.
                    case 106:
                    case 107:
                    case 111:
                    case 113:
                    case 114:
                    case 115:
                    case 135:
                        break;
                }

                // The adapter is stored on loLdcommon.moDataadapter, so after the call that object
                // still refers to this query.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSummaryqry, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);
                loLdcommon.gcErrormessage = "reg assessment done , Rows Retireved Count :" + loDatatable.Rows.Count;
                // The connection is closed after the fill, so the next caller must reopen it.
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                return loDatatable;
            }
            catch (Exception loex)
            {
                // lnlineno stays 0 unless the stack trace contains ".cs:line N" or ".vb:line N"
                // after its first character. In that case the first "line N" number found is
                // taken, and Val converts its leading digits.
                int lnlineno = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(loex.StackTrace, @"((.cs|.vb):line (?<l>\d*))"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(loex.StackTrace, @"((.cs|.vb):line (?<l>\d*))").Index > 0)
                    {
                        lnlineno = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loex.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }
                // The error text combines the exception message, the method name and the line
                // number found, or 0 when none was found.
                loLdcommon.gcErrormessage = "Error Msg: " + loex.Message + " In." + MethodBase.GetCurrentMethod().Name + "In File line no.:" + lnlineno;
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // The query text built up to the failure point is logged with the error, so a
                // partly built query shows how far assembly got.
                loLdcommon.WriteToErrorLog("MethodName", loex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSummaryqry);
                return null;
            }
        }

        /// <summary>
        /// Builds the inner part shared by cases 103–105, 108, 112, 125, 116, 134, 136 and 137. It
        /// splices the master fragment and the start date into six places, each time closed by
        /// fragment 99452, using three different lead-in fragment pairs.
        /// </summary>
        private static string GetLedgerUnion(string lcMasterqrystgwise, DateTime tdStartdate)
        {
            // Uses the same invariant dd/MMM/yyyy format as the main method, so every date in the
            // SQL matches one Oracle mask.
            string lcStartdate = tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            string lcQry = "";
            lcQry += GetText(88483, 102348);
            lcQry = lcQry + GetText(102395) + lcMasterqrystgwise + GetText(102504);
            lcQry = lcQry + GetText(102515) + lcStartdate + GetText(99452);
            lcQry += GetText(102618, 102731, 102784, 102847, 102910);
            lcQry = lcQry + GetText(102395) + lcMasterqrystgwise + GetText(102504);
            lcQry = lcQry + GetText(102515) + lcStartdate + GetText(99452);
            lcQry += GetText(102618, 102731, 102784, 102957, 63009, 86695, 103004, 88483, 102348);
            lcQry = lcQry + GetText(102395) + lcMasterqrystgwise + GetText(102504);
            lcQry = lcQry + GetText(102515) + lcStartdate + GetText(99452);
            lcQry += GetText(102618, 102731, 102784, 103047, 103110);
            lcQry = lcQry + GetText(103165) + lcMasterqrystgwise + GetText(102504);
            lcQry = lcQry + GetText(103282) + lcStartdate + GetText(99452);
            lcQry += GetText(69163, 68713, 103393, 103464, 63009, 86695, 103521, 103564);
            lcQry = lcQry + GetText(103595) + lcMasterqrystgwise + GetText(20409);
            lcQry = lcQry + GetText(103690) + lcStartdate + GetText(99452);
            lcQry += GetText(103779, 69018, 69055, 103846, 103564);
            lcQry = lcQry + GetText(103595) + lcMasterqrystgwise + GetText(20409);
            lcQry = lcQry + GetText(103690) + lcStartdate + GetText(99452);
            lcQry += GetText(103901, 69018, 69055, 103968, 88483, 104025, 104138, 63009, 86695, 104237, 88483, 104284, 104397, 63009, 86695, 104496);
            return lcQry;
        }

        /// <summary>
        /// Builds the inner part used by cases 109 and 110, splicing the master fragment and the
        /// start date into four places with two lead-in fragment pairs.
        /// </summary>
        private static string GetScheduleUnion(string lcMasterqrystgwise, DateTime tdStartdate)
        {
            string lcStartdate = tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            string lcQry = "";
            lcQry += GetText(97427);
            lcQry = lcQry + GetText(115810) + lcMasterqrystgwise + GetText(102504);
            lcQry = lcQry + GetText(115905) + lcStartdate + GetText(99452);
            lcQry += GetText(115994, 68262, 68301, 116063, 97427);
            lcQry = lcQry + GetText(115810) + lcMasterqrystgwise + GetText(102504);
            lcQry = lcQry + GetText(115905) + lcStartdate + GetText(99452);
            lcQry += GetText(116118, 68262, 68301, 116187, 97427);
            lcQry = lcQry + GetText(116242) + lcMasterqrystgwise + GetText(20409);
            lcQry = lcQry + GetText(116339) + lcStartdate + GetText(99452);
            lcQry += GetText(115994, 68262, 68301, 116430, 97427);
            lcQry = lcQry + GetText(116242) + lcMasterqrystgwise + GetText(20409);
            lcQry = lcQry + GetText(116339) + lcStartdate + GetText(99452);
            lcQry += GetText(116118, 68262, 68301, 116487, 116548);
            return lcQry;
        }

        /// <summary>
        /// Joins the StringTable entries in argument order. With no ids it returns an empty string.
        /// </summary>
        private static string GetText(params int[] laIds)
        {
            StringBuilder loText = new StringBuilder();
            foreach (int lnId in laIds)
            {
                loText.Append(Resources.StringTable.Get(lnId));
            }
            return loText.ToString();
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its SQL string literal, so a'b becomes
        /// a''b. A null value comes back as null, and callers that then call Replace on it throw.
        /// </summary>
        private static string EscapeQuotes(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
