/*
 * Holds one purchase row returned by sp_getDatosComprasAFIP, as loaded by
 * MisComprobantesDA.loadCompraAFIP. Fecha is a DateTime and Generadorid an int, while every
 * amount, number and code is kept as text in the form the reader's ToString produced.
 */
using System;

namespace Busqueda_Avanzada.Entities
{
    public class ComprasAFIP
    {
        public int Generadorid { get; set; }
        /// <summary>
        /// A row whose Fecha column is NULL leaves this at DateTime.MinValue, since the loader
        /// skips the assignment.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string Tipo { get; set; }
        public string PuntodeVenta { get; set; }
        public string NnmeroDesde { get; set; }
        public string NnmeroHasta { get; set; }
        public string CAE { get; set; }
        public string TipoDocEmisor { get; set; }
        public string NroDocEmisor { get; set; }
        public string DenominacionEmisor { get; set; }
        public string TipoCambio { get; set; }
        public string Moneda { get; set; }
        public string Imp_NetoGravado { get; set; }
        public string Imp_Neto_No_Gravado { get; set; }
        public string Imp_Exento { get; set; }
        public string IVA { get; set; }
        public string Imp_Total { get; set; }
        public string Notas { get; set; }
        public string Existe { get; set; }
        public string idAgente { get; set; }
    }
}
