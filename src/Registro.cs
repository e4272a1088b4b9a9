/*
 * Reads and writes string settings under HKEY_CURRENT_USER at the path Visual Basic's
 * SaveSetting/GetSetting use, grouped by application, section and key.
 */
using System;
using Microsoft.Win32;

namespace Busqueda_Avanzada
{
  internal class Registro
  {
    public static void SaveSetting(String appName, String section, String key, String setting)
    {
      RegistryKey currentUserKey = Registry.CurrentUser;
      // CreateSubKey opens the path or creates it on first save.
      using (RegistryKey MyReg = currentUserKey.CreateSubKey("Software\\VB and VBA Program Settings\\" + appName + "\\" + section))
        MyReg.SetValue(key, setting);
    }

    public static String GetSetting(String appName, String section, String key, String sDefault)
    {
      RegistryKey currentUserKey = Registry.CurrentUser;
      // Returns null when the section was never saved, so the default is kept.
      RegistryKey MyReg = currentUserKey.OpenSubKey("Software\\VB and VBA Program Settings\\" + appName + "\\" + section);

      String sValue = sDefault;
      if (MyReg != null)
        using (MyReg)
          sValue = (String)MyReg.GetValue(key, sDefault);
      return sValue;
    }
  }
}
