/// <summary>
/// First-in first-out queue of LocklessQueue and BlockingQueue; FGWorker holds its job queues by it.
/// </summary>
public interface IQueue<T> {
	void Enqueue(T value);
	T Dequeue();
	int count();
}
