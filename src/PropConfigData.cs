using System.Collections.Generic;

/// <summary>
/// 道具配置表 (Resources/PropConfig.csv)
/// </summary>
public class PropConfigData : SingletonBase<PropConfigData>
{
    private Dictionary<int, string[]> rows = ConvertTool.LoadTable("PropConfig");

    public string GetPrefableName(int propId) => rows[propId][1];
}
