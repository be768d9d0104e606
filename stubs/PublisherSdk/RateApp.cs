// Stand-in for the publisher SDK's rating helper: only the store channels the game names.
namespace BelviNia.Rate
{
    public class RateApp
    {
        public enum Channel
        {
            oppo,
            xiaomi,
            lenovo,
            baidu,
            m4399,
            vivo,
            qihoo,
            jiuyou,
            haoyou,
            meizu,
            taptap,
        }
    }
}
