/*
 * Looks up a description for a code, either from a fixed column in the first row of one table or
 * from the CDESC column of a matching row in a second table. Four codes (C1017, C1007, C1008,
 * C1020) are answered from the first table alone and return at once. An empty or all-blank code
 * returns an empty string. Any other code is searched in the second table by its CSCRIPCODE
 * column, and only a listed set of codes takes that row's CDESC. Each normal return clears the
 * shared gcErrormessage field; any exception fills that field, is passed to WriteToErrorLog and
 * makes the method return null.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Net.Mail;
using Oracle.DataAccess.Client;

namespace Ldcommon
{
    public partial class ldclasslibrary
    {
        /* Function getdescription
        Description: get description data from the input tables according to the script code
        input     : tcScripcode = script code, toDbfalias = description table, toChgDbfalias = changed description table
        return    : description value.
        when err  : log the error and return null. */
        public string getdescription(string tcScripcode, DataTable toDbfalias, DataTable toChgDbfalias)
        {
            // Every path that finds nothing usable falls through with this empty string, so
            // callers get "" rather than null unless an exception occurs.
            var emResult = "";
            DataTable laTbcode;
            int liSeek = 0;
            Int64 iiCount = 0;
            try
            {
                laTbcode = toDbfalias;

                // For the first table only the row count is used: zero rows means an empty result,
                // and otherwise row 0 is the only row ever read.
                iiCount = laTbcode.Rows.Count;
                liSeek = 0;

                // The code is trimmed before matching, so " C1017 " takes the C1017 branch. A null
                // code throws here and ends in the catch block, which returns null.
                switch (tcScripcode.Trim())
                {
                    // Each of the four first-table codes reads its own column, named after the
                    // code with "THAI" appended, and returns at once without consulting the second
                    // table.
                    case "C1017":
                        if (iiCount == 0)
                        {
                            emResult = "";
                        }
                        else
                        {
                            // The value is trimmed only for this check, so an all-blank cell gives
                            // "", but a non-blank value is returned with its original spacing. A
                            // DBNull cell converts to "" through ToString.
                            if (string.IsNullOrEmpty(laTbcode.Rows[0]["C1017THAI"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                // liSeek is still 0 here, so this reads the same row 0 that was
                                // just checked.
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["C1017THAI"]);
                            }
                        }
                        // Clearing the shared message on success means a caller that reads
                        // gcErrormessage after this call does not see an error left by an earlier
                        // call.
                        gcErrormessage = "";
                        return emResult;
                    case "C1007":
                        if (iiCount == 0)
                        {
                            emResult = "";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(laTbcode.Rows[0]["C1007THAI"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["C1007THAI"]);
                            }
                        }
                        gcErrormessage = "";
                        return emResult;
                    case "C1008":
                        if (iiCount == 0)
                        {
                            emResult = "";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(laTbcode.Rows[0]["C1008THAI"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["C1008THAI"]);
                            }
                        }
                        gcErrormessage = "";
                        return emResult;
                    case "C1020":
                        if (iiCount == 0)
                        {
                            emResult = "";
                        }
                        else
                        {
                            // Unlike the three codes above, this check does not trim. A cell
                            // holding only spaces is therefore returned as those spaces rather
                            // than as "".
                            if (string.IsNullOrEmpty(Convert.ToString(laTbcode.Rows[0]["C1020THAI"])))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["C1020THAI"]);
                            }
                        }
                        gcErrormessage = "";
                        return emResult;
                    // After Trim, an all-blank code also lands here and returns "" without
                    // touching either table.
                    case "":
                        emResult = "";
                        gcErrormessage = "";
                        return emResult;
                }

                // Reached only for codes not handled by the first switch; from here on, laTbcode
                // refers to the second table.
                laTbcode = toChgDbfalias;

                iiCount = laTbcode.Rows.Count;
                liSeek = 0;
                DataRow[] laFind = null;
                // The filter uses the untrimmed code, with each single quote doubled so it stays
                // inside the DataTable expression literal. For example, O'X becomes
                // CSCRIPCODE='O''X'.
                laFind = laTbcode.Select("CSCRIPCODE='" + tcScripcode.Replace("'", "''") + "'");

                // If no row matches, emResult stays "" and the method still clears gcErrormessage
                // and returns normally.
                if (laFind.Length > 0)
                {
                    // Only the first row that Select returns is used, so with duplicate CSCRIPCODE
                    // values the other matches are ignored. IndexOf turns that row back into a
                    // position for the Rows lookups below.
                    liSeek = laTbcode.Rows.IndexOf(laFind[0]);
                    // The switch again uses the trimmed code, while the Select above used the
                    // untrimmed one. Every listed case reads CDESC from the found row.
                    switch (tcScripcode.Trim())
                    {
                        // As in the first table, the value is trimmed only for the emptiness test,
                        // and a non-blank CDESC is returned exactly as stored.
                        case "C1001":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1003":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1004":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1005":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1013":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        // Stacked case labels share one body. Adding a code to any of these groups
                        // is enough for its CDESC to be returned.
                        case "C1016":
                        case "C1018":
                        case "C1019":
                        case "C1021":
                        case "C1022":
                        case "C1023":
                        case "C1024":
                        case "C1029":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1046":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1051":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1056":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1059":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1114":
                        case "C1115":
                        case "C1116":
                        case "C1117":
                        case "C1118":
                        case "C1119":
                        case "C1120":
                        case "C1121":
                        case "C1221":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1123":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1220":
                            // The first test covers an empty string and the second covers a blank
                            // one. Together they give the same outcome as the single trimmed test
                            // in the other cases.
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString())
                                || string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1225":
                        case "C1226":
                        case "C1227":
                        case "C1228":
                        case "C1229":
                        case "C1230":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1231":
                        case "C1232":
                        case "C1233":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1234":
                        case "C1235":
                        case "C1236":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1237":
                        case "C1238":
                        case "C1239":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1240":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1241":
                        case "C1242":
                        case "C1243":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1244":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        case "C1245":
                            if (string.IsNullOrEmpty(laTbcode.Rows[liSeek]["CDESC"].ToString().Trim()))
                            {
                                emResult = "";
                            }
                            else
                            {
                                emResult = Convert.ToString(laTbcode.Rows[liSeek]["CDESC"]);
                            }
                            break;
                        // A code that matched a row but has no case here leaves emResult as "". A
                        // new code must be listed above before its description is returned.
                        default:
                            break;
                    }
                }
                // The shared message is cleared on both the found and not-found paths of the
                // second table.
                gcErrormessage = "";
                return emResult;
            }
            catch (Exception ex)
            {
                // Stays 0 when no line number can be read from the stack trace, for example when
                // it has no line information.
                int iiErrorline = 0;
                // The pattern needs a digit 1 to 9 followed by at least one more word character. A
                // trace whose only line number has a single digit therefore does not match, and
                // iiErrorline stays 0.
                if (Regex.IsMatch(ex.StackTrace, @":line [1-9]\w"))
                {
                    // The match position must be greater than zero before the number is extracted.
                    if (Regex.Match(ex.StackTrace, @":line [1-9]\w").Index > 0)
                    {
                        iiErrorline = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"line (\d+)").Groups[1].Value));
                    }

                }

                // The stored message combines the exception message, the current method's name
                // found by reflection, and the extracted line. It stays in gcErrormessage for
                // callers to inspect after the null return.
                gcErrormessage = "METHOD NAME : " + ex.Message + Environment.NewLine + "METHOD : " +
                System.Reflection.MethodBase.GetCurrentMethod().Name + " LINE : " + iiErrorline;

                // Logging happens before the return, so every caught failure is recorded with the
                // full stack trace under the CcGetDescription label.
                WriteToErrorLog("CcGetDescription", ex.StackTrace, gcErrormessage, "", "", "");
                // Null marks failure, distinct from the "" that normal paths return when no
                // description is found.
                return null;
            }
        }
    }
}
