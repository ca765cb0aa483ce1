using System;
using System.Data;
using System.Reflection;
using Ldmasters;
using Ldcommon;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Microsoft.VisualBasic;
using LdAddon;

namespace financialsummary
{
    public partial class finadetails
    {
        public DataTable getFinForsummary(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, int tnEntireexchange, string tcExchangecode, int tnEntirebranch, string tcBranchcode, string tcFirmfilter,
                                   int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, Ldcommon.ldclasslibrary loLdcommon, Ldmasters.ldclasslibrary loLdmasters, LdAddon.ldclasslibrary loLdAddon, DateTime tdCashBilldate, DateTime tdFoBilldate)
        {
            string lcSqlstring = string.Empty;
            int lnCounter = 0;
            string lcOuterApply, lcCondition, lcRegTab, lcTran_Table, lcInnJoin, lcZoneFilter, lcRegionFilter, lcCondBil, lcCondTran;
            DataTable loConsReportData;
            lcTran_Table = string.Empty;
            try
            {
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = getSummaryText(1);
                    return null;
                }

                else
                {
                    if (Environment.Is64BitOperatingSystem && (Environment.Is64BitProcess == false))
                    {
                        loLdcommon.gcErrormessage = "Please kill the process and restart as it is running as 32-bit process instead of 64-bit";

                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                lcCondition = string.Empty;
                lcCondBil = string.Empty;
                lcCondTran = string.Empty;

                lcCondBil = "(trb.billdate >= '" + tdStartdate.ToString("dd/MMM/yyyy") + "' AND trb.billdate <= '" + tdCashBilldate.ToString("dd/MMM/yyyy") + "')";
                lcCondTran = (tnIgnorefirmnumber == 0) ? "tr.firmnumber = '" + getSqlSafeValue(loLdcommon.gcFirmnumber) + "'" : "tr." + tcFirmfilter.Replace(getSummaryText(1033), "Firmnumber") + ")";

                lcTran_Table = getSummaryText(100298);

                #region Region and  Zone Filter
                lcCondition = "";

                if (loLdcommon.gcBranchid.Substring(0, 1) == "7" && loLdcommon.gcBranchid != "78B")
                {
                    if (loLdcommon.gnSubho == 1)
                    {

                        lnCounter = 0;

                        lcCondition = "(";
                        for (lnCounter = 0; lnCounter <= loLdcommon.gaSubbranchho.Length - 1; lnCounter++)
                        {
                            lcCondition = lcCondition + "( TRIM(customercode) = '" + getSqlSafeValue(loLdcommon.gaSubbranchho[lnCounter]) + "'";
                            if ((lnCounter + 1) <= loLdcommon.gaSubbranchho.Length - 1)
                            {
                                if (loLdcommon.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                {
                                    lcCondition = lcCondition + ")" + " OR ";
                                }
                                else
                                {
                                    lcCondition = lcCondition + ")" + ") ";
                                    break;
                                }
                            }
                        }

                        if (loLdcommon.gnClientfilter == 1)
                        {

                            lnCounter = 0;
                            lcCondition = "(";
                            for (lnCounter = 0; lnCounter <= loLdcommon.gaSubbranchclient.Length - 1; lnCounter++)
                            {
                                lcCondition = lcCondition + getSummaryText(100328) + getSqlSafeValue(loLdcommon.gaSubbranchclient[lnCounter]) + "'";
                                if ((lnCounter + 1) <= loLdcommon.gaSubbranchclient.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchclient[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcCondition = lcCondition + ")" + " OR ";
                                    }
                                    else
                                    {
                                        lcCondition = lcCondition + ")" + ") ";
                                        break;
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        lcCondition = " trim(CUSTOMERCODE) = '" + getSqlSafeValue(loLdcommon.gcBranchcode) + "'";
                    }

                }

                ///Region Derivation
                lcOuterApply = "";
                lcRegTab = "";
                lcInnJoin = "";
                lcZoneFilter = "";
                lcRegionFilter = "";

                if (tnEntireregion == 1 && tnEntirezone == 1)
                {
                    lcOuterApply = getSummaryText(118035);
                    lcRegTab = getSummaryText(100365);
                }
                else if (tnEntirezone == 0 && tnEntireregion == 1)
                {
                    lcOuterApply = getSummaryText(118100);
                    lcRegTab = getSummaryText(100420);
                    lcInnJoin = getSummaryText(100630) + getSummaryText(100794) + getSummaryText(100984) + getSummaryText(101105);
                    lcZoneFilter = " AND Zone_Id IN (" + tcZonefilter.Replace(getSummaryText(1033), "BRANCH_ID") + ")";
                }
                else if (tnEntirezone == 1 && tnEntireregion == 0)
                {
                    lcOuterApply = getSummaryText(118278);
                    lcRegTab = getSummaryText(101210);
                    lcInnJoin = getSummaryText(100630) + getSummaryText(100794);
                    lcRegionFilter = " AND Region_Id IN (" + tcRegionfilter.Replace(getSummaryText(1033), "REGION_ID") + ")";
                }
                else
                {
                    lcOuterApply = getSummaryText(118414);
                    lcRegTab = getSummaryText(100420);
                    lcInnJoin = getSummaryText(100630) + getSummaryText(100794) + getSummaryText(100984) + getSummaryText(101105);
                    lcZoneFilter = " AND Zone_Id IN (" + tcZonefilter.Replace(getSummaryText(1033), "BRANCH_ID") + ")";
                    lcRegionFilter = " AND Region_Id IN (" + tcRegionfilter.Replace(getSummaryText(1033), "REGION_ID") + ")";
                }

                #endregion

                loConsReportData = new DataTable();

                lcSqlstring = getSummaryText(38303) + lcOuterApply;
                lcSqlstring = lcSqlstring + getSummaryText(118592) + getSummaryText(118655) + getSummaryText(101606) + getSummaryText(101689) + getSummaryText(101770) + getSummaryText(101855);
                lcSqlstring = lcSqlstring + getSummaryText(101940) + getSummaryText(102031) + getSummaryText(102122) + getSummaryText(102231) + getSummaryText(103564);
                lcSqlstring = lcSqlstring + getSummaryText(118736) + lcTran_Table + getSummaryText(102504);
                lcSqlstring = lcSqlstring + getSummaryText(118829) + tdStartdate.ToString("dd/MMM/yyyy") + getSummaryText(99452);
                lcSqlstring = lcSqlstring + getSummaryText(103779) + getSummaryText(69018) + getSummaryText(69055) + getSummaryText(118916) + getSummaryText(103564);
                lcSqlstring = lcSqlstring + getSummaryText(118736) + lcTran_Table + getSummaryText(102504);
                lcSqlstring = lcSqlstring + getSummaryText(118829) + tdStartdate.ToString("dd/MMM/yyyy") + getSummaryText(99452);
                lcSqlstring = lcSqlstring + getSummaryText(103901) + getSummaryText(69018) + getSummaryText(69055) + getSummaryText(118969) + getSummaryText(103564);
                lcSqlstring = lcSqlstring + getSummaryText(103595) + lcTran_Table + getSummaryText(20409);
                lcSqlstring = lcSqlstring + getSummaryText(103690) + tdStartdate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119022) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(99452);
                lcSqlstring = lcSqlstring + getSummaryText(103779) + getSummaryText(69018) + getSummaryText(69055) + getSummaryText(119111) + getSummaryText(103564);
                lcSqlstring = lcSqlstring + getSummaryText(103595) + lcTran_Table + getSummaryText(20409);
                lcSqlstring = lcSqlstring + getSummaryText(103690) + tdStartdate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119022) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(99452);
                lcSqlstring = lcSqlstring + getSummaryText(103901) + getSummaryText(69018) + getSummaryText(69055) + getSummaryText(119168) + getSummaryText(88483) + getSummaryText(102348);

                lcSqlstring = lcSqlstring + getSummaryText(119225) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(119330);
                lcSqlstring = lcSqlstring + getSummaryText(119369) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119476) + tdCashBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119581);
                lcSqlstring = lcSqlstring + getSummaryText(119785) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119476) + tdFoBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119890) + getSummaryText(102618) + getSummaryText(102731) + getSummaryText(120098) + getSummaryText(120155) + getSummaryText(62919);

                lcSqlstring = lcSqlstring + getSummaryText(120220) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(119330);
                lcSqlstring = lcSqlstring + getSummaryText(120323) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(120428) + tdCashBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(120531);
                lcSqlstring = lcSqlstring + getSummaryText(120733) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(120428) + tdFoBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(120836) + getSummaryText(62643) + getSummaryText(62754) + getSummaryText(62805) + getSummaryText(62964);
                lcSqlstring = lcSqlstring + getSummaryText(63009) + getSummaryText(86434) + getSummaryText(121042) + getSummaryText(88483) + getSummaryText(102348);

                lcSqlstring = lcSqlstring + getSummaryText(119225) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(119330);
                lcSqlstring = lcSqlstring + getSummaryText(119369) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119476) + tdCashBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119581);
                lcSqlstring = lcSqlstring + getSummaryText(119785) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119476) + tdFoBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119890) + getSummaryText(102618) + getSummaryText(102731) + getSummaryText(120098) + getSummaryText(121089) + getSummaryText(121154);

                lcSqlstring = lcSqlstring + getSummaryText(121207) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(119330);
                lcSqlstring = lcSqlstring + getSummaryText(121318) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(121431) + tdCashBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(121542);
                lcSqlstring = lcSqlstring + getSummaryText(121752) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(121431) + tdFoBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(121863) + getSummaryText(122077) + getSummaryText(122196) + getSummaryText(122255) + getSummaryText(122318);
                lcSqlstring = lcSqlstring + getSummaryText(86407) + getSummaryText(86434) + getSummaryText(122373) + getSummaryText(122418);

                lcSqlstring = lcSqlstring + getSummaryText(122447) + lcTran_Table + getSummaryText(20409);
                lcSqlstring = lcSqlstring + getSummaryText(122540) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(122629) + tdCashBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(122720);
                lcSqlstring = lcSqlstring + getSummaryText(122910) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119022) + tdFoBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(122999) + getSummaryText(103779) + getSummaryText(69284) + getSummaryText(69055) + getSummaryText(123191) + getSummaryText(122418);

                lcSqlstring = lcSqlstring + getSummaryText(122447) + lcTran_Table + getSummaryText(20409);
                lcSqlstring = lcSqlstring + getSummaryText(122540) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119022) + tdCashBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(123246);
                lcSqlstring = lcSqlstring + getSummaryText(123434) + tdEnddate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(119022) + tdFoBilldate.ToString("dd/MMM/yyyy") + getSummaryText(21953);
                lcSqlstring = lcSqlstring + getSummaryText(122999) + getSummaryText(103901) + getSummaryText(69284) + getSummaryText(69055) + getSummaryText(123521);

                lcSqlstring = lcSqlstring + getSummaryText(123574) + lcRegTab;
                lcSqlstring = lcSqlstring + getSummaryText(10809) + lcCondBil + " AND " + lcCondTran;
                lcSqlstring = lcSqlstring + (string.IsNullOrEmpty(lcCondition) ? "" : " AND " + lcCondition) + tcMainstring + tcSubstring + getSummaryText(10832) + lcInnJoin;
                lcSqlstring = lcSqlstring + getSummaryText(54532) + getSummaryText(92115);
                lcSqlstring = lcSqlstring + getSummaryText(16957) + loLdcommon.gnFinancialyear + getSummaryText(10832);
                lcSqlstring = lcSqlstring + lcZoneFilter + getSummaryText(10832) + lcRegionFilter;
                lcSqlstring = lcSqlstring + getSummaryText(13742) + getSummaryText(62447) + getSummaryText(14037) + getSummaryText(63184);

                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlstring, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loConsReportData);
                loLdcommon.gcErrormessage = "TotalRecords:" + loConsReportData.Rows.Count.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return loConsReportData;
            }
            catch (Exception ex)
            {
                int lnrow = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "line [0-9][0-9]*"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "line [0-9][0-9]*").Index > 0)
                    {
                        lnrow = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }
                loLdcommon.gcErrormessage = "Msg:" + ex.Message + "<br>Module:" + MethodBase.GetCurrentMethod().Name + "<br>Line:" + lnrow;
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                loLdcommon.WriteToErrorLog("financialsummary", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcSqlstring);
                return null;

            }
        }

        private static string getSummaryText(int tnId)
        {
            return Resources.StringTable.Get(tnId);
        }

        private static string getSqlSafeValue(object toValue)
        {
            string lcValue = Convert.ToString(toValue);
            return lcValue == null ? null : lcValue.Replace("'", "''");
        }
    }
}
