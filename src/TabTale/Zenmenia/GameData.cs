namespace TabTale.Zenmenia
{
    /// <summary>
    /// 游戏静态数据
    /// </summary>
    public class GameData
    {
        // 解锁gift所需时间 单位小时
        public double giftTime = 6d;
    }
}
