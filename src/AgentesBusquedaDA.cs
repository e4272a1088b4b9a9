/*
 * Reads and writes AgentesBusqueda data through stored procedures on the connection from
 * Configuracion.ConnectionString. selectAll runs a query filtered by role and turns each row into
 * an AgentesBusqueda through loadAgentesBusqueda. InsertProveedor calls a separate insert
 * procedure and returns that procedure's return value. Each call opens and disposes its own
 * connection, so no state is shared between calls.
 */
using Alpha.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Busqueda_Avanzada
{
    public static class AgentesBusquedaDA
    {
        public static List<AgentesBusqueda> selectBy(int id1, int id2)
        {
            return null;
        }

        /// <summary>
        /// Returns an empty list when the procedure yields no rows. If anything throws, it shows
        /// the exception message in a dialog and returns null, so callers must tell null apart from
        /// an empty list. CommandTimeout is in seconds, so the query gets 20 seconds.
        /// </summary>
        public static List<AgentesBusqueda> selectAll(int id_Rol)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();
                        List<AgentesBusqueda> lista = new List<AgentesBusqueda>();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_AgentesBusquedaLoadAll";
                        cmd.CommandTimeout = 20;
                        cmd.Parameters.AddWithValue("@Id_Rol", id_Rol);

                        dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            AgentesBusqueda agentesbusqueda = loadAgentesBusqueda(dr);
                            lista.Add(agentesbusqueda);
                        }
                        return lista;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "AgentesBusquedaDA->SelectAll");
                return null;
            }
            finally
            {
                // The reader is declared outside the try so that finally can reach it; it is still
                // null if the failure came before ExecuteReader.
                if (dr != null) { dr.Close(); }
            }
        }


        /// <summary>
        /// Adds a supplier (role 5) and returns its Generadorid. Errors reach the caller, which
        /// shows them.
        /// </summary>
        public static decimal InsertProveedor(string Nombre, string Documento_Numero)
        {
            using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    sqlcon.Open();

                    cmd.Connection = sqlcon;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "sp_InsertProveedor";
                    cmd.CommandTimeout = 20;
                    cmd.Parameters.AddWithValue("@Nombre", Nombre);
                    cmd.Parameters.AddWithValue("@Documento_Numero", Documento_Numero);
                    // The procedure's RETURN value is read as an int and widened to decimal, so a
                    // return of 42 yields 42m. It is only filled in after ExecuteNonQuery
                    // completes.
                    SqlParameter returnVal = cmd.Parameters.Add("@Return", SqlDbType.Int);
                    returnVal.Direction = ParameterDirection.ReturnValue;
                    cmd.ExecuteNonQuery();

                    return Convert.ToDecimal(returnVal.Value);
                }
            }
        }

        /// <summary>
        /// Builds one AgentesBusqueda from the reader's current row. A DBNull column leaves that
        /// property at its default. A column missing from the result set makes the name indexer
        /// throw, and selectAll catches that.
        /// </summary>
        public static AgentesBusqueda loadAgentesBusqueda(SqlDataReader dr)
        {
            AgentesBusqueda agentesbusqueda = new AgentesBusqueda();
            if (!Convert.IsDBNull(dr["Generadorid"]))
            {
                agentesbusqueda.Generadorid = Convert.ToDecimal(dr["Generadorid"]);
            }
            if (!Convert.IsDBNull(dr["Nombre"]))
            {
                agentesbusqueda.Nombre = dr["Nombre"].ToString();
            }
            if (!Convert.IsDBNull(dr["Direccion"]))
            {
                agentesbusqueda.Direccion = dr["Direccion"].ToString();
            }
            if (!Convert.IsDBNull(dr["Ciudad"]))
            {
                agentesbusqueda.Ciudad = dr["Ciudad"].ToString();
            }
            if (!Convert.IsDBNull(dr["Provincia"]))
            {
                agentesbusqueda.Provincia = dr["Provincia"].ToString();
            }
            if (!Convert.IsDBNull(dr["Telefonos"]))
            {
                agentesbusqueda.Telefonos = dr["Telefonos"].ToString();
            }
            if (!Convert.IsDBNull(dr["Otros_Datos"]))
            {
                agentesbusqueda.Otros_Datos = dr["Otros_Datos"].ToString();
            }
            if (!Convert.IsDBNull(dr["Documento_Numero"]))
            {
                // Hyphens are stripped from the document number before it is stored as Cuit, so
                // "20-12345678-9" becomes "20123456789".
                agentesbusqueda.Cuit = dr["Documento_Numero"].ToString().Replace("-", "");
            }


            return agentesbusqueda;
        }
    }
}
