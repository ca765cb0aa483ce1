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
            string cQueryclient = string.Empty;
            string cQuerytrades, cFirmfilter, cBranchfilterTrx;
            int n_AutoIncr;
            string cFirmfilter_Zone, cFirmfilter_Region, cFirmfilter_Branch;
            DataTable loDs;

            try
            {
                if (!(loLdcommon.gcConn.State == ConnectionState.Open))
                {
                    loLdcommon.gcErrormessage = "Unable to connect to TaxProc database";
                    return null;
                }

                if ((Environment.Is64BitOperatingSystem))
                {         //x64 operating system

                    if (!Environment.Is64BitProcess)
                    {
                        //if operating system is x64  and process is x32 or Any CPU
                        loLdcommon.gcErrormessage = "Op sys x64, Process not x64 ";

                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                cQuerytrades = string.Empty;
                cFirmfilter = string.Empty;
                cBranchfilterTrx = string.Empty;
                cFirmfilter_Zone = string.Empty;
                cFirmfilter_Region = string.Empty;
                cFirmfilter_Branch = string.Empty;
                n_AutoIncr = 0;

                //Setting the filter
                cBranchfilterTrx = "";
                if ((((loLdcommon.gcBranchid.Substring(0, 1) == "9") && (loLdcommon.gcBranchid != "9999"))))
                {
                    //if user is not an admin employee
                    if (loLdcommon.gnSubho == 1)
                    {
                        n_AutoIncr = 0;
                        cBranchfilterTrx = "AND (trx.STARTTERRITORY_ID IN (" + Constants.vbNewLine;
                        for (n_AutoIncr = 0; n_AutoIncr <= loLdcommon.gaSubbranchho.Length - 1; n_AutoIncr++)
                        {
                            cBranchfilterTrx = cBranchfilterTrx + ("'" + loLdcommon.gaSubbranchho[n_AutoIncr] + StringTable.DecodeString(1472));
                            if ((n_AutoIncr + 1) <= (loLdcommon.gaSubbranchho.Length - 1))
                            {
                                if (loLdcommon.gaSubbranchho[n_AutoIncr + 1].Trim() != string.Empty)
                                {
                                    cBranchfilterTrx = cBranchfilterTrx + "";
                                }
                                else
                                {
                                    cBranchfilterTrx = cBranchfilterTrx + StringTable.DecodeString(1486);
                                    break;
                                }
                            }
                        }

                        if (loLdcommon.gnClientfilter == 1)
                        {
                            n_AutoIncr = 0;
                            cBranchfilterTrx = "AND (trx.STARTTERRITORY_ID IN (" + Constants.vbNewLine;
                            for (n_AutoIncr = 0; n_AutoIncr <= loLdcommon.gaSubbranchclient.Length - 1; n_AutoIncr++)
                            {
                                cBranchfilterTrx = cBranchfilterTrx + (StringTable.DecodeString(100328) + loLdcommon.gaSubbranchclient[n_AutoIncr] + StringTable.DecodeString(1472));
                                if ((n_AutoIncr + 1) <= (loLdcommon.gaSubbranchclient.Length - 1))
                                {
                                    if (loLdcommon.gaSubbranchclient[n_AutoIncr + 1].Trim() != string.Empty)
                                    {
                                        cBranchfilterTrx = cBranchfilterTrx + "";
                                    }
                                    else
                                    {
                                        cBranchfilterTrx = cBranchfilterTrx + StringTable.DecodeString(1486);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        cBranchfilterTrx = "AND (trx.STARTTERRITORY_ID = " + "'" + loLdcommon.gcBranchcode + StringTable.DecodeString(1472);
                    }
                }

                if (tnEntirezone == 0)
                {
                    cFirmfilter_Zone = "AND (ZONES.ZONECODE IN ('" + tcZonefilter.Replace("'", "") + StringTable.DecodeString(1085);
                    // && BUG# 32955 : 12/11/2009 -- Fix for displaying particular Zone -- Fix. Replace("'", "")
                }

                if (tnEntireregion == 0)
                {
                    cFirmfilter_Region = "AND (REGIONS.REGIONCODE IN ('" + tcRegionfilter.Replace("'", "") + StringTable.DecodeString(1085);
                    // && BUG# 32955 : 12/11/2009 -- Fix for displaying particular Region -- Fix. Replace("'", "")
                }

                if (tnEntirebranch == 0)
                {
                    cFirmfilter_Branch = "AND (BRANCHES.BRANCHCODE IN ('" + tcBranchcode.Replace("'", "") + StringTable.DecodeString(1085);
                    // && BUG# 32955 : 12/11/2009 -- Fix for displaying particular Territory -- Fix. Replace("'", "")
                }

                loDs = new DataTable();

                switch (tnAngleselection)
                {
                    case 1:
                        cQueryclient += StringTable.DecodeString(123618);
                        cQueryclient += StringTable.DecodeString(123651);
                        cQueryclient += StringTable.DecodeString(123728);
                        cQueryclient += StringTable.DecodeString(123823);
                        cQueryclient += StringTable.DecodeString(123868);
                        cQueryclient += StringTable.DecodeString(123998);
                        cQueryclient += StringTable.DecodeString(124079);
                        cQueryclient += StringTable.DecodeString(124130);
                        cQueryclient += StringTable.DecodeString(124191);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124303);
                        cQueryclient += StringTable.DecodeString(124430);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124560);
                        cQueryclient += StringTable.DecodeString(124619);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(124813);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(124951);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(125020);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(125103);
                        cQueryclient += StringTable.DecodeString(125172);
                        cQueryclient += StringTable.DecodeString(125257);
                        cQueryclient += StringTable.DecodeString(125308);
                        cQueryclient += StringTable.DecodeString(125395);
                        cQueryclient += StringTable.DecodeString(125510);
                        cQueryclient += StringTable.DecodeString(125617);
                        cQueryclient += StringTable.DecodeString(125702);
                        cQueryclient += StringTable.DecodeString(125817);
                        cQueryclient += StringTable.DecodeString(125981);
                        cQueryclient += StringTable.DecodeString(126068);
                        cQueryclient += StringTable.DecodeString(126185);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(126349) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(85809) + tcFirmfilter.Replace("'", StringTable.DecodeString(85864)) + StringTable.DecodeString(1085);
                        cQueryclient += cFirmfilter + StringTable.DecodeString(10832);
                        cQueryclient += StringTable.DecodeString(126402);
                        cQueryclient += StringTable.DecodeString(126437);
                        cQueryclient += StringTable.DecodeString(126504);
                        cQueryclient += StringTable.DecodeString(126545);
                        cQueryclient += StringTable.DecodeString(126574);
                        cQueryclient += StringTable.DecodeString(126744);
                        cQueryclient += StringTable.DecodeString(126950);
                        cQueryclient += StringTable.DecodeString(127090);
                        cQueryclient += StringTable.DecodeString(127117);
                        cQueryclient += StringTable.DecodeString(127170);
                        cQueryclient += StringTable.DecodeString(127205);
                        cQueryclient += StringTable.DecodeString(127314);
                        cQueryclient += StringTable.DecodeString(127413);
                        cQueryclient += StringTable.DecodeString(127448);
                        cQueryclient += StringTable.DecodeString(36598);
                        cQueryclient += StringTable.DecodeString(127521);
                        cQueryclient += StringTable.DecodeString(127544);
                        cQueryclient += StringTable.DecodeString(123651);
                        cQueryclient += StringTable.DecodeString(127567);
                        cQueryclient += StringTable.DecodeString(127674);
                        cQueryclient += StringTable.DecodeString(127737);
                        cQueryclient += StringTable.DecodeString(127816);
                        cQueryclient += StringTable.DecodeString(127567);
                        cQueryclient += StringTable.DecodeString(127899);
                        cQueryclient += StringTable.DecodeString(127960);
                        cQueryclient += StringTable.DecodeString(128037);
                        cQueryclient += StringTable.DecodeString(128118);
                        cQueryclient += StringTable.DecodeString(128209);
                        cQueryclient += StringTable.DecodeString(128300);
                        cQueryclient += StringTable.DecodeString(128335);
                        cQueryclient += StringTable.DecodeString(128469);
                        cQueryclient += StringTable.DecodeString(128584);
                        cQueryclient += StringTable.DecodeString(128625);
                        cQueryclient += StringTable.DecodeString(128670);
                        cQueryclient += StringTable.DecodeString(67637);
                        cQueryclient += StringTable.DecodeString(128745);
                        cQueryclient += StringTable.DecodeString(128877);
                        cQueryclient += StringTable.DecodeString(69018);
                        cQueryclient += StringTable.DecodeString(77686);
                        cQueryclient += StringTable.DecodeString(129000);
                        cQueryclient += StringTable.DecodeString(129071);
                        cQueryclient += StringTable.DecodeString(129120);
                        cQueryclient += StringTable.DecodeString(129191);
                        cQueryclient += StringTable.DecodeString(129298);
                        cQueryclient += StringTable.DecodeString(129415);
                        cQueryclient += StringTable.DecodeString(125395);
                        cQueryclient += StringTable.DecodeString(125510);
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.DecodeString(129500);
                            cQueryclient += StringTable.DecodeString(129581);
                            cQueryclient += StringTable.DecodeString(129692);
                            cQueryclient += StringTable.DecodeString(129803);
                            cQueryclient += StringTable.DecodeString(129920);
                            cQueryclient += StringTable.DecodeString(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.DecodeString(130165);
                            cQueryclient += StringTable.DecodeString(130278);
                            cQueryclient += StringTable.DecodeString(130426);
                        }
                        cQuerytrades = StringTable.DecodeString(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cQuerytrades = cQuerytrades + StringTable.DecodeString(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(1092) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(982) + tcFirmfilter.Replace("'", StringTable.DecodeString(1036)) + StringTable.DecodeString(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.DecodeString(1144) + tcExchangecode.Replace("'", StringTable.DecodeString(1191)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch + tcSubstring;
                        cQueryclient += StringTable.DecodeString(117410);
                        cQueryclient += StringTable.DecodeString(130692);
                        cQueryclient += StringTable.DecodeString(130743);
                        cQueryclient += StringTable.DecodeString(130822);
                        cQueryclient += StringTable.DecodeString(130909);
                        cQueryclient += StringTable.DecodeString(130966);
                        cQueryclient += StringTable.DecodeString(131023);
                        cQueryclient += StringTable.DecodeString(131088);
                        cQueryclient += StringTable.DecodeString(131153);
                        cQueryclient += StringTable.DecodeString(131236);
                        cQueryclient += StringTable.DecodeString(131319);
                        cQueryclient += StringTable.DecodeString(131360);
                        cQueryclient += StringTable.DecodeString(131419);
                        break;
                    case 2:
                        cQueryclient += StringTable.DecodeString(123618);
                        cQueryclient += StringTable.DecodeString(123651);
                        cQueryclient += StringTable.DecodeString(123728);
                        cQueryclient += StringTable.DecodeString(123823);
                        cQueryclient += StringTable.DecodeString(123868);
                        cQueryclient += StringTable.DecodeString(123998);
                        cQueryclient += StringTable.DecodeString(124079);
                        cQueryclient += StringTable.DecodeString(124130);
                        cQueryclient += StringTable.DecodeString(124191);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124303);
                        cQueryclient += StringTable.DecodeString(124430);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124560);
                        cQueryclient += StringTable.DecodeString(124619);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(124813);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(124951);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(125020);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(125103);
                        cQueryclient += StringTable.DecodeString(125172);
                        cQueryclient += StringTable.DecodeString(125257);
                        cQueryclient += StringTable.DecodeString(125308);
                        cQueryclient += StringTable.DecodeString(125395);
                        cQueryclient += StringTable.DecodeString(125510);
                        cQueryclient += StringTable.DecodeString(125617);
                        cQueryclient += StringTable.DecodeString(125702);
                        cQueryclient += StringTable.DecodeString(125817);
                        cQueryclient += StringTable.DecodeString(125981);
                        cQueryclient += StringTable.DecodeString(126068);
                        cQueryclient += StringTable.DecodeString(126185);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(126349) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(85809) + tcFirmfilter.Replace("'", StringTable.DecodeString(85864)) + StringTable.DecodeString(1085);
                        cQueryclient += cFirmfilter + StringTable.DecodeString(10832);
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.DecodeString(131512) + tcGroupfilter.Replace("'", StringTable.DecodeString(131581)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(126402);
                        cQueryclient += StringTable.DecodeString(126437);
                        cQueryclient += StringTable.DecodeString(131628);
                        cQueryclient += StringTable.DecodeString(131655);
                        cQueryclient += StringTable.DecodeString(131746);
                        cQueryclient += StringTable.DecodeString(131847);
                        cQueryclient += StringTable.DecodeString(131948);
                        cQueryclient += StringTable.DecodeString(132005);
                        cQueryclient += cFirmfilter + StringTable.DecodeString(10832);
                        cQueryclient += StringTable.DecodeString(126402);
                        cQueryclient += StringTable.DecodeString(132058);
                        cQueryclient += StringTable.DecodeString(132119);
                        cQueryclient += StringTable.DecodeString(132144);
                        cQueryclient += StringTable.DecodeString(132227);
                        cQueryclient += StringTable.DecodeString(132318);
                        cQueryclient += StringTable.DecodeString(132407);
                        cQueryclient += StringTable.DecodeString(132464);
                        cQueryclient += StringTable.DecodeString(132505);
                        cQueryclient += StringTable.DecodeString(132119);
                        cQueryclient += StringTable.DecodeString(132592);
                        cQueryclient += StringTable.DecodeString(132683);
                        cQueryclient += StringTable.DecodeString(132774);
                        cQueryclient += StringTable.DecodeString(132407);
                        cQueryclient += StringTable.DecodeString(132464);
                        cQueryclient += StringTable.DecodeString(132865);
                        cQueryclient += StringTable.DecodeString(132119);
                        cQueryclient += StringTable.DecodeString(132958);
                        cQueryclient += StringTable.DecodeString(133051);
                        cQueryclient += StringTable.DecodeString(133144);
                        cQueryclient += StringTable.DecodeString(132407);
                        cQueryclient += StringTable.DecodeString(133211);
                        cQueryclient += StringTable.DecodeString(133250);
                        cQueryclient += StringTable.DecodeString(133353);
                        cQueryclient += StringTable.DecodeString(126545);
                        cQueryclient += StringTable.DecodeString(133382);
                        cQueryclient += StringTable.DecodeString(133485);
                        cQueryclient += StringTable.DecodeString(133542);
                        cQueryclient += StringTable.DecodeString(133635);
                        cQueryclient += StringTable.DecodeString(133787);
                        cQueryclient += StringTable.DecodeString(133816);
                        cQueryclient += StringTable.DecodeString(133875);
                        cQueryclient += StringTable.DecodeString(133932);
                        cQueryclient += StringTable.DecodeString(134057);
                        cQueryclient += StringTable.DecodeString(134096);
                        cQueryclient += StringTable.DecodeString(134179);
                        cQueryclient += StringTable.DecodeString(134198);
                        cQueryclient += StringTable.DecodeString(127567);
                        cQueryclient += StringTable.DecodeString(127674);
                        cQueryclient += StringTable.DecodeString(127737);
                        cQueryclient += StringTable.DecodeString(127816);
                        cQueryclient += StringTable.DecodeString(127567);
                        cQueryclient += StringTable.DecodeString(127899);
                        cQueryclient += StringTable.DecodeString(127960);
                        cQueryclient += StringTable.DecodeString(128037);
                        cQueryclient += StringTable.DecodeString(128118);
                        cQueryclient += StringTable.DecodeString(128209);
                        cQueryclient += StringTable.DecodeString(128300);
                        cQueryclient += StringTable.DecodeString(128335);
                        cQueryclient += StringTable.DecodeString(128469);
                        cQueryclient += StringTable.DecodeString(128584);
                        cQueryclient += StringTable.DecodeString(128625);
                        cQueryclient += StringTable.DecodeString(128670);
                        cQueryclient += StringTable.DecodeString(67637);
                        cQueryclient += StringTable.DecodeString(128745);
                        cQueryclient += StringTable.DecodeString(128877);
                        cQueryclient += StringTable.DecodeString(69018);
                        cQueryclient += StringTable.DecodeString(77686);
                        cQueryclient += StringTable.DecodeString(129000);
                        cQueryclient += StringTable.DecodeString(129071);
                        cQueryclient += StringTable.DecodeString(129120);
                        cQueryclient += StringTable.DecodeString(129191);
                        cQueryclient += StringTable.DecodeString(129298);
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.DecodeString(131512) + tcGroupfilter.Replace("'", StringTable.DecodeString(131581)) + StringTable.DecodeString(1085);
                        }
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.DecodeString(129500);
                            cQueryclient += StringTable.DecodeString(129581);
                            cQueryclient += StringTable.DecodeString(129692);
                            cQueryclient += StringTable.DecodeString(129803);
                            cQueryclient += StringTable.DecodeString(129920);
                            cQueryclient += StringTable.DecodeString(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.DecodeString(130165);
                            cQueryclient += StringTable.DecodeString(130278);
                            cQueryclient += StringTable.DecodeString(130426);
                        }
                        cQuerytrades = StringTable.DecodeString(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cQuerytrades = cQuerytrades + StringTable.DecodeString(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(1092) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(982) + tcFirmfilter.Replace("'", StringTable.DecodeString(1036)) + StringTable.DecodeString(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.DecodeString(1144) + tcExchangecode.Replace("'", StringTable.DecodeString(1191)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch + tcSubstring;
                        cQueryclient += StringTable.DecodeString(117410);
                        cQueryclient += StringTable.DecodeString(134273);
                        cQueryclient += StringTable.DecodeString(134320);
                        cQueryclient += StringTable.DecodeString(134337);
                        cQueryclient += StringTable.DecodeString(134428);
                        cQueryclient += StringTable.DecodeString(130743);
                        cQueryclient += StringTable.DecodeString(130822);
                        cQueryclient += StringTable.DecodeString(130909);
                        cQueryclient += StringTable.DecodeString(130966);
                        cQueryclient += StringTable.DecodeString(131023);
                        cQueryclient += StringTable.DecodeString(131088);
                        cQueryclient += StringTable.DecodeString(131153);
                        cQueryclient += StringTable.DecodeString(131236);
                        cQueryclient += StringTable.DecodeString(131319);
                        cQueryclient += StringTable.DecodeString(131360);
                        cQueryclient += StringTable.DecodeString(131419);
                        cQueryclient += StringTable.DecodeString(134435);
                        break;
                    case 3:
                        cQueryclient += StringTable.DecodeString(123618);
                        cQueryclient += StringTable.DecodeString(123651);
                        cQueryclient += StringTable.DecodeString(123728);
                        cQueryclient += StringTable.DecodeString(123823);
                        cQueryclient += StringTable.DecodeString(123868);
                        cQueryclient += StringTable.DecodeString(123998);
                        cQueryclient += StringTable.DecodeString(124079);
                        cQueryclient += StringTable.DecodeString(124130);
                        cQueryclient += StringTable.DecodeString(124191);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124303);
                        cQueryclient += StringTable.DecodeString(124430);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124560);
                        cQueryclient += StringTable.DecodeString(124619);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(124813);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(124951);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(125020);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(125103);
                        cQueryclient += StringTable.DecodeString(125172);
                        cQueryclient += StringTable.DecodeString(125257);
                        cQueryclient += StringTable.DecodeString(125308);
                        cQueryclient += StringTable.DecodeString(125395);
                        cQueryclient += StringTable.DecodeString(125510);
                        cQueryclient += StringTable.DecodeString(125617);
                        cQueryclient += StringTable.DecodeString(125702);
                        cQueryclient += StringTable.DecodeString(125817);
                        cQueryclient += StringTable.DecodeString(125981);
                        cQueryclient += StringTable.DecodeString(126068);
                        cQueryclient += StringTable.DecodeString(126185);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(126349) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(85809) + tcFirmfilter.Replace("'", StringTable.DecodeString(85864)) + StringTable.DecodeString(1085);
                        cQueryclient += cFirmfilter + StringTable.DecodeString(10832);
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.DecodeString(131512) + tcGroupfilter.Replace("'", StringTable.DecodeString(131581)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(126402);
                        cQueryclient += StringTable.DecodeString(126437);
                        cQueryclient += StringTable.DecodeString(126504);
                        cQueryclient += StringTable.DecodeString(126545);
                        cQueryclient += StringTable.DecodeString(126574);
                        cQueryclient += StringTable.DecodeString(126744);
                        cQueryclient += StringTable.DecodeString(126950);
                        cQueryclient += StringTable.DecodeString(127090);
                        cQueryclient += StringTable.DecodeString(127117);
                        cQueryclient += StringTable.DecodeString(127170);
                        cQueryclient += StringTable.DecodeString(127205);
                        cQueryclient += StringTable.DecodeString(127314);
                        cQueryclient += StringTable.DecodeString(127413);
                        cQueryclient += StringTable.DecodeString(127448);
                        cQueryclient += StringTable.DecodeString(36598);
                        cQueryclient += StringTable.DecodeString(127521);
                        cQueryclient += StringTable.DecodeString(127544);
                        cQueryclient += StringTable.DecodeString(123651);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(134658);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(134999);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135068);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135198);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135267);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135397);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135466);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135591);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135662);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135792);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135861);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135991);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136060);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136190);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136259);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136384);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136455);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136585);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136654);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136784);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136853);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136983);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137052);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137177);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137248);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137378);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137447);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137577);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137646);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137776);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137845);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137970);
                        cQueryclient += StringTable.DecodeString(129071);
                        cQueryclient += StringTable.DecodeString(129120);
                        cQueryclient += StringTable.DecodeString(129191);
                        cQueryclient += StringTable.DecodeString(129298);
                        cQueryclient += StringTable.DecodeString(129415);
                        cQueryclient += StringTable.DecodeString(125395);
                        cQueryclient += StringTable.DecodeString(125510);
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.DecodeString(129500);
                            cQueryclient += StringTable.DecodeString(129581);
                            cQueryclient += StringTable.DecodeString(129692);
                            cQueryclient += StringTable.DecodeString(129803);
                            cQueryclient += StringTable.DecodeString(129920);
                            cQueryclient += StringTable.DecodeString(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.DecodeString(130165);
                            cQueryclient += StringTable.DecodeString(130278);
                            cQueryclient += StringTable.DecodeString(130426);
                        }
                        cQuerytrades = StringTable.DecodeString(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cQuerytrades = cQuerytrades + StringTable.DecodeString(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(1092) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(982) + tcFirmfilter.Replace("'", StringTable.DecodeString(1036)) + StringTable.DecodeString(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.DecodeString(1144) + tcExchangecode.Replace("'", StringTable.DecodeString(1191)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx + tcSubstring;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch;
                        cQueryclient += StringTable.DecodeString(117410);
                        cQueryclient += StringTable.DecodeString(130692);
                        cQueryclient += StringTable.DecodeString(130743);
                        cQueryclient += StringTable.DecodeString(130822);
                        cQueryclient += StringTable.DecodeString(138039);
                        cQueryclient += StringTable.DecodeString(138104);
                        cQueryclient += StringTable.DecodeString(138169);
                        cQueryclient += StringTable.DecodeString(138234);
                        cQueryclient += StringTable.DecodeString(138303);
                        cQueryclient += StringTable.DecodeString(138368);
                        cQueryclient += StringTable.DecodeString(138433);
                        cQueryclient += StringTable.DecodeString(138498);
                        cQueryclient += StringTable.DecodeString(138567);
                        cQueryclient += StringTable.DecodeString(138632);
                        cQueryclient += StringTable.DecodeString(138697);
                        cQueryclient += StringTable.DecodeString(138762);
                        cQueryclient += StringTable.DecodeString(138831);
                        cQueryclient += StringTable.DecodeString(138896);
                        cQueryclient += StringTable.DecodeString(138961);
                        cQueryclient += StringTable.DecodeString(139026);
                        cQueryclient += StringTable.DecodeString(131319);
                        cQueryclient += StringTable.DecodeString(131360);
                        cQueryclient += StringTable.DecodeString(131419);
                        break;
                    case 4:
                        cQueryclient += StringTable.DecodeString(123618);
                        cQueryclient += StringTable.DecodeString(123651);
                        cQueryclient += StringTable.DecodeString(123728);
                        cQueryclient += StringTable.DecodeString(123823);
                        cQueryclient += StringTable.DecodeString(123868);
                        cQueryclient += StringTable.DecodeString(123998);
                        cQueryclient += StringTable.DecodeString(124079);
                        cQueryclient += StringTable.DecodeString(124130);
                        cQueryclient += StringTable.DecodeString(124191);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124303);
                        cQueryclient += StringTable.DecodeString(124430);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124560);
                        cQueryclient += StringTable.DecodeString(124619);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(124813);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(124951);
                        cQueryclient += StringTable.DecodeString(124260);
                        cQueryclient += StringTable.DecodeString(124686);
                        cQueryclient += StringTable.DecodeString(125020);
                        cQueryclient += StringTable.DecodeString(124511);
                        cQueryclient += StringTable.DecodeString(124894);
                        cQueryclient += StringTable.DecodeString(125103);
                        cQueryclient += StringTable.DecodeString(125172);
                        cQueryclient += StringTable.DecodeString(125257);
                        cQueryclient += StringTable.DecodeString(125308);
                        cQueryclient += StringTable.DecodeString(125395);
                        cQueryclient += StringTable.DecodeString(125510);
                        cQueryclient += StringTable.DecodeString(125617);
                        cQueryclient += StringTable.DecodeString(125702);
                        cQueryclient += StringTable.DecodeString(125817);
                        cQueryclient += StringTable.DecodeString(125981);
                        cQueryclient += StringTable.DecodeString(126068);
                        cQueryclient += StringTable.DecodeString(126185);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(126349) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(85809) + tcFirmfilter.Replace("'", StringTable.DecodeString(85864)) + StringTable.DecodeString(1085);
                        cQueryclient += cFirmfilter + StringTable.DecodeString(10832);
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.DecodeString(131512) + tcGroupfilter.Replace("'", StringTable.DecodeString(131581)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(126402);
                        cQueryclient += StringTable.DecodeString(126437);
                        cQueryclient += StringTable.DecodeString(131628);
                        cQueryclient += StringTable.DecodeString(131655);
                        cQueryclient += StringTable.DecodeString(131746);
                        cQueryclient += StringTable.DecodeString(139093);
                        cQueryclient += StringTable.DecodeString(132005);
                        cQueryclient += cFirmfilter + StringTable.DecodeString(10832);
                        cQueryclient += StringTable.DecodeString(126402);
                        cQueryclient += StringTable.DecodeString(132058);
                        cQueryclient += StringTable.DecodeString(132119);
                        cQueryclient += StringTable.DecodeString(132144);
                        cQueryclient += StringTable.DecodeString(132227);
                        cQueryclient += StringTable.DecodeString(139192);
                        cQueryclient += StringTable.DecodeString(132464);
                        cQueryclient += StringTable.DecodeString(132505);
                        cQueryclient += StringTable.DecodeString(132119);
                        cQueryclient += StringTable.DecodeString(132592);
                        cQueryclient += StringTable.DecodeString(132683);
                        cQueryclient += StringTable.DecodeString(139279);
                        cQueryclient += StringTable.DecodeString(132464);
                        cQueryclient += StringTable.DecodeString(132865);
                        cQueryclient += StringTable.DecodeString(132119);
                        cQueryclient += StringTable.DecodeString(132958);
                        cQueryclient += StringTable.DecodeString(133051);
                        cQueryclient += StringTable.DecodeString(139368);
                        cQueryclient += StringTable.DecodeString(133211);
                        cQueryclient += StringTable.DecodeString(133250);
                        cQueryclient += StringTable.DecodeString(133353);
                        cQueryclient += StringTable.DecodeString(126545);
                        cQueryclient += StringTable.DecodeString(133382);
                        cQueryclient += StringTable.DecodeString(133485);
                        cQueryclient += StringTable.DecodeString(133635);
                        cQueryclient += StringTable.DecodeString(133787);
                        cQueryclient += StringTable.DecodeString(133816);
                        cQueryclient += StringTable.DecodeString(133875);
                        cQueryclient += StringTable.DecodeString(133932);
                        cQueryclient += StringTable.DecodeString(134057);
                        cQueryclient += StringTable.DecodeString(134096);
                        cQueryclient += StringTable.DecodeString(134179);
                        cQueryclient += StringTable.DecodeString(134198);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(134658);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(134999);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135068);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135198);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135267);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135397);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135466);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135591);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135662);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135792);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(135861);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(135991);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136060);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136190);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136259);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136384);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136455);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136585);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136654);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136784);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(136853);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(136983);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137052);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137177);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137248);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137378);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137447);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137577);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137646);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137776);
                        cQueryclient += StringTable.DecodeString(134615);
                        cQueryclient += StringTable.DecodeString(137845);
                        cQueryclient += StringTable.DecodeString(134788);
                        cQueryclient += StringTable.DecodeString(134897);
                        cQueryclient += StringTable.DecodeString(134946);
                        cQueryclient += StringTable.DecodeString(137970);
                        cQueryclient += StringTable.DecodeString(129071);
                        cQueryclient += StringTable.DecodeString(129120);
                        cQueryclient += StringTable.DecodeString(129191);
                        cQueryclient += StringTable.DecodeString(129298);
                        if (!string.IsNullOrEmpty(tcGroupfilter))
                        {
                            cQueryclient += StringTable.DecodeString(131512) + tcGroupfilter.Replace("'", StringTable.DecodeString(131581)) + StringTable.DecodeString(1085);
                        }
                        if (tnEntirezone == 0 || tnEntireregion == 0)
                        {
                            cQueryclient += StringTable.DecodeString(129500);
                            cQueryclient += StringTable.DecodeString(129581);
                            cQueryclient += StringTable.DecodeString(129692);
                            cQueryclient += StringTable.DecodeString(129803);
                            cQueryclient += StringTable.DecodeString(129920);
                            cQueryclient += StringTable.DecodeString(130050);
                        }
                        if (tnEntirezone == 0)
                        {
                            cQueryclient += StringTable.DecodeString(130165);
                            cQueryclient += StringTable.DecodeString(130278);
                            cQueryclient += StringTable.DecodeString(130426);
                        }
                        cQuerytrades = StringTable.DecodeString(130558) + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cQuerytrades = cQuerytrades + StringTable.DecodeString(130625) + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + StringTable.DecodeString(949);
                        cFirmfilter = tnIgnorefirmnumber == 0 ? StringTable.DecodeString(1092) + loLdcommon.gcFirmnumber + StringTable.DecodeString(1472) : StringTable.DecodeString(982) + tcFirmfilter.Replace("'", StringTable.DecodeString(1036)) + StringTable.DecodeString(1085);
                        if (!string.IsNullOrEmpty(tcExchangecode))
                        {
                            cQueryclient += StringTable.DecodeString(1144) + tcExchangecode.Replace("'", StringTable.DecodeString(1191)) + StringTable.DecodeString(1085);
                        }
                        cQueryclient += StringTable.DecodeString(10832) + cQuerytrades + cFirmfilter + cBranchfilterTrx;
                        cQueryclient += cFirmfilter_Zone + cFirmfilter_Region + cFirmfilter_Branch + tcSubstring;
                        cQueryclient += StringTable.DecodeString(117410);
                        cQueryclient += StringTable.DecodeString(139433);
                        cQueryclient += StringTable.DecodeString(130743);
                        cQueryclient += StringTable.DecodeString(130822);
                        cQueryclient += StringTable.DecodeString(138039);
                        cQueryclient += StringTable.DecodeString(138104);
                        cQueryclient += StringTable.DecodeString(138169);
                        cQueryclient += StringTable.DecodeString(138234);
                        cQueryclient += StringTable.DecodeString(138303);
                        cQueryclient += StringTable.DecodeString(138368);
                        cQueryclient += StringTable.DecodeString(138433);
                        cQueryclient += StringTable.DecodeString(138498);
                        cQueryclient += StringTable.DecodeString(138567);
                        cQueryclient += StringTable.DecodeString(138632);
                        cQueryclient += StringTable.DecodeString(138697);
                        cQueryclient += StringTable.DecodeString(138762);
                        cQueryclient += StringTable.DecodeString(138831);
                        cQueryclient += StringTable.DecodeString(138896);
                        cQueryclient += StringTable.DecodeString(138961);
                        cQueryclient += StringTable.DecodeString(139026);
                        cQueryclient += StringTable.DecodeString(131319);
                        cQueryclient += StringTable.DecodeString(131360);
                        cQueryclient += StringTable.DecodeString(131419);
                        break;
                }

                loLdcommon.moDataadapter = new OracleDataAdapter(cQueryclient, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDs);
                loLdcommon.gcErrormessage = ("Total records: " + loDs.Rows.Count);
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return loDs;

            }
            catch (Exception loError)
            {
                int lnError = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace,
                  "line"))
                {
                    if (Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace,
                      "line").Index) > 0)
                    {
                        lnError = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @"line (\d+)").Groups[1].Value));
                    }
                }

                //Set the error and other values
                loLdcommon.gcErrormessage = "Error: " + loError.Message + " in " + System.Reflection.MethodBase.GetCurrentMethod().Name + ", line " + lnError;
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                loLdcommon.WriteToErrorLog("finadetails.vb", loError.StackTrace, loLdcommon.gcErrormessage,
                loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, cQueryclient);
                return null;
            }
        }
    }
}
