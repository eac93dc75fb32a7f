/*
 * Checks how ConnectionString turns a provider name and connection text into a provider-specific
 * object and rebuilds the text, how provider names and DataBaseProviderType values map both ways,
 * and the next-id query per provider. Parallel runs are turned off for the whole test assembly, so
 * test classes that set the static DBConnection.Connection and share one database never run at
 * once.
 */
using Xunit;
using ZALVIRIO.Tools;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALVIRIO.Tests
{
    public class ConnectionStringTests
    {
        [Fact]
        public void SqlServerStringsAreParsedAndRebuilt()
        {
            ConnectionString withUser = ConnectionString.GetNewConnectionString("System.Data.SqlClient", "main", "Data Source=srv;Initial Catalog=ventas;User Id=ana;Password=secreto;");
            Assert.IsType<ConnectionStringSqlServer>(withUser);
            Assert.Equal("main", withUser.Name);
            Assert.Equal("@", withUser.ParameterSuffix);
            Assert.Equal("System.Data.SqlClient", withUser.ProviderName);
            // Keys are rebuilt in fixed casing, joined by a semicolon and a space, with no
            // trailing semicolon.
            Assert.Equal("Data Source=srv; Initial Catalog=ventas; User Id=ana; Password=secreto", withUser.GetFullConnectionString());

            ConnectionString integrated = ConnectionString.GetNewConnectionString("System.Data.SqlClient", "main", "DATA SOURCE=srv; initial catalog=ventas;Integrated Security=SSPI;User Id=ana");
            // SSPI sets the flag and drops the user entry; key names match regardless of case and
            // of spaces after the semicolon.
            Assert.True(integrated.UseWindowsAutentication);
            Assert.Equal("Data Source=srv; Initial Catalog=ventas; Integrated Security=True", integrated.GetFullConnectionString());

            ConnectionString notIntegrated = ConnectionString.GetNewConnectionString("System.Data.SqlClient", "main", "Data Source=srv;Initial Catalog=ventas;Integrated Security=false;User Id=ana;Password=a=b");
            // Only the first equals sign splits a pair, so the password a=b stays whole.
            Assert.Equal("Data Source=srv; Initial Catalog=ventas; User Id=ana; Password=a=b", notIntegrated.GetFullConnectionString());
        }

        [Fact]
        public void OracleStringIsParsedAndRebuilt()
        {
            ConnectionString oracle = ConnectionString.GetNewConnectionString("System.Data.OracleClient", "ora", "Data Source=orcl;Initial Catalog=x;User Id=ana;Password=secreto");
            Assert.IsType<ConnectionStringOracle>(oracle);
            Assert.Equal(":", oracle.ParameterSuffix);
            // Oracle ignores the catalog, leaving an empty slot in the rebuilt text that gives the
            // double space and the trailing space.
            Assert.Equal("", oracle.DataBase);
            Assert.Equal("Data Source=orcl;  User Id=ana; Password=secreto ", oracle.GetFullConnectionString());
            Assert.Equal("a=b", ConnectionString.GetNewConnectionString("System.Data.OracleClient", "ora", "Password=a=b").Password);
        }

        [Fact]
        public void ProviderNamesMapToTypesAndBack()
        {
            foreach (DataBaseProviderType type in new[] { DataBaseProviderType.SqlServer, DataBaseProviderType.Oracle, DataBaseProviderType.Access, DataBaseProviderType.ODBC })
                Assert.Equal(type, DataBaseProvider.GetProviderType(" " + DataBaseProvider.GetProviderName(type) + " "));

            Assert.Equal(DataBaseProviderType.SqlServer, DataBaseProvider.GetProviderType("system.data.sqlclient"));
            // An unlisted name such as Npgsql still gets the SQL Server class, while the OleDb
            // name and the Access type give null.
            Assert.IsType<ConnectionStringSqlServer>(ConnectionString.GetNewConnectionString("Npgsql", "pg", "Data Source=localhost"));
            Assert.Null(ConnectionString.GetNewConnectionString("System.Data.OleDb", "mdb", "Data Source=a.mdb"));
            Assert.Null(ConnectionString.GetNewConnectionString(DataBaseProviderType.Access));
            Assert.Equal("", DataBaseProvider.GetProviderName((DataBaseProviderType)0));
        }

        [Fact]
        public void GetMaxIdTextPerProvider()
        {
            // Both return max+1, or 1 for an empty table; only isnull versus nvl differs.
            Assert.Equal("select isnull(max(Id)+1,1)from Cliente", ConnectionString.GetNewConnectionString(DataBaseProviderType.SqlServer).GetMaxId("Cliente", "Id"));
            Assert.Equal("select nvl(max(Id)+1,1)from Cliente", ConnectionString.GetNewConnectionString(DataBaseProviderType.Oracle).GetMaxId("Cliente", "Id"));
        }
    }
}
