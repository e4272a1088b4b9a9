/*
 * Resolves the application's SQL Server connection strings, preferring a value read from the
 * registry through Registro and falling back to the app configuration file through a lazily
 * created AppSettingsReader. Configuration-file values are cached in static fields, while the
 * registry is consulted again on each read. ObtenerCredenciales splits the main connection string
 * into its parts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Busqueda_Avanzada
{
	/// <summary>
	/// Descripción breve de Configuracion.
	/// </summary>
	public static class Configuracion
	{
		private static void confReader()
		{
			if (_confReader == null)
			{
				_confReader = new AppSettingsReader();
			}
		}

        public static string _connectionStringReg = null; 

		public static string ConnectionString {
			get {
				// Because this check runs on every get, a registry value overrides the
				// configuration file as soon as it exists.
				string rs = Registro.GetSetting("Sistema_Contable","Busqueda","CS",null);
				if(rs != null) {
					_connectionString = rs; 
				} else {
					confReader();
					// When this public field is non-null, the configuration file is skipped and
					// the last cached value, possibly null, is returned.
					if (_connectionStringReg == null)
						_connectionString = (String)_confReader.GetValue("connectionString",typeof(String));
				}
				return _connectionString;
			}
		}

        public static void ObtenerCredenciales(out string usuario, out string password, out string server, out string database)
        {
            string connectionString = ConnectionString;
            var builder = new SqlConnectionStringBuilder(connectionString);

            usuario = builder.UserID;
            password = builder.Password;
            server = builder.DataSource.Replace("\\", "\\");
            database = builder.InitialCatalog;
        }
        public static string ConnectionStringHisto
        {
            get
            {
                // Reads the same registry value as ConnectionString, so when it exists both
                // properties return the same string.
                string rs = Registro.GetSetting("Sistema_Contable", "Busqueda", "CS", null);
                if (rs != null)
                {
                    _connectionStringHisto = rs; 
                }
                else
                {
                    confReader();
                    // The configuration file is read only while nothing is cached, and
                    // AppSettingsReader throws if the key is missing.
                    if (_connectionStringHisto == null)
                        _connectionStringHisto = (String)_confReader.GetValue("connectionStringHisto", typeof(String));
                }
                return _connectionStringHisto;
            }
        }

		private static AppSettingsReader _confReader = null;
	    private static String _connectionString = null;
        private static String _connectionStringHisto = null;
		private static String _AppPath = null;
		private static SqlConnection _connection = null;
	}
}
