/*
 * Reads id and frequency pairs from the array under "NumberOfCollisions" in a LitJson document,
 * re-serialising each element and parsing it on its own.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public  class courseStuNoticeData
{

    public int id { get; set; }
    public int frequency { get; set; }

    public static List<courseStuNoticeData> DesJsonList(string json)
    {
        List<courseStuNoticeData> list = new List<courseStuNoticeData>();

        JsonData js = JsonMapper.ToObject<JsonData>(json);

        // The root must hold this key; each element becomes one list entry, in order.
        foreach (JsonData item in js["NumberOfCollisions"])
        {
            courseStuNoticeData data = DesJsonData(item.ToJson());
            list.Add(data);
        }

        return list;

    }

    static courseStuNoticeData DesJsonData(string json)
    {
        JsonData js = JsonMapper.ToObject<JsonData>(json);
        courseStuNoticeData data = new courseStuNoticeData();
        // A missing or null key is logged as an error and leaves the field at 0; a value that is
        // not an integer makes int.Parse throw.
        if (js.ContainsKey("Id") && js["Id"] != null)
        {
            Debug.Log(js["Id"]);
            data.id = int.Parse(js["Id"].ToString());
        }
        else
        {
            Debug.LogError("Id为空!检查配置的Json文件");
        }
        if (js.ContainsKey("Frequency") && js["Frequency"] != null)
        {
            data.frequency = int.Parse(js["Frequency"].ToString());
        }
        else
        {

            Debug.LogError("Frequency为空!检查配置的Json文件");
        }
        return data;
    }
}
