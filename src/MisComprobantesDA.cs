using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Busqueda_Avanzada.Entities;

namespace Busqueda_Avanzada
{
    public class MisComprobantesDA
    {
        /// <summary>
        /// Builds one ComprasAFIP from the reader's current row. Each column is checked for DBNull
        /// first, so a NULL column leaves that property at its default (null for strings, 0 for
        /// Generadorid, DateTime.MinValue for Fecha). The column names, including "NnmeroDesde" and
        /// "NnmeroHasta", must match what sp_getDatosComprasAFIP returns exactly, or the indexer
        /// throws.
        /// </summary>
        public static ComprasAFIP loadCompraAFIP(SqlDataReader dr)
        {
            ComprasAFIP c = new ComprasAFIP();

            if (!Convert.IsDBNull(dr["Generadorid"]))
            {
                c.Generadorid = Convert.ToInt32(dr["Generadorid"]);
            }

            if (!Convert.IsDBNull(dr["Fecha"]))
            {
                // Convert.ToDateTime accepts a SQL date value or a parseable string; any other
                // non-null value throws, and the caller's catch handles it.
                c.Fecha = Convert.ToDateTime(dr["Fecha"]);
            }

            if (!Convert.IsDBNull(dr["Tipo"]))
            {
                c.Tipo = dr["Tipo"].ToString();
            }

            if (!Convert.IsDBNull(dr["PuntodeVenta"]))
            {
                c.PuntodeVenta = dr["PuntodeVenta"].ToString();
            }

            if (!Convert.IsDBNull(dr["NnmeroDesde"]))
            {
                c.NnmeroDesde = dr["NnmeroDesde"].ToString();
            }

            if (!Convert.IsDBNull(dr["NnmeroHasta"]))
            {
                c.NnmeroHasta = dr["NnmeroHasta"].ToString();
            }

            if (!Convert.IsDBNull(dr["CAE"]))
            {
                c.CAE = dr["CAE"].ToString();
            }

            if (!Convert.IsDBNull(dr["TipoDocEmisor"]))
            {
                c.TipoDocEmisor = dr["TipoDocEmisor"].ToString();
            }

            if (!Convert.IsDBNull(dr["NroDocEmisor"]))
            {
                c.NroDocEmisor = dr["NroDocEmisor"].ToString();
            }

            if (!Convert.IsDBNull(dr["DenominacionEmisor"]))
            {
                c.DenominacionEmisor = dr["DenominacionEmisor"].ToString();
            }

            if (!Convert.IsDBNull(dr["TipoCambio"]))
            {
                c.TipoCambio = dr["TipoCambio"].ToString();
            }

            if (!Convert.IsDBNull(dr["Moneda"]))
            {
                c.Moneda = dr["Moneda"].ToString();
            }

            if (!Convert.IsDBNull(dr["Imp_NetoGravado"]))
            {
                c.Imp_NetoGravado = dr["Imp_NetoGravado"].ToString();
            }

            if (!Convert.IsDBNull(dr["Imp_Neto_No_Gravado"]))
            {
                c.Imp_Neto_No_Gravado = dr["Imp_Neto_No_Gravado"].ToString();
            }

            if (!Convert.IsDBNull(dr["Imp_Exento"]))
            {
                c.Imp_Exento = dr["Imp_Exento"].ToString();
            }

            if (!Convert.IsDBNull(dr["IVA"]))
            {
                c.IVA = dr["IVA"].ToString();
            }

            if (!Convert.IsDBNull(dr["Imp_Total"]))
            {
                c.Imp_Total = dr["Imp_Total"].ToString();
            }

            // Amounts and codes are kept as their ToString() text, so decimal formatting follows
            // the current culture of the desktop process.
            if (!Convert.IsDBNull(dr["Existe"]))
            {
                c.Existe = dr["Existe"].ToString();
            }

            if (!Convert.IsDBNull(dr["idAgente"]))
            {
                c.idAgente = dr["idAgente"].ToString();
            }

            return c;
        }

        /// <summary>
        /// Inserts one scraped voucher row into AfipScrap_Comprobantes. Returns 1 once the command
        /// has run and -1 after showing the error in a message box. The caller gets no exception
        /// and no row count. The N1..N10 fields of the record are not written.
        /// </summary>
        public static int InsertarAfipScrapCompras(AfipScrapComprobante afc)
        {
            SqlDataReader dr = null;

            try
            {
                // The connection and command are disposed by the using blocks. The reader is
                // declared outside them so the finally block can close it even when an exception
                // is thrown.
                using (SqlConnection connection = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        connection.Open();

                        command.Connection = connection;
                        command.CommandType = CommandType.Text;
                        command.CommandText = "INSERT INTO  AfipScrap_Comprobantes " +
                                              "(IdConsulta, CuitConsulta, Fecha, " +
                                              "Tipo, PuntoVenta, NumeroDesde, NumeroHasta, " +
                                              " CodigoAutorizacion,  TipoDocumentoEmisor, NumeroDocumentoEmisor, DenominacionReceptor, " +
                                              "TipoCambio, Moneda, ImporteNetoGravado, " +
                                              "ImporteNetoNoGravado, ImporteExento, OtrosTributos, " +
                                              "ImporteIVA, ImporteOp) " +
                                              " VALUES (@IdConsulta, @CuitConsulta, @Fecha, @Tipo, " +
                                              " @PuntoVenta, @NumeroDesde, @NumeroHasta, " +
                                              " @CodigoAutorizacion, @TipoDocumentoEmisor, @NumeroDocumentoEmisor, @DenominacionReceptor, " +
                                              "@TipoCambio, @Moneda, @ImporteNetoGravado, @ImporteNetoNoGravado, @ImporteExento, @OtrosTributos, @ImporteIVA, @ImporteOp) ";
                        // Forty seconds is allowed for the insert before it times out.
                        command.CommandTimeout = 40;

                        command.Parameters.AddWithValue("@IdConsulta", afc.IdConsulta);
                        command.Parameters.AddWithValue("@CuitConsulta", afc.CuitConsulta);
                        command.Parameters.AddWithValue("@Fecha", afc.Fecha);
                        command.Parameters.AddWithValue("@Tipo", afc.Tipo);
                        command.Parameters.AddWithValue("@PuntoVenta", afc.PuntoVenta);
                        command.Parameters.AddWithValue("@NumeroDesde", afc.NumeroDesde);
                        command.Parameters.AddWithValue("@NumeroHasta", afc.NumeroHasta);
                        // A parameter whose value is null is sent as unsupplied and SQL Server
                        // rejects the command. A missing authorization code is therefore stored as
                        // an empty string. The other nullable fields get no such substitution.
                        if (afc.CodigoAutorizacion == null)
                        {
                            command.Parameters.AddWithValue("@CodigoAutorizacion", "");
                        }
                        else
                        {
                            command.Parameters.AddWithValue("@CodigoAutorizacion", afc.CodigoAutorizacion);
                        }
                        command.Parameters.AddWithValue("@TipoDocumentoEmisor", afc.TipoDocumentoEmisor);
                        command.Parameters.AddWithValue("@NumeroDocumentoEmisor", afc.NumeroDocumentoEmisor);
                        command.Parameters.AddWithValue("@DenominacionReceptor", afc.DenominacionReceptor);
                        command.Parameters.AddWithValue("@TipoCambio", afc.TipoCambio);
                        command.Parameters.AddWithValue("@Moneda", afc.Moneda);
                        command.Parameters.AddWithValue("@ImporteNetoGravado", afc.ImporteNetoGravado);
                        command.Parameters.AddWithValue("@ImporteNetoNoGravado", afc.ImporteNetoNoGravado);
                        command.Parameters.AddWithValue("@ImporteExento", afc.ImporteExento);
                        command.Parameters.AddWithValue("@OtrosTributos", afc.OtrosTributos);
                        command.Parameters.AddWithValue("@ImporteIVA", afc.ImporteIVA);
                        command.Parameters.AddWithValue("@ImporteOp", afc.ImporteOp);

                        dr = command.ExecuteReader();

                        return 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box title names the class and method so the user can tell which call
                // failed.
                System.Windows.Forms.MessageBox.Show(ex.Message, "MisComprobantesDA->InsertarAfipScrapCompras");
                return -1;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// Loads all purchase vouchers for one company through sp_getDatosComprasAFIP. Returns an
        /// empty list when there are no rows and null after an error, so callers must check for
        /// null.
        /// </summary>
        public static List<ComprasAFIP> getDatosComprasAFIP(int Esta_Empresa)
        {
            SqlDataReader dr = null;
            
                try
                {
                using (SqlConnection connection = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        connection.Open();

                        // The list is created inside the using block, so a failure before this
                        // line still reaches the catch and returns null rather than a partial
                        // list.
                        List<ComprasAFIP> AgXCuitResult = new List<ComprasAFIP>();

                        command.Connection = connection;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "sp_getDatosComprasAFIP";
                        command.CommandTimeout = 60;

                        command.Parameters.AddWithValue("@IdEmpresa", Esta_Empresa);

                        dr = command.ExecuteReader();
                        
                        // Each row is mapped as it is read; one bad row aborts the whole load.
                        while (dr.Read())
                        {
                            ComprasAFIP reeg = loadCompraAFIP(dr);
                            AgXCuitResult.Add(reeg);
                        }

                        return AgXCuitResult;
                    }
                }
            }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "MisComprobantesDA->getDatosComprasAFIP");
                    return null;
                }
                
                finally
                {
                    if (dr != null)
                    {
                        dr.Close();
                    }
                }
            }

        /// <summary>
        /// DataTable form of the same stored procedure, for direct grid binding. Returns null on
        /// error after showing the exception message.
        /// </summary>
        public static DataTable getDatosComprasAFIPDT(int Id_Empresa)
        {
            DataTable dt = new DataTable();
            SqlDataAdapter dataAdapter = null;

            try
            {
                using (SqlConnection connection = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        connection.Open();

                        command.Connection = connection;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "sp_getDatosComprasAFIP";
                        // This variant allows 90 seconds, longer than the 60 used by the list
                        // loaders.
                        command.CommandTimeout = 90;

                        // The parameter is named @Esta_Empresa here, while the list loaders send
                        // @IdEmpresa to the same procedure.
                        command.Parameters.AddWithValue("@Esta_Empresa", Id_Empresa);
                        
                        // Fill works on the connection that is already open, and the using block
                        // disposes of it afterwards.
                        dataAdapter = new SqlDataAdapter(command);

                        dataAdapter.Fill(dt);

                        return dt;
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same query and mapping as getDatosComprasAFIP. Its error title names
        /// DatosPersonalizadosDA, so messages from this method show that name.
        /// </summary>
        public static List<ComprasAFIP> getDatosComprasAFIP_B(int Esta_Empresa)
        {
            SqlDataReader dr = null;

            try
            {
                using (SqlConnection connection = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        connection.Open();

                        List<ComprasAFIP> AgXCuitResult = new List<ComprasAFIP>();

                        command.Connection = connection;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "sp_getDatosComprasAFIP";
                        command.CommandTimeout = 60;

                        command.Parameters.AddWithValue("@IdEmpresa", Esta_Empresa);
                        
                        dr = command.ExecuteReader();

                        while (dr.Read())
                        {
                            ComprasAFIP reeg = loadCompraAFIP(dr);
                            AgXCuitResult.Add(reeg);
                        }

                        return AgXCuitResult;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "DatosPersonalizadosDA->getDatosComprasAFIP");
                return null;
            }

            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
        }

    }
}
