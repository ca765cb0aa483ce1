/*
 * Builds one Oracle query from fixed StringTable fragments plus the caller's filters, runs it on
 * the shared connection in loLdcommon, and returns the rows as a DataTable, or null on failure.
 * getFinGroupsummary first requires gcConn to be already open and refuses a 32-bit process on a
 * 64-bit operating system. It then derives a territory filter from the logged-in user's branch id
 * and sub-branch arrays, and zone, region and branch filters from the caller's flags.
 * tnAngleselection picks one of four fragment sequences, each splicing firm, exchange, group,
 * date-range and location filters in at fixed points. Status or error text is left in
 * loLdcommon.gcErrormessage.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Oracle.DataAccess.Client;
using System.Data;
using Microsoft.VisualBasic;
using Ldcommon;
using Resources;

namespace financialsummary
{
    public partial class finadetails
    {
        /// <summary>
        /// Returns the summary rows for the chosen angle, or null when gcConn is not open, the
        /// bitness check fails, or anything throws. tnEntirezone, tnEntireregion and tnEntirebranch
        /// turn their code filter on only when equal to 0. tnIgnorefirmnumber equal to 0 filters on
        /// the logged-in firm number; any other value filters on tcFirmfilter instead. An empty or
        /// null tcExchangecode or tcGroupfilter adds nothing. A null tcZonefilter, tcRegionfilter,
        /// tcBranchcode or tcFirmfilter whose flag selects it throws, and the method returns null.
        /// </summary>
        public DataTable getFinGroupsummary(DateTime tdStartdate,
                DateTime tdEnddate,
                int tnIgnorefirmnumber,
                int tnAngleselection,
                int tnDatasessionid,
                string tcBackend,
                string tcDbfalias,
                String tcGroupfilter,
                String tcSubstring,
                int tnEntireexchange,
                String tcExchangecode,
                int tnEntirebranch,
                String tcBranchcode,
                String tcFirmfilter,
                int tnEntirezone,
                String tcZonefilter,
                int tnEntireregion,
                String tcRegionfilter,
                ldclasslibrary loLdcommon)
        {
            // This is initialised at declaration, outside the try, because the catch block passes
            // cQueryclient to WriteToErrorLog, and C# requires it to be definitely assigned there.
            // On an early failure the log therefore receives either an empty string or the partial
            // text built so far.
            string cQueryclient = string.Empty;
            string cQuerytrades, cFirmfilter, cBranchfilterTrx;
            int n_AutoIncr;
            string cFirmfilter_Zone, cFirmfilter_Region, cFirmfilter_Branch;
            // The result table is only created after all filters are built. Every early return and
            // every failure therefore yields null, never an empty table, and callers must test for
            // null before reading rows.
            DataTable loDs;

            try
            {
                // The method never opens gcConn itself, so the caller must open it first. When it
                // is closed, only the message is set and null is returned. The connection is left
                // as it is.
                if (!(loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    // gcErrormessage is the only channel that tells the caller why null came back.
                    // Each exit path below overwrites it with its own text.
                    loLdcommon.gcErrormessage = "Unable to connect to TaxProc database";
                    return null;
                }

                // On a 64-bit operating system, a process that is not itself 64-bit is refused
                // before any query text is built. On a 32-bit operating system the whole check is
                // skipped and execution continues.
                if ((Environment.Is64BitOperatingSystem))
                {         //x64 operating system

                    if (!Environment.Is64BitProcess)
                    {
                        //if operating system is x64  and process is x32 or Any CPU
                        loLdcommon.gcErrormessage = "Op sys x64, Process not x64 ";

                        // The connection is closed before this early return so the refused call
                        // does not leave the caller holding an open connection. This matches the
                        // success and catch paths, which also close it.
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Every filter piece starts as an empty string. A filter whose condition is not
                // met then contributes nothing when all pieces are concatenated into the query
                // further down.
                cQuerytrades = string.Empty;
                cFirmfilter = string.Empty;
                cBranchfilterTrx = string.Empty;
                cFirmfilter_Zone = string.Empty;
                cFirmfilter_Region = string.Empty;
                cFirmfilter_Branch = string.Empty;
                // n_AutoIncr is the index for both sub-branch loops below. Each loop resets it
                // before use, so its value between the two loops does not matter.
                n_AutoIncr = 0;

                //Setting the filter
                cBranchfilterTrx = "";
                // The territory filter is built only for branch ids starting with 9, other than
                // 9999. For example, 9001 gets a filter, while 9999 and 1001 leave
                // cBranchfilterTrx empty, so no territory restriction is added. An empty
                // gcBranchid makes Substring throw, which lands in the catch and returns null.
                if ((((loLdcommon.gcBranchid.Substring(0, 1) == "9") && (loLdcommon.gcBranchid != "9999"))))
                {
                    //if user is not an admin employee
                    if (loLdcommon.gnSubho == 1)
                    {
                        // With gnSubho equal to 1, the filter lists the entries of gaSubbranchho.
                        // Otherwise the else branch restricts STARTTERRITORY_ID to the user's
                        // single gcBranchcode.
                        n_AutoIncr = 0;
                        cBranchfilterTrx = "AND (trx.STARTTERRITORY_ID IN (" + Constants.vbNewLine;
                        // Each entry is appended as a single quote, the code and fragment 1472,
                        // and then the next entry is checked. Example {"A","B"," "}: index 0
                        // appends 'A plus 1472 and sees B, so it goes on. Index 1 appends 'B plus
                        // 1472, sees the blank third entry, appends 1486 and stops. With no blank
                        // entry, the loop ends after the last element and 1486 is never appended.
                        // A null next entry throws on Trim.
                        for (n_AutoIncr = 0; n_AutoIncr <= loLdcommon.gaSubbranchho.Length - 1; n_AutoIncr++)
                        {
                            // The lookahead below compares index+1 with Length-1, so the last
                            // element never checks beyond the array. An array of length 1 appends
                            // one entry and exits without fragment 1486.
                            cBranchfilterTrx = cBranchfilterTrx + ("'" + loLdcommon.gaSubbranchho[n_AutoIncr] + StringTable.Get(1472));
                            if ((n_AutoIncr + 1) <= (loLdcommon.gaSubbranchho.Length - 1))
                            {
                                if (loLdcommon.gaSubbranchho[n_AutoIncr + 1].Trim() != string.Empty)
                                {
                                    // Appending an empty string leaves the text unchanged. A
                                    // non-empty next entry simply lets the loop continue to it.
                                    cBranchfilterTrx = cBranchfilterTrx + "";
                                }
                                else
                                {
                                    // The first blank entry ends the list. Any entries after it
                                    // are never appended, even if they are non-empty.
                                    cBranchfilterTrx = cBranchfilterTrx + StringTable.Get(1486);
                                    break;
                                }
                            }
                        }

                        // With gnClientfilter equal to 1, the list just built from gaSubbranchho
                        // is discarded and cBranchfilterTrx is rebuilt from gaSubbranchclient.
                        // When both flags are set, the client list is the one that reaches the
                        // query.
                        if (loLdcommon.gnClientfilter == 1)
                        {
                            // The prefix is reassigned here, not appended to, which is what drops
                            // the earlier gaSubbranchho list.
                            n_AutoIncr = 0;
                            cBranchfilterTrx = "AND (trx.STARTTERRITORY_ID IN (" + Constants.vbNewLine;
                            for (n_AutoIncr = 0; n_AutoIncr <= loLdcommon.gaSubbranchclient.Length - 1; n_AutoIncr++)
                            {
                                // Unlike the loop above, each client entry is prefixed with
                                // fragment 100328 rather than a literal single quote. The
                                // lookahead and the stop with fragment 1486 on a blank next entry
                                // work the same way.
                                cBranchfilterTrx = cBranchfilterTrx + (StringTable.Get(100328) + loLdcommon.gaSubbranchclient[n_AutoIncr] + StringTable.Get(1472));
                                if ((n_AutoIncr + 1) <= (loLdcommon.gaSubbranchclient.Length - 1))
                                {
                                    if (loLdcommon.gaSubbranchclient[n_AutoIncr + 1].Trim() != string.Empty)
                                    {
                                        cBranchfilterTrx = cBranchfilterTrx + "";
                                    }
                                    else
                                    {
                                        // As in the first loop, a blank entry closes the list with
                                        // fragment 1486 and ends the loop early.
                                        cBranchfilterTrx = cBranchfilterTrx + StringTable.Get(1486);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without sub-branch access, the condition compares STARTTERRITORY_ID with
                        // the user's own gcBranchcode. The code is preceded by a single quote and
                        // followed by fragment 1472, the same tail each list entry gets above.
                        cBranchfilterTrx = "AND (trx.STARTTERRITORY_ID = " + "'" + loLdcommon.gcBranchcode + StringTable.Get(1472);
                    }
                }

                // A zero flag builds an IN list from tcZonefilter after every single quote is
                // removed from it, then appends fragment 1085. For example, an input of 'N1','N2'
                // becomes N1,N2 and is placed straight after the opening quote the literal
                // supplies.
                if (tnEntirezone == 0)
                {
                    cFirmfilter_Zone = "AND (ZONES.ZONECODE IN ('" + tcZonefilter.Replace("'", "") + StringTable.Get(1085);
                    // && BUG# 32955 : 12/11/2009 -- Fix for displaying particular Zone -- Fix. Replace("'", "")
                }

                // Regions use the same construction on REGIONS.REGIONCODE from tcRegionfilter.
                // This flag is independent of the zone flag, so both filters can be active at
                // once.
                if (tnEntireregion == 0)
                {
                    cFirmfilter_Region = "AND (REGIONS.REGIONCODE IN ('" + tcRegionfilter.Replace("'", "") + StringTable.Get(1085);
                    // && BUG# 32955 : 12/11/2009 -- Fix for displaying particular Region -- Fix. Replace("'", "")
                }

                // Branch codes follow the same pattern on BRANCHES.BRANCHCODE using tcBranchcode.
                // This is separate from cBranchfilterTrx, which comes from the logged-in user's
                // branch rights, and both can appear in the same query.
                if (tnEntirebranch == 0)
                {
                    cFirmfilter_Branch = "AND (BRANCHES.BRANCHCODE IN ('" + tcBranchcode.Replace("'", "") + StringTable.Get(1085);
                    // && BUG# 32955 : 12/11/2009 -- Fix for displaying particular Territory -- Fix. Replace("'", "")
                }

                // Created empty so that Fill below has a target. It is returned only on the
                // success path.
                loDs = new DataTable();

                // tnAngleselection picks one of four fragment sequences. All four begin with the
                // same leading run of fragments, up to and including 126185, before the first firm
                // condition. Any value other than 1 to 4 matches no case, so cQueryclient stays
                // empty and is handed to the adapter as it is.
                switch (tnAngleselection)
                {
                    // Angle 1 has no group condition, so tcGroupfilter has no effect when this
                    // angle is chosen, unlike angles 2 to 4.
                    case 1:
                        cQueryclient += StringTable.Get(123618);
                        cQueryclient += StringTable.Get(123651);
                        cQueryclient += StringTable.Get(123728);
                        cQueryclient += StringTable.Get(123823);
                        cQueryclient += StringTable.Get(123868);
                        cQueryclient += StringTable.Get(123998);
                        cQueryclient += StringTable.Get(124079);
                        cQueryclient += StringTable.Get(124130);
                        cQueryclient += StringTable.Get(124191);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124303);
                        cQueryclient += StringTable.Get(124430);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124560);
                        cQueryclient += StringTable.Get(124619);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(124813);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(124951);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(125020);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(125103);
                        cQueryclient += StringTable.Get(125172);
                        cQueryclient += StringTable.Get(125257);
                        cQueryclient += StringTable.Get(125308);
                        cQueryclient += StringTable.Get(125395);
                        cQueryclient += StringTable.Get(125510);
                        cQueryclient += StringTable.Get(125617);
                        cQueryclient += StringTable.Get(125702);
                        cQueryclient += StringTable.Get(125817);
                        cQueryclient += StringTable.Get(125981);
                        cQueryclient += StringTable.Get(126068);
                        cQueryclient += StringTable.Get(126185);
                        // First form of the firm condition. When tnIgnorefirmnumber is 0 it is
                        // fragments 126349 and 1472 around gcFirmnumber. Otherwise it is fragments
                        // 85809 and 1085 around tcFirmfilter, with each single quote in
                        // tcFirmfilter replaced by fragment 85864. It is spliced into the early
                        // part of the query and later overwritten with a second form for the trade
                        // part.
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(126349) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(85809) + tcFirmfilter.Replace("'", StringTable.Get(85864)) + StringTable.Get(1085);
                        // The firm condition is always followed directly by fragment 10832. The
                        // same fragment also precedes the date range further down.
                        cQueryclient += cFirmfilter + StringTable.Get(10832);
                        cQueryclient += StringTable.Get(126402);
                        cQueryclient += StringTable.Get(126437);
                        cQueryclient += StringTable.Get(126504);
                        cQueryclient += StringTable.Get(126545);
                        cQueryclient += StringTable.Get(126574);
                        cQueryclient += StringTable.Get(126744);
                        cQueryclient += StringTable.Get(126950);
                        cQueryclient += StringTable.Get(127090);
                        cQueryclient += StringTable.Get(127117);
                        cQueryclient += StringTable.Get(127170);
                        cQueryclient += StringTable.Get(127205);
                        cQueryclient += StringTable.Get(127314);
                        cQueryclient += StringTable.Get(127413);
                        cQueryclient += StringTable.Get(127448);
                        cQueryclient += StringTable.Get(36598);
                        cQueryclient += StringTable.Get(127521);
                        cQueryclient += StringTable.Get(127544);
                        cQueryclient += StringTable.Get(123651);
                        cQueryclient += StringTable.Get(127567);
                        cQueryclient += StringTable.Get(127674);
                        cQueryclient += StringTable.Get(127737);
                        cQueryclient += StringTable.Get(127816);
                        cQueryclient += StringTable.Get(127567);
                        cQueryclient += StringTable.Get(127899);
                        cQueryclient += StringTable.Get(127960);
                        cQueryclient += StringTable.Get(128037);
                        cQueryclient += StringTable.Get(128118);
                        cQueryclient += StringTable.Get(128209);
                        cQueryclient += StringTable.Get(128300);
                        cQueryclient += StringTable.Get(128335);
                        cQueryclient += StringTable.Get(128469);
                        cQueryclient += StringTable.Get(128584);
                        cQueryclient += StringTable.Get(128625);
                        cQueryclient += StringTable.Get(128670);
                        cQueryclient += StringTable.Get(67637);
                        cQueryclient += StringTable.Get(128745);
                        cQueryclient += StringTable.Get(128877);
                        cQueryclient += StringTable.Get(69018);
                        cQueryclient += StringTable.Get(77686);
                        cQueryclient += StringTable.Get(129000);
                        cQueryclient += StringTable.Get(129071);
                        cQueryclient += StringTable.Get(129120);
                        cQueryclient += StringTable.Get(129191);
                        cQueryclient += StringTable.Get(129298);
                        cQueryclient += StringTable.Get(129415);
                        cQueryclient += StringTable.Get(125395);
                        cQueryclient += StringTable.Get(125510);
                        // The six fragments 129500 through 130050 are added when either the zone
                        // or the region filter is active. The three fragments 130165 through
                        // 130426 are added only when the zone filter is active. These tests mirror
                        // the flags that fill cFirmfilter_Zone and cFirmfilter_Region, whose
                        // conditions name ZONES and REGIONS columns and are appended later.
                        // Changing one set of tests without the other changes which fragments
                        // those conditions are placed after.
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.Get(129500);
                            cQueryclient += StringTable.Get(129581);
                            cQueryclient += StringTable.Get(129692);
                            cQueryclient += StringTable.Get(129803);
                            cQueryclient += StringTable.Get(129920);
                            cQueryclient += StringTable.Get(130050);
                        }
                        // This block depends on the zone flag alone. With only the region filter
                        // active, just the shared block above is added.
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.Get(130165);
                            cQueryclient += StringTable.Get(130278);
                            cQueryclient += StringTable.Get(130426);
                        }
                        // Both dates are rendered with the invariant culture as a two-digit day,
                        // English three-letter month abbreviation and four-digit year, joined by
                        // hyphens. The text therefore does not vary with the machine's regional
                        // settings. Any time of day on either DateTime is dropped. The start date
                        // sits between fragments 130558 and 949, and the end date between 130625
                        // and 949.
                        cQuerytrades = StringTable.Get(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cQuerytrades = cQuerytrades + StringTable.Get(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        // Second form of the firm condition, for the trade part. It is fragments
                        // 1092 and 1472 around gcFirmnumber, or fragments 982 and 1085 around
                        // tcFirmfilter with quotes replaced by fragment 1036. It overwrites the
                        // first form, which has already been copied into cQueryclient above.
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(1092) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(982) + tcFirmfilter.Replace("'", StringTable.Get(1036)) + StringTable.Get(1085);
                        // The exchange condition is added only for a non-empty code, with each
                        // single quote replaced by fragment 1191. It is placed before fragment
                        // 10832 and the date range, not after the other filters.
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.Get(1144) + tcExchangecode.Replace("'", StringTable.Get(1191)) + StringTable.Get(1085);
                        }
                        // Filter order from here is: fragment 10832, date range, second firm
                        // condition, user territory, then zone, region and branch conditions, and
                        // finally tcSubstring. tcSubstring is appended exactly as passed, so
                        // callers must supply finished query text or nothing. A null tcSubstring
                        // adds nothing, because string concatenation treats null as empty.
                        cQueryclient += StringTable.Get(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch + tcSubstring;
                        // Closing fragments for angle 1. Angle 3 shares its first four (117410,
                        // 130692, 130743, 130822), and every angle ends with 131319, 131360 and
                        // 131419.
                        cQueryclient += StringTable.Get(117410);
                        cQueryclient += StringTable.Get(130692);
                        cQueryclient += StringTable.Get(130743);
                        cQueryclient += StringTable.Get(130822);
                        cQueryclient += StringTable.Get(130909);
                        cQueryclient += StringTable.Get(130966);
                        cQueryclient += StringTable.Get(131023);
                        cQueryclient += StringTable.Get(131088);
                        cQueryclient += StringTable.Get(131153);
                        cQueryclient += StringTable.Get(131236);
                        cQueryclient += StringTable.Get(131319);
                        cQueryclient += StringTable.Get(131360);
                        cQueryclient += StringTable.Get(131419);
                        break;
                    // Angle 2 starts with angle 1's leading fragments. It then adds the optional
                    // group condition and a second block that reuses the first-form firm condition
                    // before its own fragment run.
                    case 2:
                        cQueryclient += StringTable.Get(123618);
                        cQueryclient += StringTable.Get(123651);
                        cQueryclient += StringTable.Get(123728);
                        cQueryclient += StringTable.Get(123823);
                        cQueryclient += StringTable.Get(123868);
                        cQueryclient += StringTable.Get(123998);
                        cQueryclient += StringTable.Get(124079);
                        cQueryclient += StringTable.Get(124130);
                        cQueryclient += StringTable.Get(124191);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124303);
                        cQueryclient += StringTable.Get(124430);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124560);
                        cQueryclient += StringTable.Get(124619);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(124813);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(124951);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(125020);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(125103);
                        cQueryclient += StringTable.Get(125172);
                        cQueryclient += StringTable.Get(125257);
                        cQueryclient += StringTable.Get(125308);
                        cQueryclient += StringTable.Get(125395);
                        cQueryclient += StringTable.Get(125510);
                        cQueryclient += StringTable.Get(125617);
                        cQueryclient += StringTable.Get(125702);
                        cQueryclient += StringTable.Get(125817);
                        cQueryclient += StringTable.Get(125981);
                        cQueryclient += StringTable.Get(126068);
                        cQueryclient += StringTable.Get(126185);
                        // Built exactly as in angle 1. Both copies of cFirmfilter used in the
                        // first part of this case come from this one assignment.
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(126349) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(85809) + tcFirmfilter.Replace("'", StringTable.Get(85864)) + StringTable.Get(1085);
                        cQueryclient += cFirmfilter + StringTable.Get(10832);
                        // A non-empty tcGroupfilter adds fragment 131512, the filter with each
                        // single quote replaced by fragment 131581, and then fragment 1085. The
                        // identical condition is appended a second time after fragment 129298, so
                        // both parts of the query carry the same group restriction.
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.Get(131512) + tcGroupfilter.Replace("'", StringTable.Get(131581)) + StringTable.Get(1085);
                        }
                        cQueryclient += StringTable.Get(126402);
                        cQueryclient += StringTable.Get(126437);
                        cQueryclient += StringTable.Get(131628);
                        cQueryclient += StringTable.Get(131655);
                        cQueryclient += StringTable.Get(131746);
                        cQueryclient += StringTable.Get(131847);
                        cQueryclient += StringTable.Get(131948);
                        cQueryclient += StringTable.Get(132005);
                        // The first-form firm condition is reused here, again followed by fragment
                        // 10832. A change to how cFirmfilter is first built in this case therefore
                        // affects both places.
                        cQueryclient += cFirmfilter + StringTable.Get(10832);
                        cQueryclient += StringTable.Get(126402);
                        cQueryclient += StringTable.Get(132058);
                        cQueryclient += StringTable.Get(132119);
                        cQueryclient += StringTable.Get(132144);
                        cQueryclient += StringTable.Get(132227);
                        cQueryclient += StringTable.Get(132318);
                        cQueryclient += StringTable.Get(132407);
                        cQueryclient += StringTable.Get(132464);
                        cQueryclient += StringTable.Get(132505);
                        cQueryclient += StringTable.Get(132119);
                        cQueryclient += StringTable.Get(132592);
                        cQueryclient += StringTable.Get(132683);
                        cQueryclient += StringTable.Get(132774);
                        cQueryclient += StringTable.Get(132407);
                        cQueryclient += StringTable.Get(132464);
                        cQueryclient += StringTable.Get(132865);
                        cQueryclient += StringTable.Get(132119);
                        cQueryclient += StringTable.Get(132958);
                        cQueryclient += StringTable.Get(133051);
                        cQueryclient += StringTable.Get(133144);
                        cQueryclient += StringTable.Get(132407);
                        cQueryclient += StringTable.Get(133211);
                        cQueryclient += StringTable.Get(133250);
                        cQueryclient += StringTable.Get(133353);
                        cQueryclient += StringTable.Get(126545);
                        cQueryclient += StringTable.Get(133382);
                        cQueryclient += StringTable.Get(133485);
                        cQueryclient += StringTable.Get(133542);
                        cQueryclient += StringTable.Get(133635);
                        cQueryclient += StringTable.Get(133787);
                        cQueryclient += StringTable.Get(133816);
                        cQueryclient += StringTable.Get(133875);
                        cQueryclient += StringTable.Get(133932);
                        cQueryclient += StringTable.Get(134057);
                        cQueryclient += StringTable.Get(134096);
                        cQueryclient += StringTable.Get(134179);
                        cQueryclient += StringTable.Get(134198);
                        // From fragment 127567 onward, the run matches angle 1's run from the same
                        // fragment up to 129298. After that, angle 2 omits the three fragments
                        // angle 1 adds next.
                        cQueryclient += StringTable.Get(127567);
                        cQueryclient += StringTable.Get(127674);
                        cQueryclient += StringTable.Get(127737);
                        cQueryclient += StringTable.Get(127816);
                        cQueryclient += StringTable.Get(127567);
                        cQueryclient += StringTable.Get(127899);
                        cQueryclient += StringTable.Get(127960);
                        cQueryclient += StringTable.Get(128037);
                        cQueryclient += StringTable.Get(128118);
                        cQueryclient += StringTable.Get(128209);
                        cQueryclient += StringTable.Get(128300);
                        cQueryclient += StringTable.Get(128335);
                        cQueryclient += StringTable.Get(128469);
                        cQueryclient += StringTable.Get(128584);
                        cQueryclient += StringTable.Get(128625);
                        cQueryclient += StringTable.Get(128670);
                        cQueryclient += StringTable.Get(67637);
                        cQueryclient += StringTable.Get(128745);
                        cQueryclient += StringTable.Get(128877);
                        cQueryclient += StringTable.Get(69018);
                        cQueryclient += StringTable.Get(77686);
                        cQueryclient += StringTable.Get(129000);
                        cQueryclient += StringTable.Get(129071);
                        cQueryclient += StringTable.Get(129120);
                        cQueryclient += StringTable.Get(129191);
                        cQueryclient += StringTable.Get(129298);
                        // Second copy of the group condition. It is placed before the zone and
                        // region blocks and before the exchange, date and location filters.
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.Get(131512) + tcGroupfilter.Replace("'", StringTable.Get(131581)) + StringTable.Get(1085);
                        }
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.Get(129500);
                            cQueryclient += StringTable.Get(129581);
                            cQueryclient += StringTable.Get(129692);
                            cQueryclient += StringTable.Get(129803);
                            cQueryclient += StringTable.Get(129920);
                            cQueryclient += StringTable.Get(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.Get(130165);
                            cQueryclient += StringTable.Get(130278);
                            cQueryclient += StringTable.Get(130426);
                        }
                        // Date range and second firm condition are built exactly as in angle 1.
                        // The same rendering and quote rules apply.
                        cQuerytrades = StringTable.Get(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cQuerytrades = cQuerytrades + StringTable.Get(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(1092) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(982) + tcFirmfilter.Replace("'", StringTable.Get(1036)) + StringTable.Get(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.Get(1144) + tcExchangecode.Replace("'", StringTable.Get(1191)) + StringTable.Get(1085);
                        }
                        // Same filter order as angle 1, with tcSubstring last.
                        cQueryclient += StringTable.Get(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch + tcSubstring;
                        cQueryclient += StringTable.Get(117410);
                        // Angle 2's closing run differs from angle 1's at its start, using 134273,
                        // 134320, 134337 and 134428 in place of 130692.
                        cQueryclient += StringTable.Get(134273);
                        cQueryclient += StringTable.Get(134320);
                        cQueryclient += StringTable.Get(134337);
                        cQueryclient += StringTable.Get(134428);
                        cQueryclient += StringTable.Get(130743);
                        cQueryclient += StringTable.Get(130822);
                        cQueryclient += StringTable.Get(130909);
                        cQueryclient += StringTable.Get(130966);
                        cQueryclient += StringTable.Get(131023);
                        cQueryclient += StringTable.Get(131088);
                        cQueryclient += StringTable.Get(131153);
                        cQueryclient += StringTable.Get(131236);
                        cQueryclient += StringTable.Get(131319);
                        cQueryclient += StringTable.Get(131360);
                        cQueryclient += StringTable.Get(131419);
                        // Only angle 2 appends fragment 134435 after the three closing fragments
                        // shared by every angle.
                        cQueryclient += StringTable.Get(134435);
                        break;
                    // Angle 3 keeps angle 1's single-part layout. It adds the group condition once
                    // and replaces the middle fragment run with a repeated pattern.
                    case 3:
                        cQueryclient += StringTable.Get(123618);
                        cQueryclient += StringTable.Get(123651);
                        cQueryclient += StringTable.Get(123728);
                        cQueryclient += StringTable.Get(123823);
                        cQueryclient += StringTable.Get(123868);
                        cQueryclient += StringTable.Get(123998);
                        cQueryclient += StringTable.Get(124079);
                        cQueryclient += StringTable.Get(124130);
                        cQueryclient += StringTable.Get(124191);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124303);
                        cQueryclient += StringTable.Get(124430);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124560);
                        cQueryclient += StringTable.Get(124619);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(124813);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(124951);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(125020);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(125103);
                        cQueryclient += StringTable.Get(125172);
                        cQueryclient += StringTable.Get(125257);
                        cQueryclient += StringTable.Get(125308);
                        cQueryclient += StringTable.Get(125395);
                        cQueryclient += StringTable.Get(125510);
                        cQueryclient += StringTable.Get(125617);
                        cQueryclient += StringTable.Get(125702);
                        cQueryclient += StringTable.Get(125817);
                        cQueryclient += StringTable.Get(125981);
                        cQueryclient += StringTable.Get(126068);
                        cQueryclient += StringTable.Get(126185);
                        // Same first-form firm condition as angle 1. Unlike angles 2 and 4, it is
                        // used only once in this case.
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(126349) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(85809) + tcFirmfilter.Replace("'", StringTable.Get(85864)) + StringTable.Get(1085);
                        cQueryclient += cFirmfilter + StringTable.Get(10832);
                        // Angle 3 adds the group condition only here. Unlike angles 2 and 4, it
                        // has no second copy later.
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.Get(131512) + tcGroupfilter.Replace("'", StringTable.Get(131581)) + StringTable.Get(1085);
                        }
                        cQueryclient += StringTable.Get(126402);
                        cQueryclient += StringTable.Get(126437);
                        cQueryclient += StringTable.Get(126504);
                        cQueryclient += StringTable.Get(126545);
                        cQueryclient += StringTable.Get(126574);
                        cQueryclient += StringTable.Get(126744);
                        cQueryclient += StringTable.Get(126950);
                        cQueryclient += StringTable.Get(127090);
                        cQueryclient += StringTable.Get(127117);
                        cQueryclient += StringTable.Get(127170);
                        cQueryclient += StringTable.Get(127205);
                        cQueryclient += StringTable.Get(127314);
                        cQueryclient += StringTable.Get(127413);
                        cQueryclient += StringTable.Get(127448);
                        cQueryclient += StringTable.Get(36598);
                        cQueryclient += StringTable.Get(127521);
                        cQueryclient += StringTable.Get(127544);
                        cQueryclient += StringTable.Get(123651);
                        // Sixteen repetitions of fragment 134615, a varying fragment, 134788,
                        // 134897, 134946, and a second varying fragment. Angle 4 contains the same
                        // sixteen repetitions in the same order. Editing the pattern in one case
                        // and not the other makes the two angles diverge.
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(134658);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(134999);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135068);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135198);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135267);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135397);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135466);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135591);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135662);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135792);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135861);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135991);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136060);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136190);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136259);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136384);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136455);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136585);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136654);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136784);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136853);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136983);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137052);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137177);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137248);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137378);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137447);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137577);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137646);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137776);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137845);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137970);
                        // The pattern is followed by the same seven fragments that close angle 1's
                        // middle run (129071 through 125510), before the zone and region blocks.
                        cQueryclient += StringTable.Get(129071);
                        cQueryclient += StringTable.Get(129120);
                        cQueryclient += StringTable.Get(129191);
                        cQueryclient += StringTable.Get(129298);
                        cQueryclient += StringTable.Get(129415);
                        cQueryclient += StringTable.Get(125395);
                        cQueryclient += StringTable.Get(125510);
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.Get(129500);
                            cQueryclient += StringTable.Get(129581);
                            cQueryclient += StringTable.Get(129692);
                            cQueryclient += StringTable.Get(129803);
                            cQueryclient += StringTable.Get(129920);
                            cQueryclient += StringTable.Get(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.Get(130165);
                            cQueryclient += StringTable.Get(130278);
                            cQueryclient += StringTable.Get(130426);
                        }
                        // Date range, second firm condition and exchange condition are built as in
                        // the other angles.
                        cQuerytrades = StringTable.Get(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cQuerytrades = cQuerytrades + StringTable.Get(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(1092) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(982) + tcFirmfilter.Replace("'", StringTable.Get(1036)) + StringTable.Get(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.Get(1144) + tcExchangecode.Replace("'", StringTable.Get(1191)) + StringTable.Get(1085);
                        }
                        // Unlike angles 1, 2 and 4, tcSubstring is appended directly after the
                        // user territory filter and before the zone, region and branch conditions.
                        // Its text therefore lands at a different point in this angle's query.
                        cQueryclient += StringTable.Get(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx + tcSubstring;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch;
                        cQueryclient += StringTable.Get(117410);
                        cQueryclient += StringTable.Get(130692);
                        cQueryclient += StringTable.Get(130743);
                        cQueryclient += StringTable.Get(130822);
                        // From here angle 3 uses the closing run 138039 through 139026. Angle 4
                        // repeats this run exactly.
                        cQueryclient += StringTable.Get(138039);
                        cQueryclient += StringTable.Get(138104);
                        cQueryclient += StringTable.Get(138169);
                        cQueryclient += StringTable.Get(138234);
                        cQueryclient += StringTable.Get(138303);
                        cQueryclient += StringTable.Get(138368);
                        cQueryclient += StringTable.Get(138433);
                        cQueryclient += StringTable.Get(138498);
                        cQueryclient += StringTable.Get(138567);
                        cQueryclient += StringTable.Get(138632);
                        cQueryclient += StringTable.Get(138697);
                        cQueryclient += StringTable.Get(138762);
                        cQueryclient += StringTable.Get(138831);
                        cQueryclient += StringTable.Get(138896);
                        cQueryclient += StringTable.Get(138961);
                        cQueryclient += StringTable.Get(139026);
                        cQueryclient += StringTable.Get(131319);
                        cQueryclient += StringTable.Get(131360);
                        cQueryclient += StringTable.Get(131419);
                        break;
                    // Angle 4 combines angle 2's two-part layout and double group condition with
                    // angle 3's repeated pattern. In the second part, four pairs of angle 2
                    // fragments are replaced by the single fragments 139093, 139192, 139279 and
                    // 139368. Fragment 133542 is left out.
                    case 4:
                        cQueryclient += StringTable.Get(123618);
                        cQueryclient += StringTable.Get(123651);
                        cQueryclient += StringTable.Get(123728);
                        cQueryclient += StringTable.Get(123823);
                        cQueryclient += StringTable.Get(123868);
                        cQueryclient += StringTable.Get(123998);
                        cQueryclient += StringTable.Get(124079);
                        cQueryclient += StringTable.Get(124130);
                        cQueryclient += StringTable.Get(124191);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124303);
                        cQueryclient += StringTable.Get(124430);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124560);
                        cQueryclient += StringTable.Get(124619);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(124813);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(124951);
                        cQueryclient += StringTable.Get(124260);
                        cQueryclient += StringTable.Get(124686);
                        cQueryclient += StringTable.Get(125020);
                        cQueryclient += StringTable.Get(124511);
                        cQueryclient += StringTable.Get(124894);
                        cQueryclient += StringTable.Get(125103);
                        cQueryclient += StringTable.Get(125172);
                        cQueryclient += StringTable.Get(125257);
                        cQueryclient += StringTable.Get(125308);
                        cQueryclient += StringTable.Get(125395);
                        cQueryclient += StringTable.Get(125510);
                        cQueryclient += StringTable.Get(125617);
                        cQueryclient += StringTable.Get(125702);
                        cQueryclient += StringTable.Get(125817);
                        cQueryclient += StringTable.Get(125981);
                        cQueryclient += StringTable.Get(126068);
                        cQueryclient += StringTable.Get(126185);
                        // First-form firm condition, reused at the start of the second part just
                        // as in angle 2.
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(126349) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(85809) + tcFirmfilter.Replace("'", StringTable.Get(85864)) + StringTable.Get(1085);
                        cQueryclient += cFirmfilter + StringTable.Get(10832);
                        // First of two identical group conditions, as in angle 2.
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.Get(131512) + tcGroupfilter.Replace("'", StringTable.Get(131581)) + StringTable.Get(1085);
                        }
                        cQueryclient += StringTable.Get(126402);
                        cQueryclient += StringTable.Get(126437);
                        cQueryclient += StringTable.Get(131628);
                        cQueryclient += StringTable.Get(131655);
                        cQueryclient += StringTable.Get(131746);
                        cQueryclient += StringTable.Get(139093);
                        cQueryclient += StringTable.Get(132005);
                        // Same reuse of the first-form firm condition and fragment 10832 as in
                        // angle 2.
                        cQueryclient += cFirmfilter + StringTable.Get(10832);
                        cQueryclient += StringTable.Get(126402);
                        cQueryclient += StringTable.Get(132058);
                        cQueryclient += StringTable.Get(132119);
                        cQueryclient += StringTable.Get(132144);
                        cQueryclient += StringTable.Get(132227);
                        cQueryclient += StringTable.Get(139192);
                        cQueryclient += StringTable.Get(132464);
                        cQueryclient += StringTable.Get(132505);
                        cQueryclient += StringTable.Get(132119);
                        cQueryclient += StringTable.Get(132592);
                        cQueryclient += StringTable.Get(132683);
                        cQueryclient += StringTable.Get(139279);
                        cQueryclient += StringTable.Get(132464);
                        cQueryclient += StringTable.Get(132865);
                        cQueryclient += StringTable.Get(132119);
                        cQueryclient += StringTable.Get(132958);
                        cQueryclient += StringTable.Get(133051);
                        cQueryclient += StringTable.Get(139368);
                        cQueryclient += StringTable.Get(133211);
                        cQueryclient += StringTable.Get(133250);
                        cQueryclient += StringTable.Get(133353);
                        cQueryclient += StringTable.Get(126545);
                        cQueryclient += StringTable.Get(133382);
                        cQueryclient += StringTable.Get(133485);
                        cQueryclient += StringTable.Get(133635);
                        cQueryclient += StringTable.Get(133787);
                        cQueryclient += StringTable.Get(133816);
                        cQueryclient += StringTable.Get(133875);
                        cQueryclient += StringTable.Get(133932);
                        cQueryclient += StringTable.Get(134057);
                        cQueryclient += StringTable.Get(134096);
                        cQueryclient += StringTable.Get(134179);
                        cQueryclient += StringTable.Get(134198);
                        // The same sixteen-repetition pattern as angle 3 follows angle 2's
                        // second-part fragments here, in place of angle 2's run starting at
                        // 127567.
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(134658);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(134999);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135068);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135198);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135267);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135397);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135466);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135591);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135662);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135792);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(135861);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(135991);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136060);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136190);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136259);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136384);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136455);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136585);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136654);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136784);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(136853);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(136983);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137052);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137177);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137248);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137378);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137447);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137577);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137646);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137776);
                        cQueryclient += StringTable.Get(134615);
                        cQueryclient += StringTable.Get(137845);
                        cQueryclient += StringTable.Get(134788);
                        cQueryclient += StringTable.Get(134897);
                        cQueryclient += StringTable.Get(134946);
                        cQueryclient += StringTable.Get(137970);
                        // Like angle 2, angle 4 stops after 129298 and goes straight to the second
                        // group condition, without the three fragments angles 1 and 3 add next.
                        cQueryclient += StringTable.Get(129071);
                        cQueryclient += StringTable.Get(129120);
                        cQueryclient += StringTable.Get(129191);
                        cQueryclient += StringTable.Get(129298);
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.Get(131512) + tcGroupfilter.Replace("'", StringTable.Get(131581)) + StringTable.Get(1085);
                        }
                        // Zone and region blocks use the same flag tests as every other angle.
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.Get(129500);
                            cQueryclient += StringTable.Get(129581);
                            cQueryclient += StringTable.Get(129692);
                            cQueryclient += StringTable.Get(129803);
                            cQueryclient += StringTable.Get(129920);
                            cQueryclient += StringTable.Get(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.Get(130165);
                            cQueryclient += StringTable.Get(130278);
                            cQueryclient += StringTable.Get(130426);
                        }
                        // Date range and second firm condition are built exactly as in the other
                        // angles.
                        cQuerytrades = StringTable.Get(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cQuerytrades = cQuerytrades + StringTable.Get(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.Get(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.Get(1092) + loLdcommon.gcFirmnumber + StringTable.Get(1472) : StringTable.Get(982) + tcFirmfilter.Replace("'", StringTable.Get(1036)) + StringTable.Get(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.Get(1144) + tcExchangecode.Replace("'", StringTable.Get(1191)) + StringTable.Get(1085);
                        }
                        // Angle 4 follows the common order, with tcSubstring last. Only angle 3
                        // places tcSubstring differently.
                        cQueryclient += StringTable.Get(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch + tcSubstring;
                        cQueryclient += StringTable.Get(117410);
                        // The closing run matches angle 3's except that fragment 139433 stands
                        // where angle 3 has 130692.
                        cQueryclient += StringTable.Get(139433);
                        cQueryclient += StringTable.Get(130743);
                        cQueryclient += StringTable.Get(130822);
                        cQueryclient += StringTable.Get(138039);
                        cQueryclient += StringTable.Get(138104);
                        cQueryclient += StringTable.Get(138169);
                        cQueryclient += StringTable.Get(138234);
                        cQueryclient += StringTable.Get(138303);
                        cQueryclient += StringTable.Get(138368);
                        cQueryclient += StringTable.Get(138433);
                        cQueryclient += StringTable.Get(138498);
                        cQueryclient += StringTable.Get(138567);
                        cQueryclient += StringTable.Get(138632);
                        cQueryclient += StringTable.Get(138697);
                        cQueryclient += StringTable.Get(138762);
                        cQueryclient += StringTable.Get(138831);
                        cQueryclient += StringTable.Get(138896);
                        cQueryclient += StringTable.Get(138961);
                        cQueryclient += StringTable.Get(139026);
                        cQueryclient += StringTable.Get(131319);
                        cQueryclient += StringTable.Get(131360);
                        cQueryclient += StringTable.Get(131419);
                        break;
                }

                // The finished text runs through a new OracleDataAdapter stored on
                // loLdcommon.moDataadapter, replacing any adapter an earlier call left there.
                // Because gcConn is already open, Fill leaves it open, hence the explicit close
                // below.
                loLdcommon.moDataadapter = new OracleDataAdapter(cQueryclient, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDs);
                // On success, gcErrormessage carries a status instead of an error; for example, 25
                // rows give Total records: 25. Callers must use the return value, not this text,
                // to tell success from failure.
                loLdcommon.gcErrormessage = ("Total records: " + loDs.Rows.Count);
                // Closing here means the caller has to reopen gcConn before the next call, since
                // the entry check returns null on a closed connection.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return loDs;

            }
            catch (Exception loError)
            {
                // lnError stays 0 unless a line number can be read from the stack trace.
                int lnError = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace,
                  "line"))
                {
                    // A match of line at the very start of the trace skips extraction, leaving
                    // lnError at 0.
                    if (System.Text.RegularExpressions.Regex.Match(loError.StackTrace,
                      "line").Index > 0)
                    {
                        // Val reads the leading digits of the captured group, and Convert.ToInt32
                        // turns the resulting double into the stored integer.
                        lnError = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }

                //Set the error and other values
                loLdcommon.gcErrormessage = "Error: " + loError.Message + " in " + System.Reflection.MethodBase.GetCurrentMethod().Name + ", line " + lnError;
                // Closing here too leaves the connection in the same state on failure as on
                // success. The message built just above names this method through reflection and
                // includes the extracted line number.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // WriteToErrorLog receives a fixed source label, the stack trace, the composed
                // message and the firm number. It also gets the user id joined directly to the
                // login IP address with no separator, and the query text built up to the failure,
                // which may be empty or partial.
                loLdcommon.WriteToErrorLog("finadetails.vb", loError.StackTrace, loLdcommon.gcErrormessage,
                loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, cQueryclient);
                // Null is the only failure signal returned. The reason stays in gcErrormessage for
                // the caller to read.
                return null;
            }
        }
    }
}
