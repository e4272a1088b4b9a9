/*
 * Holds one record's values as a flat set of nullable fields, each exposed through a get/set
 * property that reads or writes its backing field with no conversion, validation or side effect.
 * Nothing is computed or cross-checked: amounts, currency codes, status text and status dates are
 * stored independently, so whatever fills the object decides how they relate. Every reference and
 * nullable field starts as null, letting a reader tell a value that was never supplied from a zero
 * or an empty string. The one exception is the non-nullable FechaOficializacion, which holds
 * DateTime.MinValue until it is assigned.
 */
using System;

namespace Busqueda_Avanzada
{
    /// <summary>
    /// Defines no equality or identity logic, so two instances holding the same values still
    /// compare as different references under default equality.
    /// </summary>
    public class DTO_Caratula
    {
        /// <summary>
        /// Each field maps one-to-one to the property of the same name without the underscore. The
        /// explicit null initializers match the defaults the runtime would assign anyway.
        /// </summary>
        private string _IdentificadorPropio = null;
        /// <summary>
        /// Float amounts keep about seven significant digits, so a value such as 12345678.9
        /// assigned here is stored as 12345679.
        /// </summary>
        private float? _CotizacionPagos = null;
        private string _CondicionVenta = null;
        private string _CodigoPaisOrigenDestino = null;
        private string _MedioTransporte = null;
        private float? _MontoFOB = null;
        /// <summary>
        /// Declared as double?, unlike the float? amounts around it, so it keeps about 15 to 16
        /// significant digits. Copying it into one of the float fields would round it.
        /// </summary>
        private double? _MontoFOBTotDol = null;
        private float? _MontoFlete = null;
        private float? _MontoSeguro = null;
        /// <summary>
        /// A count stored as float? accepts fractional and negative values; nothing here restricts
        /// it to whole numbers.
        /// </summary>
        private float? _CantidadBultos = null;
        private float? _PesoBrutoBultos = null;
        /// <summary>
        /// Currency codes sit in fields separate from the amounts. The class never pairs _DivisaFOB
        /// with _MontoFOB, so an amount with a null currency can be represented.
        /// </summary>
        private string _DivisaFOB = null;
        private string _DivisaFlete = null;
        private string _DivisaSeguro = null;
        private string _NombreImpoExpo = null;
        /// <summary>
        /// CUIT values are plain strings. No length or digit rule is enforced, and separators or
        /// leading zeros are kept exactly as given.
        /// </summary>
        private string _CuitImpoExpo = null;
        private string _CompradorVendedor = null;
        private string _NroRegManifiesto = null;
        private string _NroGuia = null;
        private string _NroReferenciaInterna = null;
        private string _NroDespacho = null;
        private string _CuitDespachante = null;
        /// <summary>
        /// Non-nullable, so an unassigned instance reports DateTime.MinValue rather than null.
        /// Callers that test for a missing date must compare against that value.
        /// </summary>
        private DateTime _FechaOficializacion;
        private string _TipoImpoExpo = null;
        /// <summary>
        /// Free text that is not linked to the _FechaEstado fields below; changing one never
        /// updates the others.
        /// </summary>
        private string _EstadoDeclaracion = null;
        private string _CodigoAduana = null;
        private string _CodigoAduanaOrigenDestino = null;
        private string _DocumentoTransporte = null;
        private string _Destinacion = null;
        private DateTime? _FechaArribo = null;
        /// <summary>
        /// Two separate float? values rather than one signed figure. Nothing here nets them against
        /// each other or against the FOB amount.
        /// </summary>
        private float? _AjusteIncluir = null;
        private float? _AjusteDeducir = null;
        /// <summary>
        /// Ten independent status dates, one per suffix. Any number of them may be set at once, and
        /// setting one never clears the rest.
        /// </summary>
        private DateTime? _FechaEstadoOFIC = null;
        private DateTime? _FechaEstadoSALI = null;
        private DateTime? _FechaEstadoPRES = null;
        private DateTime? _FechaEstadoDENU = null;
        private DateTime? _FechaEstadoOBSR = null;
        private DateTime? _FechaEstadoAUTO = null;
        private DateTime? _FechaEstadoBLOQ = null;
        private DateTime? _FechaEstadoCANC = null;
        private DateTime? _FechaEstadoVENC = null;
        private DateTime? _FechaEstadoANUL = null;
        private DateTime? _FechaVencimiento = null;
        private DateTime? _FechaEmbarque = null;
        private string _FacturaComercial = null;
        /// <summary>
        /// Declared as double?, like _MontoFOBTotDol, so these keep more precision than the float?
        /// amounts.
        /// </summary>
        private double? _InsumosImportTemporarDolar = null;
        private double? _InsumosImportConsumoDolar = null;
        private DateTime? _FechaLiberacion = null;
        private DateTime? _FechaPrecumplido = null;
        private DateTime? _FechaRegistracionCumplido = null;
        private DateTime? _FechaLibramientoCumplido = null;
        private DateTime? _FechaVencimientoEmbarque = null;
        /// <summary>
        /// Indicator fields are strings, not bool, so any text, including an empty string, can be
        /// stored. The meaning of each value is left to the code that reads it.
        /// </summary>
        private string _IndicadorBcra = null;
        private DateTime? _FechaBcra = null;
        private string _IndicadorLNA = null;
        private string _DeclaracionCancelar = null;


        #region Propiedades ...
        /// <summary>
        /// Every property below is a plain pass-through: the getter returns the field and the
        /// setter overwrites it. Assigning null to a nullable property therefore erases a value set
        /// earlier.
        /// </summary>
        public string IdentificadorPropio
        {
            get { return this._IdentificadorPropio; }
            set { this._IdentificadorPropio = value; }
        }
        public float? CotizacionPagos
        {
            get { return this._CotizacionPagos; }
            set { this._CotizacionPagos = value; }
        }
        public string CondicionVenta
        {
            get { return this._CondicionVenta; }
            set { this._CondicionVenta = value; }
        }
 
        public string CodigoPaisOrigenDestino
        {
            get { return this._CodigoPaisOrigenDestino; }
            set { this._CodigoPaisOrigenDestino = value; }
        }
        public string MedioTransporte
        {
            get { return this._MedioTransporte; }
            set { this._MedioTransporte = value; }
        }
        /// <summary>
        /// Declared as float? while MontoFOBTotDol is double?. Assigning a double here needs an
        /// explicit cast, which rounds the value to float precision.
        /// </summary>
        public float? MontoFOB
        {
            get { return this._MontoFOB; }
            set { this._MontoFOB = value; }
        }
        public double? MontoFOBTotDol
        {
            get { return this._MontoFOBTotDol; }
            set { this._MontoFOBTotDol = value; }
        }
        public float? MontoFlete
        {
            get { return this._MontoFlete; }
            set { this._MontoFlete = value; }
        }
        public float? MontoSeguro
        {
            get { return this._MontoSeguro; }
            set { this._MontoSeguro = value; }
        }
        public float? CantidadBultos
        {
            get { return this._CantidadBultos; }
            set { this._CantidadBultos = value; }
        }
        public float? PesoBrutoBultos
        {
            get { return this._PesoBrutoBultos; }
            set { this._PesoBrutoBultos = value; }
        }
        public string DivisaFOB
        {
            get { return this._DivisaFOB; }
            set { this._DivisaFOB = value; }
        }
        public string DivisaFlete
        {
            get { return this._DivisaFlete; }
            set { this._DivisaFlete = value; }
        }
        public string DivisaSeguro
        {
            get { return this._DivisaSeguro; }
            set { this._DivisaSeguro = value; }
        }
        public string NombreImpoExpo
        {
            get { return this._NombreImpoExpo; }
            set { this._NombreImpoExpo = value; }
        }
        public string CuitImpoExpo
        {
            get { return this._CuitImpoExpo; }
            set { this._CuitImpoExpo = value; }
        }
        public string CompradorVendedor
        {
            get { return this._CompradorVendedor; }
            set { this._CompradorVendedor = value; }
        }
        public string NroRegManifiesto
        {
            get { return this._NroRegManifiesto; }
            set { this._NroRegManifiesto = value; }
        }
        public string NroGuia
        {
            get { return this._NroGuia; }
            set { this._NroGuia = value; }
        }
        public string NroReferenciaInterna
        {
            get { return this._NroReferenciaInterna; }
            set { this._NroReferenciaInterna = value; }
        }
        public string NroDespacho
        {
            get { return this._NroDespacho; }
            set { this._NroDespacho = value; }
        }
        public string CuitDespachante
        {
            get { return this._CuitDespachante; }
            set { this._CuitDespachante = value; }
        }
        /// <summary>
        /// Assigning default(DateTime) here cannot be told apart from never setting the property.
        /// </summary>
        public DateTime FechaOficializacion
        {
            get { return this._FechaOficializacion; }
            set { this._FechaOficializacion = value; }
        }
        public string TipoImpoExpo
        {
            get { return this._TipoImpoExpo; }
            set { this._TipoImpoExpo = value; }
        }
        public string EstadoDeclaracion
        {
            get { return this._EstadoDeclaracion; }
            set { this._EstadoDeclaracion = value; }
        }
        public string CodigoAduana
        {
            get { return this._CodigoAduana; }
            set { this._CodigoAduana = value; }
        }
        public string CodigoAduanaOrigenDestino
        {
            get { return this._CodigoAduanaOrigenDestino; }
            set { this._CodigoAduanaOrigenDestino = value; }
        }
        public string DocumentoTransporte
        {
            get { return this._DocumentoTransporte; }
            set { this._DocumentoTransporte = value; }
        }
        public string Destinacion
        {
            get { return this._Destinacion; }
            set { this._Destinacion = value; }
        }
        /// <summary>
        /// Keeps whatever DateTimeKind the caller supplied (Local, Utc or Unspecified); no
        /// conversion to a common time zone is done.
        /// </summary>
        public DateTime? FechaArribo
        {
            get { return this._FechaArribo; }
            set { this._FechaArribo = value; }
        }
        public float? AjusteIncluir
        {
            get { return this._AjusteIncluir; }
            set { this._AjusteIncluir = value; }
        }
        public float? AjusteDeducir
        {
            get { return this._AjusteDeducir; }
            set { this._AjusteDeducir = value; }
        }
        /// <summary>
        /// Reading .Value on any of these nullable dates throws InvalidOperationException when it
        /// is null. Check HasValue or call GetValueOrDefault first.
        /// </summary>
        public DateTime? FechaEstadoOFIC
        {
            get { return this._FechaEstadoOFIC; }
            set { this._FechaEstadoOFIC = value; }
        }
        public DateTime? FechaEstadoSALI
        {
            get { return this._FechaEstadoSALI; }
            set { this._FechaEstadoSALI = value; }
        }
        public DateTime? FechaEstadoPRES
        {
            get { return this._FechaEstadoPRES; }
            set { this._FechaEstadoPRES = value; }
        }
        public DateTime? FechaEstadoDENU
        {
            get { return this._FechaEstadoDENU; }
            set { this._FechaEstadoDENU = value; }
        }
        public DateTime? FechaEstadoOBSR
        {
            get { return this._FechaEstadoOBSR; }
            set { this._FechaEstadoOBSR = value; }
        }
        public DateTime? FechaEstadoAUTO
        {
            get { return this._FechaEstadoAUTO; }
            set { this._FechaEstadoAUTO = value; }
        }
        public DateTime? FechaEstadoBLOQ
        {
            get { return this._FechaEstadoBLOQ; }
            set { this._FechaEstadoBLOQ = value; }
        }
        public DateTime? FechaEstadoCANC
        {
            get { return this._FechaEstadoCANC; }
            set { this._FechaEstadoCANC = value; }
        }
        public DateTime? FechaEstadoVENC
        {
            get { return this._FechaEstadoVENC; }
            set { this._FechaEstadoVENC = value; }
        }
        public DateTime? FechaEstadoANUL
        {
            get { return this._FechaEstadoANUL; }
            set { this._FechaEstadoANUL = value; }
        }
        public DateTime? FechaVencimiento
        {
            get { return this._FechaVencimiento; }
            set { this._FechaVencimiento = value; }
        }
        public DateTime? FechaEmbarque
        {
            get { return this._FechaEmbarque; }
            set { this._FechaEmbarque = value; }
        }
        public string FacturaComercial
        {
            get { return this._FacturaComercial; }
            set { this._FacturaComercial = value; }
        }
        public double? InsumosImportTemporarDolar
        {
            get { return this._InsumosImportTemporarDolar; }
            set { this._InsumosImportTemporarDolar = value; }
        }
        public double? InsumosImportConsumoDolar
        {
            get { return this._InsumosImportConsumoDolar; }
            set { this._InsumosImportConsumoDolar = value; }
        }
        public DateTime? FechaLiberacion
        {
            get { return this._FechaLiberacion; }
            set { this._FechaLiberacion = value; }
        }
        public DateTime? FechaPrecumplido
        {
            get { return this._FechaPrecumplido; }
            set { this._FechaPrecumplido = value; }
        }
        public DateTime? FechaRegistracionCumplido
        {
            get { return this._FechaRegistracionCumplido; }
            set { this._FechaRegistracionCumplido = value; }
        }
        public DateTime? FechaLibramientoCumplido
        {
            get { return this._FechaLibramientoCumplido; }
            set { this._FechaLibramientoCumplido = value; }
        }
        public DateTime? FechaVencimientoEmbarque
        {
            get { return this._FechaVencimientoEmbarque; }
            set { this._FechaVencimientoEmbarque = value; }
        }
        public string IndicadorBcra
        {
            get { return this._IndicadorBcra; }
            set { this._IndicadorBcra = value; }
        }
        public DateTime? FechaBcra
        {
            get { return this._FechaBcra; }
            set { this._FechaBcra = value; }
        }
        public string IndicadorLNA
        {
            get { return this._IndicadorLNA; }
            set { this._IndicadorLNA = value; }
        }
        /// <summary>
        /// Stored as given; no check ties it to _NroDespacho or any other field.
        /// </summary>
        public string DeclaracionCancelar
        {
            get { return this._DeclaracionCancelar; }
            set { this._DeclaracionCancelar = value; }
        }

        #endregion


    }
}
