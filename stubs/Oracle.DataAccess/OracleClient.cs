// Stand-in for Oracle's data provider (Oracle.DataAccess.Client): only the members that this
// library calls. No Oracle server can be had here, so each call is handed on to Npgsql and a
// PostgreSQL 15 database with the orafce extension, after OracleSql has turned the Oracle forms
// that the library's SQL uses into PostgreSQL's.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public enum OracleDbType
    {
        Varchar2
    }

    public class OracleConnection
    {
        private NpgsqlConnection moConnection = new NpgsqlConnection();
        private string mcConnectionstring = string.Empty;

        /// <summary>
        /// Takes Oracle's form, "Data Source=host[:port]/database;User Id=...;Password=...", and
        /// hands PostgreSQL the same host, port, database and login, with orafce's schema on the
        /// search path, and without JIT compiling, which costs seconds on these small queries.
        /// </summary>
        public string ConnectionString
        {
            get { return mcConnectionstring; }
            set
            {
                DbConnectionStringBuilder loOracle = new DbConnectionStringBuilder();
                loOracle.ConnectionString = value;
                string lcSource = loOracle.ContainsKey("Data Source") ? Convert.ToString(loOracle["Data Source"]) : "localhost";
                string lcDatabase = string.Empty;
                int lnSlash = lcSource.IndexOf('/');
                if (lnSlash >= 0)
                {
                    lcDatabase = lcSource.Substring(lnSlash + 1);
                    lcSource = lcSource.Substring(0, lnSlash);
                }
                NpgsqlConnectionStringBuilder loPostgres = new NpgsqlConnectionStringBuilder();
                string[] laHost = lcSource.Split(':');
                loPostgres.Host = laHost[0];
                if (laHost.Length > 1)
                {
                    loPostgres.Port = Convert.ToInt32(laHost[1]);
                }
                loPostgres.Database = lcDatabase;
                loPostgres.Username = loOracle.ContainsKey("User Id") ? Convert.ToString(loOracle["User Id"]) : null;
                loPostgres.Password = loOracle.ContainsKey("Password") ? Convert.ToString(loOracle["Password"]) : null;
                loPostgres.SearchPath = "public,oracle,pg_catalog";
                loPostgres.Options = "-c jit=off";
                moConnection.ConnectionString = loPostgres.ConnectionString;
                mcConnectionstring = value;
            }
        }

        public ConnectionState State
        {
            get { return moConnection.State; }
        }

        public void Open()
        {
            moConnection.Open();
        }

        public void Close()
        {
            moConnection.Close();
        }

        internal NpgsqlConnection Connection
        {
            get { return moConnection; }
        }
    }

    public class OracleParameter
    {
        public string ParameterName;
        public object Value;

        public OracleParameter(string tcName, object toValue)
        {
            ParameterName = tcName;
            Value = toValue;
        }

        public OracleParameter(string tcName, OracleDbType tnType, object toValue, ParameterDirection tnDirection)
            : this(tcName, toValue)
        {
        }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string tcName, OracleDbType tnType)
        {
            OracleParameter loParameter = new OracleParameter(tcName, null);
            Add(loParameter);
            return loParameter;
        }

        public new OracleParameter Add(OracleParameter toParameter)
        {
            base.Add(toParameter);
            return toParameter;
        }
    }

    public class OracleCommand
    {
        public string CommandText;
        public OracleConnection Connection;
        public OracleParameterCollection Parameters = new OracleParameterCollection();
        /// <summary>Every caller binds by name, and so does this stand-in.</summary>
        public bool BindByName;
    }

    public class OracleDataAdapter
    {
        public OracleCommand SelectCommand = new OracleCommand();

        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(string tcSql, OracleConnection toConnection)
        {
            SelectCommand.CommandText = tcSql;
            SelectCommand.Connection = toConnection;
        }

        /// <summary>
        /// Runs the select command and adds its rows to toTable; returns how many it added.
        /// Each ":name" placeholder takes the value of the parameter of that name.
        /// </summary>
        public int Fill(DataTable toTable)
        {
            using (NpgsqlCommand loCommand = new NpgsqlCommand(OracleSql.ToPostgres(SelectCommand.CommandText), SelectCommand.Connection.Connection))
            {
                foreach (OracleParameter loParameter in SelectCommand.Parameters)
                {
                    loCommand.Parameters.AddWithValue(loParameter.ParameterName.TrimStart(':'), loParameter.Value ?? DBNull.Value);
                }
                using (NpgsqlDataAdapter loAdapter = new NpgsqlDataAdapter(loCommand))
                {
                    return loAdapter.Fill(toTable);
                }
            }
        }
    }
}
