/*
 * Data shapes for an invoice, carried by FacturaResponse in its FacturaContable property.
 * FacturaContable holds header fields for the issuer, the customer and the dates, one list of
 * ConceptoFacturado line items and one Totales block of amounts. No behaviour is defined: every
 * member is a public auto-property, so whoever deserializes or builds an instance fills it.
 */
using System;
using System.Collections.Generic;

namespace Busqueda_Avanzada.Entities
{
    public class FacturaContable
    {
        public string NumeroFactura { get; set; }
        public string NombreEmisor { get; set; }
        public string EmisorRazonSocial { get; set; }
        public string EmisorDireccion { get; set; }
        public string EmisorCondicionFrenteIVA { get; set; }
        public string FacturaNota { get; set; }
        public string TipoFactura { get; set; }
        public string TipoDeVenta { get; set; }
        public string Moneda { get; set; }
        public DateTime? FechaFactura { get; set; }
        public string CuitCliente { get; set; }
        public string IngBrutosCliente { get; set; }
        /// <summary>
        /// Unlike the other dates, this one is a plain DateTime, so an instance that never sets it
        /// holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FechaInicioActividades { get; set; }
        public DateTime? PeriodoFacturadoDesde { get; set; }
        public DateTime? PeriodoFacturadoHasta { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public string CuitEmisor { get; set; }
        public string NombreCliente { get; set; }
        public string CondicionFrenteAlIVACliente { get; set; }
        public string CondicionDeVenta { get; set; }
        public string DomicilioCliente { get; set; }
        public string Observaciones { get; set; }
        public string IngBrutosEmisor { get; set; }
        public string WebEmisor { get; set; }
        /// <summary>
        /// Free text kept beside PeriodoFacturadoDesde and PeriodoFacturadoHasta; nothing here
        /// keeps it in agreement with those two dates.
        /// </summary>
        public string PeriodoFacturado { get; set; }
        public string Cae { get; set; }
        public DateTime? FechaVencimientoCAE { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned; check it before iterating.
        /// </summary>
        public List<ConceptoFacturado> ConceptosFacturados { get; set; }
        public Totales Totales { get; set; }
        public string PuntoDeVenta { get; set; }
    }

    /// <summary>
    /// One invoice line; Subtotal and Total are stored as given, never computed here from Cantidad,
    /// PrecioUnitario, Bonificacion or PorcentajeIVA.
    /// </summary>
    public class ConceptoFacturado
    {
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        public string UnidadMedida { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal Bonificacion { get; set; }
        public decimal Subtotal { get; set; }
        public decimal PorcentajeIVA { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// Invoice-level decimal amounts; none is derived from another or from ConceptosFacturados in
    /// this class.
    /// </summary>
    public class Totales
    {
        public decimal Iibb { get; set; }
        public decimal IVA105 { get; set; }
        public decimal IVA21 { get; set; }
        public decimal IVA27 { get; set; }
        public decimal Ley27430 { get; set; }
        public decimal PercepcionIVA { get; set; }
        public decimal Subtotal { get; set; }
        public decimal SubtotalGravadoConIVA { get; set; }
        public decimal SubTotalNoGrabadoConIVA { get; set; }
        public decimal Total { get; set; }
    }
}
