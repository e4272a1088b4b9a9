/*
 * Groups stored-procedure access for folder status, the account tree as DataTables, per-company
 * web-access settings, and inserts of folders, clients and caratulas for S4. Every method opens
 * its own SqlConnection and SqlCommand and disposes both before returning, so calls share no state
 * and can run in any order. Readers either fill a DataTable through SqlDataAdapter or map rows
 * with a load method. Writers run their procedure with ExecuteReader and report 1 on success or -1
 * on failure. Most methods show the exception message in a MessageBox before returning null or -1,
 * but CrearCarpetaManualDeS4 and the caratula overload fail silently.
 */
using Alpha.Util;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Busqueda_Avanzada
{
    public static class DatosPersonalizadosDA
    {
        public static DataTable getCarpetas(int Id_Empresa, int Id_Agente, int? ValorizadosUnicamente)
        {
            DataTable dtDatos = new DataTable();
            SqlDataAdapter da = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Movimientos_Estado_Carpeta";
                        cmd.CommandTimeout = 90;
                        cmd.Parameters.AddWithValue("@Id_Empresa", Id_Empresa);
                        cmd.Parameters.AddWithValue("@Id_Agente", Id_Agente);
                        // The nullable value is passed through as given; it is not converted to
                        // DBNull.Value here.
                        cmd.Parameters.AddWithValue("@ValorizadosUnicamente", ValorizadosUnicamente);
                        cmd.Parameters.AddWithValue("@Reporte", 0);
                        cmd.Parameters.AddWithValue("@SoloCarpetas", 0);

                        // Fill reuses the connection already opened above and leaves it open, so
                        // the surrounding using block is what closes it.
                        da = new SqlDataAdapter(cmd);
                        da.Fill(dtDatos);

                        return dtDatos;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        public static DataTable getCuentas(int Id_Empresa, int IncluirNoImputables)
        {
            DataTable dtDatos = new DataTable();
            SqlDataAdapter da = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Cuentas_Buscador_Arbol_Sel";
                        cmd.CommandTimeout = 90;
                        cmd.Parameters.AddWithValue("@Esta_Empresa", Id_Empresa);
                        cmd.Parameters.AddWithValue("@IncluirNoImputables", IncluirNoImputables);

                        da = new SqlDataAdapter(cmd);
                        da.Fill(dtDatos);

                        return dtDatos;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Reads web-access settings for one company from a database chosen at run time. A result
        /// with no rows gives an empty DatosAccesoWeb rather than null. With several rows, each one
        /// overwrites the previous, so the last row read is returned. Null comes back only when an
        /// exception occurs.
        /// </summary>
        public static DatosAccesoWeb getDatosAccesoWeb(int IdEmpresa, string BdConta)
        {
            // Every occurrence of the text ProcesoXML in the configured connection string is
            // replaced by BdConta. If that text is absent, the string is unchanged and the query
            // runs on the default connection.
            string connectStrSt = Configuracion.ConnectionString.Replace("ProcesoXML", BdConta);
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(connectStrSt))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();
                        DatosAccesoWeb datosAdw = new DatosAccesoWeb();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_getDatosAccesoWeb";
                        cmd.CommandTimeout = 40;
                        cmd.Parameters.AddWithValue("@Id_Empresa", IdEmpresa);

                        dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            datosAdw = loadDatosAccesoWeb(dr);
                        }
                        return datosAdw;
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
                if (dr != null) { dr.Close(); }
            }
        }
        /// <summary>
        /// Maps one reader row to DatosAccesoWeb, leaving a property at its default when its column
        /// is DBNull. Generadorid and UsaAlphaDespachos go through Convert.ToInt16, which throws
        /// OverflowException above 32767; the caller's catch turns that into a null result.
        /// </summary>
        public static DatosAccesoWeb loadDatosAccesoWeb(SqlDataReader dr)
        {
            DatosAccesoWeb datosAdw = new DatosAccesoWeb();
            if (!Convert.IsDBNull(dr["Generadorid"]))
            {
                datosAdw.Generadorid = Convert.ToInt16(dr["Generadorid"]);
            }
            if (!Convert.IsDBNull(dr["EmpresaId"]))
            {
                datosAdw.EmpresaId = dr["EmpresaId"].ToString();
            }
            if (!Convert.IsDBNull(dr["UserName"]))
            {
                datosAdw.UserName = dr["UserName"].ToString();
            }
            if (!Convert.IsDBNull(dr["Password"]))
            {
                datosAdw.Password = dr["Password"].ToString();
            }
            if (!Convert.IsDBNull(dr["Proyecto"]))
            {
                datosAdw.Proyecto = dr["Proyecto"].ToString();
            }
            if (!Convert.IsDBNull(dr["UsaAlphaDespachos"]))
            {
                datosAdw.UsaAlphaDespachos = Convert.ToInt16(dr["UsaAlphaDespachos"]);
            }
            if (!Convert.IsDBNull(dr["CuitDespachanteAlphaDespachos"]))
            {
                datosAdw.CuitDespachanteAlphaDespachos = dr["CuitDespachanteAlphaDespachos"].ToString();
            }
            if (!Convert.IsDBNull(dr["CuitEmpresaS4"]))
            {
                datosAdw.CuitEmpresaS4 = dr["CuitEmpresaS4"].ToString();
            }
            if (!Convert.IsDBNull(dr["CodigoVerificador"]))
            {
                datosAdw.CodigoVerificador = dr["CodigoVerificador"].ToString();
            }
            return datosAdw;
        }


        /// <summary>
        /// Inserts one folder through sp_InsertarCarpetasS4 and returns 1 once ExecuteReader
        /// returns without an exception. The reader is never read, so any rows the procedure
        /// selects are discarded. On failure the message is shown in a dialog and -1 is returned,
        /// so callers test the sign rather than catching exceptions. IdEmpresa is passed as a
        /// string.
        /// </summary>
        public static int CrearCarpetaLocalDeS4(string IdEmpresa, string carpeta, string cuitCliente, string observaciones)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_InsertarCarpetasS4";
                        cmd.CommandTimeout = 40;
                        cmd.Parameters.AddWithValue("@Id_Empresa", IdEmpresa);
                        cmd.Parameters.AddWithValue("@Carpeta", carpeta);
                        cmd.Parameters.AddWithValue("@CuitCliente", cuitCliente);
                        cmd.Parameters.AddWithValue("@Observaciones", observaciones);

                        dr = cmd.ExecuteReader();

                        return 1;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "AgentesBusquedaDA->SelectAll");
                return -1;
            }
            finally
            {
                if (dr != null) { dr.Close(); }
            }
        }

        public static int CrearClienteLocalDeS4(string IdEmpresa, string NombreCliente, string cuitCliente, string Direccion, string Localidad, string Codigo_Postal, string Telefonos)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_InsertarClienteS4";
                        cmd.CommandTimeout = 40;
                        cmd.Parameters.AddWithValue("@Id_Empresa", IdEmpresa);
                        cmd.Parameters.AddWithValue("@NombreCliente", NombreCliente);
                        cmd.Parameters.AddWithValue("@CuitCliente", cuitCliente);
                        cmd.Parameters.AddWithValue("@Direccion", Direccion);
                        cmd.Parameters.AddWithValue("@Codigo_Postal", Codigo_Postal);
                        cmd.Parameters.AddWithValue("@Ciudad", Localidad);
                        cmd.Parameters.AddWithValue("@Telefonos", Telefonos);

                        dr = cmd.ExecuteReader();

                        return 1;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Datos^PersonalizadosDA->CrearClienteLocalS4");
                return -1;
            }
            finally
            {
                if (dr != null) { dr.Close(); }
            }
        }


        /// <summary>
        /// Sends exactly the same procedure and parameters as the four-string
        /// CrearCarpetaLocalDeS4. The only difference is that a failure shows no dialog and just
        /// returns -1, leaving any reporting to the caller.
        /// </summary>
        public static int CrearCarpetaManualDeS4(string IdEmpresa, string carpeta, string cuitCliente, string observaciones)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_InsertarCarpetasS4";
                        cmd.CommandTimeout = 40;
                        cmd.Parameters.AddWithValue("@Id_Empresa", IdEmpresa);
                        cmd.Parameters.AddWithValue("@Carpeta", carpeta);
                        cmd.Parameters.AddWithValue("@CuitCliente", cuitCliente);
                        cmd.Parameters.AddWithValue("@Observaciones", observaciones);

                        dr = cmd.ExecuteReader();

                        return 1;
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                if (dr != null) { dr.Close(); }
            }
        }

        /// <summary>
        /// Inserts a caratula through sp_CaratulasS4_Ins, copying the fields of the
        /// ResultadoBusquedaCaratula one to one into procedure parameters. It returns 1 after the
        /// procedure runs and -1 on any exception, without showing a message. The EmpresaId sent
        /// comes from caratula.
        /// </summary>
        public static int CrearCarpetaLocalDeS4(string IdEmpresa, ResultadoBusquedaCaratula caratula)
        {
            SqlDataReader dr = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "sp_CaratulasS4_Ins";
                        cmd.CommandTimeout = 60;

                        // @GeneradorId is registered as a decimal output parameter alongside the
                        // input values.
                        SqlParameter outParam = new SqlParameter("@GeneradorId", System.Data.SqlDbType.Decimal);
                        outParam.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(outParam);

                        // Creadopor is fixed at 1, and CreadoEl takes this machine's local clock
                        // at the moment of the call.
                        cmd.Parameters.AddWithValue("@Creadopor", 1);
                        cmd.Parameters.AddWithValue("@CreadoEl", DateTime.Now);
                        cmd.Parameters.AddWithValue("@EmpresaId", caratula.EmpresaId);
                        cmd.Parameters.AddWithValue("@Carpeta", caratula.Carpeta);
                        cmd.Parameters.AddWithValue("@CuitImportador", caratula.CuitImportador);
                        cmd.Parameters.AddWithValue("@CuitDespachante", caratula.CuitDespachante);
                        cmd.Parameters.AddWithValue("@CodigoSubregimen", caratula.CodigoSubregimen);
                        cmd.Parameters.AddWithValue("@TipoSubregimen", caratula.TipoSubregimen);
                        cmd.Parameters.AddWithValue("@TotalFob", caratula.TotalFob);
                        cmd.Parameters.AddWithValue("@NombreDespachante", caratula.NombreDespachante);
                        cmd.Parameters.AddWithValue("@NombreImportador", caratula.NombreImportador);
                        cmd.Parameters.AddWithValue("@FechaCreacion", caratula.FechaCreacion);

                        // Modification dates on or before 1 January 2001 are replaced by that
                        // date. An unset DateTime (0001-01-01) is therefore sent as 2001-01-01,
                        // which lies inside the SQL datetime range that starts in 1753, while
                        // 2005-03-10 passes through unchanged. The literal "01/01/2001" parses to
                        // the same date whether the culture reads the day or the month first.
                        if (caratula.FechaModificacion > Convert.ToDateTime("01/01/2001"))
                        {
                            cmd.Parameters.AddWithValue("@FechaModificacion", caratula.FechaModificacion);
                        }
                        else
                        {
                            cmd.Parameters.AddWithValue("@FechaModificacion", Convert.ToDateTime("01/01/2001"));
                        }
                        cmd.Parameters.AddWithValue("@UsuarioModificacion", caratula.UsuarioModificacion);
                        cmd.Parameters.AddWithValue("@VuestraReferencia", caratula.VuestraReferencia);
                        cmd.Parameters.AddWithValue("@Vendedor", caratula.Vendedor);
                        cmd.Parameters.AddWithValue("@Estado", caratula.Estado);

                        // The boolean is mapped to 1 or 0, so the procedure receives an int in
                        // both cases.
                        if (caratula.CaratulaBloqueada)
                        {
                            cmd.Parameters.AddWithValue("@CaratulaBloqueada", 1);
                        }
                        else
                        {
                            cmd.Parameters.AddWithValue("@CaratulaBloqueada", 0);
                        }

                        cmd.Parameters.AddWithValue("@TipoOperacion", caratula.TipoOperacion);


                        dr = cmd.ExecuteReader();

                        return 1;
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                if (dr != null) { dr.Close(); }
            }
        }

        /// <summary>
        /// Returns the result of sp_getDatosAccesoWeb as a DataTable from the default connection,
        /// with no database substitution and no row mapping. An exception shows a dialog and yields
        /// null.
        /// </summary>
        public static DataTable getDatosAccesoWeb2(int Id_Empresa)
        {
            DataTable dtDatos = new DataTable();
            SqlDataAdapter da = null;
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        sqlcon.Open();

                        cmd.Connection = sqlcon;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_getDatosAccesoWeb";
                        cmd.CommandTimeout = 90;
                        cmd.Parameters.AddWithValue("@Esta_Empresa", Id_Empresa);

                        da = new SqlDataAdapter(cmd);
                        da.Fill(dtDatos);

                        return dtDatos;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }
    }
}
