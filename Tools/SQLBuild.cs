/*
 * Builds SQL Insert, Update, Delete and Select text by reading the TableAttribute and
 * ColumnAttribute metadata of an entity object through reflection, and either runs it through
 * DBCommand or returns the text to the caller. Every builder follows the same path: take the table
 * name from the type's first custom attribute, walk the public properties that carry a
 * ColumnAttribute, and sort each column into a field list, a values list or a WHERE clause of
 * primary keys. Values travel as ParameterInfo entries named with
 * DBConnection.Connection.ParameterSuffix plus the column name, and GetDataType maps each column's
 * DbType text to a System.Data.DbType. The Get and GetSingle methods go the other way, copying
 * reader fields into new T instances by matching column names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ZALVIRIO.DataAccess;
using System.Data;
using ParameterInfo = ZALVIRIO.DataAccess.ParameterInfo;

namespace ZALVIRIO.Tools
{
    /// <summary>
    /// Genera instrucciones SQL para ser ejecutados contra la base de datos
    /// </summary>
    public class SQLBuild
    {
        /// <summary>
        /// Ejecuta una instruccion SQL de Insert
        /// </summary>
        /// <param name="objectClass">Entidad que sera insertada en la base de datos</param>
        /// <param name="generatePrimaryKey">Si se genera el valor 
        /// de la llave primaria automaticamente</param>
        public static void ExecuteInsertStatement(object objectClass, bool generatePrimaryKey, bool usarConexionAlterna)
        {
            // Both lists are built with a trailing comma after every entry, and the last comma is
            // cut after the loop.
            StringBuilder fields = new StringBuilder();
            StringBuilder values = new StringBuilder();

            // One parameter is added per inserted column, in the same order as the placeholders in
            // values.
            List<ParameterInfo> parameters = new List<ParameterInfo>();

            // The cast below assumes the type's first custom attribute is the TableAttribute. Any
            // other attribute in that slot throws InvalidCastException, and a type with no
            // attributes throws IndexOutOfRangeException.
            object[] attributes = objectClass.GetType().GetCustomAttributes(false);
            string tableName = ((TableAttribute)attributes[0]).Name;

            // GetMembers returns only public members. Columns appear in the statement in the order
            // reflection lists the properties.
            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);
                    // A property without a Column attribute is skipped.
                    if (attributes.Length <= 0)
                    {
                        continue;
                    }
                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        // The current property value is read once here. The rules below may
                        // replace it with null before it is bound.
                        object value = ((PropertyInfo)item).GetValue(objectClass, null);

                        if (value != null)
                        {
                            // A value of 0 in a nullable column whose name starts with "fk" (any
                            // case) is sent as NULL. For example, fkCliente = 0 becomes NULL
                            // rather than a reference to key 0.
                            if (value.ToString().Equals("0") && column.CanBeNull && column.Name.StartsWith("fk", StringComparison.OrdinalIgnoreCase))
                            {
                                value = null;
                            }

                            // This applies only when the DbType text is exactly "DateTime" in any
                            // case. The value is round-tripped through its string, so
                            // DateTime.MinValue (an unset DateTime) is stored as NULL.
                            if (column.DbType.Equals("DateTime", StringComparison.OrdinalIgnoreCase) && DateTime.Parse(value.ToString()) == DateTime.MinValue)
                            {
                                value = null;
                            }

                            // A column whose Expression is "Null" also turns 0 into NULL. The
                            // value != null guard is needed because the earlier rules may already
                            // have cleared it.
                            if (value != null && column.Expression != null && column.Expression.Equals("Null", StringComparison.OrdinalIgnoreCase) && value.ToString().Equals("0"))
                            {
                                value = null;
                            }
                        }


                        // Database-generated columns and discriminator columns are left out of the
                        // field list, the values list and the parameters, so the database fills
                        // them.
                        if (!column.IsDbGenerated && !column.IsDiscriminator)
                        {
                            if (column.IsPrimaryKey)
                            {
                                // When requested, the key is fetched with the query text from
                                // GetMaxId and run on the same connection choice as the insert.
                                // The scalar is converted to the property's type and written back
                                // into the entity, so the caller sees the key that was inserted.
                                // Without the flag, the key already set on the entity is inserted
                                // as is.
                                if (generatePrimaryKey)
                                {
                                    value = DBCommand.SqlCommand(DBConnection.Connection.GetMaxId(tableName, column.Name)).ExecuteScalar(usarConexionAlterna);
                                    ((PropertyInfo)item).SetValue(objectClass, Convert.ChangeType(value, ((PropertyInfo)item).PropertyType), null);
                                }
                            }

                            // The field and placeholder use the same column name. For example,
                            // with a ParameterSuffix of ":" and column Nombre, this adds "Nombre,"
                            // and ":Nombre,".
                            fields.Append(column.Name + ",");
                            values.Append(string.Format("{0}{1},", DBConnection.Connection.ParameterSuffix, column.Name));

                            // The parameter name must equal the placeholder text added to values
                            // just above, or the command cannot bind it.
                            parameters.Add(new ParameterInfo(DBConnection.Connection.ParameterSuffix + column.Name, SQLBuild.GetDataType(column.DbType), value));
                        }
                    }
                }
            }

            // This cuts the trailing commas, turning "Id,Nombre," into "Id,Nombre". If no column
            // qualified, the builders are empty and Remove(-1, 1) throws
            // ArgumentOutOfRangeException.
            fields.Remove(fields.Length - 1, 1);
            values.Remove(values.Length - 1, 1);

            // The statement has the form "Insert Into T (a,b) Values (:a,:b)". The parameters
            // carry the values, and the flag picks the connection used to execute it.
            DBCommand.SqlCommand(string.Format("Insert Into {0} ({1}) Values ({2})", tableName, fields.ToString(), values.ToString())).AddParameters(parameters).ExecuteNonQuery(usarConexionAlterna);

        }

        /// <summary>
        ///  Ejecuta una instruccion SQL de Insert
        /// </summary>
        /// <param name="objectClass">Entidad que sera insertada en la base de datos</param>
        /// <param name="generatePrimaryKey">Si se genera el valor 
        /// de la llave primaria automaticamente</param>
        public static void ExecuteInsertStatement(object objectClass, bool generatePrimaryKey)
        {
            // Inserts using the key already present on the entity when generatePrimaryKey is
            // false, passing false for the connection flag.
            ExecuteInsertStatement(objectClass, generatePrimaryKey, false);
        }



        /// <summary>
        ///  Ejecuta una instruccion SQL de Insert
        /// </summary>
        /// <param name="objectClass">Entidad que sera insertada en la base de datos</param>
        public static void ExecuteInsertStatement(object objectClass)
        {
            // Inserts without generating a key.
            ExecuteInsertStatement(objectClass, false);
        }





        /// <summary>
        /// Ejecuta una instruccion SQL de Update
        /// </summary>
        /// <param name="objectClass">Entidad que sera actualizada en la base de datos</param>
        public static void ExecuteUpdateStatement(object objectClass)
        {
            // fields holds the SET assignments and where holds the key filter. Both are filled in
            // a single pass over the properties.
            StringBuilder fields = new StringBuilder();
            StringBuilder where = new StringBuilder();

            List<ParameterInfo> parameters = new List<ParameterInfo>();

            string parameterSuffix = DBConnection.Connection.ParameterSuffix;
            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            // As in the insert, the first type attribute must be the TableAttribute.
            string tableName = ((TableAttribute)attributes[0]).Name;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        object value = ((PropertyInfo)item).GetValue(objectClass, null);

                        if (value != null)
                        {
                            // Nullable "fk" columns holding 0 are sent as NULL, the same rule the
                            // insert uses. The insert's Expression rule is not applied here.
                            if (value.ToString().Equals("0") && column.CanBeNull && column.Name.StartsWith("fk", StringComparison.OrdinalIgnoreCase))
                            {
                                value = null;
                            }

                            // A DateTime column set to DateTime.MinValue is written as NULL.
                            if (column.DbType.Equals("DateTime", StringComparison.OrdinalIgnoreCase) && DateTime.Parse(value.ToString()) == DateTime.MinValue)
                            {
                                value = null;
                            }
                        }

                        // Key columns are never assigned in SET. Their current values identify the
                        // row through the WHERE clause.
                        if (column.IsPrimaryKey)
                        {
                            // The first key opens the clause and any further keys are joined with
                            // AND. For example, keys IdA and IdB give " WHERE  IdA = :IdA AND IdB
                            // = :IdB".
                            if (where.Length == 0)
                            {
                                where.Append(string.Format(" WHERE  {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                            }
                            else
                            {
                                where.Append(string.Format(" AND {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                            }

                            // Key parameters use the same naming as the SET parameters. A column
                            // appears only in SET or only in WHERE, so no name is repeated.
                            parameters.Add(new ParameterInfo(parameterSuffix + column.Name, SQLBuild.GetDataType(column.DbType), value));
                        }
                        else if (!column.IsDiscriminator && column.UpdateCheck != UpdateCheck.Never)
                        {
                            // Only non-key columns that are not discriminators and whose
                            // UpdateCheck is not Never go into SET. Each entry is " col= :col,"
                            // and its parameter is added right after it.
                            fields.Append(string.Format(" {0}= {1}{2},", column.Name, parameterSuffix, column.Name));

                            parameters.Add(new ParameterInfo(parameterSuffix + column.Name, SQLBuild.GetDataType(column.DbType), value));
                        }
                    }
                }
            }

            // This drops the trailing comma of the last assignment. With no SET column, Remove
            // throws ArgumentOutOfRangeException.
            fields.Remove(fields.Length - 1, 1);

            // With no key column, the WHERE text stays empty and the statement carries no row
            // filter.
            DBCommand.SqlCommand(string.Format("Update {0} SET {1} {2}", tableName, fields.ToString(), where.ToString())).AddParameters(parameters).ExecuteNonQuery();
        }



        /// <summary>
        /// Ejecuta una instruccion SQL de Delete
        /// </summary>
        /// <param name="objectClass">Entidad que sera eliminada de la base de datos</param>
        public static void ExecuteDeleteStatement(object objectClass)
        {
            // Only primary key columns take part in a delete, so the values of the other
            // properties do not matter.
            StringBuilder where = new StringBuilder();

            List<ParameterInfo> parameters = new List<ParameterInfo>();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);
            // The table name comes from the first type attribute, as in the other builders.
            string tableName = ((TableAttribute)attributes[0]).Name;

            string parameterSuffix = DBConnection.Connection.ParameterSuffix;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    // Each key column adds a filter term and a parameter holding the key's current
                    // value, joined with AND exactly as in the update.
                    if (attributes.Length != 0 && column.IsPrimaryKey)
                    {
                        if (where.Length == 0)
                        {
                            where.Append(string.Format(" WHERE  {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                        }
                        else
                        {
                            where.Append(string.Format(" AND {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                        }

                        parameters.Add(new ParameterInfo(parameterSuffix + column.Name, SQLBuild.GetDataType(column.DbType), ((PropertyInfo)item).GetValue(objectClass, null)));
                    }
                }
            }

            // With no key column, the WHERE text is empty and the Delete statement has no filter.
            DBCommand.SqlCommand(string.Format("Delete From {0} {1}", tableName, where.ToString())).AddParameters(parameters).ExecuteNonQuery();

        }





        /// <summary>
        /// Ejecuta una instruccion de Select
        /// </summary>
        /// <param name="objectClass">Entidad a partir de la cual se genera la consulta</param>
        public static DataView ExecuteSelectStatement(object objectClass)
        {
            // Every column-mapped property is listed, including keys and discriminators, with no
            // filter by value.
            StringBuilder fields = new StringBuilder();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        fields.Append(column.Name + ",");
                    }
                }
            }

            // Cuts the trailing comma. A type with no column properties makes Remove throw.
            fields.Remove(fields.Length - 1, 1);

            // The result is whatever AsDataView on DBCommand produces for the full, unfiltered
            // table query.
            return DBCommand.SqlCommand(string.Format("Select {0} From {1}", fields.ToString(), tableName)).AsDataView();
        }




        /// <summary>
        /// Devuelve una lista de objectos segun la entidad a la cual se hace referencia
        /// </summary>
        /// <typeparam name="T">Tipo de entidad</typeparam>
        /// <param name="objectClass">Entidad</param>
        public static List<T> Get<T>(object objectClass) where T : class, new()
        {
            // Reads every row of the entity's table, passing false for the alternate-database
            // flag.
            return Get<T>(objectClass, false);
        }




        /// <summary>
        /// Devuelve una lista de objectos segun la entidad a la cual se hace referencia
        /// </summary>
        /// <typeparam name="T">Tipo de entidad</typeparam>
        /// <param name="objectClass">Entidad</param>
        /// <param name="usarBdAlterna">Se indica si se usa la conexion alterna con la bd</param>
        public static List<T> Get<T>(object objectClass, bool usarBdAlterna) where T : class, new()
        {
            // The column list and table name come from objectClass's type, while the rows are
            // mapped onto T. The two types are expected to share column names.
            List<T> list = new List<T>();
            T entity;

            StringBuilder fields = new StringBuilder();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;

            // The select list is built the same way as in ExecuteSelectStatement: all public
            // properties with a ColumnAttribute, in reflection order.
            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);
                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        fields.Append(column.Name + ",");
                    }
                }
            }

            // Cuts the trailing comma. A type with no mapped columns makes Remove throw.
            fields.Remove(fields.Length - 1, 1);

            // The flag is passed both when building the command and when executing it. The using
            // block closes the reader once all rows are read or an exception escapes.
            using (IDataReader dataReader = DBCommand.SqlCommand(string.Format("Select {0} From {1}", fields.ToString(), tableName), usarBdAlterna).ExecuteReader(usarBdAlterna))
            {
                while (dataReader.Read())
                {

                    // A fresh T is created per row, so a property with no matching field or a NULL
                    // field keeps the value set by T's parameterless constructor.
                    entity = new T();
                    foreach (MemberInfo item in entity.GetType().GetMembers())
                    {
                        if (item.MemberType == MemberTypes.Property)
                        {
                            attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                            if (attributes.Length <= 0)
                            {
                                continue;
                            }

                            ColumnAttribute column = (ColumnAttribute)attributes[0];

                            // Reader fields are scanned for the property's column name, compared
                            // case-insensitively. Fields with no matching property are ignored.
                            for (int i = 0; i < dataReader.FieldCount; i++)
                            {
                                if (column.Name.Equals(dataReader.GetName(i), StringComparison.OrdinalIgnoreCase))
                                {
                                    // A DB NULL stops the search for this column and leaves the
                                    // property untouched.
                                    if (dataReader.IsDBNull(i))
                                    {
                                        break;
                                    }
                                    ((PropertyInfo)item).SetValue(entity, Convert.ChangeType(dataReader.GetValue(i), ((PropertyInfo)item).PropertyType), null);
                                    // Convert.ChangeType converts the raw reader value to the
                                    // property type. It throws InvalidCastException for a
                                    // Nullable<> property type, so mapped properties are expected
                                    // to be non-nullable types or string.
                                    break;
                                }
                            }

                        }
                    }
                    // Each row adds one entity. An empty result yields an empty list, never null.
                    list.Add(entity);
                }

            }
            // The list follows the row order returned by the query.
            return list;
        }





        /// <summary>
        /// Devuelve el resultado de la consulta SQL pasada como parametro
        /// </summary>
        /// <typeparam name="T">Tipo de esntidad</typeparam>
        /// <param name="objectClass">Entidad</param>
        /// <param name="sql">Consulta SQL</param>
        public static List<T> Get<T>(object objectClass, string sql) where T : class, new()
        {
            // The caller's sql text drives the result. The field names it returns decide which
            // properties of T are filled.
            List<T> list = new List<T>();
            T entity;

            // No parameters are attached, so the sql text must be complete as given. No connection
            // flag is passed to SqlCommand or ExecuteReader here.
            using (IDataReader dataReader = DBCommand.SqlCommand(sql).ExecuteReader())
            {
                while (dataReader.Read())
                {

                    // Row mapping is the same as in Get<T>(object, bool): a new T per row,
                    // matching names case-insensitively, with NULL fields skipped.
                    entity = new T();
                    foreach (MemberInfo item in entity.GetType().GetMembers())
                    {
                        if (item.MemberType == MemberTypes.Property)
                        {
                            object[] attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                            if (attributes.Length <= 0)
                            {
                                continue;
                            }

                            ColumnAttribute column = (ColumnAttribute)attributes[0];

                            for (int i = 0; i < dataReader.FieldCount; i++)
                            {
                                // The first field whose name matches the column wins. A later
                                // duplicate name in the result is never read.
                                if (column.Name.Equals(dataReader.GetName(i), StringComparison.OrdinalIgnoreCase))
                                {
                                    if (dataReader.IsDBNull(i))
                                    {
                                        break;
                                    }
                                    ((PropertyInfo)item).SetValue(entity, Convert.ChangeType(dataReader.GetValue(i), ((PropertyInfo)item).PropertyType), null);
                                    break;
                                }
                            }

                        }
                    }
                    list.Add(entity);
                }

            }
            return list;
        }




        /// <summary>
        /// Devuelve el resultado de la consulta SQL pasada como parametro
        /// </summary>
        /// <typeparam name="T">Tipo de esntidad</typeparam>
        /// <param name="objectClass">Entidad</param>
        /// <param name="sql">Consulta SQL</param>
        /// <param name="usarBdAlterna">Se indica si se usa la conexion alterna con la bd</param>
        public static List<T> Get<T>(object objectClass, string sql, bool usarBdAlterna) where T : class, new()
        {
            // Matches Get<T>(object, string) except that the flag is passed to both SqlCommand and
            // ExecuteReader.
            List<T> list = new List<T>();
            T entity;

            // The reader is disposed when the block ends, including when a conversion throws
            // partway through a row.
            using (IDataReader dataReader = DBCommand.SqlCommand(sql, usarBdAlterna).ExecuteReader(usarBdAlterna))
            {
                while (dataReader.Read())
                {

                    entity = new T();
                    foreach (MemberInfo item in entity.GetType().GetMembers())
                    {
                        if (item.MemberType == MemberTypes.Property)
                        {
                            object[] attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                            if (attributes.Length <= 0)
                            {
                                continue;
                            }

                            ColumnAttribute column = (ColumnAttribute)attributes[0];

                            for (int i = 0; i < dataReader.FieldCount; i++)
                            {
                                if (column.Name.Equals(dataReader.GetName(i), StringComparison.OrdinalIgnoreCase))
                                {
                                    if (dataReader.IsDBNull(i))
                                    {
                                        break;
                                    }
                                    ((PropertyInfo)item).SetValue(entity, Convert.ChangeType(dataReader.GetValue(i), ((PropertyInfo)item).PropertyType), null);
                                    break;
                                }
                            }

                        }
                    }
                    list.Add(entity);
                }

            }
            return list;
        }






        /// <summary>
        /// Devuelve el resultado de la consulta SQL pasada como parametro
        /// </summary>
        /// <typeparam name="T">Tipo de esntidad</typeparam>
        /// <param name="objectClass">Entidad</param>
        /// <param name="sql">Consulta SQL</param>
        public static T GetSingle<T>(object objectClass, string sql) where T : class, new()
        {
            // Runs the query on the default connection choice by passing false.
            return GetSingle<T>(objectClass, sql, false);
        }





        /// <summary>
        /// Devuelve el resultado de la consulta SQL pasada como parametro
        /// </summary>
        /// <typeparam name="T">Tipo de esntidad</typeparam>
        /// <param name="objectClass">Entidad</param>
        /// <param name="sql">Consulta SQL</param>
        /// <param name="usarBdAlterna">Se indica si se usa la conexion alterna con la bd</param>
        public static T GetSingle<T>(object objectClass, string sql, bool usarBdAlterna) where T : class, new()
        {

            // The entity is created before the query runs, so the method returns a default-filled
            // T rather than null when no row comes back.
            T entity = new T();

            using (IDataReader dataReader = DBCommand.SqlCommand(sql, usarBdAlterna).ExecuteReader(usarBdAlterna))
            {
                // Only the first row is read. Any further rows are discarded when the reader is
                // disposed.
                if (dataReader.Read())
                {
                    foreach (MemberInfo item in entity.GetType().GetMembers())
                    {
                        if (item.MemberType == MemberTypes.Property)
                        {
                            object[] attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);
                            if (attributes.Length <= 0)
                            {
                                continue;
                            }

                            ColumnAttribute column = (ColumnAttribute)attributes[0];

                            for (int i = 0; i < dataReader.FieldCount; i++)
                            {
                                if (column.Name.Equals(dataReader.GetName(i), StringComparison.OrdinalIgnoreCase))
                                {
                                    if (dataReader.IsDBNull(i))
                                    {
                                        break;
                                    }
                                    ((PropertyInfo)item).SetValue(entity, Convert.ChangeType(dataReader.GetValue(i), ((PropertyInfo)item).PropertyType), null);
                                    break;
                                }
                            }

                        }
                    }
                }
            }
            // The entity is returned with only the properties that matched non-NULL fields set
            // from the row.
            return entity;

        }



        /// <summary>
        /// Llena la entidad con los datos del registro correspondiente a su llave primaria
        /// </summary>
        /// <typeparam name="T">Tipo de esntidad</typeparam>
        /// <param name="objectClass">Entidad</param>      
        public void GetByPrimaryKey<T>(object objectClass) where T : class, new()
        {
            // entity is used only for its type's property list. The values are written into
            // objectClass below, so objectClass must be a T for PropertyInfo.SetValue to accept
            // it.
            T entity = new T();

            // The reader comes from GetDataReaderByPrimaryKey, whose filter uses the key values
            // already set on objectClass.
            using (IDataReader dataReader = GetDataReaderByPrimaryKey(objectClass))
            {
                if (dataReader.Read())
                {
                    // Key columns are not in that reader's select list, so the key properties of
                    // objectClass keep their values and only the other columns are refreshed.
                    foreach (MemberInfo item in entity.GetType().GetMembers())
                    {
                        if (item.MemberType == MemberTypes.Property)
                        {
                            object[] attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                            if (attributes.Length <= 0)
                            {
                                continue;
                            }

                            ColumnAttribute column = (ColumnAttribute)attributes[0];

                            // Fields are matched to columns by name, ignoring case, as in the Get
                            // methods.
                            for (int i = 0; i < dataReader.FieldCount; i++)
                            {
                                if (column.Name.Equals(dataReader.GetName(i), StringComparison.OrdinalIgnoreCase))
                                {
                                    if (dataReader.IsDBNull(i))
                                    {
                                        // A NULL field leaves the current value of objectClass's
                                        // property as it was.
                                        break;
                                    }
                                    ((PropertyInfo)item).SetValue(objectClass, Convert.ChangeType(dataReader.GetValue(i), ((PropertyInfo)item).PropertyType), null);
                                    break;
                                }
                            }

                        }
                    }
                }

            }

        }



        /// <summary>
        /// Devuelve un lector con el registro correspondiente a la llave primaria de la entidad
        /// </summary>
        /// <param name="objectClass">Entidad</param>      
        public IDataReader GetDataReaderByPrimaryKey(object objectClass)
        {
            // Builds a select of every non-key, non-discriminator column, filtered by all primary
            // key columns with their current values.
            StringBuilder fields = new StringBuilder();
            StringBuilder where = new StringBuilder();

            List<ParameterInfo> parameters = new List<ParameterInfo>();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;
            string parameterSuffix = DBConnection.Connection.ParameterSuffix;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        // Key columns go only into the WHERE clause, joined with AND, and are left
                        // out of the select list.
                        if (column.IsPrimaryKey)
                        {
                            if (where.Length == 0)
                            {
                                where.Append(string.Format(" WHERE  {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                            }
                            else
                            {
                                where.Append(string.Format(" AND {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                            }

                            // The key's current value on objectClass is bound under the same name
                            // as its placeholder.
                            parameters.Add(new ParameterInfo(parameterSuffix + column.Name, SQLBuild.GetDataType(column.DbType), ((PropertyInfo)item).GetValue(objectClass, null)));

                        }
                        else if (!column.IsDiscriminator)
                        {
                            // Discriminator columns are neither selected nor filtered on.
                            fields.Append(column.Name + ",");
                        }
                    }

                }
            }

            // Cuts the trailing comma. A type whose only columns are keys or discriminators makes
            // Remove throw.
            fields.Remove(fields.Length - 1, 1);

            // The open reader is returned to the caller, who must dispose it. GetByPrimaryKey does
            // so with a using block.
            return DBCommand.SqlCommand(string.Format("Select {0} From {1} {2}", fields.ToString(), tableName, where.ToString())).AddParameters(parameters).ExecuteReader();
        }



        /// <summary>
        /// Devuelve la instruccion SQL Insert
        /// </summary>
        /// <param name="objectClass">Entidad</param>
        public string GetInsertStatement(object objectClass)
        {
            // Builds Insert text only. Nothing is executed and no parameters are created, so the
            // caller binds one parameter per placeholder.
            StringBuilder fields = new StringBuilder();
            StringBuilder values = new StringBuilder();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    // Only database-generated columns are skipped. Unlike ExecuteInsertStatement,
                    // discriminator columns are included.
                    if (attributes.Length != 0 && !column.IsDbGenerated)
                    {
                        fields.Append(column.Name + ",");
                        values.Append(string.Format("{0}{1},", DBConnection.Connection.ParameterSuffix, column.Name));
                    }
                }
            }

            // Cuts the trailing commas from both lists. A type with no insertable column makes
            // Remove throw.
            fields.Remove(fields.Length - 1, 1);
            values.Remove(values.Length - 1, 1);

            // This produces the same statement shape as ExecuteInsertStatement, with
            // ParameterSuffix plus column name as each placeholder.
            return string.Format("Insert Into {0} ({1}) Values ({2})", tableName, fields.ToString(), values.ToString());
        }





        /// <summary>
        /// Devuelve la instruccion SQL Update
        /// </summary>
        /// <param name="objectClass">Entidad</param>
        public string GetUpdateStatement(object objectClass)
        {

            // Returns Update text without parameters. Placeholder names follow the same
            // ParameterSuffix plus column-name rule.
            StringBuilder fields = new StringBuilder();
            StringBuilder where = new StringBuilder();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;
            string parameterSuffix = DBConnection.Connection.ParameterSuffix;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        // Keys form the WHERE clause, joined with AND.
                        if (column.IsPrimaryKey)
                        {
                            if (where.Length == 0)
                            {
                                where.Append(string.Format(" WHERE  {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                            }
                            else
                            {
                                where.Append(string.Format(" AND {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                            }
                        }
                        else
                        {
                            // Every non-key column is assigned, with no check on discriminators or
                            // UpdateCheck, unlike ExecuteUpdateStatement.
                            fields.Append(string.Format(" {0}= {1}{2},", column.Name, parameterSuffix, column.Name));
                        }
                    }
                }
            }

            // Cuts the trailing comma. If every column is a key, fields is empty and Remove
            // throws.
            fields.Remove(fields.Length - 1, 1);

            // With no key column, the text has no WHERE clause.
            return string.Format("Update {0} SET {1} {2}", tableName, fields.ToString(), where.ToString());
        }





        /// <summary>
        /// Devuelve la instruccion SQL Delete
        /// </summary>
        /// <param name="objectClass">Entidad</param>
        public string GetDeleteStatement(object objectClass)
        {

            // Only key columns contribute, each as a "col = placeholder" term.
            StringBuilder where = new StringBuilder();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;
            string parameterSuffix = DBConnection.Connection.ParameterSuffix;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    // The first key opens the WHERE clause and the rest are joined with AND.
                    if (attributes.Length != 0 && column.IsPrimaryKey)
                    {
                        if (where.Length == 0)
                        {
                            where.Append(string.Format(" WHERE  {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                        }
                        else
                        {
                            where.Append(string.Format(" AND {0} = {1}{2}", column.Name, parameterSuffix, column.Name));
                        }
                    }
                }
            }

            // The caller must bind one parameter per key placeholder. With no key, the text
            // deletes without a filter.
            return string.Format("Delete From {0} {1}", tableName, where.ToString());
        }





        /// <summary>
        /// Devuelve la instruccion SQL Select
        /// </summary>
        /// <param name="objectClass">Entidad</param>
        public string GetSelectStatement(object objectClass)
        {

            // Lists every column-mapped property, as ExecuteSelectStatement does, but only returns
            // the text.
            StringBuilder fields = new StringBuilder();

            object[] attributes = objectClass.GetType().GetCustomAttributes(false);

            string tableName = ((TableAttribute)attributes[0]).Name;

            foreach (MemberInfo item in objectClass.GetType().GetMembers())
            {
                if (item.MemberType == MemberTypes.Property)
                {
                    attributes = item.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attributes.Length <= 0)
                    {
                        continue;
                    }

                    ColumnAttribute column = (ColumnAttribute)attributes[0];

                    if (attributes.Length != 0)
                    {
                        fields.Append(column.Name + ",");
                    }
                }
            }

            // Cuts the trailing comma. A type with no column properties makes Remove throw.
            fields.Remove(fields.Length - 1, 1);

            // The text has the form "Select a,b From T", with no filter.
            return string.Format("Select {0} From {1}", fields.ToString(), tableName);
        }





        /// <summary>
        /// Devuelve el tipo de la columna a partir de una cadena
        /// </summary>
        /// <param name="type">Tipo de la columna en el modelo</param>
        public static DbType GetDataType(string type)
        {
            // The match is on the whole lowercased text. For example, "Int32" becomes "int32" and
            // maps to Int32, while text with extra words such as "Int NOT NULL" or "VarChar(50)"
            // falls to the default.
            switch (type.ToLower())
            {
                case "string":
                    return DbType.String;
                case "int64":
                    return DbType.Int64;
                // "int" and "int32" both give DbType.Int32.
                case "int":
                case "int32":
                    return DbType.Int32;
                case "datetime":
                    return DbType.DateTime;
                case "int16":
                    return DbType.Int16;
                // "money" and "decimal" both map to DbType.Decimal.
                case "money":
                case "decimal":
                    return DbType.Decimal;
                case "boolean":
                    return DbType.Boolean;
                // "image" columns are bound as binary data.
                case "image":
                    return DbType.Binary;
                // Any unlisted text, including "bit" or "nvarchar", is sent as DbType.Object.
                default:
                    return DbType.Object;

            }
        }
    }


}
