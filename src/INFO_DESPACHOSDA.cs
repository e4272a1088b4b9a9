/*
 * Static data-access helpers that run SQL Server stored procedures for a Windows Forms
 * application. The three read methods open a connection, run a procedure, pass each row to a
 * matching load method and collect the results in a list. The two insert methods send a despacho's
 * fields as procedure parameters and convert the procedure's return value into the method's
 * result. Every method except selectAll builds its connection string by putting the BdConta
 * database name in place of "ProcesoXML" in the configured string. Exceptions are caught inside
 * each public query or insert, shown in a message box and turned into null for reads or -1 for
 * inserts, not rethrown.
 */
using System;

namespace Busqueda_Avanzada
{
    /// <summary>
    /// Holds no state: each call opens and disposes its own connection, so the methods can be
    /// called in any order and one call never depends on another.
    /// </summary>
    public static class INFO_DESPACHOSDA
    {
        /// <summary>
        /// Devuelve el listado de operaciones.
        /// </summary>
        /// <param name="SinTope">1: sin tope, 0: con tope</param>
        /// <returns>List<INFO_DESPACHOS></returns>
        public static System.Collections.Generic.List<INFO_DESPACHOS> selectAll(int SinTope)
        {

            // Declared outside the try so the finally block can reach it; it stays null if the
            // failure happens before ExecuteReader.
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                // Uses the configured connection string unchanged, unlike the other methods, which
                // swap in a database name.
                using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(Configuracion.ConnectionStringHisto))
                {
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                    {
                        // The connection is opened before the command is set up; the command is
                        // only tied to it a few lines below, and that order is fine because
                        // nothing runs until ExecuteReader.
                        sqlConn.Open();

                        System.Collections.Generic.List<INFO_DESPACHOS> list = new System.Collections.Generic.List<INFO_DESPACHOS>();
                        cmd.Connection = sqlConn;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Consulta_Operaciones_Sel";
                        cmd.CommandTimeout = 90;
                        // The int is passed straight through, so values other than 1 or 0 reach
                        // the procedure unchecked; AddWithValue infers an Int parameter from the
                        // C# int.
                        cmd.Parameters.AddWithValue("@SinTope", SinTope);
                        // A result with no rows still gives an empty list rather than null, so
                        // null from this method means only that an exception was caught.
                        dr = cmd.ExecuteReader();

                        // Each Read moves to the next row, and loadINFO_DESPACHOS reads the
                        // current row by column name, so it must be called only after Read has
                        // returned true.
                        while (dr.Read())
                        {

                            INFO_DESPACHOS c = loadINFO_DESPACHOS(dr);
                            list.Add(c);
                        }

                        // The list is returned from inside both using blocks; the command and
                        // connection are disposed on the way out, then the finally block closes
                        // the reader.
                        return list;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to the user and the caller gets null; a missing
                // column in the result set also ends up here, because the reader's name indexer
                // throws for an unknown column.
                System.Windows.Forms.MessageBox.Show(ex.Message,"INFO_DESPACHOSDA->SelectAll");
                return null;
            }
            finally
            {
                // Runs on both the normal and the exception path, so the reader is closed even
                // when mapping a row fails partway through the loop.
                if (dr != null) dr.Close();
            }

        }

        /// <summary>
        /// Devuelve el listado de despachantes de aduana.
        /// </summary>
        /// <param name="CuitUnDespachante">CUIT del despachante</param>
        /// <param name="BdConta">Base de datos que reemplaza a "ProcesoXML" en la cadena de conexión</param>
        /// <returns>List<Despachantes></returns>
        public static System.Collections.Generic.List<Despachantes> cargarDespachantes(string CuitUnDespachante, string BdConta)
        {
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                // String.Replace is case-sensitive and replaces every occurrence; if "ProcesoXML"
                // does not appear, the configured connection string is used unchanged. For
                // example, with BdConta "ContaX", "Initial Catalog=ProcesoXML" becomes "Initial
                // Catalog=ContaX".
                string ConexionCambianBaseDatos = Busqueda_Avanzada.Configuracion.ConnectionStringHisto.Replace("ProcesoXML", BdConta);
                using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(ConexionCambianBaseDatos))
                {
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                    {
                        sqlConn.Open();

                        System.Collections.Generic.List<Despachantes> list = new System.Collections.Generic.List<Despachantes>();
                        cmd.Connection = sqlConn;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Cargar_Despachantes_Sintia";
                        cmd.CommandTimeout = 90;
                        // The CUIT goes as a string parameter; a null value here would not be
                        // converted to DBNull, unlike in the insert methods.
                        cmd.Parameters.AddWithValue("@CUIT", CuitUnDespachante);
                        dr = cmd.ExecuteReader();

                        while (dr.Read())
                        {

                            Despachantes c = loadDespachantes(dr);
                            list.Add(c);
                        }

                        // As in selectAll, an empty result gives an empty list and null is kept
                        // for the error path.
                        return list;
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller receives null after the message box closes, so a caller must check
                // for null before iterating.
                System.Windows.Forms.MessageBox.Show(ex.Message, "INFO_DESPACHOSDA->cargarDespachantes");
                return null;
            }
            finally
            {
                if (dr != null) dr.Close();
            }

        }

        /// <summary>
        /// Devuelve el listado de importadores y exportadores.
        /// </summary>
        /// <param name="BdConta">Base de datos que reemplaza a "ProcesoXML" en la cadena de conexión</param>
        /// <returns>List<ImportadoresExportadores></returns>
        public static System.Collections.Generic.List<ImportadoresExportadores> cargarImportadoresExportadores(string BdConta)
        {
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                // Same database substitution as cargarDespachantes, so both lists come from the
                // database named by BdConta.
                string ConexionCambianBaseDatos = Busqueda_Avanzada.Configuracion.ConnectionStringHisto.Replace("ProcesoXML", BdConta);
                using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(ConexionCambianBaseDatos))
                {
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                    {
                        sqlConn.Open();

                        System.Collections.Generic.List<ImportadoresExportadores> list = new System.Collections.Generic.List<ImportadoresExportadores>();
                        cmd.Connection = sqlConn;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_Cargar_ImportadoresExportadoresPostMaria";
                        cmd.CommandTimeout = 90;
                        // No parameters are added, so the procedure returns its full list.
                        dr = cmd.ExecuteReader();

                        while (dr.Read())
                        {

                            ImportadoresExportadores c = loadImportadoresExportadores(dr);
                            list.Add(c);
                        }

                        return list;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "INFO_DESPACHOSDA->cargarImportadoresExportadores");
                // Same contract as the other reads: null only when an exception was caught.
                return null;
            }
            finally
            {
                if (dr != null) dr.Close();
            }

        }

        /// <summary>
        /// Inserta un despacho descargado
        /// </summary>
        /// <param name="despacho"></param>
        /// <param name="BdConta"></param>
        /// <returns>valor devuelto por el procedimiento si no es positivo; -1: error o valor positivo</returns>
        public static int InsertarDespachoDescargado(Alpha.Utilidades.General.Entidades.Despacho.UtilidadesDespacho despacho, string BdConta)
        {
            // The finally block of this method is empty; cleanup comes from the using blocks
            // alone.
            try
            {
                // The connection string is built before the try reaches any database work, so a
                // failure in Replace or in reading the file time is also caught below and reported
                // as -1.
                string ConexionCambianBaseDatos = Busqueda_Avanzada.Configuracion.ConnectionStringHisto.Replace("ProcesoXML", BdConta);
                // FECHA APP
                string rutaDelArchivoBinaryEjecutando = System.Reflection.Assembly.GetExecutingAssembly().Location;
                System.IO.FileInfo archivoEnEjecucion = new System.IO.FileInfo(rutaDelArchivoBinaryEjecutando);
                // The last write time of the running assembly file, in local time, is sent to the
                // procedure as the application's date, so it changes whenever the executable is
                // rebuilt or replaced.
                DateTime ultimaMod = archivoEnEjecucion.LastWriteTime;
                using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(ConexionCambianBaseDatos))
                {
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                    {
                        sqlConn.Open();
                        cmd.Connection = sqlConn;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "sp_InsertarDespachoDescargado";
                        // Inserts get 300 seconds against 90 seconds for the reads.
                        cmd.CommandTimeout = 300;
                        // A null value goes as DBNull.Value, as in the other insert; AddWithValue
                        // with null would send no value and the procedure would reject the call.
                        cmd.Parameters.AddWithValue("@NroDespacho",despacho.NroDespacho);
                        // Casting to object before ?? matters for nullable value types: a null
                        // DateTime? boxes to null and is replaced with DBNull.Value, while a value
                        // such as a date is boxed and sent with a type inferred from it.
                        cmd.Parameters.AddWithValue("@FechaOficializacion", (object)despacho.FechaOficializacion ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@BaseImponible", (object)despacho.BaseImponible ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CantidadBultos", (object)despacho.CantidadBultos ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CotizacionPagos", (object)despacho.CotizacionPagos ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoFlete", (object)despacho.MontoFlete ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoFOB", (object)despacho.MontoFOB ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@PesoGuia", (object)despacho.PesoGuia ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@Canal", (object)despacho.Canal ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CodigoAduana", (object)despacho.CodigoAduana ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CodigoAduanaOrigenDestino", (object)despacho.CodigoAduanaOrigenDestino ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CodigoDeposito", (object)despacho.CodigoDeposito ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CompradorVendedor", (object)despacho.CompradorVendedor ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CondicionVenta", (object)despacho.CondicionVenta ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CuitDespachante", (object)despacho.CuitDespachante ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CuitImpoExpo", (object)despacho.CuitImpoExpo ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CuitTransportista", (object)despacho.CuitTransportista ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@Destinacion", (object)despacho.Destinacion ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DivisaFlete", (object)despacho.DivisaFlete ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DivisaFOB", (object)despacho.DivisaFOB ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DivisaSeguro", (object)despacho.DivisaSeguro ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DocumentoTransporte", (object)despacho.DocumentoTransporte ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@IdentificadorPropio", (object)despacho.IdentificadorPropio ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MatriculaMedioTransporte", (object)despacho.MatriculaMedioTransporte ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MedioTransporte", (object)despacho.MedioTransporte ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NombreImpoExpo", (object)despacho.NombreImpoExpo ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NroGuia", (object)despacho.NroGuia ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NroReferenciaInterna", (object)despacho.NroReferenciaInterna ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoSeguro", (object)despacho.MontoSeguro ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@Transporte", (object)despacho.Transporte ?? System.DBNull.Value);
                        // This value is sent as its string form instead of a typed date, so SQL
                        // Server must convert the text to whatever type the procedure declares for
                        // this parameter.
                        cmd.Parameters.AddWithValue("@FechaLlegadaTransporte", despacho.FechaLlegadaTransporte.ToString());
                        // A DateTime value gives a DateTime parameter through AddWithValue.
                        cmd.Parameters.AddWithValue("@FechaAppBusquedaAvanzada", ultimaMod);
                        // A ReturnValue parameter gets the integer from the procedure's RETURN
                        // statement; its Value is filled in only after the command has run.
                        System.Data.SqlClient.SqlParameter returnVal = cmd.Parameters.Add("@Return", System.Data.SqlDbType.Int);
                        returnVal.Direction = System.Data.ParameterDirection.ReturnValue;
                        // No rows are read; the only result used is the return value.
                        cmd.ExecuteNonQuery();
                        
                        // A positive return is turned into -1, and zero or a negative value is
                        // passed through unchanged. For example, a return of 5 gives -1, 0 gives 0
                        // and -3 gives -3; so -1 covers both a caught exception and any positive
                        // result.
                        if (System.Convert.ToInt32(returnVal.Value) > 0) return -1;
                        else return System.Convert.ToInt32(returnVal.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "INFO_DESPACHOSDA->InsertarDespachoDescargado");
                // Same -1 as for a positive procedure result, so the caller sees the two cases as
                // one value.
                return -1;
            }
            finally
            {

            }

        }

        /// <summary>
        /// Inserta un despacho descargado del sistema Maria
        /// </summary>
        /// <param name="despacho"></param>
        /// <param name="BdConta"></param>
        /// <returns>valor devuelto por el procedimiento si no es positivo; -1: error o valor positivo</returns>
        public static int InsertarDespachoPostMariaDescargado(Busqueda_Avanzada.DTO_Caratula despachoPostMaria, string BdConta)
        {
            // Works the same way as InsertarDespachoDescargado but takes a DTO_Caratula and calls
            // a different procedure with a different parameter set.
            try
            {
                // The same BdConta substitution as the other insert, so both inserts write to the
                // same database for a given name.
                string ConexionCambianBaseDatos = Busqueda_Avanzada.Configuracion.ConnectionStringHisto.Replace("ProcesoXML", BdConta);
                // FECHA APP
                string rutaDelArchivoBinaryEjecutando = System.Reflection.Assembly.GetExecutingAssembly().Location;
                System.IO.FileInfo archivoEnEjecucion = new System.IO.FileInfo(rutaDelArchivoBinaryEjecutando);
                // Computed here the same way as in InsertarDespachoDescargado, but this procedure
                // call never adds it as a parameter.
                DateTime ultimaMod = archivoEnEjecucion.LastWriteTime;
                using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(ConexionCambianBaseDatos))
                {
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                    {
                        sqlConn.Open();
                        cmd.Connection = sqlConn;
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        // Every parameter below, NroDespacho included, goes through the same
                        // null-to-DBNull conversion.
                        cmd.CommandText = "sp_InsertDespachoPostMariaDescargado";
                        cmd.CommandTimeout = 300;
                        // Each parameter's SQL type is inferred from the runtime type of the
                        // value, and a null becomes DBNull.Value so the parameter is still sent
                        // with a SQL NULL.
                        cmd.Parameters.AddWithValue("@IdentificadorPropio", (object)despachoPostMaria.IdentificadorPropio ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CotizacionPagos", (object)despachoPostMaria.CotizacionPagos ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CondicionVenta", (object)despachoPostMaria.CondicionVenta ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CodigoPaisOrigenDestino", (object)despachoPostMaria.CodigoPaisOrigenDestino ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MedioTransporte", (object)despachoPostMaria.MedioTransporte ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoFOB", (object)despachoPostMaria.MontoFOB ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoFOBTotDol", (object)despachoPostMaria.MontoFOBTotDol ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoFlete", (object)despachoPostMaria.MontoFlete ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@MontoSeguro", (object)despachoPostMaria.MontoSeguro ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CantidadBultos", (object)despachoPostMaria.CantidadBultos ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@PesoBrutoBultos", (object)despachoPostMaria.PesoBrutoBultos ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DivisaFOB", (object)despachoPostMaria.DivisaFOB ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DivisaFlete", (object)despachoPostMaria.DivisaFlete ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DivisaSeguro", (object)despachoPostMaria.DivisaSeguro ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NombreImpoExpo", (object)despachoPostMaria.NombreImpoExpo ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CuitImpoExpo", (object)despachoPostMaria.CuitImpoExpo ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CompradorVendedor", (object)despachoPostMaria.CompradorVendedor ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NroRegManifiesto", (object)despachoPostMaria.NroRegManifiesto ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NroGuia", (object)despachoPostMaria.NroGuia ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NroReferenciaInterna", (object)despachoPostMaria.NroReferenciaInterna ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@NroDespacho", (object)despachoPostMaria.NroDespacho ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CuitDespachante", (object)despachoPostMaria.CuitDespachante ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaOficializacion", (object)despachoPostMaria.FechaOficializacion ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@TipoImpoExpo", (object)despachoPostMaria.TipoImpoExpo ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@EstadoDeclaracion", (object)despachoPostMaria.EstadoDeclaracion ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CodigoAduana", (object)despachoPostMaria.CodigoAduana ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@CodigoAduanaOrigenDestino", (object)despachoPostMaria.CodigoAduanaOrigenDestino ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DocumentoTransporte", (object)despachoPostMaria.DocumentoTransporte ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@Destinacion", (object)despachoPostMaria.Destinacion ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaArribo", (object)despachoPostMaria.FechaArribo ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@AjusteIncluir", (object)despachoPostMaria.AjusteIncluir ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@AjusteDeducir", (object)despachoPostMaria.AjusteDeducir ?? System.DBNull.Value);
                        // The FechaEstado parameters hold one date per declaration status code;
                        // each one that is null is sent as SQL NULL.
                        cmd.Parameters.AddWithValue("@FechaEstadoOFIC", (object)despachoPostMaria.FechaEstadoOFIC ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoSALI", (object)despachoPostMaria.FechaEstadoSALI ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoPRES", (object)despachoPostMaria.FechaEstadoPRES ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoDENU", (object)despachoPostMaria.FechaEstadoDENU ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoOBSR", (object)despachoPostMaria.FechaEstadoOBSR ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoAUTO", (object)despachoPostMaria.FechaEstadoAUTO ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoBLOQ", (object)despachoPostMaria.FechaEstadoBLOQ ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoCANC", (object)despachoPostMaria.FechaEstadoCANC ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoVENC", (object)despachoPostMaria.FechaEstadoVENC ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEstadoANUL", (object)despachoPostMaria.FechaEstadoANUL ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaVencimiento", (object)despachoPostMaria.FechaVencimiento ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaEmbarque", (object)despachoPostMaria.FechaEmbarque ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FacturaComercial", (object)despachoPostMaria.FacturaComercial ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@InsumosImportTemporarDolar", (object)despachoPostMaria.InsumosImportTemporarDolar ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@InsumosImportConsumoDolar", (object)despachoPostMaria.InsumosImportConsumoDolar ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaLiberacion", (object)despachoPostMaria.FechaLiberacion ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaPrecumplido", (object)despachoPostMaria.FechaPrecumplido ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaRegistracionCumplido", (object)despachoPostMaria.FechaRegistracionCumplido ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaLibramientoCumplido", (object)despachoPostMaria.FechaLibramientoCumplido ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaVencimientoEmbarque", (object)despachoPostMaria.FechaVencimientoEmbarque ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@IndicadorBcra", (object)despachoPostMaria.IndicadorBcra ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@FechaBcra", (object)despachoPostMaria.FechaBcra ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@IndicadorLNA", (object)despachoPostMaria.IndicadorLNA ?? System.DBNull.Value);
                        cmd.Parameters.AddWithValue("@DeclaracionCancelar", (object)despachoPostMaria.DeclaracionCancelar ?? System.DBNull.Value);
                        // Added after all input parameters; its position in the collection does
                        // not matter for a ReturnValue parameter.
                        System.Data.SqlClient.SqlParameter returnVal = cmd.Parameters.Add("@Return", System.Data.SqlDbType.Int);
                        returnVal.Direction = System.Data.ParameterDirection.ReturnValue;
                        cmd.ExecuteNonQuery();

                        // The same mapping as in the other insert: positive becomes -1, zero or
                        // negative is returned as is, e.g. 2 gives -1 and -4 gives -4.
                        if (System.Convert.ToInt32(returnVal.Value) > 0) return -1;
                        else return System.Convert.ToInt32(returnVal.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "INFO_DESPACHOSDA->InsertarDespachoPostMariaDescargado");
                // A caught exception, such as a failed connection or a procedure error, is
                // reported as -1.
                return -1;
            }
            finally
            {

            }

        }

        /// <summary>
        /// Maps the reader's current row into a new ImportadoresExportadores; a NULL column leaves
        /// that property at its default, and a missing column makes the indexer throw, which the
        /// calling method catches.
        /// </summary>
        public static ImportadoresExportadores loadImportadoresExportadores(System.Data.SqlClient.SqlDataReader dr)
        {
            ImportadoresExportadores c = new ImportadoresExportadores();
            // Each column is read twice, once for the DBNull check and once for the value;
            // ToString turns any non-null column type into text.
            if (!Convert.IsDBNull(dr["NOMBRE"])) c.NOMBRE = dr["NOMBRE"].ToString();
            if (!Convert.IsDBNull(dr["CUIT"])) c.CUIT = dr["CUIT"].ToString();

            return c;
        }

        /// <summary>
        /// Same mapping as loadImportadoresExportadores, for rows of the despachantes procedure,
        /// which must return NOMBRE and CUIT columns.
        /// </summary>
        public static Despachantes loadDespachantes(System.Data.SqlClient.SqlDataReader dr)
        {
            Despachantes c = new Despachantes();
            if (!Convert.IsDBNull(dr["NOMBRE"])) c.NOMBRE = dr["NOMBRE"].ToString();
            if (!Convert.IsDBNull(dr["CUIT"])) c.CUIT = dr["CUIT"].ToString();

            return c;
        }

        /// <summary>
        /// Maps one row of the operations procedure; all columns named here must exist in its
        /// result set, or the name indexer throws and selectAll returns null.
        /// </summary>
        public static INFO_DESPACHOS loadINFO_DESPACHOS(System.Data.SqlClient.SqlDataReader dr)
        {
            INFO_DESPACHOS c = new INFO_DESPACHOS();

            // Numeric columns such as MONTO_FOB and PESO_BRUTO_BULTOS are also stored as strings,
            // in the form ToString gives for the column's value.
            if (!Convert.IsDBNull(dr["DESPACHO"])) c.DESPACHO = dr["DESPACHO"].ToString();
            if (!Convert.IsDBNull(dr["DESTINACION"])) c.DESTINACION = dr["DESTINACION"].ToString();
            if (!Convert.IsDBNull(dr["IDENTIFICADOR_PROPIO"])) c.IDENTIFICADOR_PROPIO = dr["IDENTIFICADOR_PROPIO"].ToString();
            if (!Convert.IsDBNull(dr["COMPRADOR_VENDEDOR"])) c.COMPRADOR_VENDEDOR = dr["COMPRADOR_VENDEDOR"].ToString();
            if (!Convert.IsDBNull(dr["CUIT_IMPO_EXPO"])) c.CUIT_IMPO_EXPO = dr["CUIT_IMPO_EXPO"].ToString();
            if (!Convert.IsDBNull(dr["DIVISA_FOB"])) c.DIVISA_FOB = dr["DIVISA_FOB"].ToString();
            if (!Convert.IsDBNull(dr["MONTO_FOB"])) c.MONTO_FOB = dr["MONTO_FOB"].ToString();
            if (!Convert.IsDBNull(dr["PESO_BRUTO_BULTOS"])) c.PESO_BRUTO_BULTOS = dr["PESO_BRUTO_BULTOS"].ToString();
            // The only non-string field here: Convert.ToDateTime accepts a SQL date directly, and
            // a text column would be parsed with the current culture's format rules.
            if (!Convert.IsDBNull(dr["FECHA_OFICIALIZACION"])) c.FECHA_OFICIALIZACION = Convert.ToDateTime(dr["FECHA_OFICIALIZACION"]);
            if (!Convert.IsDBNull(dr["ESTADO_DESPACHO"])) c.ESTADO_DESPACHO = dr["ESTADO_DESPACHO"].ToString();
            if (!Convert.IsDBNull(dr["RESPONSABLE"])) c.RESPONSABLE = dr["RESPONSABLE"].ToString();
            // The NOTAS column fills the DocTransporte property; the column and property names
            // differ, so changing either side must keep this pairing.
            if (!Convert.IsDBNull(dr["NOTAS"])) c.DocTransporte = dr["NOTAS"].ToString();
            // The column name here keeps its mixed case, unlike the upper-case names above.
            if (!Convert.IsDBNull(dr["Identificador_Externo"])) c.Identificador_Externo = dr["Identificador_Externo"].ToString();

            return c;
        }
    }
}
