/*
 * Moves purchase-voucher data between the application and SQL Server. One group opens its own
 * connection from Configuracion.ConnectionString on each call. It inserts scraped AFIP vouchers
 * and reads sp_getDatosComprasAFIP results, either as ComprasAFIP objects built by loadCompraAFIP
 * or as a DataTable, and on any exception shows a message box and returns -1 or null. The other
 * group runs stored procedures on a connection and transaction the caller owns; each command is
 * built by ComandoEnTransaccion, run by EjecutarConRetorno, and its exceptions reach the caller,
 * which decides whether to roll back. In that group the id returned by Compras_Header_Ins_Upd is
 * the key that Compras_Detail_Ins_Upd and Compras_Asiento_Comprob_Stock_Ins_Upd need, so the
 * header is stored first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Busqueda_Avanzada.Entities;

namespace Busqueda_Avanzada
{
    /// <summary>
    /// Every member is static and no static field is shared between calls, so each method depends
    /// only on its arguments and the configured connection string.
    /// </summary>
    public class MisComprobantesDA
    {
        /// <summary>
        /// Maps the current row of an open reader to a ComprasAFIP, so the caller must already have
        /// called Read and be on a row. Every listed column must be present in the result set,
        /// because the name indexer throws IndexOutOfRangeException for a missing column. A NULL
        /// value only skips that assignment and leaves the property's default.
        /// </summary>
        public static ComprasAFIP loadCompraAFIP(SqlDataReader dr)
        {
            ComprasAFIP c = new ComprasAFIP();

            // Convert.ToInt32 throws OverflowException when the stored number falls outside the
            // int range.
            if (!Convert.IsDBNull(dr["Generadorid"]))
            {
                c.Generadorid = Convert.ToInt32(dr["Generadorid"]);
            }

            if (!Convert.IsDBNull(dr["Fecha"]))
            {
                // Convert.ToDateTime passes a datetime column straight through; a text column
                // would instead be parsed with the current culture.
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
                // Amounts are copied with ToString, so their text depends on the column type and
                // the current culture; for example, a decimal 1234.50 becomes "1234,50" under a
                // culture that uses a comma as its decimal separator.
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

            if (!Convert.IsDBNull(dr["Existe"]))
            {
                c.Existe = dr["Existe"].ToString();
            }

            if (!Convert.IsDBNull(dr["idAgente"]))
            {
                c.idAgente = dr["idAgente"].ToString();
            }

            // Columns of the row beyond these names are ignored, and a row that is NULL in every
            // column yields an object holding only defaults.
            return c;
        }

        /// <summary>
        /// Inserts one scraped voucher with a parameterised INSERT. It returns 1 once the statement
        /// has run without an exception, or -1 after showing the error in a message box; the number
        /// of rows affected is not read.
        /// </summary>
        public static int InsertarAfipScrapCompras(AfipScrapComprobante afc)
        {
            SqlDataReader dr = null;

            try
            {
                // The connection is created and opened for each call and closed by the using
                // block, so no connection is held between inserts.
                using (SqlConnection connection = new SqlConnection(Configuracion.ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        connection.Open();

                        command.Connection = connection;
                        command.CommandType = CommandType.Text;
                        // Lists nineteen columns; GeneradorId and the N1 to N10 fields of the
                        // argument are not part of the statement. Each placeholder has a matching
                        // AddWithValue below, and their names must stay in step.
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
                        // Forty seconds per insert; a slower statement raises a SqlException that
                        // ends in the catch below and returns -1.
                        command.CommandTimeout = 40;

                        // AddWithValue infers each SQL type from the runtime value, so a nullable
                        // property that holds a value goes in as its underlying int, long or
                        // decimal.
                        command.Parameters.AddWithValue("@IdConsulta", afc.IdConsulta);
                        command.Parameters.AddWithValue("@CuitConsulta", afc.CuitConsulta);
                        command.Parameters.AddWithValue("@Fecha", afc.Fecha);
                        command.Parameters.AddWithValue("@Tipo", afc.Tipo);
                        command.Parameters.AddWithValue("@PuntoVenta", afc.PuntoVenta);
                        command.Parameters.AddWithValue("@NumeroDesde", afc.NumeroDesde);
                        command.Parameters.AddWithValue("@NumeroHasta", afc.NumeroHasta);
                        // A missing authorisation code is stored as an empty string rather than
                        // sent as null.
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

                        // ExecuteReader runs the INSERT; the reader is kept in dr only so the
                        // finally block can close it.
                        dr = command.ExecuteReader();

                        return 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // The caption names the class and method so the user can tell which call failed;
                // callers learn of the failure only through the -1.
                System.Windows.Forms.MessageBox.Show(ex.Message, "MisComprobantesDA->InsertarAfipScrapCompras");
                return -1;
            }
            finally
            {
                // Runs on both the success and the error path; dr is still null when the failure
                // happened before ExecuteReader.
                if (dr != null)
                {
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// Runs sp_getDatosComprasAFIP for one company and turns every row into a ComprasAFIP
        /// through loadCompraAFIP. A company with no rows gives an empty list. Null is returned
        /// only after an exception has been shown to the user, so callers must check for null
        /// before iterating.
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

                        // Created before the query so that a result with no rows still returns a
                        // list, not null.
                        List<ComprasAFIP> AgXCuitResult = new List<ComprasAFIP>();

                        command.Connection = connection;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "sp_getDatosComprasAFIP";
                        // Sixty seconds for the procedure; on a timeout the partial list is
                        // dropped and null is returned.
                        command.CommandTimeout = 60;

                        // The company id is the procedure's only input; which rows belong to it is
                        // decided inside sp_getDatosComprasAFIP.
                        command.Parameters.AddWithValue("@IdEmpresa", Esta_Empresa);

                        dr = command.ExecuteReader();
                        
                        // Rows are consumed in the order the procedure returns them, and the list
                        // keeps that order.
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
                    // Closes the reader whether the loop finished or threw part way.
                    if (dr != null)
                    {
                        dr.Close();
                    }
                }
            }

        /// <summary>
        /// Runs the same procedure as getDatosComprasAFIP but fills a DataTable. Columns keep their
        /// database types, and every column the procedure returns is included, not only those
        /// loadCompraAFIP reads.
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
                        // The connection is opened here, so Fill leaves it open and the using
                        // block closes it when the method returns.
                        connection.Open();

                        command.Connection = connection;
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "sp_getDatosComprasAFIP";
                        // Ninety seconds, longer than the sixty used by the list versions of the
                        // same call.
                        command.CommandTimeout = 90;

                        command.Parameters.AddWithValue("@IdEmpresa", Id_Empresa);
                        
                        dataAdapter = new SqlDataAdapter(command);

                        // Fill reads all rows into dt before returning; an error part way leaves
                        // through the catch with null, not with a partly filled table.
                        dataAdapter.Fill(dt);

                        return dt;
                    }
                }

            }
            catch (Exception ex)
            {
                // This message box has no caption; the caller sees only the null.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the same data as getDatosComprasAFIP under the same empty-list and null rules;
        /// the two differ only in the caption of the error dialog.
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

        /// <summary>
        /// Command on the caller's connection and transaction, with the procedure's RETURN value
        /// as its first parameter.
        /// </summary>
        private static SqlCommand ComandoEnTransaccion(SqlConnection conexion, SqlTransaction transaccion, string procedimiento)
        {
            // The command is bound to the caller's transaction at construction, because SqlCommand
            // refuses to execute on a connection with a pending local transaction unless the
            // command carries that transaction.
            SqlCommand command = new SqlCommand(procedimiento, conexion, transaccion);
            command.CommandType = CommandType.StoredProcedure;
            // Sixty seconds applies to every procedure built here; a timeout surfaces to the
            // caller as a SqlException.
            command.CommandTimeout = 60;
            // Added before any other parameter so that each caller can append its own inputs and
            // outputs afterwards, and EjecutarConRetorno can find the value by the name @Return. A
            // procedure that ends without an explicit RETURN gives 0.
            command.Parameters.Add("@Return", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            return command;
        }

        /// <summary>
        /// Runs the command and returns the procedure's RETURN value.
        /// </summary>
        private static int EjecutarConRetorno(SqlCommand command)
        {
            // Disposes the command once it has run, including when ExecuteNonQuery throws; callers
            // that need output parameters read them afterwards through the SqlParameter objects
            // they kept.
            using (command)
            {
                // ExecuteNonQuery is used because only the RETURN value and the output parameters
                // matter; any result set the procedure selects is discarded.
                command.ExecuteNonQuery();
                // The RETURN value is filled in only after execution finishes, so it cannot be
                // read earlier.
                return Convert.ToInt32(command.Parameters["@Return"].Value);
            }
        }

        /// <summary>
        /// Non-zero when the company already has a voucher with the same agent, type, letter,
        /// number and point of sale (other than Generadorid).
        /// </summary>
        public static decimal Control_Comprobantes(SqlConnection conexion, SqlTransaction transaccion, int Generadorid, int Id_Empresa, int Id_Agente, int IdModulo, int IdOperacion, int IdComprobante, int N_Comprobante, string N_Comprobante_Letra, string N_Comprobante_Sucursal)
        {
            // The int RETURN value is widened to decimal on the way out, so a RETURN of 1 comes
            // back as 1m. No exception is caught here; a SqlException reaches the caller with its
            // transaction still open.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Control_Comprobantes");
            command.Parameters.AddWithValue("@Generadorid", Generadorid);
            command.Parameters.AddWithValue("@Id_Empresa", Id_Empresa);
            command.Parameters.AddWithValue("@Id_Agente", Id_Agente);
            command.Parameters.AddWithValue("@IdModulo", IdModulo);
            command.Parameters.AddWithValue("@IdOperacion", IdOperacion);
            command.Parameters.AddWithValue("@IdComprobante", IdComprobante);
            command.Parameters.AddWithValue("@N_Comprobante", N_Comprobante);
            command.Parameters.AddWithValue("@N_Comprobante_Letra", N_Comprobante_Letra);
            command.Parameters.AddWithValue("@N_Comprobante_Sucursal", N_Comprobante_Sucursal);
            return EjecutarConRetorno(command);
        }

        /// <summary>
        /// Non-zero when the voucher already has billing or payments linked to it.
        /// </summary>
        public static decimal Compras_Vtas_Control_Grabar(SqlConnection conexion, SqlTransaction transaccion, int Generadorid, int IdModulo)
        {
            // Runs inside the same transaction as the save, so the check sees any rows that
            // transaction has already written.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Compras_Vtas_Control_Grabar");
            command.Parameters.AddWithValue("@Generadorid", Generadorid);
            command.Parameters.AddWithValue("@IdModulo", IdModulo);
            return EjecutarConRetorno(command);
        }

        /// <summary>
        /// Zero when the module's month of Fecha is closed, with the reason in Mensaje; non-zero
        /// when it is open.
        /// </summary>
        public static decimal Control_CierresMensuales_Modulos(SqlConnection conexion, SqlTransaction transaccion, int Id_Sistema, int IdModulo, DateTime Fecha, out string Mensaje)
        {
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Control_CierresMensuales_Modulos");
            command.Parameters.AddWithValue("@Id_Sistema", Id_Sistema);
            command.Parameters.AddWithValue("@IdModulo", IdModulo);
            command.Parameters.AddWithValue("@Fecha", Fecha);
            // An output nvarchar needs an explicit size, so 500 characters is the most of the
            // procedure's message this call can receive, and longer text is cut to that length.
            SqlParameter mensaje = command.Parameters.Add("@Mensaje", SqlDbType.NVarChar, 500);
            mensaje.Direction = ParameterDirection.Output;
            int resultado = EjecutarConRetorno(command);
            // Read after execution through the kept parameter. When the procedure leaves @Mensaje
            // NULL, Convert.ToString turns DBNull into an empty string, so Mensaje is never null.
            Mensaje = Convert.ToString(mensaje.Value);
            return resultado;
        }

        /// <summary>
        /// Zero on success, with the next global and company entry numbers.
        /// </summary>
        public static int NumerosdeAsientos_Ins(SqlConnection conexion, SqlTransaction transaccion, int Id_Empresa, out decimal N_AsientoGlobal, out decimal N_AsientoPort)
        {
            // Returns the RETURN code as an int, unlike the control methods. Both numbers come
            // back through out parameters that are assigned whenever no exception is thrown, even
            // when the procedure returns a non-zero code.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_NumerosdeAsientos_Ins");
            command.Parameters.AddWithValue("@Id_Empresa", Id_Empresa);
            SqlParameter global = command.Parameters.Add("@N_AsientoGlobal", SqlDbType.Decimal);
            global.Direction = ParameterDirection.Output;
            SqlParameter port = command.Parameters.Add("@N_AsientoPort", SqlDbType.Decimal);
            port.Direction = ParameterDirection.Output;
            int resultado = EjecutarConRetorno(command);
            // A NULL output becomes 0; for example, a procedure that returns an error code without
            // setting @N_AsientoGlobal yields N_AsientoGlobal = 0, so the return value has to be
            // checked before the numbers are used.
            N_AsientoGlobal = Convert.IsDBNull(global.Value) ? 0 : Convert.ToDecimal(global.Value);
            N_AsientoPort = Convert.IsDBNull(port.Value) ? 0 : Convert.ToDecimal(port.Value);
            return resultado;
        }

        /// <summary>
        /// Non-zero when the company already has an entry with either number.
        /// </summary>
        public static decimal Control_NumerosdeAsientos_Existentes(SqlConnection conexion, SqlTransaction transaccion, int Id_Empresa, decimal N_AsientoGlobal, decimal N_AsientoPort)
        {
            // Takes the numbers as decimals, the same type NumerosdeAsientos_Ins hands out, so its
            // results can be passed straight in.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Control_NumerosdeAsientos_Existentes");
            command.Parameters.AddWithValue("@Id_Empresa", Id_Empresa);
            command.Parameters.AddWithValue("@N_AsientoGlobal", N_AsientoGlobal);
            command.Parameters.AddWithValue("@N_AsientoPort", N_AsientoPort);
            return EjecutarConRetorno(command);
        }

        /// <summary>
        /// Purchase voucher header (COMPRAS_HEADER).
        /// </summary>
        public class Compras_Header
        {
            /// <summary>
            /// Compras_Header_Ins_Upd sends each property to sp_Compras_Header_Ins_Upd under a
            /// parameter of the same name, so a property added here also needs a matching
            /// AddWithValue there.
            /// </summary>
            public int Ins_Upd { get; set; }
            public int CreadoPor { get; set; }
            /// <summary>
            /// The DateTime properties are not nullable. One left unset holds DateTime.MinValue,
            /// which AddWithValue sends as SqlDbType.DateTime; that value lies below the lowest one
            /// the type accepts, so the call fails with an overflow before it reaches the
            /// procedure.
            /// </summary>
            public DateTime Creadoel { get; set; }
            public int ModificadoPor { get; set; }
            public DateTime ModificadoEl { get; set; }
            public int Id_Empresa { get; set; }
            public int Id_Agente_Asiento { get; set; }
            public DateTime FechaAsiento { get; set; }
            public int IdModulo { get; set; }
            public int IdOperacion { get; set; }
            /// <summary>
            /// Entry numbers in the same decimal form that NumerosdeAsientos_Ins returns.
            /// </summary>
            public decimal N_AsientoGlobal { get; set; }
            public decimal N_AsientoPort { get; set; }
            public int IdComprobante { get; set; }
            public int N_Comprobante { get; set; }
            public string N_Comprobante_Letra { get; set; }
            public string N_Comprobante_Sucursal { get; set; }
            public string N_ComprobanteFiscal { get; set; }
            public DateTime F_Comprobante { get; set; }
            public DateTime F_Concertacion { get; set; }
            public DateTime F_Vencimiento { get; set; }
            public int idMonedaUC { get; set; }
            public int idMonedaOp { get; set; }
            public decimal TipodeCambioUC_MP { get; set; }
            public decimal TipodeCambio { get; set; }
            public string TipodeCambio_Modo { get; set; }
            public string Observaciones { get; set; }
            public decimal Total { get; set; }
            public decimal principal_orig { get; set; }
            public decimal IVA_Gral_orig { get; set; }
            public decimal IVA_Perc_orig { get; set; }
            public decimal IIBB_Perc_orig { get; set; }
            public decimal IG_Perc_orig { get; set; }
            public decimal Recarg_Com_orig { get; set; }
            public decimal Recarg_Fin_orig { get; set; }
            public decimal Desc_Com_orig { get; set; }
            public decimal Desc_Fin_orig { get; set; }
            public decimal Tasa_IVA_Recarg_Com { get; set; }
            public decimal Tasa_IVAPer_Recarg_Com { get; set; }
            public decimal Tasa_IIBB_Recarg_Com { get; set; }
            public decimal Tasa_IG_Recarg_Com { get; set; }
            public decimal Tasa_IVA_Recarg_Fin { get; set; }
            public decimal Tasa_IVAPer_Recarg_Fin { get; set; }
            public decimal Tasa_IIBB_Recarg_Fin { get; set; }
            public decimal Tasa_IG_Recarg_Fin { get; set; }
            public decimal Tasa_IVA_Desc_Com { get; set; }
            public decimal Tasa_IVAPer_Desc_Com { get; set; }
            public decimal Tasa_IIBB_Desc_Com { get; set; }
            public decimal Tasa_IG_Desc_Com { get; set; }
            public decimal Tasa_IVA_Desc_Fin { get; set; }
            public decimal Tasa_IVAPer_Desc_Fin { get; set; }
            public decimal Tasa_IIBB_Desc_Fin { get; set; }
            public decimal Tasa_IG_Desc_Fin { get; set; }
            public string Observ_Recarg_Com { get; set; }
            public string Observ_Recarg_Fin { get; set; }
            public string Observ_Desc_Com { get; set; }
            public string Observ_Desc_Fin { get; set; }
            public string Ingreso_a_Stock { get; set; }
            public int Condicion_Imp { get; set; }
            public string Nombre_Proveedor_Generico { get; set; }
            public string Documento_Numero_Generico { get; set; }
            public decimal IIBB_Perc_BsAs_orig { get; set; }
            public string Jurisdiccion { get; set; }
            public int Tipo_Ingreso { get; set; }
            public int Id_CondIVA { get; set; }
        }

        /// <summary>
        /// One line of a purchase voucher (COMPRAS_DETAIL).
        /// </summary>
        public class Compras_Detail
        {
            /// <summary>
            /// Compras_Detail_Ins_Upd maps each property one to one onto a parameter of
            /// sp_Compras_Detail_Ins_Upd; the DateTime rule of Compras_Header applies here too.
            /// </summary>
            public int Ins_Upd { get; set; }
            public int CreadoPor { get; set; }
            public DateTime Creadoel { get; set; }
            public int ModificadoPor { get; set; }
            public DateTime ModificadoEl { get; set; }
            /// <summary>
            /// Holds the id returned by Compras_Header_Ins_Upd, which is why the header has to be
            /// stored first.
            /// </summary>
            public decimal Id_Compras_Header { get; set; }
            public string Tipo { get; set; }
            public string Codigo { get; set; }
            public int Id_Prod_Serv { get; set; }
            public int Id_Cuenta { get; set; }
            public int Id_Unidad_Servivio { get; set; }
            public decimal Precio { get; set; }
            public decimal Cantidad { get; set; }
            public decimal SubTotal { get; set; }
            public decimal IVA_Gral_orig { get; set; }
            public decimal IVA_Perc_orig { get; set; }
            public decimal IIBB_Perc_orig { get; set; }
            public decimal IG_Perc_orig { get; set; }
            public int Id_A { get; set; }
            public string DepA { get; set; }
            public int Id_B { get; set; }
            public string DepB { get; set; }
            public int Id_C { get; set; }
            public string DepC { get; set; }
            public int Id_D { get; set; }
            public string DepD { get; set; }
            public int Id_Ubicacion { get; set; }
            public string DepE { get; set; }
            public string Ubicacion_Show { get; set; }
            public int Id_Deposito { get; set; }
            public string Deposito { get; set; }
            public string Observaciones { get; set; }
            public string Ingreso_a_Stock { get; set; }
            public int Id_RP_Certificado { get; set; }
            /// <summary>
            /// Must be set on every line for the same DateTime reason as the audit dates.
            /// </summary>
            public DateTime Fecha_Certificado { get; set; }
            public string Carpeta { get; set; }
            public decimal IIBB_Perc_BsAs_orig { get; set; }
        }

        /// <summary>
        /// Stores the header and returns its id (positive), or zero or less when it was refused.
        /// </summary>
        public static decimal Compras_Header_Ins_Upd(SqlConnection conexion, SqlTransaction transaccion, Compras_Header h)
        {
            // Sends every property of h in one round trip. The RETURN value is widened from int to
            // decimal, so a new header id 57 comes back as 57m, ready to be placed in
            // Compras_Detail.Id_Compras_Header.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Compras_Header_Ins_Upd");
            command.Parameters.AddWithValue("@Ins_Upd", h.Ins_Upd);
            command.Parameters.AddWithValue("@CreadoPor", h.CreadoPor);
            // Dates are sent as they are and none is filled in here, so the caller supplies both
            // the creation and the modification stamps.
            command.Parameters.AddWithValue("@Creadoel", h.Creadoel);
            command.Parameters.AddWithValue("@ModificadoPor", h.ModificadoPor);
            command.Parameters.AddWithValue("@ModificadoEl", h.ModificadoEl);
            command.Parameters.AddWithValue("@Id_Empresa", h.Id_Empresa);
            command.Parameters.AddWithValue("@Id_Agente_Asiento", h.Id_Agente_Asiento);
            command.Parameters.AddWithValue("@FechaAsiento", h.FechaAsiento);
            command.Parameters.AddWithValue("@IdModulo", h.IdModulo);
            command.Parameters.AddWithValue("@IdOperacion", h.IdOperacion);
            command.Parameters.AddWithValue("@N_AsientoGlobal", h.N_AsientoGlobal);
            command.Parameters.AddWithValue("@N_AsientoPort", h.N_AsientoPort);
            command.Parameters.AddWithValue("@IdComprobante", h.IdComprobante);
            command.Parameters.AddWithValue("@N_Comprobante", h.N_Comprobante);
            command.Parameters.AddWithValue("@N_Comprobante_Letra", h.N_Comprobante_Letra);
            command.Parameters.AddWithValue("@N_Comprobante_Sucursal", h.N_Comprobante_Sucursal);
            command.Parameters.AddWithValue("@N_ComprobanteFiscal", h.N_ComprobanteFiscal);
            command.Parameters.AddWithValue("@F_Comprobante", h.F_Comprobante);
            command.Parameters.AddWithValue("@F_Concertacion", h.F_Concertacion);
            command.Parameters.AddWithValue("@F_Vencimiento", h.F_Vencimiento);
            command.Parameters.AddWithValue("@idMonedaUC", h.idMonedaUC);
            command.Parameters.AddWithValue("@idMonedaOp", h.idMonedaOp);
            command.Parameters.AddWithValue("@TipodeCambioUC_MP", h.TipodeCambioUC_MP);
            command.Parameters.AddWithValue("@TipodeCambio", h.TipodeCambio);
            command.Parameters.AddWithValue("@TipodeCambio_Modo", h.TipodeCambio_Modo);
            command.Parameters.AddWithValue("@Observaciones", h.Observaciones);
            command.Parameters.AddWithValue("@Total", h.Total);
            command.Parameters.AddWithValue("@principal_orig", h.principal_orig);
            command.Parameters.AddWithValue("@IVA_Gral_orig", h.IVA_Gral_orig);
            command.Parameters.AddWithValue("@IVA_Perc_orig", h.IVA_Perc_orig);
            command.Parameters.AddWithValue("@IIBB_Perc_orig", h.IIBB_Perc_orig);
            command.Parameters.AddWithValue("@IG_Perc_orig", h.IG_Perc_orig);
            command.Parameters.AddWithValue("@Recarg_Com_orig", h.Recarg_Com_orig);
            command.Parameters.AddWithValue("@Recarg_Fin_orig", h.Recarg_Fin_orig);
            command.Parameters.AddWithValue("@Desc_Com_orig", h.Desc_Com_orig);
            command.Parameters.AddWithValue("@Desc_Fin_orig", h.Desc_Fin_orig);
            command.Parameters.AddWithValue("@Tasa_IVA_Recarg_Com", h.Tasa_IVA_Recarg_Com);
            command.Parameters.AddWithValue("@Tasa_IVAPer_Recarg_Com", h.Tasa_IVAPer_Recarg_Com);
            command.Parameters.AddWithValue("@Tasa_IIBB_Recarg_Com", h.Tasa_IIBB_Recarg_Com);
            command.Parameters.AddWithValue("@Tasa_IG_Recarg_Com", h.Tasa_IG_Recarg_Com);
            command.Parameters.AddWithValue("@Tasa_IVA_Recarg_Fin", h.Tasa_IVA_Recarg_Fin);
            command.Parameters.AddWithValue("@Tasa_IVAPer_Recarg_Fin", h.Tasa_IVAPer_Recarg_Fin);
            command.Parameters.AddWithValue("@Tasa_IIBB_Recarg_Fin", h.Tasa_IIBB_Recarg_Fin);
            command.Parameters.AddWithValue("@Tasa_IG_Recarg_Fin", h.Tasa_IG_Recarg_Fin);
            command.Parameters.AddWithValue("@Tasa_IVA_Desc_Com", h.Tasa_IVA_Desc_Com);
            command.Parameters.AddWithValue("@Tasa_IVAPer_Desc_Com", h.Tasa_IVAPer_Desc_Com);
            command.Parameters.AddWithValue("@Tasa_IIBB_Desc_Com", h.Tasa_IIBB_Desc_Com);
            command.Parameters.AddWithValue("@Tasa_IG_Desc_Com", h.Tasa_IG_Desc_Com);
            command.Parameters.AddWithValue("@Tasa_IVA_Desc_Fin", h.Tasa_IVA_Desc_Fin);
            command.Parameters.AddWithValue("@Tasa_IVAPer_Desc_Fin", h.Tasa_IVAPer_Desc_Fin);
            command.Parameters.AddWithValue("@Tasa_IIBB_Desc_Fin", h.Tasa_IIBB_Desc_Fin);
            command.Parameters.AddWithValue("@Tasa_IG_Desc_Fin", h.Tasa_IG_Desc_Fin);
            command.Parameters.AddWithValue("@Observ_Recarg_Com", h.Observ_Recarg_Com);
            command.Parameters.AddWithValue("@Observ_Recarg_Fin", h.Observ_Recarg_Fin);
            command.Parameters.AddWithValue("@Observ_Desc_Com", h.Observ_Desc_Com);
            command.Parameters.AddWithValue("@Observ_Desc_Fin", h.Observ_Desc_Fin);
            command.Parameters.AddWithValue("@Ingreso_a_Stock", h.Ingreso_a_Stock);
            command.Parameters.AddWithValue("@Condicion_Imp", h.Condicion_Imp);
            command.Parameters.AddWithValue("@Nombre_Proveedor_Generico", h.Nombre_Proveedor_Generico);
            command.Parameters.AddWithValue("@Documento_Numero_Generico", h.Documento_Numero_Generico);
            command.Parameters.AddWithValue("@IIBB_Perc_BsAs_orig", h.IIBB_Perc_BsAs_orig);
            command.Parameters.AddWithValue("@Jurisdiccion", h.Jurisdiccion);
            command.Parameters.AddWithValue("@Tipo_Ingreso", h.Tipo_Ingreso);
            command.Parameters.AddWithValue("@Id_CondIVA", h.Id_CondIVA);
            // A SqlException propagates and leaves the transaction for the caller to roll back,
            // while a refusal shows up only as a result of zero or less.
            return EjecutarConRetorno(command);
        }

        /// <summary>
        /// Stores one line of the header; true when the procedure returned 0.
        /// </summary>
        public static bool Compras_Detail_Ins_Upd(SqlConnection conexion, SqlTransaction transaccion, Compras_Detail d)
        {
            // Any RETURN value other than 0 gives false, whether it is negative or positive; for
            // example, a RETURN of 1 yields false.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Compras_Detail_Ins_Upd");
            command.Parameters.AddWithValue("@Ins_Upd", d.Ins_Upd);
            command.Parameters.AddWithValue("@CreadoPor", d.CreadoPor);
            command.Parameters.AddWithValue("@Creadoel", d.Creadoel);
            command.Parameters.AddWithValue("@ModificadoPor", d.ModificadoPor);
            command.Parameters.AddWithValue("@ModificadoEl", d.ModificadoEl);
            command.Parameters.AddWithValue("@Id_Compras_Header", d.Id_Compras_Header);
            command.Parameters.AddWithValue("@Tipo", d.Tipo);
            command.Parameters.AddWithValue("@Codigo", d.Codigo);
            command.Parameters.AddWithValue("@Id_Prod_Serv", d.Id_Prod_Serv);
            command.Parameters.AddWithValue("@Id_Cuenta", d.Id_Cuenta);
            command.Parameters.AddWithValue("@Id_Unidad_Servivio", d.Id_Unidad_Servivio);
            command.Parameters.AddWithValue("@Precio", d.Precio);
            command.Parameters.AddWithValue("@Cantidad", d.Cantidad);
            command.Parameters.AddWithValue("@SubTotal", d.SubTotal);
            command.Parameters.AddWithValue("@IVA_Gral_orig", d.IVA_Gral_orig);
            command.Parameters.AddWithValue("@IVA_Perc_orig", d.IVA_Perc_orig);
            command.Parameters.AddWithValue("@IIBB_Perc_orig", d.IIBB_Perc_orig);
            command.Parameters.AddWithValue("@IG_Perc_orig", d.IG_Perc_orig);
            command.Parameters.AddWithValue("@Id_A", d.Id_A);
            command.Parameters.AddWithValue("@DepA", d.DepA);
            command.Parameters.AddWithValue("@Id_B", d.Id_B);
            command.Parameters.AddWithValue("@DepB", d.DepB);
            command.Parameters.AddWithValue("@Id_C", d.Id_C);
            command.Parameters.AddWithValue("@DepC", d.DepC);
            command.Parameters.AddWithValue("@Id_D", d.Id_D);
            command.Parameters.AddWithValue("@DepD", d.DepD);
            command.Parameters.AddWithValue("@Id_Ubicacion", d.Id_Ubicacion);
            command.Parameters.AddWithValue("@DepE", d.DepE);
            command.Parameters.AddWithValue("@Ubicacion_Show", d.Ubicacion_Show);
            command.Parameters.AddWithValue("@Id_Deposito", d.Id_Deposito);
            command.Parameters.AddWithValue("@Deposito", d.Deposito);
            command.Parameters.AddWithValue("@Observaciones", d.Observaciones);
            command.Parameters.AddWithValue("@Ingreso_a_Stock", d.Ingreso_a_Stock);
            command.Parameters.AddWithValue("@Id_RP_Certificado", d.Id_RP_Certificado);
            command.Parameters.AddWithValue("@Fecha_Certificado", d.Fecha_Certificado);
            command.Parameters.AddWithValue("@Carpeta", d.Carpeta);
            command.Parameters.AddWithValue("@IIBB_Perc_BsAs_orig", d.IIBB_Perc_BsAs_orig);
            // Only the boolean reaches the caller, so the specific non-zero code is lost.
            return EjecutarConRetorno(command) == 0;
        }

        /// <summary>
        /// Writes the accounting entry and the stock voucher of the stored header; true when the
        /// procedure returned 0.
        /// </summary>
        public static bool Compras_Asiento_Comprob_Stock_Ins_Upd(SqlConnection conexion, SqlTransaction transaccion, decimal Id_Compras_Header)
        {
            // Takes the same decimal id that Compras_Header_Ins_Upd returned. As with the detail
            // call, any non-zero RETURN value becomes false and the code itself is dropped.
            SqlCommand command = ComandoEnTransaccion(conexion, transaccion, "sp_Compras_Asiento_Comprob_Stock_Ins_Upd");
            command.Parameters.AddWithValue("@Id_Compras_Header", Id_Compras_Header);
            return EjecutarConRetorno(command) == 0;
        }

    }
}
