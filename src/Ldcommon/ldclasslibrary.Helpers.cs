/*
 * Validates date ranges, builds XML-style fragment text from delimited input, maps operation codes
 * to exchange codes and finds a local IP address, as helpers on the partial ldclasslibrary class.
 * Failures are reported through the shared gcErrormessage field rather than by exceptions:
 * datecheck sets it on a 0 result, and getStockexchangecode sets it, closes the shared gcConn if
 * open and calls WriteToErrorLog before returning null. Callers should read gcErrormessage right
 * after a failing call, since later failures overwrite it.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Net;
using System.Security.Cryptography;

using Oracle.DataAccess.Client;


namespace Ldcommon
{
	public partial class ldclasslibrary
	{
			/// <summary>
			/// Resolves this machine's host name through DNS and returns the first entry of the
			/// address list in resolver order, which may be IPv6 rather than IPv4; returns null
			/// only when the entry is null or holds no addresses.
			/// </summary>
			public static IPAddress GetLocalAddress()
		{
			IPHostEntry host;
			host = Dns.GetHostEntry(Dns.GetHostName());
			if (host == null || host.AddressList.Length == 0)
			{
				return null;
			}
			else
			{
				return host.AddressList[0];
			}
		}
		
		/// <summary>
		/// Returns 1 when both dates lie inside the inclusive compare window and end is not before
		/// start, otherwise 0 with gcErrormessage set. The checks run in order and the first
		/// failure wins, so with a window of days 1 to 31, start day 10 and end day 5, both dates
		/// pass the window checks and the third message is reported.
		/// </summary>
		public int datecheck(DateTime tdStartdate, DateTime tdEnddate, DateTime tdComparestartdate,
		                     DateTime tdCompareenddate)
		{
			// Bounds are inclusive: a start equal to either compare bound passes.
			if (tdStartdate < tdComparestartdate ||
			    tdStartdate > tdCompareenddate)
			{
				gcErrormessage = "Please provide appropriate Start Date";
				return 0;
			}
			if (tdEnddate < tdComparestartdate ||
			    tdEnddate > tdCompareenddate)
			{
				gcErrormessage = "Please provide appropriate End Date";
				return 0;
			}
			// Equal start and end dates are accepted.
			if (tdEnddate < tdStartdate)
			{
				gcErrormessage = "End date should not be lesser than start date";
				return 0;
			}
			return 1;
		}
		
		
		/// <summary>
		/// Splits the input on ';', skips blank pieces, and for each piece uses the text before the
		/// first comma as the tag suffix ({0}) and the text after it as the filler placed between
		/// child elements ({1}). Only the first non-blank piece gets a "0" before its suffix. For
		/// example "1,X;2,Y" with selection 4 gives
		/// "&lt;STOP_LOSS_ELEMENT&gt;&lt;STOP_LOSS_01/&gt;&lt;STOP_LOSS_2/&gt;&lt;/STOP_LOSS_ELEMENT&gt;".
		/// A null input throws from Regex.Split.
		/// </summary>
		public string Inputstringsplitter(string tcInputstring, int tnAngleselection)
		{
			string InputString=null;
			// Set until the first non-blank piece has been emitted; drives the "0" prefix on the
			// first element only.
			bool Firstvar;
			Firstvar=true;
			// Empty pieces from a trailing or doubled ';' are dropped by the blank check below and
			// do not clear Firstvar.
			foreach (string var in Regex.Split(tcInputstring,";"))
			{
				if(!string.IsNullOrWhiteSpace(var))
				{
					// Selection values with no case here (such as 0 or 13 to 19) add nothing for
					// the piece, so the result is just the wrapper with empty content.
					switch(tnAngleselection){
						// Cases 1 and 2 produce the same text. With piece "A,-" the first element
						// is
						// "<A>-<UPPER_VALUE>VAL_0A</UPPER_VALUE>-<LOWER_VALUE>VAL_0A</LOWER_VALUE>-</A>".
						case 1 :{
							if(Firstvar == true)
							{
								// Cases that read Split(',')[1] require a comma in the piece;
								// without one the index throws IndexOutOfRangeException, which
								// this method does not catch.
								InputString=InputString + string.Format("<{0}>{1}<UPPER_VALUE>VAL_0{0}</UPPER_VALUE>{1}<LOWER_VALUE>VAL_0{0}</LOWER_VALUE>{1}</{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<{0}>{1}<UPPER_VALUE>VAL_{0}</UPPER_VALUE>{1}<LOWER_VALUE>VAL_{0}</LOWER_VALUE>{1}</{0}>",var.Split(',')[0],var.Split(',')[1]);}
						
							break;}
						case 2 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<{0}>{1}<UPPER_VALUE>VAL_0{0}</UPPER_VALUE>{1}<LOWER_VALUE>VAL_0{0}</LOWER_VALUE>{1}</{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<{0}>{1}<UPPER_VALUE>VAL_{0}</UPPER_VALUE>{1}<LOWER_VALUE>VAL_{0}</LOWER_VALUE>{1}</{0}>",var.Split(',')[0],var.Split(',')[1]);}
						
							break;}
						case 3 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<{0}>{1}<UPPER_VAL_0{0}/>{1}<LOWER_VAL_0{0}/>{1}</{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<{0}>{1}<UPPER_VAL_{0}/>{1}<LOWER_VAL_{0}/>{1}</{0}>",var.Split(',')[0],var.Split(',')[1]);}
						
							break;}
						// Cases 4 to 7 use only the suffix, so a piece without a comma is accepted
						// and produces a single self-closing tag.
						case 4 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<STOP_LOSS_0{0}/>",var.Split(',')[0]);}
							else
							{
								InputString=InputString + string.Format("<STOP_LOSS_{0}/>",var.Split(',')[0]);}
							break;}			
						case 5 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<TARGET_0{0}/>",var.Split(',')[0]);}
							else
							{
								InputString=InputString + string.Format("<TARGET_{0}/>",var.Split(',')[0]);}
							break;}
						case 6 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<PROTECTIVE_STOP_0{0}/>",var.Split(',')[0]);}
							else
							{
								InputString=InputString + string.Format("<PROTECTIVE_STOP_{0}/>",var.Split(',')[0]);}
							break;}
						case 7 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<PROFIT_VAL_0{0}/>",var.Split(',')[0]);}
							else
							{
								InputString=InputString + string.Format("<PROFIT_VAL_{0}/>",var.Split(',')[0]);}
							break;}
						case 8 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<PROFITVALUES_0{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</PROFITVALUES_0{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<PROFITVALUES_{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</PROFITVALUES_{0}>",var.Split(',')[0],var.Split(',')[1]);}
							break;}
						case 9 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<CashValues_0{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</CashValues_0{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<CashValues_{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</CashValues_{0}>",var.Split(',')[0],var.Split(',')[1]);}
							break;}
						// The second format argument is unused by this pattern but is still
						// evaluated, so a piece without a comma still throws here.
						case 10 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<SLValues_0{0}/>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<SLValues_{0}/>",var.Split(',')[0],var.Split(',')[1]);}
							break;}
						case 11 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<SLPVALUES_0{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</SLPVALUES_0{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<SLPVALUES_{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</SLPVALUES_{0}>",var.Split(',')[0],var.Split(',')[1]);}
							
							break;}
						case 12 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<SLCASH_0{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</SLCASH_0{0}>",var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<SLCASH_{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</SLCASH_{0}>",var.Split(',')[0],var.Split(',')[1]);}
							break;}						
						
						case 20 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<PROFIT_LOSS_VALUE_IN_PERCNT_0{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</PROFIT_LOSS_VALUE_IN_PERCNT_0{0}>",
								                                        var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<PROFIT_LOSS_VALUE_IN_PERCNT_{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</PROFIT_LOSS_VALUE_IN_PERCNT_{0}>",
								                                        var.Split(',')[0],var.Split(',')[1]);}
							break;}	
											
						case 21 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<TARGET_PROFIT_0{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</TARGET_PROFIT_0{0}>",
								                                         var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<TARGET_PROFIT_{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</TARGET_PROFIT_{0}>",
								                                         var.Split(',')[0],var.Split(',')[1]);}
						
							break;}
						
						case 22 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<STOPLOSSIN_PERCENT_VAL_0{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</STOPLOSSIN_PERCENT_VAL_0{0}>",
									                                      var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<STOPLOSSIN_PERCENT_VAL_{0}>{1}<LEG_PERCENT/>{1}<PERCENT_VALUE/>{1}</STOPLOSSIN_PERCENT_VAL_{0}>",
									                                      var.Split(',')[0],var.Split(',')[1]);}
							break;}
						case 23 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<STOPLOSSIN_CASH_VAL_0{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</STOPLOSSIN_CASH_VAL_0{0}>",
								                                      var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<STOPLOSSIN_CASH_VAL_{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</STOPLOSSIN_CASH_VAL_{0}>",
								                                      var.Split(',')[0],var.Split(',')[1]);}
						
							break;}
						case 24 :{
							if(Firstvar == true)
							{
								InputString=InputString + string.Format("<PROTECTIVESTOPIN_CASH_VAL_0{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</PROTECTIVESTOPIN_CASH_VAL_0{0}>",
								                                         var.Split(',')[0],var.Split(',')[1]);}
							else
							{
								InputString=InputString + string.Format("<PROTECTIVESTOPIN_CASH_VAL_{0}>{1}<DISCOUNT/>{1}<PROFIT_LOSS_VALUE/>{1}<PROFIT_LOSS_VALUE_IN_CASH/>{1}</PROTECTIVESTOPIN_CASH_VAL_{0}>",
								                                         var.Split(',')[0],var.Split(',')[1]);}
						
							break;}
					}
					// Cleared after every non-blank piece, even when the selection matched no
					// case.
					Firstvar=false;
				}
			}
			// Only selections 7, 5 and 6 get their own wrapper element; every other value,
			// including unmatched ones, is wrapped in STOP_LOSS_ELEMENT. When nothing was appended
			// InputString is still null, which string.Format renders as empty.
			if(tnAngleselection==7)
			{
				return string.Format("<TRADETYPE_VALUE>{0}</TRADETYPE_VALUE>",InputString);}
			else if(tnAngleselection==5)
			{
				return string.Format("<TARGET_ELEMENT>{0}</TARGET_ELEMENT>",InputString);}
			else if(tnAngleselection==6)
			{
				return string.Format("<PROTECTIVE_STOP_ELEMENT>{0}</PROTECTIVE_STOP_ELEMENT>",InputString);}
			else
			{
				return string.Format("<STOP_LOSS_ELEMENT>{0}</STOP_LOSS_ELEMENT>",InputString);}
		}
		
		public string getStockexchangecode(string tcOperationtype)
		{
			String lcStockexchangecode;
			int lnLinenumber;
			try
			{
				lcStockexchangecode=string.Empty;
				// Trimmed so surrounding spaces still match; the comparison is case-sensitive, so
				// lower-case input falls through to the empty result.
				switch(tcOperationtype.Trim()){
					// Each _AC variant maps to the same code as its plain form.
					case "TD_WC_UPDATE" :
						{
							lcStockexchangecode="O1";
							break;}
					case "TD_WC_UPDATE_AC" :
						{
							lcStockexchangecode="O1";
							break;}
					case "TD_NCDEX_UPDATE" :
						{
							lcStockexchangecode="F1";
							break;}
					case "TD_NCDEX_UPDATE_AC" :
						{
							lcStockexchangecode="F1";
							break;}
					case "TD_MCX_UPDATE" :
						{
							lcStockexchangecode="MX";
							break;}
						case "TD_MCX_UPDATE_AC" :
						{
							lcStockexchangecode="MX";
							break;}
						case "TD_BPOM" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_BPOP" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_BPOFN" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_BPOH" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_BPOFR" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_NPOM" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_NPOP" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_NPOFN" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_NPOH" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_NPOFR" :
						{
							lcStockexchangecode="C";
							break;}
						case "TD_FAO_BPOM" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_BPOP" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_BPOFN" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_BPOH" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_BPOFR" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_NPOM" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_NPOP" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_NPOFN" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_NPOH" :
						{
							lcStockexchangecode="N";
							break;}
						case "TD_FAO_NPOFR" :
						{
							lcStockexchangecode="N";
							break;}
					}
			}catch(Exception e) {
				// Defaults to 0 when the stack trace carries no line information, which is the
				// case when no debug symbols are loaded.
				lnLinenumber=0;
				if(System.Text.RegularExpressions.Regex.IsMatch(e.StackTrace,"line"))
				{
					// Val of an empty group returns 0, so a "line" match without following digits
					// also leaves the number at 0.
					if(System.Text.RegularExpressions.Regex.Match(e.StackTrace,"line").Index>0){
						// Reads the digits after the first "line ".
						lnLinenumber=Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(e.StackTrace, @"line (\d+)").Groups[1].Value));}
				}				
				// GetCurrentMethod names this method, so the message reads as from
				// getStockexchangecode with the extracted line.
				gcErrormessage=e.Message + System.Environment.NewLine + "Method name:" + System.Reflection.MethodBase.GetCurrentMethod().Name + ";Error Line number:" + lnLinenumber;
				// Closes the shared connection on the error path even though this method does not
				// open it, so callers see gcConn closed afterwards.
				if(gcConn.State==ConnectionState.Open)
				{
					gcConn.Close();}
				// The user id and login address are joined into a single argument with no
				// separator.
				WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name,e.StackTrace,gcErrormessage,gcFirmnumber,gcUserid+gcLoginipaddress,"");
				// Null here distinguishes a failure from an unmatched operation type, which
				// returns an empty string.
				return null;
			}
			return lcStockexchangecode;
		}
}
}
