/*
 * A plain data holder with six public string properties, named for a file, a folder, a server, a
 * database and SQL login values, with no validation or defaults.
 */
using Alpha.Utilidades.General.Entidades;
using Newtonsoft.Json;
using System.Windows.Forms;
using Alpha.Util;
using CrystalDecisions.CrystalReports.Engine;
using PdfiumViewer;

namespace Busqueda_Avanzada
{
    public class ParametrosImpresionCarpeta
    {
        #region Propiedades
        public string filename { get; set; }
        public string Carpeta { get; set; }
        public string Servidor { get; set; }
        public string Database { get; set; }
        public string Usuario_SQL { get; set; }
        public string Password_SQL { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The empty constructor leaves every property null until a caller sets it.
        /// </summary>
        public ParametrosImpresionCarpeta()
        {

        }
        #endregion

    }

    
}
