/*
 * Opens a MySQL connection from the inspector fields in Awake, then on Start selects age from
 * table MyTextSQL where ID is 1 and logs every cell.
 */
using UnityEngine;
using System.Data;

public class TestCliectSQL : MonoBehaviour
{
    MySqlAccess mysql;
    
    public string userName;
    public string password;
    public string IP="localhost";
    public string port = "3306";
    public string dateBaseName = "MyTextSQL";

    MyJSON myJson = new MyJSON();

    void Awake()
    {
        myJson.SetPath(Application.streamingAssetsPath + "/UserConnectionInfo.json");

        // The constructor throws if the connection cannot be opened.
        mysql = new MySqlAccess(IP,userName,password,port, dateBaseName);

      

    }

      // Use this for initialization
    void Start ()
    {
        TestGetInfo();
    }
	
	void TestGetInfo()
    {
        DataSet ds = mysql.SelectWhere("MyTextSQL", "age" , "ID", "1");

        // Null means the shared connection was not open.
        if (ds!=null)
        {

            DataTable dt = ds.Tables[0];		     	
            foreach (DataRow row in dt.Rows)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    Debug.Log(row[column]);
                }
            }    
        }
    }
}
