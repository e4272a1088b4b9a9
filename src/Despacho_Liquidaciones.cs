/*
 * Holds one settlement line for an IDN_DESPACHO as eight text properties over private backing
 * fields, all null on a new instance. Nothing is converted or validated here: amounts and dates
 * stay in whatever text form they were assigned, so any parsing or arithmetic is left to the code
 * that reads them.
 */
namespace Busqueda_Avanzada
{
    public class Despacho_Liquidaciones
    {

        string _NRO_LINEA = null;
        public string NRO_LINEA
        {
            get
            {
                return _NRO_LINEA;
            }
            set
            {
                _NRO_LINEA = value;
            }
        }

        string _CODIGO_CONCEPTO = null;
        public string CODIGO_CONCEPTO
        {
            get
            {
                return _CODIGO_CONCEPTO;
            }
            set
            {
                _CODIGO_CONCEPTO = value;
            }
        }

        string _LTAXABR = null;
        public string LTAXABR
        {
            get
            {
                return _LTAXABR;
            }
            set
            {
                _LTAXABR = value;
            }
        }

        string _TIPO_OBLIGACION = null;
        public string TIPO_OBLIGACION
        {
            get
            {
                return _TIPO_OBLIGACION;
            }
            set
            {
                _TIPO_OBLIGACION = value;
            }
        }

        /// <summary>
        /// Stored as a string, not a number, so a sum must parse it first, and the decimal
        /// separator in the text decides how it parses under the current culture.
        /// </summary>
        string _MONTO_CONCEPTO = null;
        public string MONTO_CONCEPTO
        {
            get
            {
                return _MONTO_CONCEPTO;
            }
            set
            {
                _MONTO_CONCEPTO = value;
            }
        }

        string _IDN_DESPACHO = null;
        public string IDN_DESPACHO
        {
            get
            {
                return _IDN_DESPACHO;
            }
            set
            {
                _IDN_DESPACHO = value;
            }
        }

        string _MOTIVO_GARANTIA = null;
        public string MOTIVO_GARANTIA
        {
            get
            {
                return _MOTIVO_GARANTIA;
            }
            set
            {
                _MOTIVO_GARANTIA = value;
            }
        }

        /// <summary>
        /// A date held as text; ordering two of these as strings matches date order only when both
        /// use the same fixed year-first format.
        /// </summary>
        string _FECHA_VENCIMIENTO_MOTIVO = null;
        public string FECHA_VENCIMIENTO_MOTIVO
        {
            get
            {
                return _FECHA_VENCIMIENTO_MOTIVO;
            }
            set
            {
                _FECHA_VENCIMIENTO_MOTIVO = value;
            }
        }
    }
}
