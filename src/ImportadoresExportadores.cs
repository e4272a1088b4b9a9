/*
 * Pairs a name with a CUIT as two null-initialized strings, exposed through upper-case
 * pass-through properties with no validation or formatting.
 */
namespace Busqueda_Avanzada
{
    public class ImportadoresExportadores
    {
   

        #region Variables ...
        private string _Nombre = null;
        private string _Cuit = null;
        #endregion


        #region Propiedades ...
        public string NOMBRE
        {
            get { return this._Nombre; }
            set { this._Nombre = value; }
        }
        public string CUIT
        {
            get { return this._Cuit; }
            set { this._Cuit = value; }
        }

        #endregion
    }
}
