using System;

namespace ZALVIRIO.Tools
{
    /// <summary cref="DataBaseProviderType">
    /// Clase que manejara cadenas de conexion
    /// </summary>
    public abstract class ConnectionString
    {
        #region properties

        /// <summary cref="DataBaseProviderType">
        /// Atributo que contendra el tipo de provedor de la cadena de conexion
        /// SqlServer , Oracle , Access, ODBC
        /// </summary>
        public DataBaseProviderType ConnectionType { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que algunos motores de base de datos usan como sufijo en 
        /// la forma de pasar las variables escalares o de tipo de datos strings
        /// </summary>
        public string ParameterSuffix { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que contendra el nombre asociado a la cadena de conexion
        /// </summary>
        public string Name { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que indican el nombre del servidor
        /// </summary>
        public string Server { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que contendra el nombre de la base de datos
        /// </summary>
        public string DataBase { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que contendra el password de conexion a la base de datos
        /// </summary>
        public string Password { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que contendra el nombre de usuario de conexion a la base de datos
        /// </summary>
        public string User { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que index si la cadena de conexion usa algun mecanismo de autentificacio de windows
        /// </summary>
        public bool UseWindowsAutentication { get; set; }

        /// <summary cref="DataBaseProviderType">
        /// Atributo que determina el provedor es decir codigo que hay que invocar para usar una cadena de conexion
        /// </summary>
        public string ProviderName 
        {
            // This is derived from ConnectionType on every read and has no setter. Changing
            // ConnectionType changes the reported provider name.
            get { return DataBaseProvider.GetProviderName(ConnectionType); }
        }
        #endregion //properties

        #region Constructor
        /// <summary>
        /// Constructor que creara un objeto de conexion
        /// </summary>
        protected ConnectionString()
        {
            // The base constructor gives the connection parts empty strings rather than null, so
            // the format methods never insert a null. Parsing overwrites only the keys it finds.
            Server = "";
            DataBase = "";
            User = "";
            Password = "";
        }
        #endregion // Constructor

        /// <summary>
        /// Metodo abstracto que determinara el comando para obtener el consecutivo de la tabla tableName
        /// </summary>
        /// <param name="tableName">Nombre de la tabla</param>
        /// <param name="fieldName">Nombre del campo</param>
        /// <returns></returns>
        public abstract string GetMaxId(string tableName, string fieldName);

        /// <summary>
        /// Subclasses rebuild the string from the current property values, not from the text
        /// originally parsed.
        /// </summary>
        public abstract string GetFullConnectionString();

        /// <summary>
        /// Metodo estatico que creara la instancia de la clase segun el provider
        /// </summary>
        /// <param name="connectionType">Tipo de provedor</param>
        /// <returns>Objeto</returns>
        static public ConnectionString GetNewConnectionString(DataBaseProviderType connectionType)
        {
            // Only Oracle and SqlServer have concrete classes. Access, ODBC and any other value
            // give null, so callers must check the result.
            switch (connectionType)
            {
                case DataBaseProviderType.Oracle:
                    return new ConnectionStringOracle();

                case DataBaseProviderType.SqlServer:
                    return new ConnectionStringSqlServer();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Metodo estatico que creara la instancia de la clase segun la cadena de conexion completa
        /// </summary>
        /// <param name="providerName">Nombre o codigo del provedor (es el codigo que se debe invocar para el proveedor de base de datos)</param>
        /// <param name="name">Nombre de la cadena de conexion</param>
        /// <param name="connectionValue">Cadena de conexion completa</param>
        /// <returns>Objeto</returns>
        static public ConnectionString GetNewConnectionString(string providerName, string name, string connectionValue)
        {
            // GetProviderType treats any unrecognized name as SqlServer, so an unknown provider
            // name still produces a SqlServer object. Only names mapping to Access or ODBC reach
            // the null default. A null providerName throws when it is trimmed.
            switch (DataBaseProvider.GetProviderType(providerName))
            {
                case DataBaseProviderType.Oracle:
                    return new ConnectionStringOracle(name, connectionValue);

                case DataBaseProviderType.SqlServer:
                    return new ConnectionStringSqlServer(name, connectionValue);

                default:
                    return null;
            }
        }
    }

    public class ConnectionStringSqlServer: ConnectionString
    {
        #region Constructor
        /// <summary>
        /// Constructor que inicializa los atributos de la cadena de conexion especificada la cadena completa de conexion
        /// </summary>
        /// <param name="pName">Nombre del objeto</param>
        /// <param name="pConnectionString">Cadena de conexion</param>
        public ConnectionStringSqlServer(string pName, string pConnectionString)
        {
            UseWindowsAutentication = false;
            ConnectionType = DataBaseProviderType.SqlServer;
            Name = pName;
            // An empty segment, such as one from a trailing ';', splits to a single empty key that
            // matches no case and is ignored.
            string[] tConnectionComponents = pConnectionString.Split(';');
            string[] tComponentValue;
            foreach (string tComponent in tConnectionComponents)
            {
                tComponentValue = tComponent.Split(new char[] { '=' }, 2);
                // Only the key is lowercased and trimmed, so "Data Source", "DATA SOURCE" and "
                // data source" all match. The value after '=' is stored as written, including any
                // spaces.
                switch (tComponentValue[0].ToLower().Trim())
                {
                    case "data source":
                        Server = tComponentValue[1];
                        break;

                    case "initial catalog":
                        DataBase = tComponentValue[1];
                        break;

                    case "password":
                        Password = tComponentValue[1];
                        break;

                    case "user id":
                        User= tComponentValue[1];
                        break;
                    
                    case "integrated security":
                        UseWindowsAutentication = Array.IndexOf(new string[] { "true", "yes", "sspi" }, tComponentValue[1].Trim().ToLower()) >= 0;
                        break;
                }
            }
            // The suffix is set after parsing, and only the constructor assigns it, so every
            // SqlServer instance uses "@".
            ParameterSuffix = "@";
        }

        /// <summary>
        /// Constructor devnivel de acceso por defecto
        /// </summary>
        public ConnectionStringSqlServer()
        {
            // ConnectionType and ParameterSuffix are set explicitly here because the base class
            // assigns neither.
            ConnectionType = DataBaseProviderType.SqlServer;
            Name = "";
            UseWindowsAutentication = false;
            ParameterSuffix = "@";
        }
        #endregion //Constructor

        /// <summary>
        /// Metodo que retorna la cadena de conexion completa
        /// </summary>
        /// <returns></returns>
        public override string GetFullConnectionString()
        {
            // With integrated security, User and Password are left out of the rebuilt string even
            // if they were parsed.
            if(UseWindowsAutentication)
                return string.Format("Data Source={0}; Initial Catalog={1}; Integrated Security=True",Server,DataBase);
            return string.Format("Data Source={0}; Initial Catalog={1}; User Id={2}; Password={3}", Server, DataBase, User, Password);
        }

        /// <summary>
        /// Metodo que retornara el comando para obtener el consecutivo de la tabla tableName
        /// </summary>
        /// <param name="tableName">Nombre de la tabla</param>
        /// <param name="fieldName">Nombre del campo</param>
        /// <returns></returns>
        public override string GetMaxId(string tableName, string fieldName)
        {
            // The query returns the highest value plus one, or 1 when the table is empty and MAX
            // gives NULL. For example, with a largest key of 41 it returns 42. The names are
            // inserted into the SQL text as given.
            return string.Format("select isnull(max({0})+1,1)from {1}", fieldName, tableName);
        }
    }

    public class ConnectionStringOracle : ConnectionString
    {
        #region Constructor
        /// <summary>
        /// Constructor que inicializa los atributos de la cadena de conexion especificada la cadena completa de conexion
        /// </summary>
        /// <param name="pName">Nombre del objeto</param>
        /// <param name="pConnectionString">Cadena de conexion</param>
        public ConnectionStringOracle(string pName, string pConnectionString)
        {
            ConnectionType = DataBaseProviderType.Oracle;
            UseWindowsAutentication = false;
            Name = pName;
            // The Oracle form reads only data source, user id and password. Other keys, including
            // initial catalog and integrated security, are skipped, so DataBase stays empty.
            string[] tConnectionComponents = pConnectionString.Split(';');
            string[] tComponentValue;
            foreach (string tComponent in tConnectionComponents)
            {
                tComponentValue = tComponent.Split(new char[] { '=' }, 2);
                switch (tComponentValue[0].ToLower().Trim())
                {
                    case "data source":
                        Server = tComponentValue[1];
                        break;

                    case "password":
                        Password = tComponentValue[1];
                        break;

                    case "user id":
                        User= tComponentValue[1];
                        break;
                }
            }
            // Oracle parameters use ":" where SqlServer uses "@".
            ParameterSuffix = ":";
        }

        /// <summary>
        /// Constructor devnivel de acceso por defecto
        /// </summary>
        public ConnectionStringOracle()
        {
            ConnectionType = DataBaseProviderType.Oracle;
            UseWindowsAutentication = false;
            Name = "";
            ParameterSuffix = ":";
        }
        #endregion //Constructor

        /// <summary>
        /// Metodo que retorna la cadena de conexion completa
        /// </summary>
        /// <returns></returns>
        public override string GetFullConnectionString()
        {
             // DataBase is not part of the Oracle string; the server entry alone identifies the
             // target.
             return string.Format("Data Source={0};  User Id={1}; Password={2} ", Server, User, Password);
        }

        /// <summary>
        /// Metodo que retornara el comando para obtener el consecutivo de la tabla tableName
        /// </summary>
        /// <param name="tableName">Nombre de la tabla</param>
        /// <param name="fieldName">Nombre del campo</param>
        /// <returns></returns>
        public override string GetMaxId(string tableName, string fieldName)
        {
            // This is the Oracle counterpart of the SqlServer query: NVL gives 1 for an empty
            // table, otherwise the maximum plus one.
            return string.Format("select nvl(max({0})+1,1)from {1}", fieldName, tableName);
        }
    }

    /// <summary cref="DataBaseProviderType">
    /// Enumerados que indica los tipos de bases de datos que se manejaran
    /// </summary>
    public enum DataBaseProviderType
    {
        /// <summary>
        /// The values start at 1, so a default(DataBaseProviderType) of 0 matches no member and
        /// falls to the default branches: an empty provider name and a null factory result.
        /// </summary>
        SqlServer=1,
        Oracle=2,
        Access=3,
        ODBC=4
    }

    /// <summary cref="GetProviderName">
    /// Clase estatica que determinara el nombre de la clase como tal que permite conectarse a la base de datos del tipo escogido
    /// </summary>
    static public class DataBaseProvider
    {
        /// <summary cref="GetProviderName">
        /// Metodo estatico que determinar el nombre de la clase como tal que permite conectarse a la base de datos del tipo escogido
        /// </summary>
        /// <param name="pType">Tipo de base de datos</param>
        /// <returns>Nombre de la clase</returns>
        static public string GetProviderName(DataBaseProviderType pType)
        {
            // Access and ODBC have names here even though no ConnectionString subclass exists for
            // them.
            switch (pType)
            {
                case DataBaseProviderType.Access:
                    return "System.Data.OleDb";

                case DataBaseProviderType.Oracle:
                    return "System.Data.OracleClient";

                case DataBaseProviderType.SqlServer:
                    return "System.Data.SqlClient";

                case DataBaseProviderType.ODBC:
                    return "System.Data.Odbc";
                default:
                    // This empty string is returned only for values outside the four defined
                    // members.
                    return "";
            }
        }

        /// <summary cref="GetProviderType">
        /// Metodo estatico que determinar el tipo de provedor en una enumeracion de tipo DataBaseProviderType
        /// </summary>
        /// <param name="providerName">Nombre de la clase de provedor de conexion a base de datos</param>
        /// <returns>Tipo de provedor (uno de los 4 valores posible de DataBaseProviderType) , si el valor que se le envia como parametro no corresponde se entrega SqlServer</returns>
        static public DataBaseProviderType GetProviderType(string providerName)
        {
            // Only surrounding whitespace is removed; the match is otherwise exact and case
            // sensitive, so "system.data.sqlclient" falls through to the SqlServer default.
            switch (providerName.Trim())
            {
                case "System.Data.OleDb":
                    return DataBaseProviderType.Access;

                case "System.Data.OracleClient":
                    return DataBaseProviderType.Oracle;

                case "System.Data.SqlClient":
                    return DataBaseProviderType.SqlServer;

                case "System.Data.Odbc":
                    return DataBaseProviderType.ODBC;
            }
            // This fallback means the result is never outside the four enum values, even for empty
            // or unknown names.
            return DataBaseProviderType.SqlServer;
        }
    }
}
