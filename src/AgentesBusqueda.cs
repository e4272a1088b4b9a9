/*
 * Holds one agent record as a plain property bag: a decimal Generadorid and seven text fields,
 * each property reading and writing its own private backing field with no checks or conversion. A
 * new instance starts with Generadorid 0 and every text field null, except Otros_Datos, which
 * starts as an empty string.
 */
namespace Busqueda_Avanzada
{
    public class AgentesBusqueda
    {

        /// <summary>
        /// Kept as decimal, unlike the int Generadorid of Cuentas and ComprasAFIP, so copying this
        /// value into one of those needs an explicit cast.
        /// </summary>
        decimal _Generadorid = 0;
        public decimal Generadorid
        {
            get
            {
                return _Generadorid;
            }
            set
            {
                _Generadorid = value;
            }
        }

        string _Nombre = null;
        public string Nombre
        {
            get
            {
                return _Nombre;
            }
            set
            {
                _Nombre = value;
            }
        }


        string _Direccion = null;
        public string Direccion
        {
            get
            {
                return _Direccion;
            }
            set
            {
                _Direccion = value;
            }
        }


        string _Ciudad = null;
        public string Ciudad
        {
            get
            {
                return _Ciudad;
            }
            set
            {
                _Ciudad = value;
            }
        }


        string _Provincia = null;
        public string Provincia
        {
            get
            {
                return _Provincia;
            }
            set
            {
                _Provincia = value;
            }
        }


        string _Telefonos = null;
        public string Telefonos
        {
            get
            {
                return _Telefonos;
            }
            set
            {
                _Telefonos = value;
            }
        }


        string _Cuit = null;
        public string Cuit {
            get
            {
                return _Cuit;
            }
            set
            {
                _Cuit = value;
            }
        }
        
        /// <summary>
        /// The only field initialised to an empty string instead of null, so reading Otros_Datos on
        /// a fresh instance gives a zero-length string; assigning null to it afterwards is still
        /// accepted.
        /// </summary>
        string _Otros_Datos = "";
        public string Otros_Datos
        {
            get
            {
                return _Otros_Datos;
            }
            set
            {
                _Otros_Datos = value;
            }
        }
    }
}
