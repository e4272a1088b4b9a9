/*
 * Carries a refresh token and an access token as two independent strings, so setting one never
 * changes the other and both start null.
 */
namespace Busqueda_Avanzada
{
    public class Rtalogin
    {
        private string _refreshToken;
        private string _accessToken;

        public string RefreshToken
        {
            get { return _refreshToken; }
            set { _refreshToken = value; }
        }
        public string AccessToken
        {
            get { return _accessToken; }
            set { _accessToken = value; }
        }
    }
}
