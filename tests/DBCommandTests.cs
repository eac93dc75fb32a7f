/*
 * Runs DBCommand's chained builders against the PostgreSQL database that Db.Connect joins,
 * recreating the producto table before each test. The tests cover plain SQL through every execute
 * and fill method, a stored procedure with an output parameter with and without a global
 * connection, and global transactions, including the error when no global connection is open.
 */
using System;
using System.Data;
using Xunit;
using ZALVIRIO.DataAccess;

namespace ZALVIRIO.Tests
{
    public class DBCommandTests
    {
        public DBCommandTests()
        {
            Db.Connect("producto", "id integer primary key, nombre varchar(40)");
        }

        [Fact]
        public void SqlTextRunsEveryWay()
        {
            // AddParameter takes an explicit DbType or just a value, and each call returns the
            // command, so calls chain into the execute.
            Assert.Equal(1, DBCommand.SqlCommand("INSERT INTO producto VALUES (@id, @nombre)").AddParameter("@id", DbType.Int32, 1).AddParameter("@nombre", "pan").ExecuteNonQuery());
            DBCommand.SqlCommand("INSERT INTO producto VALUES (2, 'sal')").ExecuteNonQuery();
            // count(*) comes back as a long, 2L, not an int.
            Assert.Equal(2L, DBCommand.SqlCommand("SELECT count(*) FROM producto").ExecuteScalar());
            using (IDataReader reader = DBCommand.SqlCommand("SELECT nombre FROM producto WHERE id = @id").AddParameter("@id", 2).ExecuteReader())
            {
                Assert.True(reader.Read());
                Assert.Equal("sal", reader.GetString(0));
            }

            string sql = "SELECT id, nombre FROM producto ORDER BY id";
            Assert.Equal("pan", DBCommand.SqlCommand(sql).AsDataTable().Rows[0]["nombre"]);
            Assert.Equal(2, DBCommand.SqlCommand(sql).AsDataView().Count);
            Assert.Equal(2, DBCommand.SqlCommand(sql).AsDataSet().Tables[0].Rows.Count);
            DataSet ds = new DataSet();
            DBCommand.SqlCommand(sql).LoadDataSet(ds, "productos");
            Assert.Equal("sal", ds.Tables["productos"].Rows[1]["nombre"]);
        }

        [Fact]
        public void StoreProcedureFillsItsOutputParameter()
        {
            DBCommand.SqlCommand("CREATE OR REPLACE FUNCTION doble(n integer, OUT resultado integer) LANGUAGE sql AS 'SELECT n * 2'").ExecuteNonQuery();
            // A parameter added with a name only serves as the output; its value is read back as
            // the string 42.
            IDACommandExecution command = DBCommand.StoreProcedure("doble").AddParameter("n", DbType.Int32, 21).AddParameter("resultado");
            command.ExecuteNonQuery();
            Assert.Equal("42", command.GetParameterValue("resultado"));

            // Executing while the global connection is open still fills the output parameter, and
            // its value stays readable after the connection closes.
            DBConnection.OpenGlobalConnection();
            command = DBCommand.StoreProcedure("doble").AddParameter("n", DbType.Int32, 4).AddParameter("resultado");
            command.ExecuteNonQuery();
            DBConnection.CloseGlobalConnection();
            Assert.Equal("8", command.GetParameterValue("resultado"));
        }

        [Fact]
        public void GlobalTransactionKeepsOnlyCommittedRows()
        {
            DBConnection.OpenGlobalConnection();
            DBConnection.IniciarTransaccion();
            DBCommand.SqlCommand("INSERT INTO producto VALUES (@id, 'pan')").AddParameter("@id", DbType.Int32, 1).ExecuteNonQuery();
            DBConnection.GlobalTransaccion.Commit();
            DBConnection.CloseGlobalConnection();

            DBConnection.OpenGlobalConnection();
            DBConnection.IniciarTransaccion();
            DBCommand.SqlCommand("INSERT INTO producto VALUES (2, 'sal')").ExecuteNonQuery();
            // Closing the global connection without Commit drops row 2, so string_agg lists only
            // id 1.
            DBConnection.CloseGlobalConnection();

            Assert.Equal("1", DBCommand.SqlCommand("SELECT string_agg(id::text, ',') FROM producto").ExecuteScalar());
        }

        [Fact]
        public void TransactionWithoutGlobalConnectionThrows()
        {
            // IniciarTransaccion needs OpenGlobalConnection first; otherwise it throws a plain
            // Exception with this message.
            Exception error = Assert.Throws<Exception>(() => DBConnection.IniciarTransaccion());
            Assert.Equal("Ha iniciado una transaccion sin una conexio disponible", error.Message);
        }
    }
}
