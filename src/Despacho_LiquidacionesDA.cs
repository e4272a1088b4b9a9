/*
 * Reads Despacho_Liquidaciones rows for one IDN_DESPACHO from the database behind
 * Configuracion.ConnectionStringHisto, a different connection string from the one the other
 * data-access classes here use. selectAll runs sp_Despacho_LiquidacionesLoadAll and turns each row
 * into a Despacho_Liquidaciones with loadDespacho_Liquidaciones. Nothing is cached, and each call
 * opens and disposes its own connection.
 */
using Alpha.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Busqueda_Avanzada
{
    public static class Despacho_LiquidacionesDA
    {
        public static List<Despacho_Liquidaciones> selectBy(int id1, int id2)
        {
            return null;
        }

        /// <summary>
        /// IDN_DESPACHO is passed as a string. With a 10-second timeout, a slower query throws, the
        /// message is shown in a dialog and null is returned. A query that finds no rows gives an
        /// empty list.
        /// </summary>
        public static List<Despacho_Liquidaciones> selectAll(string IDN_DESPACHO)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionStringHisto))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();
                        List<Despacho_Liquidaciones> lista = new List<Despacho_Liquidaciones>();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Despacho_LiquidacionesLoadAll";
                        cmd.CommandTimeout = 10;
                        cmd.Parameters.AddWithValue("@IDN_DESPACHO", IDN_DESPACHO);

                        dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            Despacho_Liquidaciones despacho_liquidaciones = loadDespacho_Liquidaciones(dr);
                            lista.Add(despacho_liquidaciones);
                        }
                        return lista;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Despacho_LiquidacionesDA->SelectAll");
                return null;
            }
            finally
            {
                if (dr != null) { dr.Close(); }
            }
        }


        /// <summary>
        /// Every column, including MONTO_CONCEPTO and FECHA_VENCIMIENTO_MOTIVO, is stored as text
        /// through ToString. If those columns are numeric or date types, the text follows the
        /// current thread culture, so a caller parsing it back must use the same culture. A DBNull
        /// column leaves its property at the default, and a column missing from the result makes
        /// the indexer throw, which selectAll turns into null.
        /// </summary>
        public static Despacho_Liquidaciones loadDespacho_Liquidaciones(SqlDataReader dr)
        {
            Despacho_Liquidaciones despacho_liquidaciones = new Despacho_Liquidaciones();
            if (!Convert.IsDBNull(dr["NRO_LINEA"]))
            {
                despacho_liquidaciones.NRO_LINEA = dr["NRO_LINEA"].ToString();
            }
            if (!Convert.IsDBNull(dr["CODIGO_CONCEPTO"]))
            {
                despacho_liquidaciones.CODIGO_CONCEPTO = dr["CODIGO_CONCEPTO"].ToString();
            }
            if (!Convert.IsDBNull(dr["LTAXABR"]))
            {
                despacho_liquidaciones.LTAXABR = dr["LTAXABR"].ToString();
            }
            if (!Convert.IsDBNull(dr["TIPO_OBLIGACION"]))
            {
                despacho_liquidaciones.TIPO_OBLIGACION = dr["TIPO_OBLIGACION"].ToString();
            }
            if (!Convert.IsDBNull(dr["MONTO_CONCEPTO"]))
            {
                despacho_liquidaciones.MONTO_CONCEPTO = dr["MONTO_CONCEPTO"].ToString();
            }
            if (!Convert.IsDBNull(dr["IDN_DESPACHO"]))
            {
                despacho_liquidaciones.IDN_DESPACHO = dr["IDN_DESPACHO"].ToString();
            }
            if (!Convert.IsDBNull(dr["MOTIVO_GARANTIA"]))
            {
                despacho_liquidaciones.MOTIVO_GARANTIA = dr["MOTIVO_GARANTIA"].ToString();
            }
            if (!Convert.IsDBNull(dr["FECHA_VENCIMIENTO_MOTIVO"]))
            {
                despacho_liquidaciones.FECHA_VENCIMIENTO_MOTIVO = dr["FECHA_VENCIMIENTO_MOTIVO"].ToString();
            }


            return despacho_liquidaciones;
        }
    }
}
