/*
 * Loads Cuentas rows from the sp_Cuentas_Buscador_Arbol_Sel procedure. Cuentas_Buscador_Arbol
 * opens a connection, passes the company and IncluirNoImputables flags, and maps every row into a
 * list with loadCuenta. Errors are shown in a dialog and turn into a null result.
 */
using Alpha.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Busqueda_Avanzada
{
    public static class CuentasDA
    {
        public static List<Cuentas> selectBy(int id1, int id2)
        {
            return null;
        }

        /// <summary>
        /// Both arguments go to the procedure as plain ints, with a 60-second timeout. An empty
        /// result gives an empty list, not null.
        /// </summary>
        public static List<Cuentas> Cuentas_Buscador_Arbol(int Esta_Empresa, int IncluirNoImputables)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();
                        List<Cuentas> lista = new List<Cuentas>();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Cuentas_Buscador_Arbol_Sel";
                        cmd.CommandTimeout = 60;
                        cmd.Parameters.AddWithValue("@Esta_Empresa", Esta_Empresa);
                        cmd.Parameters.AddWithValue("@IncluirNoImputables", IncluirNoImputables);

                        dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            Cuentas cuenta = loadCuenta(dr);
                            lista.Add(cuenta);
                        }
                        return lista;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "CuentasDA->Cuentas_Buscador_Arbol");
                return null;
            }
            finally
            {
                if (dr != null) { dr.Close(); }
            }
        }


        public static Cuentas loadCuenta(SqlDataReader dr)
        {
            Cuentas cuenta = new Cuentas();
            if (!Convert.IsDBNull(dr["CuentaNumero"]))
            {
                cuenta.CuentaNumero = dr["CuentaNumero"].ToString();
            }
            if (!Convert.IsDBNull(dr["CuentaNombre"]))
            {
                cuenta.CuentaNombre = dr["CuentaNombre"].ToString();
            }
            if (!Convert.IsDBNull(dr["Generadorid"]))
            {
                // Convert.ToInt32 throws OverflowException when Generadorid is outside the int
                // range. Inside Cuentas_Buscador_Arbol that lands in the catch, and the whole call
                // returns null.
                cuenta.Generadorid = Convert.ToInt32(dr["Generadorid"]);
            }
            return cuenta;
        }
    }
}
