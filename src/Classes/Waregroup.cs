using System.Collections.Generic;
using MySql.Data.MySqlClient;

namespace BelteLor.Classes;

/// <summary>
/// Reads the waregroups row for one id; an unknown id leaves the data empty and the names then throw.
/// </summary>
public class Waregroup
{
    private readonly Dictionary<string, object> _mysqlData;

    public string WgName => _mysqlData["name"].ToString();
    public string WgNameEn => _mysqlData["name_en"].ToString();

    public Waregroup(int waregroupId)
    {
        _mysqlData = new MySql().Get_Data(
            "SELECT * FROM waregroups WHERE waregroup_id = @id", new MySqlParameter("@id", waregroupId));
    }
}
