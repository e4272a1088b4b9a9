/*
 * Holds one set of web access settings in private fields, each exposed by a get/set property that
 * stores and returns values unchanged, without validation.
 */
namespace Busqueda_Avanzada
{
    /// <summary>
    /// A new instance starts with both int fields at 0 and all string fields null until set;
    /// properties may be set in any order.
    /// </summary>
    public class DatosAccesoWeb
    {
        private int _generadorid;
        private string _empresaId;
        private string _userName;
        private string _password;
        private string _proyecto;

        /// <summary>
        /// Kept as an int rather than a bool, so the setter accepts any value; this class gives no
        /// meaning to any of them.
        /// </summary>
        private int _usaAlphaDespachos;
        private string _cuitDespachanteAlphaDespachos;
        private string _cuitEmpresaS4;
        private string _codigoVerificador;


        public int Generadorid
        {
            get { return _generadorid; }
            set { _generadorid = value; }
        }
        public string EmpresaId
        {
            get { return _empresaId; }
            set { _empresaId = value; }
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public string Proyecto
        {
            get { return _proyecto; }
            set { _proyecto = value; }
        }



        public int UsaAlphaDespachos
        {
            get { return _usaAlphaDespachos; }
            set { _usaAlphaDespachos = value; }
        }
        public string CuitDespachanteAlphaDespachos
        {
            get { return _cuitDespachanteAlphaDespachos; }
            set { _cuitDespachanteAlphaDespachos = value; }
        }
        public string CuitEmpresaS4
        {
            get { return _cuitEmpresaS4; }
            set { _cuitEmpresaS4 = value; }
        }
        /// <summary>
        /// Like every setter here, this one accepts null or empty strings.
        /// </summary>
        public string CodigoVerificador
        {
            get { return _codigoVerificador; }
            set { _codigoVerificador = value; }
        }
    }
}
