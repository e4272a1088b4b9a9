/*
 * Plain data holder with no logic: callers set a file name, integer identifiers and flags, and the
 * database server, database name and SQL login used for the work.
 */
namespace Busqueda_Avanzada
{
    public class ParametrosImpresionFactura
    {
        public string filename { get; set; }
        public int Id_Empresa { get; set; }
        public int N_AsientoGlobal { get; set; }
        public int Flag_Terceros { get; set; }
        public int Flag_Proforma { get; set; }
        public int Flag_Rendicion { get; set; }
        public string Servidor { get; set; }
        public string Database { get; set; }
        public string Usuario_SQL { get; set; }
        public string Password_SQL { get; set; }
    }
}
