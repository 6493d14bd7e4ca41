/*
 * Loads one units row by id at construction through MySql.Get_Data and exposes its name and
 * name_en columns.
 */
using System.Collections.Generic;

namespace BelteLor.Classes;

public class Unit
{
    private readonly Dictionary<string, object> _mysqlData;

    public string UnitName => _mysqlData["name"].ToString();
    public string UnitNameEn => _mysqlData["name_en"].ToString();

    public Unit(int unitId)
    {
        _mysqlData = new MySql().Get_Data(
            $"SELECT * FROM units WHERE unit_id = {unitId}");
    }
}
