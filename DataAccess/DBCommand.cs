/*
 * Fluent wrapper for running statements through the static databases held by DBConnection. Each
 * DBCommand call creates a new CommandExecution. Its SqlCommand or StoreProcedure step builds the
 * DbCommand from Database, or from BdAlternativa when usarCnAlterna is true; AddParameter calls
 * then fill that command, and an Execute or As method runs it. The statement step must come first,
 * because _command is null until then. ExecuteNonQuery alone moves the command onto the shared
 * global connection and transaction when one exists.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

namespace ZALVIRIO.DataAccess
{
    public enum TipoSentenciaSql
    {
        Insert = 1,
        Update = 2,
        Delete = 3,
    }

    public interface IDACommandExecution
    {
        IDACommandExecution AddParameter(string parameterName, object parameterValue);	
        IDACommandExecution AddParameter(string parameterName, DbType dbType, object parameterValue);
	    IDACommandExecution AddParameter(string parameterName);
        IDACommandExecution AddParameters(List<ParameterInfo> parameters);	
	    int ExecuteNonQuery();
        int ExecuteNonQuery(bool usarCnAlterna);
        IDataReader ExecuteReader();
        IDataReader ExecuteReader(bool usarCnAlterna);
	    object ExecuteScalar();
        object ExecuteScalar(bool usarCnAlterna);
	    DataView AsDataView();
	    DataSet AsDataSet();
	    DataTable AsDataTable();
	    void LoadDataSet(DataSet ds, string tableName);
        string GetParameterValue(string pName);
    }

    /// <summary>
    /// Adds the statement-choosing step in front of the execution members.
    /// </summary>
    public interface IDACommand : IDACommandExecution	
    {
	    IDACommandExecution SqlCommand(string sqlText);
        IDACommandExecution SqlCommand(string sqlText, bool usarCnAlterna);
	    IDACommandExecution StoreProcedure(string storeProcedureName);
        IDACommandExecution StoreProcedure(string storeProcedureName, bool usarCnAlterna);
    }

    public static class DBCommand
	{
        /// <summary>
        /// Every call starts from a fresh CommandExecution, so no command state carries over
        /// between chains.
        /// </summary>
        public static IDACommandExecution SqlCommand(string sqlText)
        {
			return new CommandExecution().SqlCommand(sqlText);
		}
        public static IDACommandExecution SqlCommand(string sqlText, bool usarCnAlterna)
        {
            return new CommandExecution().SqlCommand(sqlText, usarCnAlterna);
        }
        public static IDACommandExecution StoreProcedure(string sqlText)
        {
            return new CommandExecution().StoreProcedure(sqlText);
        }
        public static IDACommandExecution StoreProcedure(string sqlText, bool usarCnAlterna)
        {
            return new CommandExecution().StoreProcedure(sqlText, usarCnAlterna);
        }
	}

	internal class CommandExecution : IDACommandExecution
	{
		/// <summary>
		/// Built by SqlCommand or StoreProcedure and swapped for the global-connection command
		/// inside ExecuteNonQuery; every other member reads it.
		/// </summary>
		private DbCommand _command;

		public CommandExecution()
		{
			_command = null;
		}

		public IDACommandExecution AddParameter(string parameterName, DbType dbType, object parameterValue)
        {
			DBConnection.Database.AddParameter(_command, parameterName, dbType, ParameterDirection.Input, "", DataRowVersion.Current, parameterValue);
			return this;
		}

		public IDACommandExecution AddParameter(string parameterName, object parameterValue)
        {
			// DbType.Object leaves the type to the provider; the parameter is an input with no
			// source column.
			DBConnection.Database.AddParameter(_command, parameterName, DbType.Object, ParameterDirection.Input, "", DataRowVersion.Current, parameterValue);
			return this;
		}

        public IDACommandExecution AddParameter(string parameterName)
        {
            // Declares an output parameter of size 500 with no value; after execution,
            // GetParameterValue reads what the statement wrote into it.
            DBConnection.Database.AddOutParameter(_command, parameterName, DbType.Object, 500);
            return this;
        }

        public IDACommandExecution AddParameters(List<ParameterInfo> parameters)
        {
            foreach (ParameterInfo pInfo in parameters)
            {
                // Each ParameterInfo property maps one-to-one onto the Database.AddParameter
                // arguments, so direction, source column and row version all come from the caller.
                DBConnection.Database.AddParameter(_command, pInfo.Nombre, pInfo.Tipo, pInfo.Direccion, pInfo.SourceColumn, pInfo.Version, pInfo.Valor);
            }
            return this;
        }

        public IDACommandExecution SqlCommand(string sqlText)
        {
			_command = DBConnection.Database.GetSqlStringCommand(sqlText);
			return this;
		}

        public IDACommandExecution SqlCommand(string sqlText, bool usarCnAlterna)
        {
            if (usarCnAlterna)
            {
                _command = DBConnection.BdAlternativa.GetSqlStringCommand(sqlText);
                return this;
            }

            return SqlCommand(sqlText);
        }

        public IDACommandExecution StoreProcedure(string storeProcedureName)
        {
			_command = DBConnection.Database.GetStoredProcCommand(storeProcedureName);
            // CommandTimeout is in seconds; only stored procedure commands get 500, while SQL text
            // commands keep the provider default.
            _command.CommandTimeout = 500;
			return this;
		}

        public IDACommandExecution StoreProcedure(string storeProcedureName, bool usarCnAlterna)
        {
            if (usarCnAlterna)
            {
                _command = DBConnection.BdAlternativa.GetStoredProcCommand(storeProcedureName);
                _command.CommandTimeout = 500;
                return this;
            }
            return StoreProcedure(storeProcedureName);
        }

        public int ExecuteNonQuery(bool usarCnAlterna)
        {
            // The alternative database runs the command directly and never uses the global
            // connection or transaction.
            if (usarCnAlterna)
                return DBConnection.BdAlternativa.ExecuteNonQuery(_command);
            
            return ExecuteNonQuery();     
        }

        public int ExecuteNonQuery()
        {
			// While a global connection exists, the statement runs on it within GlobalTransaccion.
			if (DBConnection.GlobalConnection != null)
            {
				DbCommand cmdGlobal = DBConnection.GlobalConnection.CreateCommand();
                cmdGlobal.Transaction = DBConnection.GlobalTransaccion;

                // Each parameter is removed from the original collection before being added to the
                // new one, since providers such as SqlClient reject a parameter that another
                // collection still owns.
                while (_command.Parameters.Count > 0)
                {
                    DbParameter par = _command.Parameters[0];
                    _command.Parameters.RemoveAt(0);
                    cmdGlobal.Parameters.Add(par);
                }

                cmdGlobal.CommandText = _command.CommandText;
                // Only text and type are copied, so a timeout set by StoreProcedure does not carry
                // over to cmdGlobal.
                cmdGlobal.CommandType = _command.CommandType;
                // GetParameterValue reads the output parameters from the command that ran.
                _command = cmdGlobal;
                return cmdGlobal.ExecuteNonQuery();
            }
            return DBConnection.Database.ExecuteNonQuery(_command);
        }

        public IDataReader ExecuteReader(bool usarCnAlterna)
        {
            if(usarCnAlterna)
                return DBConnection.BdAlternativa.ExecuteReader(_command);
            
            return ExecuteReader();            
        }

        public IDataReader ExecuteReader()
        {
			// Readers, scalars and data sets always go through Database on its own connection,
			// even while a global transaction is open.
			return DBConnection.Database.ExecuteReader(_command);
		}

        public object ExecuteScalar(bool usarCnAlterna)
        {
            if (usarCnAlterna)
                return DBConnection.BdAlternativa.ExecuteScalar(_command);          
            
            return ExecuteScalar();            
        }

        public object ExecuteScalar()
        {
			return DBConnection.Database.ExecuteScalar(_command);
        }

        public DataView AsDataView()
        {
			// Only the first table of the result is used, and any further result sets are dropped.
			return DBConnection.Database.ExecuteDataSet(_command).Tables[0].DefaultView;
		}

		public DataTable AsDataTable()
		{
			return DBConnection.Database.ExecuteDataSet(_command).Tables[0];
		}

		public DataSet AsDataSet()
		{
			return DBConnection.Database.ExecuteDataSet(_command);
		}

		public void LoadDataSet(DataSet ds, string tableName)
		{
			DBConnection.Database.LoadDataSet(_command, ds, tableName);
		}

        public string GetParameterValue(string pName)
        {
            // The name must match the parameter exactly as it was added, including any prefix; an
            // unknown name gives an empty string rather than an error.
            if (!_command.Parameters.Contains(pName))
                return string.Empty;

            return _command.Parameters[pName].Value.ToString();
        }
	}
}
