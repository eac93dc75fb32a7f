/*
 * Compares the SQL text that SQLBuild makes from Table and Column attributes, for SQL Server with
 * the @ parameter prefix and for Oracle with :, without running it. Linea has a two-part key and a
 * database-generated column; Mascota, from the data tests, adds an association and an unmapped
 * property.
 */
using System.Data;
using System.Data.Linq.Mapping;
using Xunit;
using ZALVIRIO.DataAccess;
using ZALVIRIO.Tools;

namespace ZALVIRIO.Tests
{
    [Table(Name = "Linea")]
    public class Linea
    {
        [Column(Name = "Pedido", IsPrimaryKey = true, DbType = "Int32")]
        public int Pedido { get; set; }
        [Column(Name = "Numero", IsPrimaryKey = true, DbType = "Int32")]
        public int Numero { get; set; }
        [Column(Name = "Codigo", IsDbGenerated = true, DbType = "Int32")]
        public int Codigo { get; set; }
        [Column(Name = "Texto", DbType = "String")]
        public string Texto { get; set; }
    }

    public class SQLBuildTextTests
    {
        [Theory]
        [InlineData(DataBaseProviderType.SqlServer, "@")]
        [InlineData(DataBaseProviderType.Oracle, ":")]
        public void StatementsFollowTheMapping(DataBaseProviderType type, string p)
        {
            DBConnection.Connection = ConnectionString.GetNewConnectionString(type);
            SQLBuild build = new SQLBuild();
            Linea linea = new Linea();

            // Insert leaves out the IsDbGenerated column Codigo; update sets it but keeps key
            // columns out of SET and joins the keys with AND; the doubled spaces are part of the
            // expected text.
            Assert.Equal($"Insert Into Linea (Pedido,Numero,Texto) Values ({p}Pedido,{p}Numero,{p}Texto)", build.GetInsertStatement(linea));
            Assert.Equal($"Update Linea SET  Codigo= {p}Codigo, Texto= {p}Texto  WHERE  Pedido = {p}Pedido AND Numero = {p}Numero", build.GetUpdateStatement(linea));
            Assert.Equal($"Delete From Linea  WHERE  Pedido = {p}Pedido AND Numero = {p}Numero", build.GetDeleteStatement(linea));
            Assert.Equal("Select Pedido,Numero,Codigo,Texto From Linea", build.GetSelectStatement(linea));

            Mascota mascota = new Mascota();
            // The Association and unmapped properties are absent from every statement, and columns
            // follow declaration order, id last.
            Assert.Equal($"Insert Into mascota (nombre,id) Values ({p}nombre,{p}id)", build.GetInsertStatement(mascota));
            Assert.Equal($"Update mascota SET  nombre= {p}nombre  WHERE  id = {p}id", build.GetUpdateStatement(mascota));
            Assert.Equal($"Delete From mascota  WHERE  id = {p}id", build.GetDeleteStatement(mascota));
            Assert.Equal("Select nombre,id From mascota", build.GetSelectStatement(mascota));
        }

        [Fact]
        public void AlternateDatabaseKeepsTheMainParameters()
        {
            DBConnection.Connection = ConnectionString.GetNewConnectionString(DataBaseProviderType.SqlServer);
            // Setting an Oracle alternate database keeps the prefix of the main SQL Server
            // connection, so @ stays.
            DBConnection.SetBdAlternativa(ConnectionString.GetNewConnectionString(DataBaseProviderType.Oracle));
            Assert.Equal("Delete From Linea  WHERE  Pedido = @Pedido AND Numero = @Numero", new SQLBuild().GetDeleteStatement(new Linea()));
        }

        [Fact]
        public void GetDataTypeMapsBareNames()
        {
            // Names match without regard to case; Money maps to Decimal, Image to Binary, and a
            // name with a size, such as NVarChar(50), falls back to Object.
            Assert.Equal(DbType.String, SQLBuild.GetDataType("String"));
            Assert.Equal(DbType.Int32, SQLBuild.GetDataType("int"));
            Assert.Equal(DbType.Int64, SQLBuild.GetDataType("Int64"));
            Assert.Equal(DbType.DateTime, SQLBuild.GetDataType("datetime"));
            Assert.Equal(DbType.Decimal, SQLBuild.GetDataType("Money"));
            Assert.Equal(DbType.Binary, SQLBuild.GetDataType("Image"));
            Assert.Equal(DbType.Object, SQLBuild.GetDataType("NVarChar(50)"));
        }
    }
}
