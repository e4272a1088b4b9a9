// Stand-in for the report engine (CrystalDecisions.CrystalReports.Engine.ReportDocument and
// CrystalDecisions.Windows.Forms.CrystalReportViewer; not available here): the document keeps the
// report file, the logon user and the parameter values it is given, and the viewer lists them in
// a read-only text box. No report is rendered. Only the members the program uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        internal readonly List<KeyValuePair<string, object>> Parameters = new List<KeyValuePair<string, object>>();

        public string FileName { get; private set; }
        public bool IsLoaded { get { return FileName != null; } }
        internal string LogonUser { get; private set; }

        public void Load(string filename)
        {
            FileName = filename;
        }

        public void SetDatabaseLogon(string user, string password)
        {
            LogonUser = user;
        }

        public void SetParameterValue(string name, object value)
        {
            Parameters.RemoveAll(p => p.Key == name);
            Parameters.Add(new KeyValuePair<string, object>(name, value));
        }

        internal string Describe()
        {
            var text = new StringBuilder();
            text.AppendLine("Informe: " + FileName + (File.Exists(FileName) ? "" : " (archivo no encontrado)"));
            text.AppendLine("Usuario: " + LogonUser);
            text.AppendLine("Parámetros:");
            foreach (var p in Parameters)
                text.AppendLine("  " + p.Key + " = " + p.Value);
            return text.ToString();
        }

        /// <summary>Unloads the report file.</summary>
        public void Close()
        {
            FileName = null;
        }

        public void Dispose() { }
    }
}

namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType { None, GroupTree, ParameterPanel }

    public class CrystalReportViewer : UserControl
    {
        readonly TextBox text = new TextBox
        {
            Name = "ReportText",
            Dock = DockStyle.Fill,
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
        };
        object reportSource;

        public CrystalReportViewer()
        {
            Controls.Add(text);
            text.GotFocus += (s, e) => text.Select(0, 0);
        }

        public int ActiveViewIndex { get; set; }
        public ToolPanelViewType ToolPanelView { get; set; }

        /// <summary>The report document; the viewer shows its file, logon user and parameters.</summary>
        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                text.Text = (value as CrystalDecisions.CrystalReports.Engine.ReportDocument)?.Describe() ?? Convert.ToString(value);
            }
        }
    }
}
