/*
 * Wraps one LitJson tree loaded from a file or from JSON text, with typed getters, setters that
 * write the whole tree back to the file, and a helper that writes rows of doubles to a new file.
 * Every getter goes through mJsonItem, so a failed lookup becomes an integer 0 node. Getters with
 * a try block turn the resulting cast failure into a fixed fallback, while the others let
 * exceptions through. The path must be set through the constructor or SetPath before any read or
 * write, since mJsonData starts null and every setter saves to path.
 */
using System.IO;
using LitJson;
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class MyJSON
{
    private string path; //文件路径  
    private JsonData mJsonData;

    private Hashtable args = new Hashtable();


    public MyJSON()
    {
    }

    /// <summary>
    /// Loads and parses the file at once, so a missing or malformed file throws here.
    /// </summary>
    public MyJSON(string path)
    {
        this.path = path;
        setJsonData();

    }

    /// <summary>
    /// type 0 reads mypath as a file and type 1 parses mypath itself as JSON text; any other type
    /// only stores the path and leaves the old tree in place.
    /// </summary>
    public void SetPath(string mypath, int type = 0)
    {
        path = mypath;
        if (type == 0)
            setJsonData();
        else if (type == 1)
            LoadTextFromUrl();
    }

    private void setJsonData()
    {
        StreamReader sr = new StreamReader(path);
        string str = sr.ReadToEnd();
        sr.Close();
        sr.Dispose();
        mJsonData = JsonMapper.ToObject(str);
    }

    //从网络接收文本json并解析
    private void LoadTextFromUrl()
    {
        // The string held in path is the JSON document here, not a location.
        mJsonData = JsonMapper.ToObject(path);
    }

    /// <summary>  
    /// 取得JsonData项  
    /// </summary>  
    private JsonData mJsonItem(string name)
    {
        // Any failure, such as a null tree or a key that cannot be read, returns 0, which converts
        // implicitly to an integer JsonData; callers then see IsInt true or get a cast failure.
        try
        {
            return mJsonData[name];
        }
        catch (Exception)
        {
            return 0;
        }

    }

    /// <summary>  
    /// 保存  
    /// </summary>  
    public void Save(string newPath)
    {
        // Any existing file is deleted first so CreateText starts empty; the tree is written
        // pretty-printed and followed by one newline.
        FileInfo fInfo = new FileInfo(newPath);
        if (File.Exists(newPath))
        {
            File.Delete(newPath);
        }
        StreamWriter sw = fInfo.CreateText();
        JsonWriter writer = new JsonWriter(sw);
        writer.PrettyPrint = true;
        mJsonData.ToJson(writer);
        sw.WriteLine();
        sw.Close();
        sw.Dispose();
    }

    #region 获取属性  
    /// <summary>
    /// Tests the node's kind in the order string, int, double, bool and returns it boxed, with
    /// doubles narrowed to float; any other kind, including object and array, yields integer 0.
    /// </summary>
    private object GetValue(string name)
    {
        if (mJsonItem(name).IsString)
        {
            return (string)mJsonItem(name);
        }
        else if (mJsonItem(name).IsInt)
        {
            return (int)mJsonItem(name);
        }
        else if (mJsonItem(name).IsDouble)
        {
            return (float)(double)mJsonItem(name);
        }
        else if (mJsonItem(name).IsBoolean)
        {
            return (bool)mJsonItem(name);
        }
        else
        {
            return 0;
        }

    }

    public string GetString(string name)
    {
        try
        {
            // A missing key returns "0" here because the integer fallback node fails the string
            // cast.
            return (string)mJsonItem(name);
        }
        catch (Exception)
        {
            return "0";
        }

    }

    public string GetString(string name,string valueName)
    {
        try
        {
            // Reads the first element of the array under name, then its valueName member: for
            // {"a":[{"b":"x"}]}, GetString("a","b") returns "x"; any failure returns "-1".
            return (string)mJsonItem(name)[0][valueName];
        }
        catch (Exception)
        {
            return "-1";
        }

    }


    public string GetString(string name1,string name2, string valueName)
    {
        try
        {
            // Two levels of the same pattern: name1's first element, then the first element of its
            // name2 array, then valueName.
            return (string)mJsonItem(name1)[0][name2][0][valueName];
        }
        catch (Exception)
        {
            return "-1";
        }

    }

    public string[] GetStringArray(string name)
    {
        string[] tempReStrng;
        try
        {
            // Count on a scalar node, including the integer fallback, throws, so a missing key
            // yields the one-element array {"0"}.
            tempReStrng = new string[mJsonItem(name).Count];
            for (int i = 0; i < mJsonItem(name).Count; i++)
            {
                tempReStrng[i] = (string)mJsonItem(name)[i];
            }
        }
        catch (Exception)
        {
            tempReStrng = new string[1];
            tempReStrng[0] = "0";
        }
        return tempReStrng;

    }

    public string[] GetStringArray(string name,string valueName)
    {
        string[] tempReStrng;
        try
        {
            tempReStrng = new string[mJsonItem(name)[0][valueName].Count];
            for (int i = 0; i < mJsonItem(name)[0][valueName].Count; i++)
            {
                tempReStrng[i] = (string)mJsonItem(name)[0][valueName][i];
            }
        }
        catch (Exception)
        {
            tempReStrng = new string[1];
            tempReStrng[0] = "0";
        }
        return tempReStrng;

    }




    public string[] GetStringArray(string name1, string name2, string valueName)
    {

            // Without a try block, any missing level here throws to the caller instead of
            // returning a fallback.
            string[] tempReStrng = new string[mJsonItem(name1)[0][name2][0][valueName].Count];
            for (int i = 0; i < tempReStrng.Length; i++)
            {
                tempReStrng[i] = (string)mJsonItem(name1)[0][name2][0][valueName][i];
            }

        return tempReStrng;
    }



    public int GetInt(string name)
    {
        try
        {
            // A missing key returns 0, not -1, because mJsonItem's fallback node is itself an int;
            // -1 comes only from a present value that is not an int.
            return (int)mJsonItem(name);
        }
        catch (Exception)
        {
            return -1;
        }

    }

    public int GetInt(string name,string valueName)
    {
        try
        {
            return (int)mJsonItem(name)[0][valueName];
        }
        catch (Exception)
        {
            return -1;
        }

    }


    public int[] GetIntArray(string name)
    {
        int[] tempReInt;
        try
        {
            // Any failure, including one bad element, discards the whole result and returns {0}.
            tempReInt = new int[mJsonItem(name).Count];
            for (int i = 0; i < mJsonItem(name).Count; i++)
            {
                tempReInt[i] = (int)mJsonItem(name)[i];
            }
        }
        catch (Exception)
        {
            tempReInt = new int[1];
            tempReInt[0] = 0;
        }
        return tempReInt;

    }

    public int[] GetIntArray(string name, string valueName)
    {
        int[] tempReInt;
        try
        {
            tempReInt = new int[mJsonItem(name)[0][valueName].Count];
            for (int i = 0; i < mJsonItem(name)[0][valueName].Count; i++)
            {
                tempReInt[i] = (int)mJsonItem(name)[0][valueName][i];
            }
        }
        catch (Exception)
        {
            tempReInt = new int[1];
            tempReInt[0] = 0;
        }
        return tempReInt;

    }



    public int[] GetIntArray(string name1, string name2, string valueName)
    {

            int[] tempReStrng = new int[mJsonItem(name1)[0][name2][0][valueName].Count];
            for (int i = 0; i < tempReStrng.Length; i++)
            {
                tempReStrng[i] = (int)mJsonItem(name1)[0][name2][0][valueName][i];
            }


        return tempReStrng;

    }


    public bool GetBool(string name)
    {
        try
        {
            // Only a stored boolean passes the cast; a missing key or any other kind returns
            // false.
            return (bool)mJsonItem(name);

        }
        catch (Exception)
        {
            return false;
        }
    }

    public bool GetBool(string name,string valueName)
    {
        try
        {
            return (bool)mJsonItem(name)[0][valueName];

        }
        catch (Exception)
        {
            return false;
        }
    }

    public bool[] GetBoolArray(string name)
    {
        bool[] tempReBool;
        try
        {
            tempReBool = new bool[mJsonItem(name).Count];
            for (int i = 0; i < mJsonItem(name).Count; i++)
            {
                tempReBool[i] = (bool)mJsonItem(name)[i];
            }
        }
        catch (Exception)
        {
            tempReBool = new bool[1];
            tempReBool[0] = false;
        }
        return tempReBool;

    }

    public bool[] GetBoolArray(string name,string valueName)
    {
        bool[] tempReBool;
        try
        {
            tempReBool = new bool[mJsonItem(name)[0][valueName].Count];
            for (int i = 0; i < mJsonItem(name)[0][valueName].Count; i++)
            {
                tempReBool[i] = (bool)mJsonItem(name)[0][valueName][i];
            }
        }
        catch (Exception)
        {
            tempReBool = new bool[1];
            tempReBool[0] = false;
        }
        return tempReBool;

    }

    public float GetFloat(string name)
    {
        try
        {

            // Parsing the node's text accepts int, double and numeric-string values alike; a
            // missing key gives 0 from the fallback node, and unparsable text gives -1.
            return float.Parse(mJsonItem(name).ToString());
        }
        catch (Exception)
        {
            return -1;
        }
    }

    public float GetFloat(string name,string valueName)
    {
        try
        {

            return float.Parse(mJsonItem(name)[0][valueName].ToString());
        }
        catch (Exception)
        {
            return -1;
        }
    }

    public float[] GetFloatArray(string name)
    {
        float[] tempReFloat;
        try
        {
            tempReFloat = new float[mJsonItem(name).Count];
            for (int i = 0; i < mJsonItem(name).Count; i++)
            {
                tempReFloat[i] = float.Parse(mJsonItem(name)[i].ToString());

            }
        }
        catch (Exception)
        {
            tempReFloat = new float[1];
            tempReFloat[0] = 0;
        }

        return tempReFloat;
    }

    public float[] GetFloatArray(string name,string valueName)
    {
        float[] tempReFloat;
        try
        {
            tempReFloat = new float[mJsonItem(name)[0][valueName].Count];
            for (int i = 0; i < mJsonItem(name)[0][valueName].Count; i++)
            {
                tempReFloat[i] = float.Parse(mJsonItem(name)[0][valueName][i].ToString());
            }
        }
        catch (Exception)
        {
            tempReFloat = new float[1];
            tempReFloat[0] = 0;
        }
        return tempReFloat;
    }



    public float[] GetFloatArray(string name1, string name2, string valueName)
    {
        
            float[] tempReFloat = new float[mJsonItem(name1)[0][name2][0][valueName].Count];
            for (int i = 0; i < tempReFloat.Length; i++)
            {
                tempReFloat[i] = float.Parse(mJsonItem(name1)[0][name2][0][valueName][i].ToString());

            }
            return tempReFloat;

    }

    public float[] GetFloatArray(string name1,string name2, int num)
    {
        // Reads num values from name1[0][name2][0][0], whose first element is itself an array; num
        // sets the result length, and a num above the stored count throws with no fallback.
        float[] tempReFloat = new float[num];
        for (int i = 0; i < tempReFloat.Length; i++)
        {
            tempReFloat[i] = float.Parse(mJsonItem(name1)[0][name2][0][0][i].ToString());

        }

        return tempReFloat;
    }

    #endregion

    #region 增加  

    public void SetValue(string propertyname, string value)
    {
        // Overwrites or adds the key in memory, then Save rewrites the whole file at path.
        mJsonData[propertyname] = value;
        Save(path);
    }

    public void SetValue(string propertyname, string[] value)
    {
        // Appends each item to the node already stored under the key instead of replacing it, so
        // calling twice with {"x"} adds "x" twice.
        JsonData array = mJsonData[propertyname];
        foreach (string item in value)
            array.Add(item);
        mJsonData[propertyname] = array;
        Save(path);
    }

    public void SetValue(string propertyname, int value)
    {
        mJsonData[propertyname] = value;
        Save(path);
    }

    public void SetValue(string propertyname, bool value)
    {
        mJsonData[propertyname] = value;
        Save(path);
    }

    public void SetValue(string propertyname, float value)
    {
        mJsonData[propertyname] = value;
        Save(path);
    }
    #endregion

    public int GetNameCount(string name)
    {
        // Counts the members or elements of the first element of name's array; there is no
        // fallback, so failures throw.
        return mJsonItem(name)[0].Count;
    }

    public int GetName2Count(string name1, string name2)
    {
        return mJsonItem(name1)[0][name2][0].Count;
    }

    public int GetName3Count(string name1,string name2)
    {
        return mJsonItem(name1)[0][name2][0].Count;
    }

    public string SaveCutScreenPath()
    {
        // Stays empty when the dialog is cancelled, so the method then returns an empty string.
        string path = string.Empty;

        System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
        folderDlg.Description = "选择文件夹";//备注  
        folderDlg.RootFolder = System.Environment.SpecialFolder.MyComputer;//设置对话框里 RootFolder属性 为 我的电脑  
        folderDlg.ShowNewFolderButton = false;//禁用建立新目录对话框  
        if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            path = folderDlg.SelectedPath;
        }
        // Backslashes from the Windows path become forward slashes.
        return path.Replace("\\", "/");
    }

    /// <summary>
    /// Writes an object keyed "1", "2", ..., one key per element of value01, each holding
    /// value01[i] followed by the same index of every non-null later array: value01 = {1.5, 2} and
    /// value02 = {3, 4} give {"1":[1.5,3],"2":[2,4]}.
    /// </summary>
    public void WriteJsonToFile(string mypath, string fileName,double[] value01 = null,double[] value02=null,double[] value03 =null, double[] value04 = null)
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter write = new JsonWriter(sb);
        write.WriteObjectStart();

        // A null value01 skips the loop and writes an empty object.
        for (int i = 0; value01 != null && i < value01.Length; i++)
        {
            write.WritePropertyName((i + 1).ToString());
            write.WriteArrayStart();
            write.Write(value01[i]);
            // Each non-null later array must be at least as long as value01, or its index throws.
            if(value02!=null)
                write.Write(value02[i]);
            if (value03 != null)
                write.Write(value03[i]);
            if(value04 != null)
                write.Write(value04[i]);
            write.WriteArrayEnd();
        }
       

        write.WriteObjectEnd();


        Debug.Log(sb);

        // Only ensures that mypath exists as a directory; the file itself is written to fileName
        // exactly as given.
        DirectoryInfo txtdir = new DirectoryInfo(mypath);

        if (txtdir.Exists)
        {
            Debug.Log("This file is already exists");
        }
        else
        {
            Directory.CreateDirectory(mypath);
            Debug.Log("CreateFile");
        }

        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }

        StreamWriter newText = File.CreateText(fileName);
        Debug.Log("createText");
        newText.WriteLine(sb);

        newText.Close();
        // Reloads the just-written file as the current tree and path, then Save rewrites it
        // pretty-printed, replacing the compact text written above.
        SetPath(fileName);
        Save(fileName);

    }
}
