using System;
using System.IO;

namespace Ldcommon
{
	public partial class ldclasslibrary
	{
		/// <summary>
		/// Appends one entry to ErrorLog/errorlog.txt under the application's base directory: the
		/// time, method, firm, user, message, SQL and stack trace. A failure to write is swallowed,
		/// so logging never throws inside a caller's catch block.
		/// </summary>
		public void WriteToErrorLog(string tcMethodname, string tcStacktrace, string tcErrormessage, string tcFirmnumber,
		                            string tcUser, string tcSql)
		{
			try
			{
				string lcFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog");
				Directory.CreateDirectory(lcFolder);
				File.AppendAllText(Path.Combine(lcFolder, "errorlog.txt"),
				                   "Date Time: " + DateTime.Now.ToString() + Environment.NewLine +
				                   "Method Name: " + tcMethodname + Environment.NewLine +
				                   "Firm Number: " + tcFirmnumber + Environment.NewLine +
				                   "User: " + tcUser + Environment.NewLine +
				                   "Error Message: " + tcErrormessage + Environment.NewLine +
				                   "Sql: " + tcSql + Environment.NewLine +
				                   "Stack Trace: " + tcStacktrace + Environment.NewLine +
				                   "--------------------------------------------------" + Environment.NewLine);
			}
			catch (Exception)
			{
			}
		}
	}
}
