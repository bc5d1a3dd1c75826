/*
 * Reads and writes string values under a subkey named softInfoName inside the current user's
 * SOFTWARE registry key, through one lazily created shared instance. Each call opens and closes
 * its own keys, so no registry handle is kept between calls.
 */
using UnityEngine;
using Microsoft.Win32;
using System.Windows.Forms;

/// <summary>
/// 修改和读取注册表中软件的信息
/// </summary>
public class SetSoftWareInfo
{
    private static SetSoftWareInfo _instance;

    public string softInfoName = "ZALLAFENStarterInfo";

    private SetSoftWareInfo() { }

    public static SetSoftWareInfo GetInstace()
    {
        if(_instance ==null)
        {
            _instance = new SetSoftWareInfo();
        }
        return _instance;
    }

    public void SetKeyAndValue(string keyName,string starterOK)
    {
        RegistryKey regedit = Registry.CurrentUser.OpenSubKey(@"SOFTWARE", true);
        RegistryKey keycompany;
        // A missing subkey is created, closed and reopened writable before the value is set.
        if ((keycompany = regedit.OpenSubKey(softInfoName, true)) == null)
        {
            regedit.CreateSubKey(softInfoName).Close();
            keycompany = regedit.OpenSubKey(softInfoName, true);
            keycompany.SetValue(keyName, starterOK);
        }
        else
        {
           
            keycompany.SetValue(keyName, starterOK);
            
        }
        keycompany.Close();
        regedit.Close();
    }


    public string GetValue(string keyName)  
    {
        RegistryKey regedit = Registry.CurrentUser.OpenSubKey(@"SOFTWARE", true);
        RegistryKey keycompany;
        // A missing subkey returns an empty string without creating the subkey.
        if ((keycompany = regedit.OpenSubKey(softInfoName, true)) == null)
        {
            regedit.Close();
            return string.Empty;
        }
        try
        {
            object isHaveExp = keycompany.GetValue(keyName);
            // A missing value makes GetValue return null, so ToString throws and the catch returns
            // an empty string; finally closes both keys on every path out of the try.
            string s = isHaveExp.ToString();
            return s;
        }
        catch
        {
         
            return string.Empty;
        }
        finally
        {
            keycompany.Close();
            regedit.Close();
        }
    }

    public void DeleteKeyValue(string keyName)
    {
        RegistryKey regedit = Registry.CurrentUser.OpenSubKey(@"SOFTWARE", true);
        RegistryKey keycompany;
        if ((keycompany = regedit.OpenSubKey(softInfoName, true)) == null)
        {
            regedit.CreateSubKey(softInfoName).Close();
            keycompany = regedit.OpenSubKey(softInfoName, true);
            keycompany.SetValue(keyName, string.Empty);
        }
        else
        {
            // The value is not removed but overwritten with an empty string, creating the subkey
            // first if needed.
            keycompany.SetValue(keyName, string.Empty);
        }
        keycompany.Close();
        regedit.Close();
    }

   
}
