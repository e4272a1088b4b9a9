/*
 * Shows a Crystal Reports report in a docked viewer for the parameters passed to the constructor.
 * When the viewer loads, it overwrites the server, database and SQL login in those parameters and
 * makes the current user's ODBC data source match them. It then loads the report file, applies the
 * login and three report parameters, and binds the report to the viewer. The report document is
 * closed and disposed when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace Busqueda_Avanzada
{
	/// <summary>
	/// Descripción breve de frmCrystalReporte.
	/// </summary>
	public class frmCrystalReporte : System.Windows.Forms.Form
    {
        ParametrosImpresionFactura paramLocal;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer1;
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The report file name and report parameters must be set before the form is shown, because
        /// they are read only when the viewer loads.
        /// </summary>
        public frmCrystalReporte(ParametrosImpresionFactura param)
        {
            paramLocal = param;
            InitializeComponent();
        }
		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Código generado por el Diseñador de Windows Forms
		private void InitializeComponent()
		{
            this.crystalReportViewer1 = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // crystalReportViewer1
            // 
            this.crystalReportViewer1.ActiveViewIndex = -1;
            this.crystalReportViewer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.crystalReportViewer1.Cursor = System.Windows.Forms.Cursors.Default;
            this.crystalReportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crystalReportViewer1.Location = new System.Drawing.Point(0, 0);
            this.crystalReportViewer1.Name = "crystalReportViewer1";
            this.crystalReportViewer1.Size = new System.Drawing.Size(844, 656);
            this.crystalReportViewer1.TabIndex = 0;
            this.crystalReportViewer1.Load += new System.EventHandler(this.crystalReportViewer1_Load);
            // 
            // frmCrystalReporte
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(844, 656);
            this.Controls.Add(this.crystalReportViewer1);
            this.Name = "frmCrystalReporte";
            this.Text = "Impresion de Formularios";
            this.ResumeLayout(false);

		}
		#endregion

        private void crystalReportViewer1_Load(object sender, System.EventArgs e)
        {

            string SERVIDOR_LOCAL="";

            paramLocal.Servidor = "192.168.2.191\\IXVEVEL";
            paramLocal.Database = "AlphaContable";
            paramLocal.Usuario_SQL = "sintiaw";
            paramLocal.Password_SQL = "<SQL_PASSWORD>";

            paramLocal.Servidor = "192.168.2.199\\DORBELIA";
            paramLocal.Database = "AlphaContable";
            paramLocal.Usuario_SQL = "usuario_reportes";
            paramLocal.Password_SQL = "<SQL_PASSWORD>";

            // Opens the ODBC data source key for writing. If the key is absent, the registry sync
            // is skipped and the report still loads.
            Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\ODBC\ODBC.INI\ReportesContable", true);
            if (rKey != null) 
              SERVIDOR_LOCAL = rKey.GetValue("Server", "").ToString();

            // Writes only when the stored value differs, so a key that already matches is left
            // untouched.
            if (rKey != null && SERVIDOR_LOCAL != paramLocal.Servidor)
            {
                rKey.SetValue("Server", paramLocal.Servidor);
            }

            string DATABASE_LOCAL = rKey != null ? rKey.GetValue("Database", "").ToString() : "";
            if (rKey != null && DATABASE_LOCAL != paramLocal.Database)
            {
                rKey.SetValue("Database", "AlphaContable");
            }
            if (rKey != null) rKey.Close();

            ReportDocument Reporte = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            // The report is closed and released with the window.
            this.FormClosed += (s, a) => { Reporte.Close(); Reporte.Dispose(); };
            // Loading must come before SetDatabaseLogon and SetParameterValue, since those apply
            // to the loaded report's connections and parameter fields.
            Reporte.Load(paramLocal.filename);
            Reporte.SetDatabaseLogon(paramLocal.Usuario_SQL, paramLocal.Password_SQL);


            Reporte.SetParameterValue("@Id_Empresa", paramLocal.Id_Empresa);
            Reporte.SetParameterValue("@N_AsientoGlobal", paramLocal.N_AsientoGlobal);
            Reporte.SetParameterValue("@Flag_Terceros", paramLocal.Flag_Terceros);

            crystalReportViewer1.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            // Assigning ReportSource and then calling Refresh makes the viewer run the report with
            // the parameters already set.
            crystalReportViewer1.ReportSource = Reporte;
            crystalReportViewer1.Refresh();

            // VISUALIZAR POR PANTALLA 
            crystalReportViewer1.Show();

        }
    }
}
