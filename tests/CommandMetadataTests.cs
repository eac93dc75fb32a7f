/*
 * Checks how CommandMetadata reads an SQL statement and a parameter collection: the table it
 * names, the value a field gets and the WHERE part of an update. The constructor sets
 * DBConnection.Connection to a SqlServer connection object before each test, and the parameters
 * come from new SqlCommand objects.
 */
using System.Data.SqlClient;
using Xunit;
using ZALVIRIO.DataAccess;
using ZALVIRIO.Tools;

namespace ZALVIRIO.Tests
{
    public class CommandMetadataTests
    {
        private const string Insert = "INSERT INTO Cliente (Id,Nombre) VALUES (1,Ana)";
        private const string Update = "UPDATE Cliente SET Nombre = @Nombre WHERE Id = @Id";

        public CommandMetadataTests()
        {
            DBConnection.Connection = ConnectionString.GetNewConnectionString(DataBaseProviderType.SqlServer);
        }

        private static CommandMetadata Metadata(string sentencia)
        {
            return new CommandMetadata(sentencia, new SqlCommand().Parameters);
        }

        [Fact]
        public void TableNameFollowsItsKeyword()
        {
            Assert.Equal("Cliente", Metadata(Insert).ObtenerNombreTabla());
            Assert.Equal("Cliente", Metadata(Update).ObtenerNombreTabla());
            Assert.Equal("Cliente", Metadata("DELETE FROM Cliente WHERE Id = 1").ObtenerNombreTabla());
            // DELETE without FROM still gives the name that follows it.
            Assert.Equal("Cliente", Metadata("DELETE Cliente WHERE Id = 1").ObtenerNombreTabla());
        }

        [Fact]
        public void FieldValueComesFromParametersOrInsertValues()
        {
            SqlCommand command = new SqlCommand();
            command.Parameters.AddWithValue("@Nombre", "Luis");
            Assert.Equal("Luis", new CommandMetadata(Update, command.Parameters).ObtenerValorCampo("NOMBRE"));

            CommandMetadata insert = Metadata(Insert);
            // With no parameter for the field, the value is taken from VALUES, paired with the
            // column list and unquoted, and the field name matches without regard to case; an
            // absent column gives null.
            Assert.Equal("1", insert.ObtenerValorCampo("Id"));
            Assert.Equal("Ana", insert.ObtenerValorCampo("nombre"));
            Assert.Null(insert.ObtenerValorCampo("Edad"));
        }

        [Fact]
        public void KeysComeFromAnUpdatesWhere()
        {
            Assert.Equal("WHERE Id = @Id", Metadata(Update).ObtenerLlaves());
            // An INSERT has no WHERE, so the keys come back empty; an empty statement gives an
            // empty TipoSentencia rather than null.
            Assert.Equal("", Metadata(Insert).ObtenerLlaves());
            Assert.Equal("", Metadata("").TipoSentencia);
        }
    }
}
