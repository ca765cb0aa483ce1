/*
 * Reads work-item rows from an Oracle database into DataTables and reports each outcome through
 * the public Message field instead of throwing. A caller configures and opens Connection, sets
 * UserId and DateText, then calls one of the query methods. Each method checks that the connection
 * is open, builds a single SQL string from StringTable fragments and quote-doubled values, fills a
 * new table through Adapter, and closes the connection on every path past that check. The
 * connection is therefore closed after each call and must be reopened before the next one. On an
 * exception, the error text, method name and a parsed line number go into Message, and
 * WriteErrorLog appends a diagnostic block to a file under the application base directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Linq;
using System.Reflection;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;

namespace Resources
{
    /// <summary>
    /// Holds the state shared by both queries: the connection they read from, the adapter they
    /// replace, the caller-supplied UserId and DateText, and Message, which carries the status or
    /// error text of the last call.
    /// </summary>
    internal class TodoDataAccess
    {   public string Message;
        public string Value1;
        public string Value2;
        /// <summary>
        /// Spliced into the SQL several times in each query and passed to the error log. A null
        /// value becomes EscapeSql's null, which string concatenation renders as nothing.
        /// </summary>
        public string UserId;
        /// <summary>
        /// Only the first four characters are read, and they are converted to an integer inside
        /// both queries. A value shorter than four characters, a null, or non-digit text throws,
        /// and the query ends in its catch block.
        /// </summary>
        public string DateText;
        public DateTime QueryDate;
        public string Value3;
        public string Value4;
        /// <summary>
        /// Created without a connection string, so the caller must configure and open it. The
        /// queries never open it themselves, and they close it before returning.
        /// </summary>
        public OracleConnection Connection = new OracleConnection();
        /// <summary>
        /// Replaced with a new adapter bound to the shared connection on every query.
        /// </summary>
        public OracleDataAdapter Adapter = new OracleDataAdapter();
        /// <summary>
        /// 根据条件查询界别从代办数据库获取数据
        /// </summary>
        /// <param name="queryType">查询条件：待办/已办/昨日情况/今日情况</param>
        /// <param name="sector">工作界别:立法/司法</param>
        public System.Data.DataTable QueryWorkItems(string queryType, string sector, string filter3, string filter4)
        {   string sql = null;
            // sql stays null until the statement text is started, so a failure before that point
            // is logged with no SQL. A closed connection is rejected up front with a StringTable
            // message, and nothing is closed because nothing is open.
            try
            {   if (Connection.State != System.Data.ConnectionState.Open)
                {   Message = StringTable.Get(1);
                    return null;
                }
                string where;
                where = string.Empty;
                // With all four filters empty the method refuses to query. It still closes the
                // open connection, so the caller has to reopen it before trying again.
                if (string.IsNullOrEmpty(queryType) && string.IsNullOrEmpty(sector) && string.IsNullOrEmpty(filter3) && string.IsNullOrEmpty(filter4))
                {   Message = StringTable.Get(1290161);
                    if (Connection.State == System.Data.ConnectionState.Open)
                    {   Connection.Close();
                    }
                    return null;
                }
                // Each non-empty filter adds its own leading fragment, its escaped value and the
                // shared closing fragment, in parameter order. Empty filters are skipped, so two
                // set filters produce exactly two conditions.
                if (!string.IsNullOrEmpty(queryType))
                {   where += StringTable.Get(1290234) + EscapeSql(queryType) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(sector))
                {   where += StringTable.Get(1290303) + EscapeSql(sector) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(filter3))
                {   where += StringTable.Get(1290372) + EscapeSql(filter3) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(filter4))
                {   where += StringTable.Get(1290425) + EscapeSql(filter4) + StringTable.Get(1472);
                }
                System.Data.DataTable table;
                table = new System.Data.DataTable();
                // The statement is one fixed sequence of fragments, and the order of these appends
                // is the query text. Inserting, removing or reordering a line changes the SQL that
                // Oracle receives.
                sql = StringTable.Get(1290484);
                sql += StringTable.Get(1290569);
                sql += StringTable.Get(1290666);
                sql += StringTable.Get(1290767);
                sql += StringTable.Get(1290874);
                sql += StringTable.Get(1290957);
                sql += StringTable.Get(1291050);
                sql += StringTable.Get(1291127);
                sql += StringTable.Get(1291232);
                sql += StringTable.Get(1291376);
                sql += StringTable.Get(1291694);
                sql += StringTable.Get(1292066);
                sql += StringTable.Get(1292520);
                sql += StringTable.Get(1292601);
                sql += StringTable.Get(1292710);
                sql += StringTable.Get(1292805);
                sql += StringTable.Get(1292890);
                sql += StringTable.Get(1293001);
                sql += StringTable.Get(1293106);
                sql += StringTable.Get(1293207);
                // The user id is quoted here between fragments after EscapeSql doubles any single
                // quote.
                sql += StringTable.Get(31866) + EscapeSql(UserId) + StringTable.Get(1472);
                sql += StringTable.Get(1293322);
                sql += StringTable.Get(1293454);
                sql += StringTable.Get(1293602);
                sql += StringTable.Get(1293711);
                sql += StringTable.Get(1293828);
                sql += StringTable.Get(1293962);
                sql += StringTable.Get(1294087);
                sql += StringTable.Get(1294221);
                sql += StringTable.Get(1294371);
                sql += StringTable.Get(1294496);
                sql += StringTable.Get(1294626);
                sql += StringTable.Get(1294770);
                sql += StringTable.Get(1294869);
                sql += StringTable.Get(1294976);
                sql += StringTable.Get(1295103);
                // The only place the where text built above enters the statement.
                sql += StringTable.Get(1295226) + where;
                // The year is the integer value of DateText's first four characters. Leading zeros
                // vanish, so "0042..." gives 42. Text that is too short or not numeric throws
                // before the adapter runs.
                sql += StringTable.Get(1295362) + System.Convert.ToInt32(DateText.Substring(0, 4)) + StringTable.Get(10832);
                sql += StringTable.Get(1295431);
                sql += StringTable.Get(1295490);
                sql += StringTable.Get(1295549);
                sql += StringTable.Get(1295626);
                sql += StringTable.Get(1295703);
                sql += StringTable.Get(1295764);
                sql += StringTable.Get(1295831);
                sql += StringTable.Get(1295884);
                sql += StringTable.Get(1295965);
                sql += StringTable.Get(1296060);
                sql += StringTable.Get(1296087);
                sql += StringTable.Get(1296194);
                sql += StringTable.Get(1296330);
                sql += StringTable.Get(1296455);
                sql += StringTable.Get(1296580);
                sql += StringTable.Get(1296703);
                sql += StringTable.Get(1296778);
                sql += StringTable.Get(1296851);
                sql += StringTable.Get(1296970);
                sql += StringTable.Get(1297130);
                sql += StringTable.Get(1297213);
                sql += StringTable.Get(1297294);
                sql += StringTable.Get(1297393);
                sql += StringTable.Get(1297506);
                sql += StringTable.Get(1297583);
                sql += StringTable.Get(1297680);
                sql += StringTable.Get(1297769);
                sql += StringTable.Get(1297862);
                sql += StringTable.Get(1297961) + EscapeSql(UserId) + StringTable.Get(1472);
                sql += StringTable.Get(1298038);
                sql += StringTable.Get(1298190);
                sql += StringTable.Get(1298340);
                sql += StringTable.Get(1298490);
                sql += StringTable.Get(1298646) + EscapeSql(UserId) + StringTable.Get(1472);
                // This block applies queryType, sector and filter3 a second time with different
                // fragments. filter4 is not applied in this section.
                if (!string.IsNullOrEmpty(queryType))
                {   sql += StringTable.Get(1298721) + EscapeSql(queryType) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(sector))
                {   sql += StringTable.Get(1298782) + EscapeSql(sector) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(filter3))
                {   sql += StringTable.Get(1298849) + EscapeSql(filter3) + StringTable.Get(1472);
                }
                // Repeats the fragment run used earlier for the next section of the statement,
                // followed by section-specific fragments and the same user id and filter
                // conditions.
                sql += StringTable.Get(1296060);
                sql += StringTable.Get(1296087);
                sql += StringTable.Get(1296194);
                sql += StringTable.Get(1296330);
                sql += StringTable.Get(1296455);
                sql += StringTable.Get(1296580);
                sql += StringTable.Get(1296703);
                sql += StringTable.Get(1296778);
                sql += StringTable.Get(1296851);
                sql += StringTable.Get(1296970);
                sql += StringTable.Get(1297130);
                sql += StringTable.Get(1297213);
                sql += StringTable.Get(1297294);
                sql += StringTable.Get(1298916);
                sql += StringTable.Get(1299035);
                sql += StringTable.Get(1299118);
                sql += StringTable.Get(1299221);
                sql += StringTable.Get(1299316);
                sql += StringTable.Get(1299415);
                sql += StringTable.Get(1297961) + EscapeSql(UserId) + StringTable.Get(1472);
                sql += StringTable.Get(1298038);
                sql += StringTable.Get(1298190);
                sql += StringTable.Get(1298340);
                sql += StringTable.Get(1298490);
                sql += StringTable.Get(1298646) + EscapeSql(UserId) + StringTable.Get(1472);
                // The same three optional conditions are appended again for this section, so the
                // three copies need to be edited together.
                if (!string.IsNullOrEmpty(queryType))
                {   sql += StringTable.Get(1298721) + EscapeSql(queryType) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(sector))
                {   sql += StringTable.Get(1298782) + EscapeSql(sector) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(filter3))
                {   sql += StringTable.Get(1298849) + EscapeSql(filter3) + StringTable.Get(1472);
                }
                // The last section starts here. It reuses some earlier fragments but has its own
                // run.
                sql += StringTable.Get(1299520);
                sql += StringTable.Get(1299541);
                sql += StringTable.Get(1296194);
                sql += StringTable.Get(1299632);
                sql += StringTable.Get(1299782);
                sql += StringTable.Get(1299907);
                sql += StringTable.Get(1300030);
                sql += StringTable.Get(1300184);
                sql += StringTable.Get(1300344);
                sql += StringTable.Get(1300463);
                sql += StringTable.Get(1297130);
                sql += StringTable.Get(1297213);
                sql += StringTable.Get(1297294);
                sql += StringTable.Get(1300558);
                sql += StringTable.Get(1300651);
                sql += StringTable.Get(1300720);
                sql += StringTable.Get(1300801);
                sql += StringTable.Get(1300926);
                sql += StringTable.Get(1301051);
                sql += StringTable.Get(1301195);
                sql += StringTable.Get(1301359);
                // The last section's filters. sector uses a fragment different from the earlier
                // copies, and filter4 appears here, its only use outside the where text.
                if (!string.IsNullOrEmpty(queryType))
                {   sql += StringTable.Get(1298721) + EscapeSql(queryType) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(sector))
                {   sql += StringTable.Get(1301525) + EscapeSql(sector) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(filter3))
                {   sql += StringTable.Get(1298849) + EscapeSql(filter3) + StringTable.Get(1472);
                }
                if (!string.IsNullOrEmpty(filter4))
                {   sql += StringTable.Get(1301616) + EscapeSql(filter4) + StringTable.Get(1472);
                }
                // Fill reads every row the statement returns into the new table through the shared
                // connection.
                Adapter = new OracleDataAdapter(sql, Connection);
                Adapter.Fill(table);
                // An empty result is returned as null, like a failure, so callers can tell "no
                // rows" from an error only through Message.
                if (table.Rows.Count == 0)
                {   Message = StringTable.Get(1301709);
                    if (Connection.State == System.Data.ConnectionState.Open)
                    {   Connection.Close();
                    }
                    return null;
                }
                else
                {   Message = StringTable.Get(18530) + table.Rows.Count.ToString();
                    // Message now holds a fragment followed by the row count, for example the
                    // fragment plus "3" for three rows.
                    if (Connection.State == System.Data.ConnectionState.Open)
                    {   Connection.Close();
                    }
                    return table;
                }
            }
            catch (System.Exception ex)
            {   int lineNumber = 0;
                // lineNumber stays 0 unless the stack trace matches the StringTable pattern
                // somewhere after its start. When it does, the text six characters past the first
                // occurrence of another fragment is converted to the number.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, StringTable.Get(18537)))
                {   if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, StringTable.Get(18537)).Index > 0)
                    {   lineNumber = System.Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.Get(18548), 0) + 6));
                    }
                }
                // Message gets the exception text, then a new line, then the method name and the
                // parsed line number.
                Message = StringTable.Get(18561) + ex.Message + System.Environment.NewLine + StringTable.Get(18925) + System.Reflection.MethodBase.GetCurrentMethod().Name + StringTable.Get(18629) + lineNumber;
                if (Connection.State == System.Data.ConnectionState.Open)
                {   Connection.Close();
                }
                // The connection is closed before logging, so the state WriteErrorLog records is
                // the state after closing, not the state at the time of failure.
                WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, Message, UserId, sql);
                return null;
            }
        }
        /// <summary>
        /// 界别代办已办昨日今日数据(点击时查询)
        /// </summary>
        /// <param name="condition">查询条件：待办/已办/昨日情况/今日情况</param>
        /// <param name="sector">工作界别:立法/司法</param>
        public System.Data.DataTable QueryByCategory(string condition, string sector)
        {   string sql = null;
            try
            {   if (Connection.State != System.Data.ConnectionState.Open)
                {   Message = StringTable.Get(1);
                    return null;
                }
                System.Data.DataTable table;
                table = new System.Data.DataTable();
                // A single-section statement. Unlike QueryWorkItems, condition and sector are
                // always added with no empty checks; a null turns into nothing inside the quotes.
                sql = StringTable.Get(1301796);
                sql += StringTable.Get(1301877);
                sql += StringTable.Get(1301968);
                sql += StringTable.Get(1302049);
                sql += StringTable.Get(1302110);
                sql += StringTable.Get(1302161) + EscapeSql(UserId) + StringTable.Get(1472);
                // The same four-character year conversion as the other query, with the same
                // exceptions on short or non-numeric DateText.
                sql += StringTable.Get(1302214) + System.Convert.ToInt32(DateText.Substring(0, 4)) + StringTable.Get(10832);
                // condition is followed by a different closing fragment from the one used for
                // sector.
                sql += StringTable.Get(1302277) + EscapeSql(condition) + StringTable.Get(199289);
                sql += StringTable.Get(1302328) + EscapeSql(sector) + StringTable.Get(1472);
                sql += StringTable.Get(1302381);
                sql += StringTable.Get(1302404);
                sql += StringTable.Get(1302475);
                sql += StringTable.Get(1302552);
                sql += StringTable.Get(1302629);
                sql += StringTable.Get(1302702);
                // The second part repeats the user id, condition and sector conditions with their
                // own leading fragments.
                sql += StringTable.Get(1297961) + EscapeSql(UserId) + StringTable.Get(1472);
                sql += StringTable.Get(1302858);
                sql += StringTable.Get(1303008) + EscapeSql(condition) + StringTable.Get(199289);
                sql += StringTable.Get(1303079) + EscapeSql(sector) + StringTable.Get(1472);
                Adapter = new OracleDataAdapter(sql, Connection);
                Adapter.Fill(table);
                // Empty and successful results are handled as in QueryWorkItems: null with a
                // no-data message, or the table with a row-count message. Both close the
                // connection.
                if (table.Rows.Count == 0)
                {   Message = StringTable.Get(1301709);
                    if (Connection.State == System.Data.ConnectionState.Open)
                    {   Connection.Close();
                    }
                    return null;
                }
                else
                {   Message = StringTable.Get(18530) + table.Rows.Count.ToString();
                    if (Connection.State == System.Data.ConnectionState.Open)
                    {   Connection.Close();
                    }
                    return table;
                }
            }
            catch (System.Exception ex)
            {   int lineNumber = 0;
                // Builds the same line-number and Message text as the other query before closing
                // the connection and logging the partial SQL.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, StringTable.Get(18537)))
                {   if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, StringTable.Get(18537)).Index > 0)
                    {   lineNumber = System.Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.Get(18548), 0) + 6));
                    }
                }
                Message = StringTable.Get(18561) + ex.Message + System.Environment.NewLine + StringTable.Get(18925) + System.Reflection.MethodBase.GetCurrentMethod().Name + StringTable.Get(18629) + lineNumber;
                if (Connection.State == System.Data.ConnectionState.Open)
                {   Connection.Close();
                }
                WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, Message, UserId, sql);
                return null;
            }
        }
        /// <summary>
        /// Appends one diagnostic block to a log file: the SQL, the error text, the method name,
        /// the stack trace, machine and process facts, the time and the connection state. Failures
        /// here are added to Message rather than thrown.
        /// </summary>
        public void WriteErrorLog(string methodName, string stackTrace, string errorMessage, string userId, string sql)
        {   System.IO.FileStream logStream = null;
            System.IO.StreamWriter logWriter = null;
            try
            {   string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                // The log directory is created if missing, since opening a file in a directory
                // that does not exist throws.
                if (!System.IO.Directory.Exists(baseDirectory + StringTable.Get(439932)))
                {   System.IO.Directory.CreateDirectory(baseDirectory + StringTable.Get(439932));
                }
                // Opens or creates this file, then closes it without writing, so that the file
                // exists afterward.
                System.IO.FileStream createStream = new FileStream(baseDirectory + StringTable.Get(1303156), System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                System.IO.StreamWriter createWriter = new StreamWriter(createStream);
                createWriter.Close();
                createStream.Close();
                // Environment values are gathered before the log file is opened, so nothing is
                // held open while they are read.
                string machineName = System.Environment.MachineName;
                int processorCount = System.Environment.ProcessorCount;
                string osVersion = System.Environment.OSVersion.ToString();
                long workingSet = System.Environment.WorkingSet;
                bool shutdownStarted = System.Environment.HasShutdownStarted;
                string userName = System.Environment.UserName;
                // Append mode puts each block at the end of the file. FileShare.ReadWrite lets
                // other handles keep the file open at the same time.
                logStream = new FileStream(baseDirectory + StringTable.Get(1303199), System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
                logWriter = new System.IO.StreamWriter(logStream);
                logWriter.WriteLine(StringTable.Get(440000));
                logWriter.WriteLine(StringTable.Get(1303244) + sql);
                logWriter.WriteLine(StringTable.Get(440215) + errorMessage);
                logWriter.WriteLine(StringTable.Get(440244) + methodName);
                logWriter.WriteLine(StringTable.Get(440273) + stackTrace);
                logWriter.WriteLine(StringTable.Get(440302) + machineName);
                logWriter.WriteLine(StringTable.Get(440331) + processorCount);
                logWriter.WriteLine(StringTable.Get(440360) + osVersion);
                logWriter.WriteLine(StringTable.Get(440389) + workingSet);
                // The shutdown flag is written as one of two StringTable texts rather than as True
                // or False.
                logWriter.WriteLine(StringTable.Get(440418) + (shutdownStarted ? StringTable.Get(253779) : StringTable.Get(345720)));
                logWriter.WriteLine(StringTable.Get(440447) + userName);
                logWriter.WriteLine(StringTable.Get(441104) + System.DateTime.Now.ToString());
                // Reads the shared connection's state, so the result depends on whether the caller
                // has already closed it.
                logWriter.WriteLine(StringTable.Get(1303273) + Connection.State);
                logWriter.WriteLine(StringTable.Get(441133));
                // Closing the writer flushes the block and also closes the underlying stream, so
                // the second Close has no further effect.
                logWriter.Close();
                logStream.Close();
            }
            catch (System.Exception ex)
            {   int lineNumber = 0;
                // The line number is parsed the same way as in the queries.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, StringTable.Get(18537)))
                {   if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, StringTable.Get(18537)).Index > 0)
                    {   lineNumber = System.Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringTable.Get(18548), 0) + 6));
                    }
                }
                // Appends to Message instead of replacing it, so the query error stays ahead of
                // the logging error.
                Message += System.Environment.NewLine + StringTable.Get(18561) + ex.Message + System.Environment.NewLine + StringTable.Get(18925) + System.Reflection.MethodBase.GetCurrentMethod().Name + StringTable.Get(18629) + lineNumber;
                if (Connection.State == System.Data.ConnectionState.Open)
                {   Connection.Close();
                }
                // Whichever of the writer and stream were opened before the failure are closed. A
                // failure earlier in the method leaves both null.
                if (logWriter != null)
                {   logWriter.Close();
                }
                if (logStream != null)
                {   logStream.Close();
                }
            }
        }
        /// <summary>
        /// Doubles every single quote, so it's becomes it''s. A null value returns null, which the
        /// concatenations in both queries render as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {   return value == null ? null : value.Replace("'", "''");
        }
    }
}
