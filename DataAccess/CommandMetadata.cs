/*
 * Describes one SQL statement or stored procedure call with its parameters, and recovers facts
 * from the text by plain string scanning: the statement kind from its first letter, the target
 * table, the WHERE part of an UPDATE, and field values. ObtenerValorCampo looks in the parameter
 * collection first. It then falls back to the pairs that ObtenerCamposValores cuts out of the SQL.
 */
using System;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace ZALVIRIO.DataAccess
{
	public class CommandMetadata
	{
        public string Sentencia { get; set; }
        public DbParameterCollection Parametros { get; set; }

        public string TipoSentencia
        {
            get
            {
                if (string.IsNullOrEmpty(Sentencia))
                    return "";

                // Only the first non-blank character decides the kind, so "  insert into T" gives
                // "I".
                return Sentencia.Trim().Substring(0, 1).ToUpper();
            }
        }

        public CommandMetadata(string pSentencia, DbParameterCollection pParametros)
        {
            this.Sentencia = pSentencia;
            this.Parametros = pParametros;
        }

        public object ObtenerValorCampo(string pCampo)
        {
            //si eljecuto un procedimiento almacenado...
            for (int i = 0; i < Parametros.Count; i++)
            {
                // A parameter matches when its name is DBConnection.Connection.ParameterSuffix
                // followed by pCampo, ignoring case, so the static Connection must already be set.
                if (Parametros[i].ParameterName.Equals(DBConnection.Connection.ParameterSuffix + pCampo, StringComparison.OrdinalIgnoreCase))
                    return Parametros[i].Value;
            }

            //si ejecuto un SQL Command...
            string[] campos = ObtenerCamposValores();
            if (campos != null)
            {
                for (int i = 0; i < campos.Length; i++)
                {
                    // The text before the first comma is the field, and the text after it is
                    // returned as a string, keeping any quotes or spaces from the SQL.
                    if (campos[i].Split(',')[0].Equals(pCampo, StringComparison.OrdinalIgnoreCase))
                        return campos[i].Split(',')[1];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns "field,value" pairs for an INSERT, e.g. "INSERT INTO T (A,B) VALUES (1,2)" gives
        /// entries pairing A with 1 and B with 2, each list read from just inside its opening
        /// parenthesis. For an UPDATE it returns the raw pieces split on '=' with no pairing,
        /// and null for any other statement.
        /// </summary>
        public string[] ObtenerCamposValores()
        {
            int desde = 0, hasta = 0;
            string[] campos = null, valores = null;
            if (TipoSentencia.Equals("I"))
            {
                desde = Sentencia.IndexOf("(") + 1;
                hasta = Sentencia.IndexOf(")");
                campos = Sentencia.Substring(desde, hasta - desde).Split(',');

                // The value list is searched only after the first ")". For "INSERT INTO T (A, B)
                // VALUES (1, 'x')" the pieces are not trimmed, so after pairing the second entry
                // becomes " B, 'x'".
                desde = hasta + 1;
                desde = Sentencia.IndexOf("(", desde) + 1;
                hasta = Sentencia.IndexOf(")", desde);
                valores = Sentencia.Substring(desde, hasta - desde).Split(',');
            }
            else if (TipoSentencia.Equals("U"))
            {
                // Adding 3 skips the word Set, and both searches ignore case.
                desde = Sentencia.IndexOf("Set", StringComparison.OrdinalIgnoreCase) + 3;
                hasta = Sentencia.IndexOf("Where", StringComparison.OrdinalIgnoreCase);
                campos = Sentencia.Substring(desde, hasta - desde).Replace(",", "").Split('=');                
            }

            if (campos != null && valores != null)
            {
                for (int i = 0; i < campos.Length; i++)
                    campos[i] = campos[i] + ',' + valores[i];
            }
            
            return campos;
        }

        public string ObtenerNombreTabla()
        {
            int pos = 0;
            Regex identificador = new Regex(@"[a-zA-Z_][a-zA-Z0-9_]*");

            if (TipoSentencia.Equals("I"))
            {
                // INTO and UPDATE are matched case-sensitively, so lower-case keywords give -1 and
                // the search starts near the beginning of the text.
                pos = Sentencia.IndexOf("INTO") + 4;

            }
            else if (TipoSentencia.Equals("U"))
            {
                pos = Sentencia.IndexOf("UPDATE") + 6; 
            }
            else if (TipoSentencia.Equals("D"))
            {
                pos = Sentencia.IndexOf("FROM");
                if(pos < 0)
                    pos = Sentencia.IndexOf("DELETE") + 6;
                else
                    pos = pos + 4;
            }

            // Returns the first identifier at or after pos: "DELETE FROM Clientes WHERE Id=1"
            // gives "Clientes". Any other statement kind leaves pos at 0, so the first word of the
            // text is returned.
            Match m = identificador.Match(Sentencia, pos);
            if (m.Success)
                return m.Value;

            return "";
        }

        public string ObtenerLlaves()
        {
            if (TipoSentencia.Equals("U"))
            {
                int pos = Sentencia.IndexOf("Where", StringComparison.OrdinalIgnoreCase);
                // The result starts at the Where keyword and runs to the end of the text.
                if (pos > 0)
                    return Sentencia.Substring(pos);
            }
            return string.Empty;
        }
	}
}
