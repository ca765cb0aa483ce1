/*
 * Holds per-instance session and settings state as public fields: user, branch and region
 * identifiers, many integer filter flags, record counters, and an Oracle connection, data adapter
 * and DataSet that are created along with each instance. Nothing here connects to the database or
 * sets these values; any code holding the instance reads and writes them directly.
 */
using System;
using System.Data;

namespace Ldcommon
{
    public partial class ldclasslibrary
    {
        public string gcErrormessage;
        public string gcBranchid;
        public int gnCloudcomputing = 0;
        public string gcBranchcode;
        public string gcFirmnumber;
        public int gnFinancialyear;
        public string[] gaSubbranchho;
        public string[] gaSubbranchclient;
        public string[] gaSubbranchcode;
        /// <summary>
        /// Uninitialised strings such as gcErrormessage start as null, while this and several later
        /// ones start empty, so checks on these fields must allow for both.
        /// </summary>
        public string gcWarningmessage = String.Empty;
        public string gcRegioncode = String.Empty;
        public string gcZonalcode = String.Empty;
        public string[] gaRegionfilter;
        public string[] gaZonalfilter;
        /// <summary>
        /// Read from the string table once, when the instance is built, so each instance keeps the
        /// value it got then.
        /// </summary>
        public string gcChilkatkey = Resources.StringTable.Get(486313);
        /// <summary>
        /// Built with no connection string and left closed, so one must be assigned and the
        /// connection opened before any command uses it.
        /// </summary>
        public Oracle.DataAccess.Client.OracleConnection gcConn = new Oracle.DataAccess.Client.OracleConnection();
        public Oracle.DataAccess.Client.OracleDataAdapter moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter();
        public DataSet moDataset = new DataSet();
        public string gcReportorder = String.Empty;
        public string gcOracledmpdir;
        public string gcFinancialyear;
        public string gcIgnoredecimal = String.Empty;
        public string gcRunningbalance = String.Empty;
        public string gcGlobalosonly = string.Empty;
        public string gcFinancialsorting = string.Empty;
        public int gnHaspidnumber;
        public bool glTerminalServices;
        public string gcUserid;
        public string gcUsername;
        public string gcCompanyid;
        /// <summary>
        /// The only field here that isn't public, so it is reachable only from inside this class.
        /// </summary>
        int internalState;
        /// <summary>
        /// Each of these filter flags starts at zero until some caller assigns it.
        /// </summary>
        public int gnSubho = 0;
        public int gnClientfilter = 0;
        public int gnFamilyfilter = 0;
        public int gnSubFamilyfilter = 0;
        public int gnDealerfilter = 0;
        public int gnTeamleaderfilter = 0;
        public int gnIntroducerfilter = 0;
        public int gnRelationshipfilter = 0;
        public int gnCurDealerfilter = 0;
        public int gnCrossdealerfilter = 0;
        public int gnIndividuallogin = 0;
        public int gnRelationfilter = 0;
        public int gnNationalheadfilter = 0;
        public int gnRegionalheadfilter = 0;
        public int gnRegionalmanagerfilter = 0;
        public int gnAreamanagerfilter = 0;
        public int gnBranchmanagerfilter = 0;
        public int gnClustermanagerfilter = 0;
        public int gnTeammanagerfilter = 0;
        public DateTime gdlogindate;
        public string gcGlobalonMarket;
        public string gcLoginipaddress;
        /// <summary>
        /// These counters are doubles that start at zero.
        /// </summary>
        public double gnTotalrecords;
        public double gnRecordsover;
        public double gnErrorrecords;
        public bool glOleclass = false;
    }
}
