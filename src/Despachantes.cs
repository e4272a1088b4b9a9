/*
 * Holds a name and a CUIT as text; the upper-case properties NOMBRE and CUIT read and write the
 * private fields _Nombre and _Cuit directly, with no validation of either value.
 */
namespace Busqueda_Avanzada
{
    public class Despachantes
    {
        string _Nombre = null;
        public string NOMBRE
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

        string _Cuit = null;
        public string CUIT
        {
            get
            {
                return _Cuit;
            }
            set
            {
                _Cuit = value;
            }
        }
    }
}
