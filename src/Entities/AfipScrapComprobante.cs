/*
 * Carries one voucher row in the shape used by the AfipScrap_Comprobantes insert: nullable numbers
 * and amounts plus text fields. It can be filled property by property after the empty constructor
 * or all at once through the long constructor. MisComprobantesDA.InsertarAfipScrapCompras writes
 * its fields except GeneradorId and N1 to N10, which stay on the object only.
 */
namespace Busqueda_Avanzada.Entities
{
    public class AfipScrapComprobante
    {
        /// <summary>
        /// Leaves every property at its default, 0 for GeneradorId and null for all the rest, for
        /// callers that set fields one by one.
        /// </summary>
        public AfipScrapComprobante()
        {
        }

        /// <summary>
        /// Copies each argument into the property of the same name, in the order listed. The
        /// parameters alternate between typed values and the text fields N1 to N10. Because some
        /// neighbours share a type, such as n2, n3 and codigoAutorizacion as adjacent strings, a
        /// call that shifts an argument by one position can still compile and put the value in the
        /// wrong property.
        /// </summary>
        public AfipScrapComprobante( int generadorId,  decimal? idConsulta,  decimal? cuitConsulta,  string fecha,  int? tipo,
            string n1,  int? puntoVenta,  int? numeroDesde,  int? numeroHasta,  string n2,  string n3,  string codigoAutorizacion,
            string n4,  int? tipoDocumentoEmisor,  long? numeroDocumentoEmisor,  string denominacionReceptor,  int? tipoCambio,
            string moneda,  decimal? importeNetoGravado,  string n5,  decimal? importeNetoNoGravado,  string n6,  decimal? importeExento,
            string n7,  decimal? otrosTributos,  string n8,  decimal? importeIVA,  string n9,  decimal? importeOp,  string n10)
        {
            GeneradorId = generadorId;
            IdConsulta = idConsulta;
            CuitConsulta = cuitConsulta;
            Fecha = fecha;
            Tipo = tipo;
            N1 = n1;
            PuntoVenta = puntoVenta;
            NumeroDesde = numeroDesde;
            NumeroHasta = numeroHasta;
            N2 = n2;
            N3 = n3;
            CodigoAutorizacion = codigoAutorizacion;
            N4 = n4;
            TipoDocumentoEmisor = tipoDocumentoEmisor;
            NumeroDocumentoEmisor = numeroDocumentoEmisor;
            DenominacionReceptor = denominacionReceptor;
            TipoCambio = tipoCambio;
            Moneda = moneda;
            ImporteNetoGravado = importeNetoGravado;
            N5 = n5;
            ImporteNetoNoGravado = importeNetoNoGravado;
            N6 = n6;
            ImporteExento = importeExento;
            N7 = n7;
            OtrosTributos = otrosTributos;
            N8 = n8;
            ImporteIVA = importeIVA;
            N9 = n9;
            ImporteOp = importeOp;
            N10 = n10;
        }

        public int GeneradorId { get; set; }
        public decimal? IdConsulta { get; set; }
        public decimal? CuitConsulta { get; set; }
        public string Fecha { get; set; }
        public int? Tipo { get; set; }
        public string N1 { get; set; }
        public int? PuntoVenta { get; set; }
        public int? NumeroDesde { get; set; }
        public int? NumeroHasta { get; set; }
        public string N2 { get; set; }
        public string N3 { get; set; }
        public string CodigoAutorizacion { get; set; }
        public string N4 { get; set; }
        public int? TipoDocumentoEmisor { get; set; }
        public long? NumeroDocumentoEmisor { get; set; }
        public string DenominacionReceptor { get; set; }
        public int? TipoCambio { get; set; }
        public string Moneda { get; set; }
        public decimal? ImporteNetoGravado { get; set; }
        public string N5 { get; set; }
        public decimal? ImporteNetoNoGravado { get; set; }
        public string N6 { get; set; }
        public decimal? ImporteExento { get; set; }
        public string N7 { get; set; }
        public decimal? OtrosTributos { get; set; }
        public string N8 { get; set; }
        public decimal? ImporteIVA { get; set; }
        public string N9 { get; set; }
        public decimal? ImporteOp { get; set; }
        public string N10 { get; set; }
    }
}
