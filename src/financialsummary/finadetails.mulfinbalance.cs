/*
 * Runs one of three balance queries against Oracle for a single firm and returns the rows as a
 * DataTable, or null with loLdcommon.gcErrormessage set. It first reads the firm's distinct
 * company codes, then builds one SQL statement from numbered StringTable fragments, per-company
 * clauses, the date range, a product list, a branch or sub-branch restriction and two
 * caller-supplied condition strings, and fills the table with it. The shared object loLdcommon
 * carries the state: the connection gcConn, the adapter moDataadapter, the error text, and the
 * branch and filter settings. gcConn must be open on entry, and the method closes it on the
 * success, no-rows and exception paths, so the caller must reopen it before the next call.
 */
using System;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;
using System.Data.OleDb;
using Ldcommon;
using Resources;

namespace financialsummary
{
    public partial class finadetails
    {
         
        /// <summary>
        /// Of the parameters, only the two dates, tnAngleselection, tcMainstring, tcSubstring,
        /// tcProductfilter, tcFirmfilter and loLdcommon feed the query. tcMainstring and
        /// tcSubstring are appended to the condition text exactly as passed, so each must be empty
        /// or a complete SQL fragment that can follow the other conditions. The return value is the
        /// filled table, or null on any early exit or exception.
        /// </summary>
        public DataTable mulfinbalance(int tnDatasessionid, DateTime tdStartdate, DateTime tdEnddate, int tnAngleselection,
            string tcDbfalias, string tcBackend, string tcHavingfilter, int tnGreaterthanzero, string tcMainstring,
            string tcSubstring, string tcProductfilter, string tcFirmfilter, ldclasslibrary loLdcommon)
        {

            // Declared outside the try block so the catch handler can write whatever statement was
            // built up to the point of failure into the error log.
            string lcSqlstatement = string.Empty;
            try
            {
                //Checking 64 or 32 bit server
                if (Environment.Is64BitOperatingSystem)
                {
                    // A 32-bit process on a 64-bit OS is refused with a message before any
                    // database work. This early return leaves gcConn untouched.
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Please use .NET 4.0 64bit version for 64bit OS";
                        return null;
                    }
                }

                // The caller must open gcConn first; the method never opens it. When it is not
                // open, the method sets a message and returns null.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Check DatabaseDetails\r\n at FinAppMobile\r\n brokerfeedetails of FinAppMobile";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return null;
                }

                DataTable dtFinstmtdetails = new DataTable();
                DataTable dt = new DataTable();

                string lcFirmfil = string.Empty;
                // This first query lists the distinct company codes registered for the firm. Its
                // rows drive the per-company clauses built further down, and at most four are used
                // for the firm clause.
                lcFirmfil = "select all distinct comp_code from oraddbd.finstdetreg where firmnumber=:firmfilter ";

                lcSqlstatement = string.Empty;
                lcSqlstatement = StringTable.Get(85913) + lcFirmfil;
                 
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlstatement, loLdcommon.gcConn);
                loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                // The firm number is sent as a bound parameter after every single quote is
                // stripped, so a value passed already quoted, such as 'F01', binds as F01.
                // BindByName makes Oracle match :firmfilter by name rather than by position.
                loLdcommon.moDataadapter.SelectCommand.Parameters.Add("firmfilter", OracleDbType.Varchar2).Value = tcFirmfilter.Replace("'", "");
                loLdcommon.moDataadapter.Fill(dtFinstmtdetails);


                // With no company rows, no firm clause can be built, so the method closes the
                // connection and returns null with its own message.
                if (dtFinstmtdetails.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = "No records found2";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return null;
                }

                lcFirmfil = string.Empty;
                // The variable is reused here to hold a subquery on the account table that also
                // uses :firmfilter. It is appended to every statement that cases 1 to 3 build,
                // which is why the parameter is bound again before the second Fill.
                lcFirmfil = "select distinct firm_code from oraddbd.Addacnt where firmnumber=:firmfilter ";

                string lcPrdfil = string.Empty;
                // The product filter is optional. When it is present, it is wrapped as an IN list
                // and each single quote is doubled first, so the input O'X becomes O''X inside the
                // list.
                if (!string.IsNullOrWhiteSpace(tcProductfilter))
                {
                    lcPrdfil = " and prd_code in(" + tcProductfilter.Replace("'", "''") + ") ";
                }

                string lcSubbranchho = "";
                string lcSubbranchcode = "";

                // The branch restriction applies only when gcBranchid starts with "H" and is not
                // "HGHO"; otherwise both restriction strings stay empty. An empty or null
                // gcBranchid throws here and ends in the catch handler.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "HGHO")
                    {
                        // With gnSubho set to 1, the restriction is a list built from the
                        // gaSubbranchho array, plus an optional per-code list. With any other
                        // value, it is a single janflr4 equality on gcBranchcode.
                        if (loLdcommon.gnSubho == 1)
                        {
                            int d = 0;
                            lcSubbranchho = StringTable.Get(1418);
                            // Each entry is quoted and followed by fragment 1472. The loop looks
                            // one element ahead: a non-blank next entry adds a space, and a blank
                            // one appends closing fragment 1486 and stops. For {"A","B",""}, the
                            // loop emits A, a space, then B, then 1486. When the array has no
                            // blank entry, the loop ends without appending 1486.
                            for (d = 0; d <= loLdcommon.gaSubbranchho.Length - 1; d++)
                            {
                                lcSubbranchho = lcSubbranchho + "'" + loLdcommon.gaSubbranchho[d] + StringTable.Get(1472);
                                if (d + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchho[d + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchho += " ";
                                    }
                                    else
                                    {
                                        lcSubbranchho += StringTable.Get(1486);
                                        break;
                                    }
                                }
                            }

                            // The per-code list is built when any one of the eight filter flags is
                            // 1. The column it uses is picked below in a fixed order, so when
                            // several flags are set, the earliest in that chain wins.
                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 ||
                                loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 ||
                                loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                            {
                                d = 0;
                                lcSubbranchcode += StringTable.Get(1418);
                                // This loop walks gaSubbranchcode with the same look-ahead rule as
                                // the sub-branch list above. A blank next entry closes the list
                                // with fragment 1486 and stops, and a non-blank one adds a space.
                                for (d = 0; d <= loLdcommon.gaSubbranchcode.Length - 1; d++)
                                {
                                    // Precedence is family, subfamily, dealer, current dealer,
                                    // cross dealer, team leader, introducer. The final else uses
                                    // relationship_code, which is reached only when
                                    // gnRelationshipfilter is the flag that let the loop run.
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + " family_code='" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + " subfamily_code='" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + StringTable.Get(1561) + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + " curdealer_code='" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        // For the cross-dealer case, the same code value is
                                        // compared against two columns in one entry: the column in
                                        // fragment 1561 and curdealer_code.
                                        lcSubbranchcode = lcSubbranchcode + StringTable.Get(1561) + loLdcommon.gaSubbranchcode[d] + "' and curdealer_code = '" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + " teamleader_code='" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + " introducer_code='" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    else
                                    {
                                        lcSubbranchcode = lcSubbranchcode + " relationship_code='" + loLdcommon.gaSubbranchcode[d] + StringTable.Get(1472);
                                    }
                                    if (d + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[d + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchcode += " ";
                                        }
                                        else
                                        {
                                            lcSubbranchcode += StringTable.Get(1486);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The single-branch case: the restriction is one janflr4 equality on
                            // the user's branch code, and lcSubbranchcode stays empty.
                            lcSubbranchho = " and janflr4 = '" + loLdcommon.gcBranchcode + StringTable.Get(1472);
                        }
                    }

                }
                lcSqlstatement = string.Empty;
                string lcFirmcode = string.Empty;
                string lcCompcode = string.Empty;
                // k is declared outside the loop because its final value, equal to the number of
                // company rows, picks the closing fragment for lcFirmcode after the loop.
                int k = 0;
                for (k = 0; k <= dtFinstmtdetails.Rows.Count - 1; k++)
                {
                    // Row 0 opens the firm clause with its own fragment set. Rows 1 to 3 share a
                    // middle set and differ only in the last fragment. Rows at index 4 or higher
                    // match no case and add nothing to lcFirmcode.
                    switch (k)
                    {
                        case 0:
                            lcFirmcode += StringTable.Get(86211);
                            lcFirmcode = lcFirmcode + StringTable.Get(86232) + dtFinstmtdetails.Rows[k][StringTable.Get(86297)] + StringTable.Get(51662);
                            lcFirmcode += StringTable.Get(86320);
                            lcFirmcode += StringTable.Get(86407);
                            lcFirmcode += StringTable.Get(86434);
                            lcFirmcode += StringTable.Get(86465);
                            break;
                        case 1:
                            lcFirmcode += StringTable.Get(86516);
                            lcFirmcode = lcFirmcode + StringTable.Get(86539) + dtFinstmtdetails.Rows[k][StringTable.Get(86297)] + StringTable.Get(51662);
                            lcFirmcode += StringTable.Get(86606);
                            lcFirmcode += StringTable.Get(63009);
                            lcFirmcode += StringTable.Get(86695);
                            lcFirmcode += StringTable.Get(86728);
                            break;
                        case 2:
                            lcFirmcode += StringTable.Get(86516);
                            lcFirmcode = lcFirmcode + StringTable.Get(86539) + dtFinstmtdetails.Rows[k][StringTable.Get(86297)] + StringTable.Get(51662);
                            lcFirmcode += StringTable.Get(86606);
                            lcFirmcode += StringTable.Get(63009);
                            lcFirmcode += StringTable.Get(86695);
                            lcFirmcode += StringTable.Get(86781);
                            break;
                        case 3:
                            lcFirmcode += StringTable.Get(86516);
                            lcFirmcode = lcFirmcode + StringTable.Get(86539) + dtFinstmtdetails.Rows[k][StringTable.Get(86297)] + StringTable.Get(51662);
                            lcFirmcode += StringTable.Get(86606);
                            lcFirmcode += StringTable.Get(63009);
                            lcFirmcode += StringTable.Get(86695);
                            lcFirmcode += StringTable.Get(86836);
                            break;
                    }

                    // The company list uses a different leading fragment for the first row than
                    // for the rest, and every row is followed by fragment 1472. With three rows,
                    // the list reads 86891 c0 1472 86934 c1 1472 86934 c2 1472.
                    if (k == 0)
                    {
                        lcCompcode = lcCompcode + StringTable.Get(86891) + dtFinstmtdetails.Rows[k][StringTable.Get(86297)] + StringTable.Get(1472);
                    }
                    if (k > 0)
                    {
                        lcCompcode = lcCompcode + StringTable.Get(86934) + dtFinstmtdetails.Rows[k][StringTable.Get(86297)] + StringTable.Get(1472);
                    }
                   
                }
               
                // The finished company list is wrapped in fragments 86985 and 87018, and fragment
                // 87148 is added after it.
                lcCompcode = StringTable.Get(86985) + lcCompcode + StringTable.Get(87018);
                lcCompcode += StringTable.Get(87148);
                // The closing fragment depends on how many company rows were read: 1, 2 and 3 rows
                // each get their own. With 4 or more rows, k ends above 3 and none of these
                // fragments is appended.
                if (k == 1)
                {
                    lcFirmcode += StringTable.Get(87255);
                }
                else if (k == 2)
                {
                    lcFirmcode += StringTable.Get(87382);
                }
                else if (k == 3)
                {
                    lcFirmcode += StringTable.Get(87469);
                }

                // tnAngleselection picks the query shape. Cases 2 and 3 share their first fourteen
                // fragments and differ in the rest. Any other value leaves lcSqlstatement empty,
                // and the adapter below is then created with empty command text.
                switch (tnAngleselection)
                {
                    case 1:
                        lcSqlstatement = StringTable.Get(87514);
                        lcSqlstatement += StringTable.Get(87605);
                        lcSqlstatement += StringTable.Get(87692);
                        lcSqlstatement += StringTable.Get(87781);
                        lcSqlstatement += StringTable.Get(87868);
                        lcSqlstatement += StringTable.Get(87941);
                        lcSqlstatement += StringTable.Get(88016);
                        lcSqlstatement += StringTable.Get(88097);
                        lcSqlstatement += StringTable.Get(88180);
                        lcSqlstatement += StringTable.Get(88269);
                        lcSqlstatement += StringTable.Get(88372);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(88506);
                        lcSqlstatement += StringTable.Get(88593);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(88666);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(88715);
                        lcSqlstatement += StringTable.Get(88593);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(88802);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(88851);
                        lcSqlstatement += StringTable.Get(88938);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(89011);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(89060);
                        lcSqlstatement += StringTable.Get(88938);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(89147);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(89196);
                        lcSqlstatement += StringTable.Get(89285);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(89360);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(89411);
                        lcSqlstatement += StringTable.Get(89285);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(89500);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(89551);
                        lcSqlstatement += StringTable.Get(89640);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(89715);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(89766);
                        lcSqlstatement += StringTable.Get(89640);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(89855);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(89906);
                        lcSqlstatement += StringTable.Get(89993);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(90066);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(90115);
                        lcSqlstatement += StringTable.Get(89993);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(90202);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(90251);
                        lcSqlstatement += StringTable.Get(90342);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(90419);
                        lcSqlstatement += StringTable.Get(88483);
                        lcSqlstatement += StringTable.Get(90472);
                        lcSqlstatement += StringTable.Get(90342);
                        lcSqlstatement += StringTable.Get(63009);
                        lcSqlstatement += StringTable.Get(86695);
                        lcSqlstatement += StringTable.Get(90563);
                        lcSqlstatement += StringTable.Get(90614);
                        lcSqlstatement += StringTable.Get(90723);
                        lcSqlstatement += StringTable.Get(90812);
                        lcSqlstatement += StringTable.Get(90909);
                        lcSqlstatement += StringTable.Get(91004);
                        lcSqlstatement += StringTable.Get(91105);
                        lcSqlstatement += StringTable.Get(91192);
                        lcSqlstatement += StringTable.Get(91281);
                        lcSqlstatement += StringTable.Get(91378);
                        lcSqlstatement += StringTable.Get(91475);
                        lcSqlstatement += StringTable.Get(91580);
                        lcSqlstatement += StringTable.Get(91699);
                        // The firm clause and company list are placed into the statement here, in
                        // that order, between the fixed SELECT fragments and the date conditions.
                        lcSqlstatement = lcSqlstatement + lcFirmcode + lcCompcode + StringTable.Get(10832);
                        lcSqlstatement += StringTable.Get(91826);
                        // Both dates are written into the text as eight digits, year then month
                        // then day, with zero padding. Their time-of-day parts are dropped.
                        lcSqlstatement = lcSqlstatement + StringTable.Get(91893) + tdStartdate.ToString("yyyyMMdd") + StringTable.Get(91968);
                        lcSqlstatement = lcSqlstatement + StringTable.Get(92003) + tdEnddate.ToString("yyyyMMdd") + StringTable.Get(92078);
                        lcSqlstatement += StringTable.Get(92115);
                        lcSqlstatement += StringTable.Get(54532);
                        // The optional filters go in a fixed order: product list, firm-account
                        // subquery, sub-branch list, per-code list, then the caller's main and sub
                        // condition strings. Any of them may be empty.
                        lcSqlstatement = lcSqlstatement + lcPrdfil + lcFirmfil + lcSubbranchho + lcSubbranchcode + tcMainstring + tcSubstring;
                        lcSqlstatement += StringTable.Get(13742);
                        lcSqlstatement += StringTable.Get(92210);
                        break;
                    case 2:
                        // Case 2 and case 3 start from the same leading fragments and follow the
                        // same order of firm clause, company list, dates and filters. They differ
                        // in the middle fragments and in the closing ones.
                        lcSqlstatement = StringTable.Get(92297);
                        lcSqlstatement += StringTable.Get(92461);
                        lcSqlstatement += StringTable.Get(92536);
                        lcSqlstatement += StringTable.Get(92710);
                        lcSqlstatement += StringTable.Get(92884);
                        lcSqlstatement += StringTable.Get(93058);
                        lcSqlstatement += StringTable.Get(93232);
                        lcSqlstatement += StringTable.Get(93412);
                        lcSqlstatement += StringTable.Get(93592);
                        lcSqlstatement += StringTable.Get(93772);
                        lcSqlstatement += StringTable.Get(93952);
                        lcSqlstatement += StringTable.Get(94126);
                        lcSqlstatement += StringTable.Get(94300);
                        lcSqlstatement += StringTable.Get(94486);
                        lcSqlstatement += StringTable.Get(94670);
                        lcSqlstatement += StringTable.Get(94789);
                        lcSqlstatement += StringTable.Get(94951);
                        lcSqlstatement = lcSqlstatement + lcFirmcode + lcCompcode + StringTable.Get(95038);
                        lcSqlstatement = lcSqlstatement + StringTable.Get(95135) + tdStartdate.ToString("yyyyMMdd") + StringTable.Get(95200);
                        lcSqlstatement = lcSqlstatement + StringTable.Get(45316) + tdEnddate.ToString("yyyyMMdd") + StringTable.Get(92078);
                        lcSqlstatement += StringTable.Get(95243);
                        lcSqlstatement = lcSqlstatement + lcPrdfil + lcFirmfil + lcSubbranchho + lcSubbranchcode + tcMainstring + tcSubstring;
                        lcSqlstatement += StringTable.Get(95397);
                        lcSqlstatement += StringTable.Get(95561);
                        break;

                    // This case matches case 2 up to fragment 94486. Its remaining fragments
                    // differ, including those around the firm and company clauses and those at the
                    // end.
                    case 3:
                        lcSqlstatement = StringTable.Get(92297);
                        lcSqlstatement += StringTable.Get(92461);
                        lcSqlstatement += StringTable.Get(92536);
                        lcSqlstatement += StringTable.Get(92710);
                        lcSqlstatement += StringTable.Get(92884);
                        lcSqlstatement += StringTable.Get(93058);
                        lcSqlstatement += StringTable.Get(93232);
                        lcSqlstatement += StringTable.Get(93412);
                        lcSqlstatement += StringTable.Get(93592);
                        lcSqlstatement += StringTable.Get(93772);
                        lcSqlstatement += StringTable.Get(93952);
                        lcSqlstatement += StringTable.Get(94126);
                        lcSqlstatement += StringTable.Get(94300);
                        lcSqlstatement += StringTable.Get(94486);
                        lcSqlstatement += StringTable.Get(95721);
                        lcSqlstatement += StringTable.Get(95846);
                        lcSqlstatement += StringTable.Get(96020);
                        lcSqlstatement = lcSqlstatement + lcFirmcode + lcCompcode + StringTable.Get(96113);
                        lcSqlstatement = lcSqlstatement + StringTable.Get(95135) + tdStartdate.ToString("yyyyMMdd") + StringTable.Get(95200);
                        lcSqlstatement = lcSqlstatement + StringTable.Get(45316) + tdEnddate.ToString("yyyyMMdd") + StringTable.Get(92078);
                        lcSqlstatement += StringTable.Get(95243);
                        lcSqlstatement = lcSqlstatement + lcPrdfil + lcFirmfil + lcSubbranchho + lcSubbranchcode + tcMainstring + tcSubstring;
                        lcSqlstatement += StringTable.Get(96222);
                        lcSqlstatement += StringTable.Get(96404);
                        break;
                }
                
                // A new adapter replaces the one on loLdcommon, so after the call moDataadapter
                // holds the last statement that ran.
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlstatement, loLdcommon.gcConn);
                // The parameter is bound only when the text contains :firmfilter. Cases 1 to 3
                // always include it through lcFirmfil, and the empty statement from an unmatched
                // tnAngleselection does not.
                if (lcSqlstatement.Contains(":firmfilter"))
                {
                    loLdcommon.moDataadapter.SelectCommand.BindByName = true;
                    loLdcommon.moDataadapter.SelectCommand.Parameters.Add("firmfilter", OracleDbType.Varchar2).Value = tcFirmfilter.Replace("'", "");
                }
                loLdcommon.moDataadapter.Fill(dt);

                // On success, gcErrormessage carries the row count rather than an error, joined
                // without a space, for example "Total Records Processed42".
                loLdcommon.gcErrormessage = "Total Records Processed" + dt.Rows.Count.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return dt;

            }
            catch (Exception ex)
            {
                string lcErrorline = string.Empty;
                // The first ":line N" in the stack trace supplies the line number for the message.
                // A match at position 0 is ignored because of the Index > 0 test, and a trace
                // without line information leaves lcErrorline empty.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line (\d+)"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)").Index > 0)
                    {
                        lcErrorline = System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value;
                    }
                }
                // The message combines the exception text, the current method name and the
                // extracted line number, which may be empty. It replaces any earlier
                // gcErrormessage.
                loLdcommon.gcErrormessage = "Error Occurees:" + ex.Message + System.Environment.NewLine + "MethodName:" + System.Reflection.MethodBase.GetCurrentMethod().Name + "," + lcErrorline;

                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The log entry carries the stack trace, the built message, the firm number, the
                // user id joined with the login IP, and the SQL text as far as it was assembled,
                // which may be empty if the failure came before the statement was built.
                loLdcommon.WriteToErrorLog(StringTable.Get(96576), ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber,
                loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlstatement);

                // Every failure ends in null. Callers tell the cases apart only through
                // gcErrormessage.
                return null;
            }

        }
    }
}
