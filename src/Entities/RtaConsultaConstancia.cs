/*
 * Holds the values returned for one person as independent string properties plus one nullable
 * date, each a direct get/set over its backing field. No property is derived from another and
 * nothing is validated, so an instance can hold any combination of values, for example both
 * RazonSocial and Apellido set, or neither. Every field starts as null until assigned.
 */
using System;

namespace Busqueda_Avanzada.Entities
{
    public class RtaConsultaConstancia
    {
        #region Miembros

        /// <summary>
        /// Address parts are kept as separate strings. Nothing here joins them into one address or
        /// checks that _IdProvincia and _DescripcionProvincia agree.
        /// </summary>
        private string _Caracterizacion;
        private string _CodPostal;
        private string _DatoAdicional;
        private string _Direccion;
        private string _IdProvincia;
        private string _Localidad;
        private string _DescripcionProvincia;
        private string _TipoDomicilio;
        private string _EstadoClave;
        private string _IdPersonaRta;
        private string _RazonSocial;
        private string _Apellido;
        private string _Nombres;
        private string _TipoClave;
        private string _TipoPersona;
        /// <summary>
        /// The only field that is not a string. Null means no date was supplied, and the
        /// DateTimeKind is kept as assigned.
        /// </summary>
        private DateTime? _FechaContratoSocial;
        /// <summary>
        /// The three tax fields are strings rather than bool, so the values they accept are
        /// whatever the filling code writes. No mutual exclusion is enforced between them.
        /// </summary>
        private string _ImpuestoIVA;
        private string _ImpuestoIVAEXENTO;
        private string _ImpuestoMONOTRIBUTO;


        #endregion

        #region Propiedades

        public string Caracterizacion
        {
            get { return _Caracterizacion; }
            set { _Caracterizacion = value; }
        }

        public string CodPostal
        {
            get { return _CodPostal; }
            set { _CodPostal = value; }
        }

        public string DatoAdicional
        {
            get { return _DatoAdicional; }
            set { _DatoAdicional = value; }
        }

        public string Direccion
        {
            get { return _Direccion; }
            set { _Direccion = value; }
        }

        public string IdProvincia
        {
            get { return _IdProvincia; }
            set { _IdProvincia = value; }
        }

        public string Localidad
        {
            get { return _Localidad; }
            set { _Localidad = value; }
        }

        public string DescripcionProvincia
        {
            get { return _DescripcionProvincia; }
            set { _DescripcionProvincia = value; }
        }

        public string TipoDomicilio
        {
            get { return _TipoDomicilio; }
            set { _TipoDomicilio = value; }
        }

        public string EstadoClave
        {
            get { return _EstadoClave; }
            set { _EstadoClave = value; }
        }

        /// <summary>
        /// Nothing in this class links IdPersonaRta to ParamConsultaConstancia.idPersona. Any match
        /// between the two has to be set or checked by the caller.
        /// </summary>
        public string IdPersonaRta
        {
            get { return _IdPersonaRta; }
            set { _IdPersonaRta = value; }
        }

        public string RazonSocial
        {
            get { return _RazonSocial; }
            set { _RazonSocial = value; }
        }

        public string Apellido
        {
            get { return _Apellido; }
            set { _Apellido = value; }
        }

        public string Nombres
        {
            get { return _Nombres; }
            set { _Nombres = value; }
        }

        public string TipoClave
        {
            get { return _TipoClave; }
            set { _TipoClave = value; }
        }

        public string TipoPersona
        {
            get { return _TipoPersona; }
            set { _TipoPersona = value; }
        }

        public DateTime? FechaContratoSocial
        {
            get { return _FechaContratoSocial; }
            set { _FechaContratoSocial = value; }
        }
        
        public string ImpuestoIVA
        {
            get { return _ImpuestoIVA; }
            set { _ImpuestoIVA = value; }
        }

        public string ImpuestoIVAEXENTO
        {
            get { return _ImpuestoIVAEXENTO; }
            set { _ImpuestoIVAEXENTO = value; }
        }

        public string ImpuestoMONOTRIBUTO
        {
            get { return _ImpuestoMONOTRIBUTO; }
            set { _ImpuestoMONOTRIBUTO = value; }
        }

        #endregion
    }
}
