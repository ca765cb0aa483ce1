/*
 * Builds one Oracle query of debit and credit figures for a period end and the next settlement
 * days, runs it on the caller's connection and returns the filled DataTable. Filter fragments are
 * built first, some as bind parameters collected through BuildInList. The SELECT is then assembled
 * from StringTable fragments, and only when the absolute angle selection is 1 or 3. Status text
 * goes back through loLdcommon.gcErrormessage. The method returns null on a closed connection, a
 * 32-bit process on a 64-bit OS, an empty result or an exception, and closes the connection on
 * every exit after the first check.
 */
using System;
using System.Data;
using Ldcommon;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Linq.Expressions;
using Oracle.DataAccess.Client;
using Resources;

namespace financialsummary
{
    public partial class finadetails
    {
        /// <summary>
        /// The absolute value of tnAngleselection picks the query shape, and its raw value later
        /// picks between two exchange fragments. The zone, region, branch and exchange flags mean
        /// "restrict" when zero. tcMainstring and tcSubstring are appended to the WHERE text
        /// exactly as the caller passes them.
        /// </summary>
        public DataTable getCurrentandfuturedrcr(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, DateTime tdLastdate, int tnIgnoreexchange, string tcSegmentselection, string tcFirmfilter, string tcProductfilter, int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, int tnEntireexchange, string tcExchangecode, ldclasslibrary loLdcommon)
        {
            // This table is filled in place by the adapter. Every failure path replaces it with
            // null, so callers must check for null before reading rows.
            DataTable sreturnTable = new DataTable();
            // Starts empty because the catch block logs this text. A failure before assembly
            // therefore logs an empty statement.
            string strselect = string.Empty;
            string strbaseselect;
            string strfirmfilter;
            string strconfirmfilter;
            string strsubbranchho;
            string strsubbranchcode;
            string strnext = string.Empty;
            string strsegmentselection;
            DateTime nextday;
            DateTime nextbusinessday1;
            DateTime nextbusinessday2;
            DateTime nextbusinessday3;
            string strzonefilter;
            string strregionfilter;
            string strbranchfilter;
            string strexchangefilter;
            // Holds a line number parsed from the exception stack trace. It stays 0 when none can
            // be parsed.
            int lnError = 0;
            // Collects the bind parameters BuildInList creates for the firm, product, zone,
            // region, branch and exchange lists. They are attached to the command only after the
            // SQL text is complete.
            System.Collections.Generic.List<OracleParameter> loParameters = new System.Collections.Generic.List<OracleParameter>();

            try
            {
                #region Open connection
                // The method never opens the connection itself. The caller must hand over an open
                // gcConn, and this first exit has nothing to close.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "SQL Connection failed";
                    sreturnTable = null;
                    return sreturnTable;

                }
                #endregion

                #region check returnvalue for 64bit
                // A 32-bit process on a 64-bit OS is refused before any SQL is built. The
                // connection is closed so it is not left open for the caller.
                if ((Environment.Is64BitOperatingSystem == true) && (Environment.Is64BitProcess == false))
                {
                    loLdcommon.gcErrormessage = "Please change the 64 bit platform of application pool and restart the IIS.";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    sreturnTable = null;
                    return sreturnTable;
                }
                #endregion
                else
                {
                    #region Initial declaration
                    strfirmfilter = string.Empty;
                    strconfirmfilter = string.Empty;
                    strsubbranchho = string.Empty;
                    strsubbranchcode = string.Empty;
                    // The invariant culture fixes the month part as a three-letter English
                    // abbreviation, as in dd/MMM/yyyy, whatever the thread culture is. The text is
                    // embedded directly inside to_date.
                    strbaseselect = " select invoicetype,dlvryexpdate,contractrate,duedatefinancial, " + "to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                    // tdLastdate is formatted here before it is shifted one day forward below. The
                    // base select therefore carries the unshifted last date, while the settlement
                    // list uses the shifted one.
                    strbaseselect = strbaseselect + StringTable.Get(45316) + tdLastdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                    strnext = string.Empty;
                    strsegmentselection = string.Empty;
                    // The caller separates entries with "||". Each "||" is turned into "~" before
                    // BuildInList produces the IN list and adds its parameters under the pfirm
                    // prefix.
                    if (!string.IsNullOrEmpty(tcFirmfilter))
                    {
                        strfirmfilter = " and firmname in (" + BuildInList(tcFirmfilter.Replace("||", "~"), "pfirm", loParameters) + ") ";
                    }
                    if (!string.IsNullOrEmpty(tcProductfilter))
                    {
                        // The product restriction is appended to strfirmfilter, so both travel as
                        // one fragment into the final WHERE text.
                        strfirmfilter = strfirmfilter + "  and productalias in (" + BuildInList(tcProductfilter.Replace("||", "~"), "pproduct", loParameters) + ") ";
                    }

                    #region Subbranches filter
                    strconfirmfilter = string.Empty;
                    // Branch-level restrictions apply only when gcBranchid starts with "A" and is
                    // not exactly "A0". An empty gcBranchid makes Substring throw, which lands in
                    // the catch block.
                    if (loLdcommon.gcBranchid.Substring(0, 1) == "A")
                    {
                        if (loLdcommon.gcBranchid != "A0")
                        {
                            if (loLdcommon.gnSubho == 1)
                            {
                                int count = 1;
                                strsubbranchho = " And (";
                                // Each entry adds "branchhocd='x' or ". If the next entry is
                                // non-blank, fragment 1477 follows and the loop continues. If the
                                // next entry is blank, or this is the last entry, " 1=-1)" closes
                                // the group, and a blank entry also stops the loop. The
                                // always-false 1=-1 absorbs the trailing "or" without changing the
                                // result. For entries {"H1","H2",""} the text becomes " And (
                                // branchhocd='H1' or " + fragment 1477 + " branchhocd='H2' or
                                // 1=-1)".
                                for (count = 0; count <= loLdcommon.gaSubbranchho.Length - 1; count++)
                                {
                                    strsubbranchho = strsubbranchho + " branchhocd=" + "'" + loLdcommon.gaSubbranchho[count] + "' or ";
                                    if (count + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchho[count + 1].Trim() != string.Empty)
                                        {
                                            strsubbranchho += StringTable.Get(1477);
                                            continue;
                                        }
                                        else
                                        {
                                            strsubbranchho += " 1=-1)";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        strsubbranchho += " 1=-1)";
                                    }
                                }

                                // The list restriction is added only if at least one of these
                                // eight flags is 1. Inside the loop, the first set flag in a
                                // different order picks the column: family, subfamily, dealer,
                                // current dealer, cross dealer, team leader, introducer. The final
                                // else is therefore reached only for the relationship flag.
                                if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 ||
                                    loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1
                                    || loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                                {
                                    count = 0;
                                    // Uses += on a string that is still empty, so the group opens
                                    // the same way as the branch-head group.
                                    strsubbranchcode += " And (";

                                    for (count = 0; count <= loLdcommon.gaSubbranchcode.Length - 1; count++)
                                    {
                                        if (loLdcommon.gnFamilyfilter == 1)
                                        {
                                            strsubbranchcode = strsubbranchcode + " introducercode=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else if (loLdcommon.gnSubFamilyfilter == 1)
                                        {
                                            strsubbranchcode = strsubbranchcode + " acctcodealias=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else if (loLdcommon.gnDealerfilter == 1)
                                        {
                                            strsubbranchcode = strsubbranchcode + " dealercode=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else if (loLdcommon.gnCurDealerfilter == 1)
                                        {
                                            strsubbranchcode = strsubbranchcode + " dealervalue=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else if (loLdcommon.gnCrossdealerfilter == 1)
                                        {
                                            // In cross-dealer mode each code may match either
                                            // dealercode or curaccname, so one entry adds two
                                            // alternatives to the OR group.
                                            strsubbranchcode = strsubbranchcode + " dealercode=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or curaccname='" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else if (loLdcommon.gnTeamleaderfilter == 1)
                                        {

                                            strsubbranchcode = strsubbranchcode + " leadercode=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else if (loLdcommon.gnIntroducerfilter == 1)
                                        {
                                            strsubbranchcode = strsubbranchcode + " salescode=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        else
                                        {
                                            strsubbranchcode = strsubbranchcode + " relcatcode=" + "'" + loLdcommon.gaSubbranchcode[count] + "' or ";
                                        }
                                        // Closes the group with the same scheme as the branch-head
                                        // loop: fragment 1477 between entries, and " 1=-1)" at a
                                        // blank entry or at the end.
                                        if (count + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                        {
                                            if (loLdcommon.gaSubbranchcode[count + 1].Trim() != string.Empty)
                                            {
                                                strsubbranchcode += StringTable.Get(1477);
                                                continue;
                                            }
                                            else
                                            {
                                                strsubbranchcode += " 1=-1)";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            strsubbranchcode += " 1=-1)";
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Without sub-branch heads, the user is limited to the single
                                // branch code held in gcBranchcode.
                                strsubbranchho = " and branchcd=" + "'" + loLdcommon.gcBranchcode + "'";
                            }
                        }
                    }
                    #endregion

                    strsegmentselection = string.Empty;
                    // The match is exact and case-sensitive. Any value other than "FO" or "COM",
                    // including null, leaves no segment restriction.
                    switch (tcSegmentselection)
                    {
                        case "FO":
                            strsegmentselection = " and exchangecode in ('NM1','BSX') and category='F' and seg = 'I' ";
                            break;
                        case "COM":
                            strsegmentselection = " and ((exchangecode in ('NM','MX','NSE','BSE') or category='C') and seg= 'E' )";
                            break;
                    }

                    // Angle 3 or -3 adds one more fragment to the segment text, whatever segment
                    // was chosen.
                    if (Math.Abs(tnAngleselection) == 3)
                    {
                        strsegmentselection += StringTable.Get(99242);
                    }
                    #endregion

                    #region Specifying variable date values
                    // Both dates move one day forward, and the end date then rolls past a weekend.
                    // If the period ends on a Thursday, tdEnddate becomes Friday. If it ends on a
                    // Friday, tdEnddate becomes Saturday and then Monday.
                    tdEnddate = tdEnddate.AddDays(1.00);
                    tdLastdate = tdLastdate.AddDays(1.00);

                    // DayOfWeek names are the English enum names regardless of culture, so these
                    // string comparisons behave the same on any server locale.
                    if (tdEnddate.DayOfWeek.ToString().ToUpper() == "SATURDAY" || tdEnddate.DayOfWeek.ToString().ToUpper() == "SUNDAY")
                    {
                        while (tdEnddate.DayOfWeek.ToString().ToUpper() == "SATURDAY" || tdEnddate.DayOfWeek.ToString().ToUpper() == "SUNDAY")
                        {
                            tdEnddate = tdEnddate.AddDays(1.00);
                        }
                    }

                    // Dateadd(DD,1,'&lcperiodenddate') 
                    nextday = tdEnddate.AddDays(1.00);

                    // Each following settlement day is one day after the previous one, skipping
                    // Saturday and Sunday only, since there is no holiday calendar. With tdEnddate
                    // on Friday, nextday is Saturday, which rolls to Monday.
                    while (nextday.DayOfWeek.ToString().ToUpper() == "SATURDAY" || nextday.DayOfWeek.ToString().ToUpper() == "SUNDAY")
                    {
                        nextday = nextday.AddDays(1.00);
                    }

                    // First business day after the adjusted end date. Continuing the Friday
                    // example, Monday here gives Tuesday and Wednesday for the next two days.
                    nextbusinessday1 = nextday;
                    // Dateadd(DD,2,'&lcperiodenddate') 
                    nextday = nextday.AddDays(1.00);

                    while (nextday.DayOfWeek.ToString().ToUpper() == "SATURDAY" || nextday.DayOfWeek.ToString().ToUpper() == "SUNDAY")
                    {
                        nextday = nextday.AddDays(1.00);
                    }
                    // Second following business day, counted from nextbusinessday1 rather than
                    // from the end date.
                    nextbusinessday2 = nextday;

                    // Dateadd(DD,3,'&lcperiodenddate') 
                    nextday = nextday.AddDays(1.00);

                    while (nextday.DayOfWeek.ToString().ToUpper() == "SATURDAY" || nextday.DayOfWeek.ToString().ToUpper() == "SUNDAY")
                    {
                        nextday = nextday.AddDays(1.00);
                    }
                    // Third following business day. Together with tdEnddate and tdLastdate it
                    // fills the five settlement dates used below.
                    nextbusinessday3 = nextday;
                    #endregion

                    #region Zone filter
                    //<Zone filter>
                    strzonefilter = string.Empty;
                    strregionfilter = string.Empty;
                    strbranchfilter = string.Empty;
                    strexchangefilter = string.Empty;

                    // Only a zero flag restricts. tcZonefilter must then be non-null, otherwise
                    // Replace throws and the catch block returns null.
                    if (tnEntirezone == 0)
                    {
                        strzonefilter = " and zonecd in (" + BuildInList(tcZonefilter.Replace("||", "~"), "pzone", loParameters) + ") ";
                    }
                    //</Zone filter>

                    //<Region filter>
                    if (tnEntireregion == 0)
                    {
                        // Same rule as the zone filter, with parameters under the pregion prefix.
                        strregionfilter = " and regioncd in (" + BuildInList(tcRegionfilter.Replace("||", "~"), "pregion", loParameters) + ") ";
                    }
                    // </Region filter>

                    //<Branchfilter>
                    if (tnEntirebranch == 0)
                    {
                        // Same rule again for branches, with pbranch parameters. This is
                        // independent of the branch-head restriction built above.
                        strbranchfilter = " and branchcd in (" + BuildInList(tcBranchfilter.Replace("||", "~"), "pbranch", loParameters) + ") ";

                    }
                    //</Branch filter>

                    //<Exchge filter>
                    if (tnEntireexchange == 0)
                    {
                        // Restricts exchange codes with pexch parameters. The fragment is placed
                        // after the angle-dependent fragment below.
                        strexchangefilter = " and exchangecode in (" + BuildInList(tcExchangecode.Replace("||", "~"), "pexch", loParameters) + ") ";
                    }
                    // </Exchge filter>
                    #endregion

                    strnext = StringTable.Get(10832);
                    // Only 1 and 3, or their negatives, build a query. For any other value
                    // strselect stays empty and is still passed to the adapter.
                    switch (Math.Abs(tnAngleselection))
                    {
                        case 1:
                        case 3:
                            // strnext holds the same fragment 10832 that separates parts
                            // throughout this query, so it is added twice in a row here.
                            strselect = strselect + StringTable.Get(38303) + strnext + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(47522) + StringTable.Get(47595) + StringTable.Get(47678) + StringTable.Get(47763) + StringTable.Get(47846) + StringTable.Get(47933);
                            strselect = strselect + StringTable.Get(48020) + StringTable.Get(48113) + StringTable.Get(48206) + StringTable.Get(48317) + StringTable.Get(48436) + StringTable.Get(48529);
                            strselect = strselect + StringTable.Get(48626) + StringTable.Get(48723) + StringTable.Get(48818) + StringTable.Get(48913) + StringTable.Get(49002) + StringTable.Get(49103);
                            strselect = strselect + StringTable.Get(49192) + StringTable.Get(49317) + StringTable.Get(49442) + StringTable.Get(49580) + StringTable.Get(49718) + StringTable.Get(49856);
                            strselect = strselect + StringTable.Get(49994) + StringTable.Get(50132) + StringTable.Get(50288) + StringTable.Get(50444) + StringTable.Get(50576) + StringTable.Get(50708);
                            strselect = strselect + StringTable.Get(50852) + StringTable.Get(50996) + StringTable.Get(51128) + StringTable.Get(51260) + StringTable.Get(51392);
                            strselect = strselect + StringTable.Get(2617) + StringTable.Get(51524);

                            // Two settlement groups per business day, each with a regular and a closing part
                            DateTime[] settlementdates = { tdEnddate, nextbusinessday1, nextbusinessday2, nextbusinessday3, tdLastdate };
                            // There are ten entries: five dates times two groups. They are indexed
                            // by dateindex * 2 + groupindex, so the index runs from 0 to 9. For
                            // example, nextbusinessday3 (dateindex 3) in group 1 gives index 7,
                            // which is fragment 99864.
                            int[] closingparts = { 99495, 99542, 99589, 99644, 99699, 99754, 99809, 99864, 99919, 99972 };
                            for (int dateindex = 0; dateindex < settlementdates.Length; dateindex++)
                            {
                                // Every block for one date shares this date prefix. The two groups
                                // below differ only in their opening fragment and their closing
                                // part.
                                string strdatepart = StringTable.Get(99347) + settlementdates[dateindex].ToString("dd/MMM/yyyy") + StringTable.Get(99452);
                                for (int groupindex = 0; groupindex < 2; groupindex++)
                                {
                                    // Group 0 opens with fragment 51677 and group 1 with 52163.
                                    // Both share fragments 51792 and 51847.
                                    string strgrouppart = strdatepart + StringTable.Get(groupindex == 0 ? 51677 : 52163) + StringTable.Get(51792) + StringTable.Get(51847);
                                    int closingindex = dateindex * 2 + groupindex;
                                    strselect = strselect + strgrouppart + StringTable.Get(51906) + StringTable.Get(51969);
                                    // Each group prefix is written twice, first with 51906 and
                                    // 51969, then with 52018, 3234, 52067 and this group's closing
                                    // part.
                                    strselect = strselect + strgrouppart + StringTable.Get(52018) + StringTable.Get(3234) + StringTable.Get(52067) + StringTable.Get(closingparts[closingindex]);
                                    // The separator (2617 plus 51524) goes after every block
                                    // except the tenth, so the list has no trailing separator.
                                    if (closingindex < closingparts.Length - 1)
                                    {
                                        strselect = strselect + StringTable.Get(2617) + StringTable.Get(51524);
                                    }
                                }
                            }

                            // The fixed tail that follows the settlement blocks.
                            strselect = strselect + StringTable.Get(54337) + StringTable.Get(54376) + StringTable.Get(54437) + StringTable.Get(54532) + StringTable.Get(54619) + StringTable.Get(54680) + StringTable.Get(54775) + StringTable.Get(54870);
                            strselect = strselect + StringTable.Get(54967) + StringTable.Get(55082) + StringTable.Get(55183) + StringTable.Get(55276) + StringTable.Get(55410) + StringTable.Get(55527) + StringTable.Get(55650) + StringTable.Get(55777);
                            // gnFinancialyear is concatenated as its numeric text. This happens in
                            // fourteen places below, each followed by separator 10832.
                            strselect = strselect + StringTable.Get(55900) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(55997) + StringTable.Get(56100) + StringTable.Get(56227) + StringTable.Get(56354);
                            strselect = strselect + StringTable.Get(56473) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(56572) + StringTable.Get(56643) + StringTable.Get(56738) + StringTable.Get(56821) + StringTable.Get(56904) + StringTable.Get(57005);
                            strselect = strselect + StringTable.Get(57100) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(57173) + StringTable.Get(57244) + StringTable.Get(57339);
                            strselect = strselect + StringTable.Get(57430) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(57497) + StringTable.Get(57596) + StringTable.Get(57707);
                            strselect = strselect + StringTable.Get(57828) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(57909) + StringTable.Get(58008) + StringTable.Get(58119);
                            strselect = strselect + StringTable.Get(58249) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(58330) + StringTable.Get(58437) + StringTable.Get(58552);
                            strselect = strselect + StringTable.Get(58694) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(58779) + StringTable.Get(58882);
                            strselect = strselect + StringTable.Get(59016) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(59099) + StringTable.Get(59253) + StringTable.Get(59356);
                            strselect = strselect + StringTable.Get(59488) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(59571) + StringTable.Get(59723) + StringTable.Get(59834);
                            strselect = strselect + StringTable.Get(59970) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(60057) + StringTable.Get(60221) + StringTable.Get(60324);
                            strselect = strselect + StringTable.Get(60460) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(60543) + StringTable.Get(60699) + StringTable.Get(60818);
                            strselect = strselect + StringTable.Get(60958) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(61049) + StringTable.Get(61225) + StringTable.Get(61332);
                            strselect = strselect + StringTable.Get(61474) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(61559) + StringTable.Get(61717) + StringTable.Get(61824);
                            strselect = strselect + StringTable.Get(61960) + loLdcommon.gnFinancialyear + StringTable.Get(10832);
                            strselect = strselect + StringTable.Get(62045);

                            // The base select, with both formatted dates, is added here. The
                            // firm/product, branch-head, branch-code and segment restrictions
                            // follow it in that order.
                            strselect = strselect + StringTable.Get(71710) + strbaseselect;
                            strselect = strselect + strfirmfilter + strsubbranchho + strsubbranchcode + strsegmentselection;
                            // The caller's main and sub strings go in verbatim, followed by
                            // strconfirmfilter.
                            strselect = strselect + StringTable.Get(10832) + tcMainstring + tcSubstring + strconfirmfilter;
                            // The raw value decides here. Exactly 1 takes fragment 16653, while
                            // -1, 3 and -3 take fragment 100023. The exchange restriction follows
                            // either one.
                            if (tnAngleselection == 1)
                            {
                                strselect = strselect + StringTable.Get(16653) + strexchangefilter;
                            }
                            else
                            {
                                strselect = strselect + StringTable.Get(100023) + strexchangefilter;
                            }
                            // Zone, region and branch restrictions each follow separator 10832. An
                            // empty filter leaves just the separator.
                            strselect = strselect + StringTable.Get(10832) + strzonefilter + StringTable.Get(10832) + strregionfilter + StringTable.Get(10832) + strbranchfilter;
                            strselect = strselect + StringTable.Get(13742) + StringTable.Get(62447) + StringTable.Get(14037) + StringTable.Get(63184);
                            break;
                    }

                    // The adapter is stored on the shared loLdcommon object, so each call replaces
                    // the one from the previous call.
                    loLdcommon.moDataadapter = new OracleDataAdapter(strselect, loLdcommon.gcConn);
                    // BindByName matches the collected parameters to placeholders by name. Their
                    // order in loParameters then does not have to follow their order in the SQL
                    // text.
                    loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                    foreach (OracleParameter loParameter in loParameters)
                    {
                        loLdcommon.moDataadapter.SelectCommand.Parameters.Add(loParameter);
                    }
                    // This runs on the connection the caller opened. Any database error goes to
                    // the catch block.
                    loLdcommon.moDataadapter.Fill(sreturnTable);
                    // An empty result counts as a failure for the caller: null is returned and the
                    // message says nothing matched.
                    if (sreturnTable.Rows.Count == 0)
                    {
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();

                        }
                        loLdcommon.gcErrormessage = "No records found for the selected criteria";
                        sreturnTable = null;
                        return sreturnTable;
                    }
                    else
                    {
                        // Reports the row count to the caller, for example "Records Found 42" for
                        // 42 rows.
                        loLdcommon.gcErrormessage = "Records Found" + " " + sreturnTable.Rows.Count.ToString();
                    }
                    // The success path also closes the shared connection, so the caller must
                    // reopen it before the next call.
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();

                    }
                    return sreturnTable;
                }
            }

            #region Catch block 
            catch (Exception excep)
            {
                lnError = 0;
                // A line number is pulled out only when the stack trace contains "415" followed by
                // a word character, at a position other than the very start. Val turns the digits
                // after "line " into the number, and an empty match gives 0.
                if (Regex.IsMatch(excep.StackTrace, @"415\w"))
                {
                    if (Regex.Match(excep.StackTrace, @"415\w").Index > 0)
                    {
                        lnError = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(excep.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }
                // The method name comes from reflection, so the message names this method even
                // when it is called from elsewhere.
                loLdcommon.gcErrormessage = "Message: " + excep.Message + Environment.NewLine + " Failed in Method:" + MethodBase.GetCurrentMethod().Name + "Line no:" + lnError;
                // Logs the stack trace, the message, the raw firm filter, the user id and whatever
                // SQL text had been built before the failure.
                loLdcommon.WriteToErrorLog("PHP_Related", excep.StackTrace, loLdcommon.gcErrormessage, tcFirmfilter, loLdcommon.gcUserid, strselect);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Setting null here makes the final return report the failure the same way as the
                // other exits.
                sreturnTable = null;
            }
            #endregion
            return sreturnTable;
        }
    }
}
