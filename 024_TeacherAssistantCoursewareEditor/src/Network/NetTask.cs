namespace Quanevel.Common.Network
{
    /// <summary>
    /// Three values sent together as one request's fields (Item1, Item2, Item3).
    /// </summary>
    public class NetTask<T1, T2, T3>
    {
        public NetTask(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; private set; }

        public T2 Item2 { get; private set; }

        public T3 Item3 { get; private set; }
    }
}
