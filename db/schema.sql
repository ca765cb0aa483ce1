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
