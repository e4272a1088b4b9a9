/*
 * Groups three independent string properties, EmpresaId, CuitImportador and FechaCreacionDesde,
 * with no checks or defaults, so each starts as null until set.
 */
namespace Busqueda_Avanzada
{
    public class paramsBusquedaCaratula
    {
        private string _empresaId;
        private string _cuitImportador;
        private string _fechaCreacionDesde;

        public string EmpresaId
        {
            get { return _empresaId; }
            set { _empresaId = value; }
        }

        public string CuitImportador
        {
            get { return _cuitImportador; }
            set { _cuitImportador = value; }
        }

        /// <summary>
        /// The date is kept as plain text, and nothing here parses it or checks its format.
        /// </summary>
        public string FechaCreacionDesde
        {
            get { return _fechaCreacionDesde; }
            set { _fechaCreacionDesde = value; }
        }
    }
}
