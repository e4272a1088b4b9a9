/*
 * Holds UserName, Password and Proyecto as three plain string properties that are not validated,
 * trimmed or required, so unset values stay null and any string, empty included, is stored as
 * given.
 */
namespace Busqueda_Avanzada
{
    public class paramsLogin
    {
        private string _userName;
        private string _password;
        private string _proyecto;
                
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
    }
}
