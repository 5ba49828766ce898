using System.Collections.Generic;

/// <summary>
/// 敌人数值表 (Resources/EnemyValue.csv)
/// </summary>
public class EnemyValueData : SingletonBase<EnemyValueData>
{
    /// <summary>
    /// BOSS动作: 动作ID 和 持续时间
    /// </summary>
    public struct AnimateStrut
    {
        public int id;
        public float lastTime;
    }

    private Dictionary<int, string[]> rows = ConvertTool.LoadTable("EnemyValue");

    public float GetHP(int id) => Get<float>(id, 1);

    public float GetDamage(int id) => Get<float>(id, 2);

    public int GetAddScore(int id) => Get<int>(id, 3);

    public int GetAddCoin(int id) => Get<int>(id, 4);

    public bool GetIsEnterViewAttack(int id) => Get<int>(id, 5) > 0;

    public int GetDropCount(int id) => Get<int>(id, 6);

    public string GetDropType(int id) => rows[id][7];

    public int GetIsShowHp(int id) => Get<int>(id, 8);

    public List<int> GetBulletIDList(int id) => GetList<int>(id, 9);

    public List<float> GetCoolTime(int id) => GetList<float>(id, 10);

    public List<float> GetBulletDelay(int id) => GetList<float>(id, 11);

    /// <summary>
    /// The cell lists actions as "id*lastTime/id*lastTime".
    /// </summary>
    public List<AnimateStrut> GetAnimateList(int id)
    {
        List<AnimateStrut> list = new List<AnimateStrut>();
        foreach (string action in ConvertTool.StringToAnyTypeArray<string>(rows[id][12], '/'))
        {
            float[] values = ConvertTool.StringToAnyTypeArray<float>(action, '*');
            list.Add(new AnimateStrut { id = (int)values[0], lastTime = values[1] });
        }
        return list;
    }

    private T Get<T>(int id, int column) => ConvertTool.StringToAnyTypeArray<T>(rows[id][column], '/')[0];

    private List<T> GetList<T>(int id, int column) => new List<T>(ConvertTool.StringToAnyTypeArray<T>(rows[id][column], '/'));
}
