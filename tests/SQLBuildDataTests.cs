/*
 * Runs SQLBuild's attribute-driven insert, update, read and delete against the persona table,
 * recreated before each test, and against mascota. Persona has a foreign key and a date that the
 * tests expect to be stored as NULL when left at their defaults; Mascota mixes an Association
 * property and an unmapped Apodo with its columns, to show that only Column properties reach the
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using Xunit;
using ZALVIRIO.DataAccess;
using ZALVIRIO.Tools;

namespace ZALVIRIO.Tests
{
    [Table(Name = "persona")]
    public class Persona
    {
        [Column(Name = "id", IsPrimaryKey = true, DbType = "Int32")]
        public int Id { get; set; }
        [Column(Name = "nombre", DbType = "String")]
        public string Nombre { get; set; }
        /// <summary>
        /// The second test expects a 0 here to be stored as NULL.
        /// </summary>
        [Column(Name = "fkPadre", DbType = "Int32", CanBeNull = true)]
        public int FkPadre { get; set; }
        [Column(Name = "alta", DbType = "DateTime")]
        public DateTime Alta { get; set; }
    }

    [Table(Name = "mascota")]
    public class Mascota
    {
        [Column(Name = "nombre", DbType = "String")]
        public string Nombre { get; set; }
        [Association(Name = "dueno")]
        public Persona Dueno { get; set; }
        public string Apodo { get; set; }
        [Column(Name = "id", IsPrimaryKey = true, DbType = "Int32")]
        public int Id { get; set; }
    }

    public class SQLBuildDataTests
    {
        public SQLBuildDataTests()
        {
            Db.Connect("persona", "id integer primary key, nombre varchar(40), fkPadre integer, alta timestamp");
        }

        [Fact]
        public void EntityIsInsertedReadUpdatedAndDeleted()
        {
            Persona ana = new Persona { Nombre = "Ana", FkPadre = 7, Alta = new DateTime(2026, 1, 2) };
            Persona luis = new Persona { Nombre = "Luis", FkPadre = 7, Alta = new DateTime(2026, 3, 4) };
            // With true the Ids are assigned on insert, 1 then 2 on the empty table, and written
            // back into the objects.
            SQLBuild.ExecuteInsertStatement(ana, true);
            SQLBuild.ExecuteInsertStatement(luis, true);
            Assert.Equal(1, ana.Id);
            Assert.Equal(2, luis.Id);

            luis.Nombre = "Luis Alberto";
            SQLBuild.ExecuteUpdateStatement(luis);
            Persona leida = new Persona { Id = 2 };
            // GetByPrimaryKey fills the object passed in, in place, from its Id, date included.
            new SQLBuild().GetByPrimaryKey<Persona>(leida);
            Assert.Equal("Luis Alberto", leida.Nombre);
            Assert.Equal(new DateTime(2026, 3, 4), leida.Alta);

            Assert.Equal(2, SQLBuild.Get<Persona>(new Persona()).Count);
            // The object passed in gives the type to map; the SQL chooses the rows.
            List<Persona> porSql = SQLBuild.Get<Persona>(new Persona(), "SELECT id, nombre FROM persona WHERE id = 1");
            Assert.Equal("Ana", Assert.Single(porSql).Nombre);
            Assert.Equal(7, SQLBuild.GetSingle<Persona>(new Persona(), "SELECT * FROM persona WHERE id = 2").FkPadre);
            // No matching row gives a new object with default values, not null.
            Persona ninguna = SQLBuild.GetSingle<Persona>(new Persona(), "SELECT * FROM persona WHERE id = 3");
            Assert.Equal(0, ninguna.Id);
            Assert.Null(ninguna.Nombre);

            SQLBuild.ExecuteDeleteStatement(ana);
            // ExecuteSelectStatement returns a DataView of all rows, so only Luis, id 2, remains.
            DataView restantes = SQLBuild.ExecuteSelectStatement(new Persona());
            Assert.Equal(2, ((DataRowView)Assert.Single(restantes))["id"]);
        }

        [Fact]
        public void ZeroForeignKeyAndMinValueDateAreStoredAsNull()
        {
            // The insert keeps the given Id 5, while 0 and DateTime.MinValue are both stored as
            // NULL.
            SQLBuild.ExecuteInsertStatement(new Persona { Id = 5, Nombre = "Eva", FkPadre = 0, Alta = DateTime.MinValue });
            Assert.Equal(1L, DBCommand.SqlCommand("SELECT count(*) FROM persona WHERE id = 5 AND fkPadre IS NULL AND alta IS NULL").ExecuteScalar());
        }

        [Fact]
        public void PropertiesWithoutColumnAreSkipped()
        {
            // The mascota table is made here, as the constructor only makes persona.
            Db.Connect("mascota", "id integer primary key, nombre varchar(40)");
            SQLBuild.ExecuteInsertStatement(new Mascota { Id = 1, Nombre = "Rex" });
            SQLBuild.ExecuteInsertStatement(new Mascota { Id = 2, Nombre = "Tom" });
            SQLBuild.ExecuteInsertStatement(new Mascota { Id = 3, Nombre = "Leo" });
            // Update and delete match rows by id alone, although Id is declared after the other
            // properties.
            SQLBuild.ExecuteUpdateStatement(new Mascota { Id = 1, Nombre = "Max" });
            SQLBuild.ExecuteDeleteStatement(new Mascota { Id = 2 });

            Mascota leo = SQLBuild.GetSingle<Mascota>(new Mascota(), "SELECT * FROM mascota WHERE id = 3");
            Assert.Equal(3, leo.Id);
            Assert.Equal("Leo", leo.Nombre);
            List<Mascota> mascotas = SQLBuild.Get<Mascota>(new Mascota());
            Assert.Equal(2, mascotas.Count);
            Assert.Contains(mascotas, m => m.Id == 1 && m.Nombre == "Max");
        }
    }
}
