-- The tables and functions that the library's database jobs read, in their plainest working
-- form, for PostgreSQL 15 with orafce (loaded after "create extension orafce").
set search_path = public, oracle, pg_catalog;

-- LdAddon.beneficiaryholding: the exchange filter names exchangecode, which only the holding
-- and settlement table of each query holds.
create table clientmaster (
    firmnumber text, clicode text, clientcode text, name text,
    open_closed numeric, categorycode text);
create table accountmaster (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, branchcode text, exchangetype text, introbrok text,
    dealcode text, inva_wfdealer text);
create table bankbranch (bankcode text, branchcode text, acnobank numeric);
create table clientdetails_ekyc (clicode text, bank_code text, branch_code text);
create table mshareholding (firmnumber text, clientcode text, exchangecode text);
create table mshareholding2 (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, shareisin text, settlementdate date, totalholding numeric, exchangecode text);
create table msharesettlement (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, shareisin text, settlementdate date, settlementnumber text,
    sharestatus text, exchangetype text, transactiondate date, totalholding numeric,
    exchangecode text);
create table clientholding (
    firmnumber text, clicode text, clientcode text, dpcode text,
    dpid text, shareisin text, sharestatus text, exchangetype text,
    transactiondate date, totalholding numeric, exchangecode text);
create table lthholdingvalidation (
    clicode text, dpcode text, dpid text, tostatus text, validationdate date);
create table presettlementdetails2 (
    firmnumber text, clicode text, dpcode text, dpid text, isin text,
    market_type text, settlementnumber text, extended text, settlementdate date,
    transactionstatus text, broker_wfbranchcode text, exchangetype text,
    correctionserialnumberdate date, financialyear numeric, tradedate date, billflag text,
    exchangecode text);
create table shareparameter2 (shareisin text, shname text);
create table bankshare (firmnumber text, bankcode text);
create table branchshare (
    firmnumber text, bankcode text, branchcode numeric, settlementdate date, exchangecode text);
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

-- financialstatement.financestmt.getClientprintinformation: the per-firm summary tables (here for
-- firm 1, named as the SQL names them), the broker schema's client and user tables and the two
-- client summary tables that gcCompanyid chooses between.
create table dpsummaryrt1 (
    clientcode text, eff_date date, cash numeric, usance_dpbal numeric, usance_collbal numeric);
create table fnosummaryrt1 (
    clientcode text, firm_no numeric, cash numeric, usance_dpbal numeric, usance_collbal numeric,
    fnoprevinvestibility numeric, fnointerest_obligation numeric, interest_obligation numeric,
    fno_f_o_margin numeric, f_o_margin numeric, fno_realised numeric, fno_unrealised numeric,
    commodity_realised numeric, commodity_unrealised numeric, commodity_mtm numeric,
    fno_usance_collbal numeric, fno_usance_dpbal numeric, realised numeric, unrealised numeric,
    fno_realised1 numeric, fno_realised2 numeric, fno_interbranch_collbal numeric,
    fno_interbranch_dpbal numeric, interbranch_realised numeric, interbranch_unrealised numeric);
create table cashsummaryrt1 (clientcode text, firm_no numeric, cash numeric);
create table multicashbalrt1 (clientcode text, firm_no numeric, cash numeric);
create table inter_branch_holding1 (
    clientcode text, eff_date date, cash numeric, interbranch_dpbal numeric, interbranch_collbal numeric);
create table client_smry (clientcode text, city_desc text, state_desc text, zip text);
create table client_statutory_info_smry (clientcode text, city_desc text, state_desc text, zip text);
create schema broker;
create table broker.clientdetailmaster (
    clientcode text, eff_date date, short_name text, deladdr text, mgfamilycode text,
    entity_type_code text, dp text, pan text, active_flag text, personal_account_code text,
    corporate_identity_number text, mobile_number text, emailaddr2 text, email_id text,
    bank_ac_no text, bankname text, bank_impsaccno text, bank_ifsc_code text, bank_branch_name text,
    bank_address text, demat_acc_no text, demat_dp_id text, created_on_date date, dp_name text,
    client_type text, refcode text, dealercode text, ref_fmlycode text, sup_ref_fmlycode text,
    refcurdealercode text, refteamldrcode text, refintrdrcode text, refreferalcode text);
create table broker.clientpasmaster (branchcode text, usrhoname text, phone1 text, emailaddr1 text);
create table broker.admin_users (username text, firm_no numeric, show_horho numeric);
create table broker.pricing_clients (clientcode text, exchcode text);
create table broker.user_login_account (clientcode text, ctg text, alias text);
create table abcd (clientcode text, refhocode text, cutcode text);
-- The rest of a client's cut-off code: "|", the client's code as the firm's cash summary holds it,
-- "|", and as its multi-cash balance holds it ('' where a table lacks the client), so that a
-- leading code followed by it reads as the client's trimmed codes joined by '|'.
create function cut_cd(tnFirm numeric, tcClientcode text) returns text
language plpgsql stable as $$
declare
    lcCash text;
    lcMulticash text;
begin
    execute format('select max(trim(clientcode)) from cashsummaryrt%s where clientcode = $1', tnFirm)
        into lcCash using tcClientcode;
    execute format('select max(trim(clientcode)) from multicashbalrt%s where clientcode = $1', tnFirm)
        into lcMulticash using tcClientcode;
    return '|' || coalesce(lcCash, '') || '|' || coalesce(lcMulticash, '');
end
$$;
