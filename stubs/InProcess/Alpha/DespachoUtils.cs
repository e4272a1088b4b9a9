// Stand-in for Alpha.Utilidades.General.DespachoUtils and its UtilidadesDespacho entity of the
// maker's shared library (not available here): the dispatches are read over HTTPS from the web
// services stand-in (stubs/WebServicesStandIn), whose base address is taken from the
// DESPACHOS_URL environment variable. Only the members the program uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Alpha.Utilidades.General.Entidades.Despacho;
using Newtonsoft.Json;

namespace Alpha.Utilidades.General.Entidades.Despacho
{
    /// <summary>
    /// One customs dispatch. The first members are the grid's visible columns, in the order the
    /// program shows them.
    /// </summary>
    public class UtilidadesDespacho
    {
        public string NroDespacho { get; set; }
        public string Destinacion { get; set; }
        public string IdentificadorPropio { get; set; }
        public string CompradorVendedor { get; set; }
        public string DivisaFOB { get; set; }
        public decimal? MontoFOB { get; set; }
        public DateTime? FechaOficializacion { get; set; }
        public string EstadoDeclaracion { get; set; }
        public decimal? PesoGuia { get; set; }
        public decimal? BaseImponible { get; set; }
        public int? CantidadBultos { get; set; }
        public decimal? CotizacionPagos { get; set; }
        public decimal? MontoFlete { get; set; }
        public decimal? MontoSeguro { get; set; }
        public string Canal { get; set; }
        public string CodigoAduana { get; set; }
        public string CodigoAduanaOrigenDestino { get; set; }
        public string CodigoDeposito { get; set; }
        public string CondicionVenta { get; set; }
        public string CuitDespachante { get; set; }
        public string CuitImpoExpo { get; set; }
        public string CuitTransportista { get; set; }
        public string DivisaFlete { get; set; }
        public string DivisaSeguro { get; set; }
        public string DocumentoTransporte { get; set; }
        public string MatriculaMedioTransporte { get; set; }
        public string MedioTransporte { get; set; }
        public string NombreImpoExpo { get; set; }
        public string NroGuia { get; set; }
        public string NroReferenciaInterna { get; set; }
        public string Transporte { get; set; }
        /// <summary>Null when the transport has not arrived; ToString() then gives "".</summary>
        public DateTime? FechaLlegadaTransporte { get; set; }
    }
}

namespace Alpha.Utilidades.General
{
    public static class DespachoUtils
    {
        /// <summary>
        /// The dispatch with that number, or null when the service has none (404). Any other
        /// failure (service unreachable, error status) throws WebException.
        /// </summary>
        public static UtilidadesDespacho ObtenerDespacho(string nro)
        {
            try
            {
                return JsonConvert.DeserializeObject<UtilidadesDespacho>(Get("/despachos/" + Uri.EscapeDataString(nro ?? "")));
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
        }

        /// <summary>
        /// The dispatches of those brokers and importers/exporters (of that folder when it is not
        /// null or empty), page <paramref name="pagina"/> (from 1) of <paramref name="cantidad"/>
        /// rows. Failures throw WebException.
        /// </summary>
        public static List<UtilidadesDespacho> ObtenerDespachos(List<string> despachantes, List<string> importadores, string carpeta, int pagina, int cantidad)
        {
            string query = "?despachantes=" + Join(despachantes)
                         + "&importadores=" + Join(importadores)
                         + (string.IsNullOrEmpty(carpeta) ? "" : "&carpeta=" + Uri.EscapeDataString(carpeta))
                         + "&pagina=" + pagina + "&cantidad=" + cantidad;
            return JsonConvert.DeserializeObject<List<UtilidadesDespacho>>(Get("/despachos" + query));
        }

        static string Join(List<string> values) =>
            string.Join(",", (values ?? new List<string>()).Select(v => Uri.EscapeDataString(v ?? "")));

        static string Get(string path)
        {
            string baseUrl = Environment.GetEnvironmentVariable("DESPACHOS_URL");
            if (string.IsNullOrEmpty(baseUrl))
                throw new InvalidOperationException("DESPACHOS_URL no está definida: no se sabe dónde consultar los despachos.");
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(baseUrl.TrimEnd('/') + path);
            }
        }
    }
}
