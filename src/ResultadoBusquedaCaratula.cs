/*
 * A plain data holder with settable properties and no logic, so any field the search leaves unset
 * keeps its type's default: null for text, zero for TotalFob, false for CaratulaBloqueada and
 * DateTime.MinValue for both dates.
 */
using System;

namespace Busqueda_Avanzada
{
    /// <summary>
    /// One S4 folder as the folder search returns it; the grid shows it and CrearCarpetaLocalDeS4
    /// stores it.
    /// </summary>
    public class ResultadoBusquedaCaratula
    {
        public string Id { get; set; }
        public string EmpresaId { get; set; }
        public string Carpeta { get; set; }
        public string CuitImportador { get; set; }
        public string NombreImportador { get; set; }
        public string CuitDespachante { get; set; }
        public string NombreDespachante { get; set; }
        public string CodigoSubregimen { get; set; }
        public string TipoSubregimen { get; set; }
        public string TipoOperacion { get; set; }
        public decimal TotalFob { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaModificacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public string VuestraReferencia { get; set; }
        public string Vendedor { get; set; }
        public string Estado { get; set; }
        public bool CaratulaBloqueada { get; set; }
    }
}
