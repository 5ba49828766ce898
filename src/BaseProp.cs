/// <summary>
/// 道具父类
/// </summary>
public class BaseProp : BaseItem
{
}
