-- The tables and functions that the library's database jobs read, in their plainest working
-- form, for PostgreSQL 15 with orafce (loaded after "create extension orafce").
set search_path = public, oracle, pg_catalog;

-- LdAddon.beneficiaryholding
create table clientmaster (
    firmnumber text, clicode text, clientcode text, name text,
    open_closed numeric, categorycode text);
create table accountmaster (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, branchcode text, exchangetype text, introbrok text,
    dealcode text, inva_wfdealer text);
create table bankbranch (bankcode text, branchcode text, acnobank boolean);
create table clientdetails_ekyc (clicode text, bank_code text, branch_code text);
create table mshareholding (firmnumber text, clientcode text);
create table mshareholding2 (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, shareisin text, settlementdate date, totalholding numeric);
create table msharesettlement (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, shareisin text, settlementdate date, settlementnumber text,
    sharestatus text, exchangetype text, transactiondate date, totalholding numeric);
create table clientholding (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, shareisin text, sharestatus text, exchangetype text,
    transactiondate date, totalholding numeric);
create table lthholdingvalidation (
    clicode text, dpcode text, dpid text, tostatus text, validationdate date);
create table presettlementdetails2 (
    firmnumber text, clicode text, dpcode text, dpid text, isin text,
    market_type text, settlementnumber text, extended text, settlementdate date,
    transactionstatus text, broker_wfbranchcode text, exchangetype text,
    correctionserialnumberdate date, financialyear numeric, tradedate date, billflag text);
create table shareparameter2 (shareisin text, shname text);
create table bankshare (firmnumber text, bankcode text);
create table branchshare (firmnumber text, bankcode text, branchcode numeric, settlementdate date);
create table rematerialization_request (
    firmnumber text, shareisin text, dpcode text, dpid text,
    clicode text, reject_approve_other text, state text);

-- financialsummary.finadetails.Personalbalance
create table miclientresponsibility (firmnumber text, personalcode text, responsecenter text);
create table miclient (
    firmnumber text, clientnumber text, primaryinvoicedetailseqno numeric, suspenseflag numeric);
create table ldapppersonal (firmnumber text, personalcode text);
create table currencybalance (
    firmnumber text, clientnumber text, personalcode text, currencycode text, balanceamount numeric,
    effectivedate date);
create table capimccybalance (
    firmnumber text, clientnumber text, personalcode text, currencycode text, balanceamount numeric,
    effectivedate date, invoicedetseqno numeric, typeflag text);
create table mitinvoicedetail (
    firmnumber text, clientnumber text, seqno numeric, typeflag text, orgtransamt numeric,
    closeperiod text, distributioncenter numeric, transtypecode text);
create table micntransactionheader (responsecenter text);
-- The value of an amount in a currency on a date: the amount times the newest rate of that firm,
-- currency and rate type (the flag) effective on or before the date.
create table anna_usdrate (
    firmnumber text, currencycode text, ratetype text, effectivedate date, rate numeric);
create function anna_fn_getusdvalue(tcFirmnumber text, tcCurrencycode text, tnAmount numeric,
                                    tdDate timestamp, tcType text) returns numeric
language sql stable as $$
    select tnAmount * r.rate from anna_usdrate r
     where r.firmnumber = tcFirmnumber and r.currencycode = tcCurrencycode and r.ratetype = tcType
       and r.effectivedate <= tdDate
     order by r.effectivedate desc limit 1
$$;

-- financialsummary.finadetails.getFinbranchdtsummary
create table melrofen_rptdata_mv (
    mfirm_id text, ext_member_id text, insurer_code text, product_code text, channel_id text,
    zone text, region text, branch text, circle_f text, region_f text, bdm text, round text,
    mnemonic text, carrier numeric, type_cl numeric, paymdate_in date, accepted_basic_in numeric,
    minprem_in numeric, netprem numeric);
create table lmvcodes (firm_id text, value text);
create table ex_table_rt_branches (arn text, channel text);
create table cb_orgheader (arn text, firm_id text, layer1_arn text, layer2_arn text, layer3_arn text);
create table fa_familyleadtotal (arn text, firm_id text, fullname text);
create table product (insurer_code text, product_code text, product_name text, record_status text);
-- The business development manager of a channel, by name.
create table bdmmaster (channel_id text, bdmname text);
create function fn_bdmname(tcChannelid text) returns text
language sql stable as $$
    select bdmname from bdmmaster where channel_id = tcChannelid
$$;
