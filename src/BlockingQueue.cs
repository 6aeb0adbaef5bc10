/*
 * Thread-safe FIFO queue: Enqueue adds under a lock on the inner queue and wakes one waiter,
 * Dequeue blocks until an item exists, and count reads the size under the same lock.
 */
using System.Collections.Generic;
using System.Collections;
using System.Threading;

class BlockingQueue<T>: IQueue<T> {
    private Queue<T> _queue = new Queue<T>();
	
    public BlockingQueue() {
    }
	
    public void Enqueue(T data)
    {
        lock (_queue) {
            _queue.Enqueue(data);
            Monitor.Pulse(_queue);
        }
    }
	
    public T Dequeue() {
        lock (_queue) {
            while (_queue.Count == 0)
                Monitor.Wait(_queue);
            return _queue.Dequeue();
        }
    }
	
	public int count () {
		lock (_queue) {
			return _queue.Count;
		}
	}
}
