/*
 * Holds one row of summary values as string and date properties, each a direct get/set over its
 * field. The string fields start as null. The date field is instead set to DateTime.Now when the
 * object is created, so an instance that is never given a date still reports its construction time
 * in local time.
 */
using System;

namespace Busqueda_Avanzada
{
    public class INFO_DESPACHOS
    {
       

        #region Variables ...
        private string _DESPACHO = null;
        private string _DESTINACION = null;
        private string _IDENTIFICADOR_PROPIO = null;
        private string _COMPRADOR_VENDEDOR = null;
        private string _CUIT_IMPO_EXPO = null;
        private string _DIVISA_FOB = null;
        /// <summary>
        /// Amount and weight are held as strings, so no numeric format, decimal separator or range
        /// is enforced. Parsing them to numbers is left to the reader, unlike the float? amounts in
        /// DTO_Caratula.
        /// </summary>
        private string _MONTO_FOB = null;
        private string _PESO_BRUTO_BULTOS = null;
        /// <summary>
        /// Initialized per instance at construction, so two objects created moments apart carry
        /// slightly different values, both with DateTimeKind.Local.
        /// </summary>
        private DateTime _FECHA_OFICIALIZACION = DateTime.Now;
        private string _ESTADO_DESPACHO = null;
        private string _RESPONSABLE = null;
        private string _DocTransporte = null;
        private string _Identificador_Externo = null;
        #endregion


        #region Propiedades ...
        public string DESPACHO
        {
            get { return this._DESPACHO; }
            set { this._DESPACHO = value; }
        }
        public string DESTINACION
        {
            get { return this._DESTINACION; }
            set { this._DESTINACION = value; }
        }
        public string IDENTIFICADOR_PROPIO
        {
            get { return this._IDENTIFICADOR_PROPIO; }
            set { this._IDENTIFICADOR_PROPIO = value; }
        }
        public string COMPRADOR_VENDEDOR
        {
            get { return this._COMPRADOR_VENDEDOR; }
            set { this._COMPRADOR_VENDEDOR = value; }
        }
        public string CUIT_IMPO_EXPO
        {
            get { return this._CUIT_IMPO_EXPO; }
            set { this._CUIT_IMPO_EXPO = value; }
        }
        public string DIVISA_FOB
        {
            get { return this._DIVISA_FOB; }
            set { this._DIVISA_FOB = value; }
        }
        public string MONTO_FOB
        {
            get { return this._MONTO_FOB; }
            set { this._MONTO_FOB = value; }
        }
        public string PESO_BRUTO_BULTOS
        {
            get { return this._PESO_BRUTO_BULTOS; }
            set { this._PESO_BRUTO_BULTOS = value; }
        }
        public DateTime FECHA_OFICIALIZACION
        {
            get { return this._FECHA_OFICIALIZACION; }
            set { this._FECHA_OFICIALIZACION = value; }
        }
        public string ESTADO_DESPACHO
        {
            get { return this._ESTADO_DESPACHO; }
            set { this._ESTADO_DESPACHO = value; }
        }
        public string RESPONSABLE
        {
            get { return this._RESPONSABLE; }
            set { this._RESPONSABLE = value; }
        }
        public string DocTransporte
        {
            get { return this._DocTransporte; }
            set { this._DocTransporte = value; }
        }
        public string Identificador_Externo
        {
            get { return this._Identificador_Externo; }
            set { this._Identificador_Externo = value; }
        }
        #endregion
    }
}
