/*
 * Carries a single idPersona string, null until set, with no validation of its content.
 */
namespace Busqueda_Avanzada.Entities
{
    public class ParamConsultaConstancia
    {
        private string _idPersona;


        #region Propiedades

        public string idPersona
        {
            get { return _idPersona; }
            set { _idPersona = value; }
        }

        #endregion
    }
}
