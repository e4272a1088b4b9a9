// Stand-in for the accounting program (the host) that starts the search window: it writes the
// hand-off values under HKCU\Software\VB and VBA Program Settings\Sistema_Contable\Busqueda,
// starts the program, waits for it to end and prints what the program saved back.
// Usage: mono Host.exe <Busqueda_Avanzada.exe> [Name=Value ...]
using System;
using System.Diagnostics;
using Microsoft.Win32;

static class Program
{
    const string Seccion = @"Software\VB and VBA Program Settings\Sistema_Contable\Busqueda";

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Host.exe <Busqueda_Avanzada.exe> [Name=Value ...]");
            return 2;
        }
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Seccion))
        {
            for (int i = 1; i < args.Length; i++)
            {
                int igual = args[i].IndexOf('=');
                if (igual > 0)
                    key.SetValue(args[i].Substring(0, igual), args[i].Substring(igual + 1));
            }
        }

        using (Process programa = Process.Start(new ProcessStartInfo("mono", "\"" + args[0] + "\"") { UseShellExecute = false }))
        {
            programa.WaitForExit();
        }

        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Seccion))
        {
            foreach (string nombre in new[] { "Key", "Carpeta", "Notas", "IdAgente" })
                Console.WriteLine(nombre + "=" + key.GetValue(nombre, ""));
        }
        return 0;
    }
}
