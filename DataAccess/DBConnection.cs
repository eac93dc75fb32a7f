/*
 * Holds the process-wide database state that every command uses: the default and alternative
 * Enterprise Library databases, the connection settings, and an optional shared connection with
 * its transaction. SetDefaultConnectionString must run before any command is built. For a shared
 * transaction the order is OpenGlobalConnection, then IniciarTransaccion, then the ExecuteNonQuery
 * calls, then a commit or rollback on GlobalTransaccion, then CloseGlobalConnection.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace ZALVIRIO.DataAccess
{

	public static class DBConnection
	{
        internal static Database Database = null;
        internal static Database BdAlternativa = null;

        /// <summary>
        /// Only the ConnectionString overload below sets this. CommandMetadata reads its
        /// ParameterSuffix, so the string overload leaves it unchanged.
        /// </summary>
        public static ZALVIRIO.Tools.ConnectionString Connection;

		internal static DbConnection GlobalConnection = null;
		public static DbTransaction GlobalTransaccion = null;

        public static void SetDefaultConnectionString(string connectionString, string dataProvider)
        {
            // Create the DbProviderFactory and DbConnection.
            DbProviderFactory factory = DbProviderFactories.GetFactory(dataProvider);

            // Create the GenericDatabase object
            Database = new GenericDatabase(connectionString, factory);
        }

        public static void SetDefaultConnectionString(ZALVIRIO.Tools.ConnectionString pConnection)
        {
            Connection = pConnection;
            // Create the DbProviderFactory and DbConnection.            
            DbProviderFactory factory = DbProviderFactories.GetFactory(Connection.ProviderName);

            // Create the GenericDatabase object
            Database = new GenericDatabase(Connection.GetFullConnectionString(), factory);
        }

        public static void SetBdAlternativa(ZALVIRIO.Tools.ConnectionString pConnection)
        {
            // Create the DbProviderFactory and DbConnection.            
            DbProviderFactory factory = DbProviderFactories.GetFactory(pConnection.ProviderName);

            // Create the GenericDatabase object
            BdAlternativa = new GenericDatabase(pConnection.GetFullConnectionString(), factory);
        }

        public static void OpenGlobalConnection()
        {
            // An existing connection object is reused and opened again.
            if (GlobalConnection == null)
                GlobalConnection = Database.CreateConnection();
            GlobalConnection.Open();
        }

        public static void CloseGlobalConnection()
        {
            // Nothing is released unless the connection is open. The transaction is disposed here
            // without a commit, so any commit must already have been made through
            // GlobalTransaccion.
            if (GlobalConnection.State == ConnectionState.Open)
            {
                if (GlobalTransaccion != null)
                {
                    GlobalTransaccion.Dispose();
                    GlobalTransaccion = null;
                }
                GlobalConnection.Close();
                GlobalConnection.Dispose();
                GlobalConnection = null;
            }
        }

        public static void IniciarTransaccion()
        {
            // Throws when OpenGlobalConnection has not run, since the transaction is begun on the
            // shared connection.
            if (GlobalConnection != null)
                GlobalTransaccion 	= GlobalConnection.BeginTransaction();
            else
                throw new Exception("Ha iniciado una transaccion sin una conexio disponible");
        }
    }
}
