/*
 * Loads one colors row by id at construction through MySql.Get_Data and exposes its name and
 * name_en columns.
 */
using System.Collections.Generic;

namespace BelteLor.Classes;

public class Color
{
    private readonly Dictionary<string, object> _mysqlData;

    public string? ColorName => _mysqlData["name"].ToString();
    public string? ColorNameEn => _mysqlData["name_en"].ToString();

    public Color(int colorId)
    {
        _mysqlData = new MySql().Get_Data(
            $"SELECT * FROM colors WHERE color_id = {colorId}");
    }
}
