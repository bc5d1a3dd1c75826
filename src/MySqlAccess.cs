/*
 * Builds MySQL statements from table and column names and runs them over one static connection,
 * which the constructor opens and every later call shares, so creating a new instance replaces the
 * connection for all instances. Values are bound as parameters, while table and column names are
 * concatenated into the text. Every statement goes through ExecuteQuery, which returns null when
 * the connection is not open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Data;
using MySql.Data.MySqlClient;

/// <summary>
/// 连接数据库
/// 插入数据，更新数据，删除表单，创建表格
/// </summary>
public class MySqlAccess
{
    public static MySqlConnection dbConnection;

   //链接数据库连接字符串
    public MySqlAccess(string host,string userName,string password,string port,string database)
    {
        try
        {

            string sqlconect;
            // Placeholders are filled out of argument order: {4} is port and {1} is database.
            sqlconect = string.Format("Server = {0};port={4};Database = {1}; User ID = {2}; Password = {3};",
                host, database, userName, password, port);

            dbConnection = new MySqlConnection(sqlconect);
            dbConnection.Open();

        }
        catch (Exception e)
        {
            // Any failure to build or open the connection is rethrown with the driver's message
            // appended.
            throw new Exception("Connect to the server failed" + e.Message);
        }

    }

    //创建表格第一行为ID，自动加ID
    public DataSet CreateTableAutoID(string name, string[] col, string[] colType)
    {
        if(col.Length!=colType.Length)
        {
            throw new Exception("colunms.Length != colType.Length");
        }

        string query;
        // The first column becomes an auto-increment primary key: col {"ID","age"} and colType
        // {"INT","INT"} for table t give CREATE TABLE t (ID INT NOT NULL AUTO_INCREMENT, age INT,
        // PRIMARY KEY (ID)).
        query = "CREATE TABLE " + name + " (" + col[0] + " " + colType[0] + " NOT NULL AUTO_INCREMENT";
       

        for(int i =1;i<col.Length;i++)
        {
            query = query + ", " + col[i] + " " + colType[i];
        }
        query = query + ", PRIMARY KEY (" + col[0] + "))";

        Debug.Log(query);
        return ExecuteQuery(query);
    }

    //插入数据
    public DataSet InserInto(string tableName, string[] col, string[] values)
    {
        
        if (col.Length != values.Length)
        {
            throw new Exception("coluns.Length != colType.Length");
        }

        string query;
        query = "insert into " + tableName + " (" + col[0];

        for (int i = 1; i < col.Length; i++)
        {
            query = query + ", " + col[i];
        }

        // Placeholders @value0, @value1, ... line up by index with col, and null values are sent
        // as empty strings.
        query = query + ") values (@value0";

        for (int i = 1; i < values.Length; i++)
        {
            query = query + ", @value" + i;
        }

        query = query + ")";

        MySqlParameter[] parameters = new MySqlParameter[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            parameters[i] = new MySqlParameter("@value" + i, values[i] ?? string.Empty);
        }

        return ExecuteQuery(query, parameters);
    }

    public DataSet UpdateInto(string tableName, string[] col, string[] values)
    {
        if (col.Length != values.Length)
        {
            throw new Exception("coluns.Length != colType.Length");
        }

        string query;
        List<MySqlParameter> parameters = new List<MySqlParameter>();
        // col[0] and values[0] form the WHERE condition and the rest form the SET list, so at
        // least two columns are needed: col {"ID","age"} and values {"1","20"} give update t set
        // age = @value1 where ID = @value0.
        parameters.Add(new MySqlParameter("@value1", values[1] ?? string.Empty));

        query = "update " + tableName + " set " + col[1]+" = @value1";
        for(int i=2;i<col.Length;i++)
        {
            query += "," + col[i] + " = @value" + i;
            parameters.Add(new MySqlParameter("@value" + i, values[i] ?? string.Empty));
        }

        query += " where " + col[0] + " = @value0";
        parameters.Add(new MySqlParameter("@value0", values[0] ?? string.Empty));

        return ExecuteQuery(query, parameters.ToArray());
    }

    public DataSet UpdateInto(string tableName, string col,string value,string whereName,string whereValue)
    {
        string query;
        query = "update " + tableName + " set " + col + " = @value"+" where "+whereName+" = @whereValue"; 

        return ExecuteQuery(query, new MySqlParameter[]
        {
            new MySqlParameter("@value", value ?? string.Empty),
            new MySqlParameter("@whereValue", whereValue ?? string.Empty)
        });
    }

    //查询语句
    public DataSet SelectWhere(string tableName, string col, string valueName, string value)
    {
        string query;

        query = "select " + col + " from " + tableName + " where " + valueName + " = @value";

        return ExecuteQuery(query, new MySqlParameter[] { new MySqlParameter("@value", value ?? string.Empty) });
    }

    //查询所有语句
    public DataSet SelectAll(string tableName)
    {
        string query;

        query = "select * from " + tableName;

        return ExecuteQuery(query);
    }

    //删除
    public DataSet Delete(string tableName,string col, string value)
    {
        string query;

        query = "delete from " + tableName + " where " + col + " = @value";

        return ExecuteQuery(query, new MySqlParameter[] { new MySqlParameter("@value", value ?? string.Empty) });
    }

    //返回最大值行
    public DataSet SelectMax(string col, string tableName)
    {
        string query;

        // Distinct values come in descending order, so the first row of the first table holds the
        // largest.
        query = "select distinct "+ col  + " from " + tableName + " order by " + col + " DESC";

        return ExecuteQuery(query);
    }

    //执行命令
    public static DataSet ExecuteQuery(string sqlString)
    {
        // Static, so a constructor must have set dbConnection first.
        return ExecuteQuery(sqlString, new MySqlParameter[0]);
    }

    static DataSet ExecuteQuery(string sqlString, MySqlParameter[] parameters)
    {

        // A connection that is not open returns null without running anything, so callers must
        // check for null.
        if(dbConnection.State == System.Data.ConnectionState.Open)
        {
            DataSet ds = new DataSet();
            try
            {
                // Every statement, including insert, update and delete, runs as the adapter's
                // select command; a statement that returns no result set leaves the DataSet
                // without tables.
                MySqlDataAdapter da = new MySqlDataAdapter(sqlString, dbConnection);
                da.SelectCommand.Parameters.AddRange(parameters);
                da.Fill(ds);
               

            }
            catch (Exception e)
            {
                // The failing SQL text is included in the rethrown message.
                throw new Exception("SQL:" + sqlString + "/n" + e.Message);
            }
            return ds;
        }
        return null;
      

    }



}
