/*
 * Carries the settings of one command parameter until CommandExecution.AddParameters hands each
 * property to Database.AddParameter. The constructors differ in the defaults they fill in for
 * direction, value and source column.
 */
using System.Data;

namespace ZALVIRIO.DataAccess
{
    public class ParameterInfo
    {
        private string _nombre;
        private DbType _tipo;
        private ParameterDirection _direccion;
        private object _valor;
        private string _sourceColumn;
        /// <summary>
        /// All constructors except the last set this to Current.
        /// </summary>
        private DataRowVersion _version;

        public ParameterInfo()
        {
            _nombre = "";
            _tipo = DbType.String;
            // With no arguments, the parameter is an InputOutput string whose value is the text
            // "0".
            _direccion = ParameterDirection.InputOutput;
            _valor = "0";
            _sourceColumn = "";
            _version = DataRowVersion.Current;
        }

        public ParameterInfo(string pNombre, DbType pTipo)
        {
            _nombre = pNombre;
            _tipo = pTipo;
            _direccion = ParameterDirection.Input;
            _valor = null;
            // The source column is the name without its first character, so "@Nombre" gives
            // "Nombre"; a null or empty name therefore throws.
            _sourceColumn = pNombre.Substring(1, pNombre.Length - 1);
            _version = DataRowVersion.Current;
        }

        public ParameterInfo(string pNombre, DbType pTipo, object pValor)
        {
            _nombre = pNombre;
            _tipo = pTipo;
            _direccion = ParameterDirection.Input;
            // Makes an input parameter carrying a value and no source column.
            _valor = pValor;
            _sourceColumn = "";
            _version = DataRowVersion.Current;
        }

        public ParameterInfo(string pNombre, DbType pTipo, ParameterDirection pDireccion, object pValor, string pSourceColumn, DataRowVersion pVersion)
        {
            // Every setting comes from the caller, including direction and row version.
            _nombre = pNombre;
            _tipo = pTipo;
            _direccion = pDireccion;
            _valor = pValor;
            _sourceColumn = pSourceColumn;
            _version = pVersion;
        }

        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; }
        }

        public DbType Tipo
        {
            get { return _tipo; }
            set { _tipo = value; }
        }

        public ParameterDirection Direccion
        {
            get { return _direccion; }
            set { _direccion = value; }
        }

        public object Valor
        {
            get { return _valor; }
            set { _valor = value; }
        }

        public string SourceColumn
        {
            get { return _sourceColumn; }
            set { _sourceColumn = value; }
        }

        public DataRowVersion Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
