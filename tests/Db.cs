using System.Configuration;
using ZALVIRIO.DataAccess;
using ZALVIRIO.Tools;

namespace ZALVIRIO.Tests
{
    /// <summary>
    /// Joins the library to the PostgreSQL database named in App.config, as a caller does.
    /// </summary>
    static class Db
    {
        public static void Connect(string table, string columns)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["zalvirio"];
            DBConnection.SetDefaultConnectionString(settings.ConnectionString, settings.ProviderName);
            DBConnection.Connection = ConnectionString.GetNewConnectionString(DataBaseProviderType.SqlServer);
            DBCommand.SqlCommand("DROP TABLE IF EXISTS " + table).ExecuteNonQuery();
            DBCommand.SqlCommand("CREATE TABLE " + table + " (" + columns + ")").ExecuteNonQuery();
        }
    }
}
