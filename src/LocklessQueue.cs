using System;
using System.Threading;

/// <summary>
/// Single-block FIFO linked list with no locks: items are written at _last and read at _first.
/// </summary>
public class LocklessQueue<T>: IQueue<T> {
    /// <summary>
    /// Minimum 1, so a block can always hold at least one value.
    /// </summary>
    private readonly int _allocSize; // How many items we should store in one chunk

    private Item _first; // First allocated item
    private Item _last; // Last allocated item

    public LocklessQueue(int allocSize) {
        _allocSize = Math.Max(1, allocSize);

        _first = _last = new Item(_allocSize);
    }
	
    /// <summary>
    /// Is the queue empty?
    /// </summary>
    public bool IsEmpty {
        get {
            // Take empty items off the front of the queue
            while (!_first.IsValid && _first.Next != null)
                _first = _first.Next;

            return !_first.IsValid;
        }
    }
	
    /// <summary>
    /// This method enqueues an item at the end of the queue.
    /// </summary>
    public void Enqueue(T value) {
        // Current item out of space?
        if (!_last.PutValue(value)) {
            var newQnode = new Item(_allocSize);
            newQnode.PutValue(value);

            _last.Next = newQnode;
            _last = newQnode;
        }
    }
	
    /// <summary>
    /// This method dequeues an object from the queue. It throws
    /// if the queue is empty.
    /// </summary>
    public T Dequeue() {
        // Take empty items off the front of the queue
        while (!_first.IsValid && _first.Next != null)
            _first = _first.Next;
		
        if (!_first.IsValid)
            throw new InvalidOperationException();
		
        // Try and dequeue the value.
        return _first.TakeValue();
    }

	public int count () {
		while (!_first.IsValid && _first.Next != null)
            _first = _first.Next;
		
		// Returns only 1 or 0, whether any item is waiting, not the item count.
		return _first.IsValid ? 1 : 0;
	}

    #region Nested type: Item

    private class Item {
        public Item Next;
        private int _pos;
        private int _count; // Number of items in queue
        private readonly T[] _values;

        public Item(int capacity) {
            _pos = _count = 0;
            _values = new T[capacity];
            Next = null;
        }

        public bool IsValid {
            // _pos counts items read and _count items written; the block holds unread values while
            // _pos < _count.
            get { return _pos < Volatile.Read(ref _count); }
        }

        /// <summary>
        /// Puts a value on this queue, returns false if there is no space for more values.
        /// </summary>
        public bool PutValue(T value) {
            if (_count < _values.Length) {
                // Value first, then the count, so a reader on another thread never takes an empty slot.
                _values[_count] = value;
                Volatile.Write(ref _count, _count + 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes the first value on this queue.
        /// </summary>
        public T TakeValue() {
            int newPos = _pos++;
            T v = _values[newPos];
            // Cleared so the queue does not keep a dequeued value alive.
            _values[newPos] = default(T);
            return v;
        }
    }

	#endregion
}
