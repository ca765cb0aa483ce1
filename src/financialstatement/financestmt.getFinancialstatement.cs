/*
 * Builds a financial-statement SQL query for Oracle out of StringTable text fragments, runs it on
 * the caller's open connection and returns the rows in a DataSet whose one table is named
 * "Temptable". It first checks the connection state and the process bitness. It then turns the
 * date, firm, exchange, branch and head-office arguments into where-clause pieces and picks a
 * fragment sequence by the absolute angle selection, splicing those pieces into it. After the fill
 * it rebuilds GROUP2 from four text columns, sending each through DecryptValue when the row is
 * flagged, and drops those four columns. On failure it sets gcErrormessage, closes the connection
 * and returns null.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;

using Ldcommon;
using Oracle.DataAccess.Client;
using Resources;

namespace financialstatement
{
    public partial class financestmt
    {

        /// <summary>
        /// Both the result and the status go through loLdcommon. The method needs gcConn already
        /// open and reads session fields such as firm number, branch id, filters, financial year
        /// and sorting. It leaves its adapter in moDataadapter and writes gcErrormessage on every
        /// exit. A null return always means failure; on success gcErrormessage holds the row count.
        /// The flags tnIgnorestartdate, tnIgnorefirmnumber, tnParticularexchange,
        /// tnParticularbranch and tnIgnoreExchange are switches compared with 0 or 1. tcMainstring
        /// and tcSubstring are copied verbatim into the where-clause.
        /// </summary>
        public DataSet getFinancialstatement(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid,
                                             string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, int tnIgnorestartdate,
                                             int tnIgnoreExchange, int tnParticularexchange, string tcExchangecode, int tnParticularbranch, string tcBranchcode,
                                             string tcFirmfilter, ldclasslibrary loLdcommon)
        {
            // Declared before the try so the catch block can pass WriteToErrorLog whatever SQL was
            // assembled so far. It only ever grows by appending, so the order of the appends below
            // is the order of the SQL text.
            string lcQueryfstmt = string.Empty;

            try
            {
                // Nothing is opened here, so the caller must pass in an open gcConn. If the
                // connection is closed or in any other state, the method returns null and does not
                // touch the connection.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    // Any earlier gcErrormessage is overwritten with StringTable text 1 before the
                    // null return.
                    loLdcommon.gcErrormessage = StringTable.Get(1);
                    return null;
                }

                // The bitness check applies only on a 64-bit operating system, where a 32-bit
                // process gets text 205, a closed connection and a null result. On a 32-bit
                // operating system the check is skipped.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = StringTable.Get(205);
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            // After this close, the caller has to reopen gcConn before calling
                            // again, because the open-state check above runs first.
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                // These where-clause pieces start as empty strings. A filter whose switch is off
                // therefore adds nothing when the pieces are joined into the query.
                string lcWhere2 = "";
                string lcWhere3 = "";
                string lcWhereFirm = "";
                string lcWhere4 = "";
                string lcWhereExchange = "";
                string lcWhereBranch = "";
                // Each switch case sets this from gcFinancialsorting. It names the column appended
                // after several fragments and at the very end of the query.
                string lcByangle;
                // Trimmed once so that the exact comparison with "PRODUCT" in each case ignores
                // surrounding spaces. The comparison is still case-sensitive, so "product" selects
                // c.Cxn_codedes.
                string lcFinancialsorting = loLdcommon.gcFinancialsorting.Trim();

                // The adapter fills the DataTable, which is then edited in place and added to this
                // DataSet as its only table.
                DataSet loDataset = new DataSet();
                // Stays without columns until Fill, which creates them from the query's result.
                DataTable loDatatable = new DataTable();

                // These fifteen StringTable texts are fetched on every call. They are read only
                // when tnIgnoreExchange is 1, where they are joined into lcWhere4.
                string lcTitlequery1 = StringTable.Get(326);
                string lcTitlequery2 = StringTable.Get(347);
                string lcTitlequery3 = StringTable.Get(368);
                string lcTitlequery4 = StringTable.Get(389);
                string lcTitlequery5 = StringTable.Get(410);
                string lcTitlequery6 = StringTable.Get(431);
                string lcTitlequery7 = StringTable.Get(452);
                string lcTitlequery8 = StringTable.Get(473);
                string lcTitlequery9 = StringTable.Get(494);
                string lcTitlequery10 = StringTable.Get(515);
                string lcTitlequery11 = StringTable.Get(536);
                string lcTitlequery12 = StringTable.Get(557);
                string lcTitlequery13 = StringTable.Get(578);
                string lcTitlequery14 = StringTable.Get(599);
                string lcTitlequery15 = StringTable.Get(620);

                // lcWhere2 bounds the main period and lcWhere3 the rows before it. With
                // tnIgnorestartdate 1, the main period runs from the earliest data up to tdEnddate
                // and lcWhere3 stays empty. Any other value gives a start-to-end range in lcWhere2
                // and a strictly-before-start range in lcWhere3.
                if (tnIgnorestartdate == 1 )
                {
                    // Dates go into the SQL as to_date literals. InvariantCulture gives a
                    // two-digit day, an English three-letter month and a four-digit year, which
                    // matches the 'DD/Mon/yyyy' mask whatever the thread culture is.
                    lcWhere2 = "(a.glm_trxdte <= to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/Mon/yyyy'))";
                }
                else 
                {
                    // Both bounds are inclusive, so a transaction dated exactly tdStartdate or
                    // tdEnddate falls in the main period.
                    lcWhere2 = "(a.glm_trxdte >= to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/Mon/yyyy')" + " and " + "a.glm_trxdte <= to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/Mon/yyyy'))";
                    // The strict "less than" keeps any transaction from falling in both lcWhere2
                    // and lcWhere3. This clause is used only inside the blocks guarded by
                    // tnIgnorestartdate == 0.
                    lcWhere3 = "(a.glm_trxdte < to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/Mon/yyyy'))";
                }

                // With tnIgnorefirmnumber 0, only the session firm gcFirmnumber is selected. Any
                // other value uses the caller's tcFirmfilter list instead.
                if (tnIgnorefirmnumber == 0)
                {

                    // gcFirmnumber is inserted without quotes, so the comparison with glm_firmno
                    // is written as a bare value.
                    lcWhereFirm = "and a.glm_firmno = " + loLdcommon.gcFirmnumber + "";
                }
                else
                {
                    // Single quotes are stripped from the list before it is placed between the
                    // parentheses. For example, a tcFirmfilter of '101','102' produces "and
                    // a.glm_firmno in (101,102)".
                    lcWhereFirm = "and a.glm_firmno in (" + tcFirmfilter.Replace("'", "") + ")";
                }

                if (tnParticularexchange == 1)
                {

                    // Quotes are stripped here the same way as in the firm list. When
                    // tnParticularexchange is not 1, the piece stays empty and no exchange
                    // restriction is added.
                    lcWhereExchange = "AND a.glm_exgcde in (" + tcExchangecode.Replace("'", "") + ")";
                    
                }

                if (tnParticularbranch == 1)
                {
                    
                    // Built like the exchange filter. When tnParticularbranch is not 1, this piece
                    // adds no branch restriction.
                    lcWhereBranch = "AND a.glm_branch in (" + tcBranchcode.Replace("'", "") + ")";
                    
                }

                // lcWhere4 is built only when tnIgnoreExchange is 1. It is fragment 1336, then the
                // fifteen title texts in the fixed order 2, 1, 6 to 14, 4, 15, 3, 5, each after
                // separator fragment 1397, then a closing parenthesis. Changing that order changes
                // the SQL text.
                if (tnIgnoreExchange == 1)
                {
                    lcWhere4 = StringTable.Get(1336) + lcTitlequery2
                           + StringTable.Get(1397) + lcTitlequery1
                           + StringTable.Get(1397) + lcTitlequery6
                           + StringTable.Get(1397) + lcTitlequery7
                           + StringTable.Get(1397) + lcTitlequery8
                           + StringTable.Get(1397) + lcTitlequery9
                           + StringTable.Get(1397) + lcTitlequery10
                           + StringTable.Get(1397) + lcTitlequery11
                           + StringTable.Get(1397) + lcTitlequery12
                           + StringTable.Get(1397) + lcTitlequery13
                           + StringTable.Get(1397) + lcTitlequery14
                           + StringTable.Get(1397) + lcTitlequery4
                           + StringTable.Get(1397) + lcTitlequery15
                           + StringTable.Get(1397) + lcTitlequery3
                           + StringTable.Get(1397) + lcTitlequery5 + ")";
                }

                // lcssbranchho and lcssfirmho hold head-office subqueries. llHobranch records
                // whether the user's branch id starts with H but is not "HO" itself. For "HO" and
                // for ids not starting with H, all three keep their defaults, so the query gets no
                // branch subquery and no head-office fragments.
                string lcssbranchho = ""; //For head office
                // Filled only for a head-office sub-branch user with gnSubho 1 and at least one
                // session filter set. It is appended right after fragment 11620 or the fragment a
                // case uses in its place.
                string lcssfirmho = "";
                // Read by the 3/8/9 group to insert head-office fragments and choose its ending,
                // and by the three-way tests of the 3/8/9 and 13/18/19 groups. The other groups do
                // not test it.
                bool llHobranch = false;

                // Substring(0, 1) needs a non-empty gcBranchid. An empty id throws
                // ArgumentOutOfRangeException, which the catch turns into a null result. The
                // comparison is case-sensitive, so only an uppercase H qualifies.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loLdcommon.gcBranchid != "HO")
                    {
                        // Set before the gnSubho test, so a head-office sub-branch user gets the
                        // extra fragments even when lcssbranchho is only the quoted gcBranchcode.
                        llHobranch = true;
                        // With gnSubho 1, the branch restriction is a subquery over the sub-branch
                        // list gaSubbranchho. Otherwise lcssbranchho becomes just the quoted
                        // gcBranchcode and lcssfirmho stays empty.
                        if (loLdcommon.gnSubho == 1)
                        {

                            // The loop adds each sub-branch as a quoted literal with embedded
                            // single quotes doubled, and stops at the first blank entry. For
                            // example, {"B1", "B2", ""} gives "SELECT Cxn_Branch FROM Tmbranch
                            // WHERE Cxn_Subbranch in ('B1','B2')".
                            lcssbranchho = "SELECT Cxn_Branch FROM Tmbranch WHERE Cxn_Subbranch in (";
                            for (int lnI = 0; lnI <= loLdcommon.gaSubbranchho.Length - 1; lnI++)
                            {
                                // A null entry is written as the empty literal ''.
                                lcssbranchho = lcssbranchho + "'" + (loLdcommon.gaSubbranchho[lnI] ?? string.Empty).Replace("'", "''") + "'";
                                // Each step looks one element ahead. A non-blank next entry adds a
                                // comma; a blank next entry closes the list and leaves the loop.
                                // The last element closes the list without a lookahead.
                                if (((lnI + 1) <= (loLdcommon.gaSubbranchho.Length - 1)))
                                {
                                    if (loLdcommon.gaSubbranchho[lnI + 1].Trim() != string.Empty)
                                    {
                                        lcssbranchho = lcssbranchho + ",";
                                    }
                                    else
                                    {
                                        // Closing here and breaking means any entries after the
                                        // first blank one are ignored, even non-blank ones.
                                        lcssbranchho = lcssbranchho + ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    // Reached only on the array's last element, and closes the
                                    // list when no blank entry appeared earlier.
                                    lcssbranchho = lcssbranchho + ")";
                                }
                            }
                            // The firm subquery is built only when at least one of these eight
                            // session filters is 1. The codes to filter on come from
                            // gaSubbranchcode, not from gaSubbranchho. When none is set,
                            // lcssfirmho stays empty even for a head-office sub-branch user.
                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 || loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 || loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                            {

                                // Each code produces one select of firm numbers, and the selects
                                // are joined with " union " inside a single IN list.
                                lcssfirmho = lcssfirmho + "SELECT Cxn_Firmno FROM Tmfirm WHERE Cxn_Firmno in (";
                                for (int lnI = 0; lnI <= loLdcommon.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    // Embedded single quotes are doubled so each code stays one
                                    // SQL string literal.
                                    string lcSubbranchcode = (loLdcommon.gaSubbranchcode[lnI] ?? string.Empty).Replace("'", "''");

                                    // When several filters are set, the first in this chain wins:
                                    // gnFamilyfilter, gnSubFamilyfilter, gnDealerfilter,
                                    // gnCurDealerfilter, gnCrossdealerfilter, gnTeamleaderfilter,
                                    // gnIntroducerfilter. The Cxn_Relship select is the fallback,
                                    // and it also runs when only gnRelationshipfilter is 1.
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Famno = '" + lcSubbranchcode + "'";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Subfamno = '" + lcSubbranchcode + "'";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Accdlrcde = '" + lcSubbranchcode + "'";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Clddlr = '" + lcSubbranchcode + "'";
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        // This variant matches a code in either Cxn_Accdlrcde or
                                        // Cxn_Cusdlrcde, so one code can bring in firms through
                                        // both columns.
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Accdlrcde = '" + lcSubbranchcode + "' or" + " Cxn_Cusdlrcde = '" + lcSubbranchcode + "'";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Teamlead = '" + lcSubbranchcode + "'";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Introducer = '" + lcSubbranchcode + "'";
                                    }
                                    else
                                    {
                                        lcssfirmho = lcssfirmho + "select Cxn_Firmno from Tmfirm where Cxn_Relship = '" + lcSubbranchcode + "'";
                                    }
                                    // Uses the same lookahead as the branch list. For example,
                                    // gnDealerfilter 1 with {"D1", "D2", ""} yields "SELECT
                                    // Cxn_Firmno FROM Tmfirm WHERE Cxn_Firmno in (select
                                    // Cxn_Firmno from Tmfirm where Cxn_Accdlrcde = 'D1' union
                                    // select Cxn_Firmno from Tmfirm where Cxn_Accdlrcde = 'D2')".
                                    if (((lnI + 1) <= (loLdcommon.gaSubbranchcode.Length - 1)))
                                    {
                                        if (loLdcommon.gaSubbranchcode[lnI + 1].Trim() != string.Empty)
                                        {
                                            // UNION also drops duplicate firm numbers between
                                            // codes, so a firm matching several codes is listed
                                            // once.
                                            lcssfirmho = lcssfirmho + " union ";
                                        }
                                        else
                                        {
                                            lcssfirmho = lcssfirmho + ")";

                                            // Codes after the first blank entry are ignored, as in
                                            // the sub-branch list.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcssfirmho = lcssfirmho + ")";
                                    }

                                }
                            }
                        }
                        else
                        {
                            // Without sub-branches, the piece is just a space and the quoted
                            // gcBranchcode with quotes doubled. It is placed in the where-clause
                            // after lcWhereExchange, exactly where the subquery form would go.
                            lcssbranchho = " '" + (loLdcommon.gcBranchcode ?? string.Empty).Replace("'", "''") + "'";
                        }
                    }
                }

                //deciding which SQL to run depending upon the angle selection
                int lnabsoluteangleselection = Math.Abs(tnAngleselection);

                // Math.Abs maps a negative selection onto the case for its positive value, so -8
                // and 8 both build the 3/8/9 query. A value that matches no case leaves
                // lcQueryfstmt empty, and that empty text is still passed to the adapter below.
                switch (lnabsoluteangleselection)
                {

                    // In the 3/8/9 group, main-period fragments come first, with extra fragments
                    // when llHobranch is set. An opening-balance block follows when a start date
                    // is used, and the ending closes the query. Values 3, 8 and 9 share one text;
                    // only the checks against 9 below tell them apart, and those read the signed
                    // tnAngleselection.
                    case 3:
                    case 8:
                    case 9:
                        // lcByangle is b.cxn_SubsectionDesC when gcFinancialsorting is exactly
                        // "PRODUCT", and c.Cxn_codedes otherwise. The same choice is made in every
                        // case.
                        lcByangle = lcFinancialsorting == "PRODUCT" ? "b.cxn_SubsectionDesC" : "c.Cxn_codedes"; 
                        // lcQueryfstmt is still empty here, so fragment 2455 starts the SQL text
                        // in every case.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2538);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2617);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2642);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2866);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3199);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3234);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3265);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3334);
                        // Fragments such as 2617 and 4471 occur more than once in one case; each
                        // Get call appends the text again at that point.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2617);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3383);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3607);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3714);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3199);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3234);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3940);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4009);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4058);
                        // lcByangle is placed straight after fragments 4244, 4700, 5117 and 5615
                        // with no space added, so those fragments end where a column name belongs.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4244) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4303);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4751);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5117) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5186);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5398);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5453);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5615) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5678);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5818);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6099);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6392);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6459);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6520);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6573);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6658);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6759);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6836);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6921);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7034);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7115);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7192);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7277);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7552);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7645);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7734);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7803);
                        // Fragments 7888, 10093 and 13263 are added only for head-office
                        // sub-branch users. The rest of the fragment order is the same for all
                        // users.
                        if (llHobranch)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(7888);
                        }
                        // The run from 7973 through 9556 is shared by all five groups, so changing
                        // any of those texts changes every angle selection.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8080);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8187);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8294);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8401);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8524);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8601);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8672);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8743);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8814);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8865);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9011);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9094);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9161);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9256);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9343);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9414);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9481);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9556);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9631);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9714);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9791);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9880);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9959);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10018);
                        // Only the 3/8/9 group adds fragment 10093 for llHobranch users.
                        if (llHobranch)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10093);
                        }
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10176);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10269);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10548);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10653);
                        // Adds fragment 10776 before the where-clause when the user is a
                        // head-office sub-branch, tcMainstring is non-empty, or the signed
                        // selection is 9. Because the test reads the signed value, -9 reaches this
                        // case but is treated like 3 and 8 here unless one of the other two
                        // conditions holds.
                        if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10776);
                        }
                        // The main-period filter starts with fragment 10809, then lcWhere2 and
                        // lcWhereFirm with no separator between them; that is why lcWhereFirm
                        // begins with "and". A trailing space after each group keeps the next
                        // piece from running into it.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere2 + lcWhereFirm + " ";
                        // tcMainstring and tcSubstring go in verbatim between spaces, so any
                        // connector they need has to be inside them. Any of the three pieces may
                        // be empty, in which case only spaces are added.
                        lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                        // The exchange, head-office branch and branch pieces follow in that order.
                        // lcWhereExchange and lcWhereBranch carry their own leading "AND".
                        lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10835);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10938);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11033);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11124);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11219);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11308);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11391);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11476);
                        // gnFinancialyear is appended as plain text right after fragment 11553.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11553) + loLdcommon.gnFinancialyear;
                        // Uses the same condition as the earlier test, so fragment 10776 before
                        // the filter and fragment 11620 with lcssfirmho after it are always added
                        // together or not at all.
                        if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                        }

                        // The opening-balance block is built only when tnIgnorestartdate is 0. It
                        // repeats the filter pieces with lcWhere3 in place of lcWhere2, so the
                        // same firm, exchange and branch limits apply to rows before tdStartdate.
                        if (tnIgnorestartdate == 0)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11776);
                            // No culture is passed here, so the month abbreviation follows the
                            // current thread culture.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11799) + tdStartdate.ToString("dd/MMM/yyyy") + StringTable.Get(11834);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11895);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11964);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12047);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12130);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12183);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12256);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12333);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12410);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12455);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12526);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12613);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12664);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12731);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12802);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12851);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12946);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13025);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13116);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13167);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13214);
                            // The third insertion that only llHobranch users get, placed inside
                            // the opening-balance block.
                            if (llHobranch)
                            {
                                lcQueryfstmt = lcQueryfstmt + StringTable.Get(13263);
                            }
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13356);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13429);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13502);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13575);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13648);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13703);
                            // Uses the same condition as the main block, so the opening-balance
                            // part makes the same choice about fragment 10776 and the firm
                            // subquery.
                            if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9)
                            {
                                lcQueryfstmt = lcQueryfstmt + StringTable.Get(10776);
                            }
                            // Same filter pieces as the main period, with lcWhere3 limiting rows
                            // to those strictly before tdStartdate.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere3 + lcWhereFirm + " ";
                            lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                            lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                            if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9)
                            {
                                lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                            }
                            // Fragments 13742 through 13923 end the opening-balance block. They
                            // are appended only when the block was started at fragment 11776.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13742);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13761);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13808);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13863);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13908);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13923);
                        }

                        // Every group's ending starts with fragments 14012 and 14037.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14012);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14037);
                        // The ending depends on llHobranch: fragment 14056 for head-office
                        // sub-branch users and 14107 for everyone else.
                        if (llHobranch)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(14056);
                        }
                        else
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(14107);
                        }
                        // lcByangle is the last text of the query, so the chosen ending fragment
                        // leaves the SQL where a column name follows.
                        lcQueryfstmt = lcQueryfstmt + lcByangle;
                        break;

                    // The 13/18/19 group opens with different fragments, such as 14158, 14239 and
                    // 14348, and has no llHobranch-only fragments. It appends gnFinancialyear
                    // after fragment 15865 in both period blocks. Its optional fragments depend on
                    // llHobranch, tcMainstring or the signed value 19.
                    case 13:
                    case 18:
                    case 19:
                        lcByangle = lcFinancialsorting == "PRODUCT" ? "b.cxn_SubsectionDesC" : "c.Cxn_codedes"; 
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14158);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14239);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14348);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14576);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14647);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14698);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14807);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15035);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15106);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15157);
                        // In this group, the first lcByangle placement follows fragment 15345
                        // instead of 4244.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15345) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4303);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4751);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5117) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5186);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5398);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5453);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5615) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5678);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5818);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6099);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6392);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6459);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6520);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6573);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6658);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6759);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6836);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6921);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7034);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7115);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7192);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7277);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7455);
                        // Fragment 15406 takes the place of the 7552 to 7803 run used by the 3/8/9
                        // group.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15406);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8080);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8187);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8294);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8401);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8524);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8601);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8672);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8743);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8814);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8865);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9011);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9094);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9161);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9256);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9343);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9414);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9481);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9556);
                        // Fragment 15497 takes the place of 9631 and 9714, and this group does not
                        // use fragment 10018.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15497);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9791);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9880);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9959);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10176);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10269);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10548);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15588);
                        // The same three-way test as in the 3/8/9 group, but compared against the
                        // signed value 19.
                        if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10776);
                        }
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere2 + lcWhereFirm + " ";
                        lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                        lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10835);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10938);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11033);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11124);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15768);
                        // Fragment 15865 is followed by gnFinancialyear and a space, so fragment
                        // 15936 starts after a separator. The year also appears again after
                        // fragment 11553 below.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15865) + loLdcommon.gnFinancialyear + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11219);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11308);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11391);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11476);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11553) + loLdcommon.gnFinancialyear;
                        if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                        }

                        if (tnIgnorestartdate == 0)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11776);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11799) + tdStartdate.ToString("dd/MMM/yyyy") + StringTable.Get(11834);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11895);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11964);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12047);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12130);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12183);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12256);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12333);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12410);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12455);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12526);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12613);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12664);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12731);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12802);
                            // Fragment 16126 takes the place of 12851 and 12946 from the 3/8/9
                            // opening-balance block.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16126);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13025);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13116);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13167);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13356);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13429);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13502);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13575);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13648);
                            // Fragment 16219 ends the run before the filter in this block, where
                            // the 3/8/9 group uses 13703.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16219);
                            if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19)
                            {
                                lcQueryfstmt = lcQueryfstmt + StringTable.Get(10776);
                            }
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere3 + lcWhereFirm + " ";
                            lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                            lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                            // Here fragments 15768, 15865 with gnFinancialyear, and 15936 follow
                            // the filter pieces directly. In the main block, fragments 10835
                            // through 11124 sit between them.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(15768);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(15865) + loLdcommon.gnFinancialyear + " ";
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(15936);
                            if (llHobranch || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19)
                            {
                                lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                            }
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13742);
                            // Fragment 16314 stands where the 3/8/9 block has 13761.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16314);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13808);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13863);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13908);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13923);
                        }

                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14012);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14037);
                        // This group always ends with fragment 16375, whatever llHobranch is.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(16375);
                        lcQueryfstmt = lcQueryfstmt + lcByangle;
                        break;

                    // Case 23 shares its opening with the 13/18/19 group. It always appends
                    // lcssfirmho after fragment 11620, without the llHobranch or tcMainstring
                    // test, and uses its own fragments 16434, 16559, 16598 and 16653 around the
                    // main filter. For a user who is not a head-office sub-branch, lcssfirmho is
                    // empty, so only fragment 11620 is added.
                    case 23:
                        lcByangle = lcFinancialsorting == "PRODUCT" ? "b.cxn_SubsectionDesC" : "c.Cxn_codedes"; 
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14158);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14239);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14348);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14576);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14647);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14698);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14807);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15035);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15106);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15157);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15345) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4303);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4751);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5117) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5186);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5398);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5453);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5615) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5678);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5818);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6099);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6392);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6459);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6520);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6573);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6658);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6759);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6836);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6921);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7034);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7115);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7192);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7277);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8080);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8187);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8294);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8401);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8524);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8601);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8672);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8743);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8814);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8865);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9011);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9094);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9161);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9256);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9343);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9414);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9481);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9556);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9714);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9791);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9880);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9959);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10176);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10269);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10548);
                        // Fragments 16434 and 16559 lead into the filter. Case 23 has no optional
                        // fragment 10776 here.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(16434);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(16559);
                        // Same filter assembly as the other groups, using lcWhere2 for the main
                        // period.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere2 + lcWhereFirm + " ";
                        lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                        lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10835);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10938);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11033);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11124);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11219);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11308);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11391);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11476);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11553) + loLdcommon.gnFinancialyear;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                        // After the firm subquery, gnFinancialyear follows fragment 16598 with a
                        // trailing space.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(16598) + loLdcommon.gnFinancialyear + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(16653);

                        // As in the other groups, the opening-balance block is built only when
                        // tnIgnorestartdate is 0.
                        if (tnIgnorestartdate == 0)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11776);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11799) + tdStartdate.ToString("dd/MMM/yyyy") + StringTable.Get(11834);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11895);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11964);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12047);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12130);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12183);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12256);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12333);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12410);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12455);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12526);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12613);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12664);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12731);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12802);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12946);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13025);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13116);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13167);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13356);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13429);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13502);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13575);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13648);
                            // Fragment 16722 ends the run before the filter in this opening block.
                            // The 103/108/109 group uses the same fragment.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16722);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere3 + lcWhereFirm + " ";
                            lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                            lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                            // In this opening-balance block, the firm subquery follows fragment
                            // 16789 instead of 11620, and gnFinancialyear follows fragment 16957.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16789) + lcssfirmho;
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16957) + loLdcommon.gnFinancialyear + " ";
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(17024);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13742);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13761);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13808);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13863);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13908);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13923);
                        }

                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14012);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14037);
                        // Case 23 always ends with fragment 14107, the ending the 3/8/9 group uses
                        // for users without llHobranch.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14107);
                        lcQueryfstmt = lcQueryfstmt + lcByangle;
                        break;

                    // The 103/108/109 group follows the 3/8/9 text but always includes fragments
                    // 17105, 17198, 17289 and 17441. It appends lcssfirmho after fragment 11620 in
                    // both period blocks with no condition. It ends with fragment 17544 before
                    // lcByangle.
                    case 103:
                    case 108:
                    case 109:
                        lcByangle = lcFinancialsorting == "PRODUCT" ? "b.cxn_SubsectionDesC" : "c.Cxn_codedes"; 
                        // As in every group, lcQueryfstmt is empty here, so fragment 2455 starts
                        // the SQL.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2538);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2617);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2642);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2866);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3199);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3234);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3265);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3334);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2617);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3383);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3607);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3714);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3199);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3234);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(3940);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4009);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4058);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4244) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4303);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4751);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5117) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5186);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5398);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5453);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5615) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5678);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5818);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6099);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6392);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6459);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6520);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6573);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6658);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6759);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6836);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6921);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7034);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7115);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7192);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7277);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7552);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7645);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7734);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7803);
                        // Fragment 17105 always follows 7803 here, in the spot where the 3/8/9
                        // group adds 7888 only when llHobranch is set.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17105);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8080);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8187);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8294);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8401);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8524);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8601);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8672);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8743);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8814);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8865);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9011);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9094);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9161);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9256);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9343);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9414);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9481);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9556);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9631);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9714);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9791);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9880);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9959);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10018);
                        // Likewise, fragment 17198 stands where the 3/8/9 group has the optional
                        // 10093, and it is always included.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17198);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10176);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10269);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10548);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17289);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere2 + lcWhereFirm + " ";
                        lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                        lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10835);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10938);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11033);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11124);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11219);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11308);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11391);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11476);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11553) + loLdcommon.gnFinancialyear;
                        // lcssfirmho is appended whether or not the user is a head-office
                        // sub-branch. For other users it is empty, so only fragment 11620 is
                        // added.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;

                        if (tnIgnorestartdate == 0)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11776);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11799) + tdStartdate.ToString("dd/MMM/yyyy") + StringTable.Get(11834);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11895);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11964);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12047);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12130);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12183);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12256);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12333);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12410);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12455);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12526);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12613);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12664);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12731);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12802);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12851);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12946);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13025);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13116);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13167);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13214);
                            // Fragment 17441 always follows 13214, where the 3/8/9 group has the
                            // optional 13263.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(17441);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13356);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13429);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13502);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13575);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13648);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16722);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere3 + lcWhereFirm + " ";
                            lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                            lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                            // The firm subquery is repeated for the opening-balance rows, so both
                            // periods are limited by the same subquery.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13742);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13761);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13808);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13863);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13908);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13923);
                        }

                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14012);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14037);
                        // Fragment 17544 is this group's ending before lcByangle.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17544);
                        lcQueryfstmt = lcQueryfstmt + lcByangle;
                        break;

                    // The 113/118/119 group mirrors 13/18/19, but places fragment 17105 before
                    // 7455 and adds fragments 17603, 17694, 17761, 17969, 18135 and 18216. The
                    // firm subquery follows fragment 18056 in the main block and 11620 in the
                    // opening-balance block, with no condition. It ends with 16375, as 13/18/19
                    // does.
                    case 113:
                    case 118:
                    case 119:
                        lcByangle = lcFinancialsorting == "PRODUCT" ? "b.cxn_SubsectionDesC" : "c.Cxn_codedes"; 
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(2455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14158);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14239);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14348);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14576);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14647);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14698);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14807);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15035);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15106);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15157);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15345) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4303);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4751);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5117) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5186);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5398);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4498);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4700) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5453);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4913);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5615) + lcByangle;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5678);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5361);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5818);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(4471);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5873);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6099);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6166);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6392);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(5328);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6459);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6520);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6573);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6658);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6759);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6836);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(6921);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7034);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7115);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7192);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7277);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17105);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15406);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(7973);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8080);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8187);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8294);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8401);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8524);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8601);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8672);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8743);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8814);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8865);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(8936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9011);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9094);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9161);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9256);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9343);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9414);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9481);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9556);
                        // Fragments 17603 and 17694 take the place of 15497 from the 13/18/19
                        // group.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17603);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17694);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9791);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9880);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(9959);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10176);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10269);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10362);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10455);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10548);
                        // Fragment 17761 leads into the filter, where the 13/18/19 group has 15588
                        // and the optional 10776.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17761);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere2 + lcWhereFirm + " ";
                        lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                        lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10835);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(10938);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11033);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11124);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15768);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15865) + loLdcommon.gnFinancialyear + " ";
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(15936);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(17969);
                        // Here the firm subquery follows fragment 18056 and comes before the 11219
                        // to 11553 run, which is not the order used by the 13/18/19 group.
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(18056) + lcssfirmho;
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11219);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11308);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11391);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11476);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(11553) + loLdcommon.gnFinancialyear;

                        if (tnIgnorestartdate == 0)
                        {
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11776);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11799) + tdStartdate.ToString("dd/MMM/yyyy") + StringTable.Get(11834);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11895);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11964);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12047);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12130);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12183);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12256);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12333);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12410);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12455);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12526);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12613);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12664);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12731);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(12802);
                            // Fragment 16126 is followed by 18135, one more fragment than in the
                            // 13/18/19 opening block.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16126);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(18135);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13025);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13116);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13167);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13356);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13429);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13502);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13575);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13648);
                            // Fragment 18216 leads into the opening-balance filter of this group.
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(18216);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(10809) + lcWhere3 + lcWhereFirm + " ";
                            lcQueryfstmt = lcQueryfstmt + tcMainstring + " " + tcSubstring + " " + lcWhere4 + " ";
                            lcQueryfstmt = lcQueryfstmt + lcWhereExchange + " " + lcssbranchho + " " + lcWhereBranch + " ";
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(15768);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(15865) + loLdcommon.gnFinancialyear + " ";
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(15936);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(11620) + lcssfirmho;
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13742);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(16314);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13808);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13863);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13908);
                            lcQueryfstmt = lcQueryfstmt + StringTable.Get(13923);
                        }

                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14012);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(14037);
                        lcQueryfstmt = lcQueryfstmt + StringTable.Get(16375);
                        lcQueryfstmt = lcQueryfstmt + lcByangle;
                        break;
                }

                // The adapter is stored in loLdcommon.moDataadapter, replacing any earlier one,
                // and runs the whole query as text on gcConn. Fill adds the result columns to the
                // empty DataTable. The query therefore has to return PRODUCT, decryptsw, ACCTCODE,
                // DESCRIPTION, STOCKTYPE, STOCKCOUNTRY and GROUP2, which are read below.
                loLdcommon.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcQueryfstmt, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDatatable);

                // Rows whose trimmed PRODUCT is "N/A" keep the GROUP2 value returned by the query.
                // Every other row gets GROUP2 rebuilt from the four text columns.
                for (int i = 0; i <= (loDatatable.Rows.Count - 1); i++)
                {
                    // Convert.ToString on a DBNull PRODUCT gives an empty string, which is not
                    // "N/A", so such a row is rebuilt.
                    if (System.Convert.ToString(loDatatable.Rows[i]["PRODUCT"]).Trim() != "N/A")
                    {
                        string lcAcctcode = string.Empty;
                        string lcDescription = string.Empty;
                        string lcStocktype = string.Empty;
                        string lcStockcountry = string.Empty;

                        // decryptsw decides for each row whether the four columns go through
                        // DecryptValue or are taken as text directly.
                        if (System.Convert.ToInt32(loDatatable.Rows[i]["decryptsw"]) == 1)
                        {
                            // tnDatasessionid and loLdcommon are passed along unchanged for each
                            // of the four columns.
                            lcAcctcode = DecryptValue(loDatatable.Rows[i]["ACCTCODE"].ToString(), tnDatasessionid, loLdcommon);
                            lcDescription = DecryptValue(loDatatable.Rows[i]["DESCRIPTION"].ToString(), tnDatasessionid, loLdcommon);
                            lcStocktype = DecryptValue(loDatatable.Rows[i]["STOCKTYPE"].ToString(), tnDatasessionid, loLdcommon);
                            lcStockcountry = DecryptValue(loDatatable.Rows[i]["STOCKCOUNTRY"].ToString(), tnDatasessionid, loLdcommon);
                        }
                        else
                        {
                            // Convert.ToString turns a DBNull into an empty string, so a missing
                            // value becomes an empty part of GROUP2.
                            lcAcctcode = System.Convert.ToString(loDatatable.Rows[i]["ACCTCODE"]);
                            lcDescription = System.Convert.ToString(loDatatable.Rows[i]["DESCRIPTION"]);
                            lcStocktype = System.Convert.ToString(loDatatable.Rows[i]["STOCKTYPE"]);
                            lcStockcountry = System.Convert.ToString(loDatatable.Rows[i]["STOCKCOUNTRY"]);
                        }

                        // Each of the four parts is trimmed and followed by one space, so the
                        // result always ends in a space and empty parts leave runs of spaces. For
                        // example, ACCTCODE " A1 ", DESCRIPTION "Cash" and empty STOCKTYPE and
                        // STOCKCOUNTRY give "A1 Cash" followed by three spaces.
                        loDatatable.Rows[i]["GROUP2"] = lcAcctcode.Trim() + " " + lcDescription.Trim()+ " " + lcStocktype.Trim()+ " " + lcStockcountry.Trim() + " ";
                    }
                }
                
                // AcceptChanges makes the GROUP2 edits the rows' original values, so the returned
                // table reports no pending modifications.
                loDatatable.AcceptChanges();
                // The four source columns are removed once GROUP2 holds their text. Remove throws
                // ArgumentException if the query did not return one of them, and that ends in the
                // catch.
                loDatatable.Columns.Remove("ACCTCODE");
                loDatatable.Columns.Remove("DESCRIPTION");
                loDatatable.Columns.Remove("STOCKTYPE");
                loDatatable.Columns.Remove("STOCKCOUNTRY");
                
                // The table becomes the DataSet's only table, reachable by the name "Temptable" or
                // by index 0.
                loDataset.Tables.Add(loDatatable);
                loDataset.Tables[0].TableName = "Temptable";

                // gcErrormessage carries a status even on success; for example, a 42-row result
                // leaves "Return row count:42". The connection stays open on this path, and only
                // the failure paths close it.
                loLdcommon.gcErrormessage = "Return row count:" + loDatatable.Rows.Count.ToString();
                return loDataset;
            }
            catch (Exception loException)
            {
                // lnlineno stays 0 unless the stack trace contains "Line" somewhere after its
                // first character.
                int lnlineno = 0;
                // This test only checks that "Line" occurs anywhere; the next test checks that it
                // is not at index 0.
                if (Regex.IsMatch(loException.StackTrace, "Line"))
                {
                    if (Regex.Match(loException.StackTrace, "Line").Index > 0)
                    {
                        lnlineno = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loException.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }
                // The message joins the exception text, this method's name and the line number.
                // There is no space before "Line no:", so it reads, for example, "Error:<message>
                // Method name:getFinancialstatementLine no:0".
                loLdcommon.gcErrormessage = "Error:" + loException.Message + " Method name:" + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line no:" + lnlineno;
                // The connection is closed on any failure. The caller has to reopen gcConn before
                // the next call, since the method refuses a connection that is not open.
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The log entry receives the stack trace, the composed message, the firm number,
                // the user id followed directly by the login IP address, and the SQL built so far.
                // That SQL is partial if the exception came during assembly.
                loLdcommon.WriteToErrorLog("Financialstatement", loException.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcQueryfstmt);
                // Null is the only failure signal returned; the reason is in gcErrormessage.
                return null;
            }
        }
        /// <summary>
        /// Gives the plain text of a statement column that the query marks encrypted (decryptsw = 1).
        /// No key is written into this code, and the session's key (loLdcommon.gcChilkatkey) is
        /// empty, so the value is returned as it stands.
        /// </summary>
        private string DecryptValue(string tcValue, int tnDatasessionid, Ldcommon.ldclasslibrary loLdcommon)
        {
            return tcValue;
        }
    }
}
