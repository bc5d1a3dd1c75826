/*
 * Tests the MyJSON settings reader and writer, its folder dialog and the SetSoftWareInfo registry
 * store. Each JSON test writes its input to a fresh temp file with Data and builds MyJSON from
 * that path. Writes are checked by loading a second MyJSON from the same file. Getters take one to
 * three names, descending through the array of objects named at each earlier level.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class SettingsTests
{
    static string Data(string json)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, json);
        return file;
    }

    [Fact]
    public void ReadsTypedValuesArraysAndNestedForms()
    {
        MyJSON json = new MyJSON(Data("{\"s\":\"实验\",\"i\":7,\"f\":1.5,\"b\":true,\"sa\":[\"a\",\"b\"],\"ia\":[1,2],\"fa\":[0.5,2],\"ba\":[true,false],"
            + "\"form\":[{\"name\":\"x\",\"n\":3,\"f\":2.5,\"ok\":true,\"list\":[\"p\"],\"nums\":[4],\"fl\":[1.5],\"bl\":[true],"
            + "\"name2\":[{\"name\":\"deep\",\"arr\":[\"d1\",\"d2\"],\"ints\":[8],\"fls\":[0.25]}]}]}"));
        Assert.Equal("实验", json.GetString("s"));
        Assert.Equal(7, json.GetInt("i"));
        Assert.Equal(1.5f, json.GetFloat("f"));
        Assert.True(json.GetBool("b"));
        Assert.Equal(new[] { "a", "b" }, json.GetStringArray("sa"));
        Assert.Equal(new[] { 1, 2 }, json.GetIntArray("ia"));
        Assert.Equal(new[] { 0.5f, 2 }, json.GetFloatArray("fa"));
        Assert.Equal(new[] { true, false }, json.GetBoolArray("ba"));
        Assert.Equal("x", json.GetString("form", "name"));
        Assert.Equal(3, json.GetInt("form", "n"));
        Assert.Equal(2.5f, json.GetFloat("form", "f"));
        Assert.True(json.GetBool("form", "ok"));
        Assert.Equal(new[] { "p" }, json.GetStringArray("form", "list"));
        Assert.Equal(new[] { 4 }, json.GetIntArray("form", "nums"));
        Assert.Equal(new[] { 1.5f }, json.GetFloatArray("form", "fl"));
        Assert.Equal(new[] { true }, json.GetBoolArray("form", "bl"));
        Assert.Equal("deep", json.GetString("form", "name2", "name"));
        Assert.Equal(new[] { "d1", "d2" }, json.GetStringArray("form", "name2", "arr"));
        Assert.Equal(new[] { 8 }, json.GetIntArray("form", "name2", "ints"));
        Assert.Equal(new[] { 0.25f }, json.GetFloatArray("form", "name2", "fls"));
        // Counts the names in the nested object: name, n, f, ok, list, nums, fl, bl and name2 make
        // 9, and the object under name2 has 4.
        Assert.Equal(9, json.GetNameCount("form"));
        Assert.Equal(4, json.GetName2Count("form", "name2"));
    }

    [Fact]
    public void MissingNamesGiveTheDefaults()
    {
        MyJSON json = new MyJSON(Data("{\"s\":\"a\"}"));
        // A missing name gives "0" for a one-level lookup but "-1" for a nested one, and nested
        // numeric lookups give -1.
        Assert.Equal("0", json.GetString("none"));
        Assert.Equal("-1", json.GetString("none", "name"));
        Assert.Equal(-1, json.GetInt("none", "name"));
        Assert.Equal(-1, json.GetFloat("none", "name"));
        Assert.False(json.GetBool("none"));
        // Missing arrays come back as a one-element array holding the default, not as an empty
        // array.
        Assert.Equal(new[] { "0" }, json.GetStringArray("none"));
        Assert.Equal(new[] { 0 }, json.GetIntArray("none", "name"));
    }

    [Fact]
    public void SetValueSavesTheFile()
    {
        string file = Data("{\"s\":\"a\",\"i\":1,\"b\":false,\"f\":0.5,\"list\":[\"a\"]}");
        MyJSON json = new MyJSON(file);
        json.SetValue("s", "改了");
        json.SetValue("i", 2);
        json.SetValue("b", true);
        json.SetValue("f", 1.5f);
        // Setting an array adds to the stored values, so ["a"] becomes ["a","b","c"] on reload.
        json.SetValue("list", new[] { "b", "c" });
        MyJSON saved = new MyJSON(file);
        Assert.Equal("改了", saved.GetString("s"));
        Assert.Equal(2, saved.GetInt("i"));
        Assert.True(saved.GetBool("b"));
        Assert.Equal(1.5f, saved.GetFloat("f"));
        Assert.Equal(new[] { "a", "b", "c" }, saved.GetStringArray("list"));
    }

    [Fact]
    public void WriteJsonToFileCreatesTheFolderAndNumberedArrays()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string file = folder + "/data.json";
        // The folder does not exist yet, and WriteJsonToFile creates it. Values are grouped by
        // index: the first elements 1.0 and 3.5 go under "1", and the second ones 2.0 and 4.0
        // under "2".
        new MyJSON().WriteJsonToFile(folder, file, new[] { 1.0, 2.0 }, new[] { 3.5, 4.0 });
        MyJSON saved = new MyJSON(file);
        Assert.Equal(new[] { 1, 3.5f }, saved.GetFloatArray("1"));
        Assert.Equal(new[] { 2f, 4 }, saved.GetFloatArray("2"));
    }

    // 在 Xvfb 上打开 WinForms 的文件夹对话框，从另一个线程选文件夹再按按钮
    static string ChooseFolder(string button)
    {
        // The helper thread waits for the dialog that SaveCutScreenPath opens below, which blocks
        // this thread until a button is pressed. As a background thread it cannot keep the process
        // alive if no dialog appears.
        new Thread(() =>
        {
            while (Application.OpenForms.Count == 0)
            {
                Thread.Sleep(100);
            }
            Form dialog = Application.OpenForms[0];
            // Changes to the controls must run on the dialog's own UI thread, so they go through
            // Invoke.
            dialog.Invoke((MethodInvoker)delegate
            {
                TreeView tree = dialog.Controls.OfType<TreeView>().First();
                // Under the tree's first node, picks the child tagged "/", and then selects its
                // "tmp" folder.
                TreeNode root = tree.Nodes[0].Nodes.Cast<TreeNode>().First(node => (string)node.Tag == "/");
                root.Expand();
                tree.SelectedNode = root.Nodes.Cast<TreeNode>().First(node => node.Text == "tmp");
                dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            });
        }) { IsBackground = true }.Start();
        return new MyJSON().SaveCutScreenPath();
    }

    [Fact]
    public void FolderDialogReturnsTheChosenFolderOrEmpty()
    {
        Assert.Equal("/tmp", ChooseFolder("OK"));
        // Cancel yields an empty string rather than null.
        Assert.Equal(string.Empty, ChooseFolder("Cancel"));
    }

    [Fact]
    public void SoftWareInfoSetsReadsAndClearsValues()
    {
        SetSoftWareInfo info = SetSoftWareInfo.GetInstace();
        // The instance is shared, so the test points it at a separate registry key and restores
        // the usual name in finally, even when an assertion fails.
        info.softInfoName = "ZALLAFENStarterInfoTest";
        // Passing false lets the delete pass quietly when the key is absent, so the test starts
        // with no stored values.
        Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\ZALLAFENStarterInfoTest", false);
        try
        {
            Assert.Equal(string.Empty, info.GetValue("state"));
            info.SetKeyAndValue("state", "on");
            Assert.Equal("on", info.GetValue("state"));
            Assert.Equal(string.Empty, info.GetValue("never"));
            info.DeleteKeyValue("state");
            Assert.Equal(string.Empty, info.GetValue("state"));
        }
        finally
        {
            info.softInfoName = "ZALLAFENStarterInfo";
        }
    }
}
