// Test support: plays the host (hand-off values in the registry), opens Form1 as Main does,
// answers message boxes so none hangs the run, and reaches the PostgreSQL database behind the
// SQL Server stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Busqueda_Avanzada.Tests
{
    static class Host
    {
        const string Seccion = @"Software\VB and VBA Program Settings\Sistema_Contable\Busqueda";

        /// <summary>Clears the hand-off section and writes CS and the given Name=Value pairs.</summary>
        public static void Write(params string[] pares)
        {
            Registry.CurrentUser.DeleteSubKeyTree(Seccion, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Seccion))
            {
                key.SetValue("CS", Environment.GetEnvironmentVariable("BUSQUEDA_CS") ?? "");
                foreach (string par in pares)
                {
                    int igual = par.IndexOf('=');
                    key.SetValue(par.Substring(0, igual), par.Substring(igual + 1));
                }
            }
        }

        public static string Read(string nombre)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Seccion))
                return key == null ? null : (string)key.GetValue(nombre);
        }

        /// <summary>Opens the window the way Main does and lets Load run.</summary>
        public static Form1 Open()
        {
            Form1 form = new Form1();
            form.Show();
            Pump();
            return form;
        }

        public static DevExpress.XtraGrid.Views.Grid.GridView Vista(Form1 form)
        {
            return Field<DevExpress.XtraGrid.Views.Grid.GridView>(form, "gridView1");
        }

        /// <summary>The values of a field in the rows the grid shows, in order.</summary>
        public static string[] Columna(DevExpress.XtraGrid.Views.Grid.GridView vista, string campo)
        {
            var valores = new List<string>();
            for (int i = 0; i < vista.RowCount; i++)
                valores.Add(Convert.ToString(vista.GetRowCellValue(i, vista.Columns[campo])));
            return valores.ToArray();
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++) Application.DoEvents();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            try
            {
                return owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }

    /// <summary>What a user does on the grid: type in the find panel, click a cell, press Enter.</summary>
    static class Usuario
    {
        public static void Buscar(DevExpress.XtraGrid.GridControl grid, string texto)
        {
            Host.Field<TextBox>(grid, "findText").Text = texto;
            Host.Pump();
        }

        /// <summary>A real mouse click (xdotool) on the cell of that column in that visible row.</summary>
        public static void ClickCelda(DevExpress.XtraGrid.GridControl grid, string columna, int fila)
        {
            DataGridView dgv = Host.Field<DataGridView>(grid, "Grid");
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                if (((DevExpress.XtraGrid.Columns.GridColumn)col.Tag).Name != columna) continue;
                dgv.FirstDisplayedScrollingColumnIndex = col.Index;
                Host.Pump();
                System.Drawing.Rectangle r = dgv.GetCellDisplayRectangle(col.Index, fila, false);
                System.Drawing.Point p = dgv.PointToScreen(new System.Drawing.Point(r.X + r.Width / 2, r.Y + r.Height / 2));
                using (Process x = Process.Start(new ProcessStartInfo("xdotool", "mousemove " + p.X + " " + p.Y + " click 1") { UseShellExecute = false }))
                    x.WaitForExit();
                for (int i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(25);
                }
                return;
            }
            throw new ArgumentException("no column " + columna);
        }

        public static void Enter(Form form)
        {
            var args = new object[] { new Message(), Keys.Return };
            form.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }
    }

    /// <summary>
    /// Answers every message box shown on the UI thread with Answer and records its text. A
    /// timer closes the box from inside its modal loop, so no box waits for a person.
    /// </summary>
    static class Dialogs
    {
        public static readonly List<string> Shown = new List<string>();
        public static DialogResult Answer = DialogResult.Yes;
        static Timer timer;

        public static void Start()
        {
            // Drains what an earlier Application.Exit left queued, so no modal loop ends at once.
            Host.Pump();
            Shown.Clear();
            Answer = DialogResult.Yes;
            // A new timer on the thread of the test that starts it: each test may run on its own thread.
            if (timer != null) timer.Dispose();
            timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(EnumerarFormularios()))
                {
                    FieldInfo texto = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (texto == null || !form.Visible) continue;
                    Shown.Add((string)texto.GetValue(form));
                    form.DialogResult = Answer;
                }
            };
            timer.Start();
        }

        static IEnumerable<Form> EnumerarFormularios()
        {
            foreach (Form form in Application.OpenForms) yield return form;
        }
    }

    /// <summary>The PostgreSQL database that the SQL Server stand-in hands every call to (psql, PG* variables).</summary>
    static class Db
    {
        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "db", "schema.sql"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>Drops everything and loads db/schema.sql again.</summary>
        public static void Reset()
        {
            Psql("-c \"DROP SCHEMA public CASCADE; CREATE SCHEMA public;\" -f \"" + Path.Combine(RepoRoot, "db", "schema.sql") + "\"", null);
        }

        public static void Exec(string sql)
        {
            Psql("", sql);
        }

        /// <summary>First column of the first row, as text.</summary>
        public static string Scalar(string sql)
        {
            return Psql("-tA", sql).Trim();
        }

        static string Psql(string args, string input)
        {
            var info = new ProcessStartInfo("psql", "-q -X -v ON_ERROR_STOP=1 " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process p = Process.Start(info))
            {
                if (input != null) p.StandardInput.Write(input);
                p.StandardInput.Close();
                string salida = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("psql: " + error);
                return salida;
            }
        }
    }

    /// <summary>
    /// The web services stand-in on 443 (the port the program's addresses imply), started with a
    /// data file the test writes; https-setup.sh has pointed the host names here.
    /// </summary>
    static class WebServices
    {
        static Process server;

        public static void Start(string json)
        {
            Stop();
            string datos = Path.Combine(Path.GetTempPath(), "busqueda-web-data.json");
            File.WriteAllText(datos, json);
            string dll = Path.Combine(Db.RepoRoot, "stubs", "WebServicesStandIn", "bin", "Release", "net10.0", "WebServicesStandIn.dll");
            var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" \"" + datos + "\" --cert \"" + Environment.GetEnvironmentVariable("BUSQUEDA_WEB_PFX") + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";
            server = Process.Start(info);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 443)) return;
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the web services stand-in did not start");
        }

        public static void Stop()
        {
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            server = null;
        }
    }
}
