/*
 * Console example that reads the connection string named zalvirio from the application
 * configuration, makes the cliente table if it is missing, inserts one Cliente per command-line
 * argument and prints every stored row's id and name.
 */
using System;
using System.Configuration;
using System.Data.Linq.Mapping;
using ZALVIRIO.DataAccess;
using ZALVIRIO.Tools;

namespace Example
{
    [Table(Name = "cliente")]
    public class Cliente
    {
        [Column(Name = "id", IsPrimaryKey = true, DbType = "Int32")]
        public int Id { get; set; }
        [Column(Name = "nombre", DbType = "String")]
        public string Nombre { get; set; }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["zalvirio"];
            DBConnection.SetDefaultConnectionString(settings.ConnectionString, settings.ProviderName);
            DBConnection.Connection = ConnectionString.GetNewConnectionString(DataBaseProviderType.SqlServer);
            DBCommand.SqlCommand("CREATE TABLE IF NOT EXISTS cliente (id integer primary key, nombre varchar(100))").ExecuteNonQuery();

            // Passing true lets the library fill Id, so Id is left at 0 here; the data tests
            // expect the first two inserts into an empty table to get 1 and 2.
            foreach (string nombre in args)
                SQLBuild.ExecuteInsertStatement(new Cliente { Nombre = nombre }, true);

            foreach (Cliente cliente in SQLBuild.Get<Cliente>(new Cliente()))
                Console.WriteLine("{0} {1}", cliente.Id, cliente.Nombre);
        }
    }
}
