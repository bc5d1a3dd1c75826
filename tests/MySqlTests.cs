/*
 * Exercises the MySqlAccess wrapper against a local MariaDB server, both through the "sql" scene,
 * whose log is read from Host.Output after one Player frame, and by building MySqlAccess directly
 * with fixed credentials. The CRUD test drops and recreates Students first, so every run starts
 * from an empty table and auto IDs start at 1.
 */
using System;
using System.Data;
using UnityEngine;
using Xunit;

public class MySqlTests
{
    /// <summary>
    /// Reads the first column of the given row of the first result table, where a single-column
    /// select puts its value.
    /// </summary>
    static object Cell(DataSet ds, int row = 0)
    {
        return ds.Tables[0].Rows[row][0];
    }

    [Fact]
    public void SceneLogsTheAgeOfIdOne()
    {
        Host.Load("sql");
        Player.Frame();
        Assert.Equal("18", Host.Output.ToString().Trim());
    }

    [Fact]
    public void SceneWithTheServerDownLogsTheConnectFailure()
    {
        // Nothing listens on port 1, so the scene's connect fails and is logged as an error.
        Host.Load("sql").GetComponent<TestCliectSQL>().port = "1";
        Player.Frame();
        Assert.Contains("[Error] System.Exception: Connect to the server failed", Host.Output.ToString());
    }

    [Fact]
    public void EveryCallWorksAgainstMariaDB()
    {
        MySqlAccess sql = new MySqlAccess("127.0.0.1", "lab", "lab123", "3306", "MyTextSQL");
        MySqlAccess.ExecuteQuery("DROP TABLE IF EXISTS Students");
        sql.CreateTableAutoID("Students", new[] { "ID", "name", "age" }, new[] { "INT", "VARCHAR(20)", "INT" });
        sql.InserInto("Students", new[] { "name", "age" }, new[] { "张三", "18" });
        sql.InserInto("Students", new[] { "name", "age" }, new[] { "李四", "20" });
        // Auto IDs follow insert order, so the second row inserted has ID 2.
        Assert.Equal(2, Cell(sql.SelectWhere("Students", "ID", "name", "李四")));
        sql.UpdateInto("Students", new[] { "ID", "name", "age" }, new[] { "1", "王五", "19" });
        sql.UpdateInto("Students", "age", "21", "name", "李四");
        Assert.Equal(19, Cell(sql.SelectWhere("Students", "age", "name", "王五")));
        // After both updates the ages are 19 and 21, so the maximum is 21.
        Assert.Equal(21, Cell(sql.SelectMax("age", "Students")));
        sql.Delete("Students", "ID", "1");
        DataTable all = sql.SelectAll("Students").Tables[0];
        Assert.Equal(1, all.Rows.Count);
        Assert.Equal("李四", all.Rows[0]["name"]);
    }

    [Fact]
    public void ColumnAndValueCountsMustMatch()
    {
        MySqlAccess sql = new MySqlAccess("127.0.0.1", "lab", "lab123", "3306", "MyTextSQL");
        string[] one = { "age" };
        string[] two = { "ID", "age" };
        Assert.Throws<Exception>(() => sql.CreateTableAutoID("Students", two, one));
        Assert.Throws<Exception>(() => sql.InserInto("Students", one, two));
        Assert.Throws<Exception>(() => sql.UpdateInto("Students", two, one));
    }
}
