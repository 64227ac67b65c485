using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace PointsLib.Utility
{
    /// <summary>
    /// Keeps the last items added, up to its capacity, the oldest dropped first; safe to use from several threads.
    /// </summary>
    public class MemoryCache<TKey, TValue>
    {
        private readonly int _capacity;
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private readonly Queue<TKey> _order = new Queue<TKey>();

        public MemoryCache(int capacity)
        {
            _capacity = capacity;
        }

        /// <returns>The item, or None (null) when it is not kept.</returns>
        public FSharpOption<TValue> GetItem(TKey key)
        {
            lock (_items)
            {
                return _items.TryGetValue(key, out TValue value) ? FSharpOption<TValue>.Some(value) : null;
            }
        }

        public void AddItem(TKey key, TValue value)
        {
            lock (_items)
            {
                if (!_items.ContainsKey(key))
                {
                    _order.Enqueue(key);
                }
                _items[key] = value;
                while (_order.Count > _capacity)
                {
                    _items.Remove(_order.Dequeue());
                }
            }
        }
    }
}
