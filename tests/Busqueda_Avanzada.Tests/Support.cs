// Test support: plays the host (hand-off values in the registry), opens Form1 as Main does,
// answers message boxes so none hangs the run, and reaches the PostgreSQL database behind the
// SQL Server stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
            Shown.Clear();
            Answer = DialogResult.Yes;
            if (timer != null) return;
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
}
