using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Observes a queue of functions and executes them in Update(). Queue can be filled by any thread.
/// This class makes it easy to submit jobs to the foreground (=main thread)
/// </summary>
public class FGWorker : MonoBehaviour {
	
	public delegate void Job();
	private Thread mainThread;

	/// <summary>
	/// Both queues start with blocks of 10 and grow by new blocks.
	/// </summary>
	private IQueue<Job> hijobs = new LocklessQueue<Job>(10);
	private IQueue<Job> jobs = new LocklessQueue<Job>(10);
	
	/// <summary>
	/// At most one job runs per frame, and high-priority jobs run first, so normal jobs wait until
	/// the high queue is empty.
	/// </summary>
	void Update () {
		if (hijobs.count() > 0) {
			Job currentJob = hijobs.Dequeue();
			if (currentJob != null)
				currentJob();
		}
		else if (jobs.count() > 0) {
			Job currentJob = jobs.Dequeue();
			if (currentJob != null)
				currentJob();
		}
	}
	
	/// <summary>
	/// Submit the specified job for execution in the main thread at the end of this frame.
	/// If submitted from main thread, job is executed immediately.
	/// </summary>
	public void submit(Job job) {
		// mainThread is set in Start; before then nothing equals it, so calls made earlier are
		// queued.
		if (Thread.CurrentThread == mainThread)
			job();
		else
			 jobs.Enqueue(job);
	}
	
	/// <summary>
	/// Submit the specified high priority job and put it on top of the job list.
	/// High priority job is not executed in this frame.
	/// </summary>
	public void submitHi(Job job) {
		if (Thread.CurrentThread == mainThread)
			job();
		else
			hijobs.Enqueue(job);
	}
	
	/// <summary>
	/// Drops every queued job. Called from the main thread once no other thread submits.
	/// </summary>
	public void clear() {
		while (hijobs.count() > 0)
			hijobs.Dequeue();
		while (jobs.count() > 0)
			jobs.Dequeue();
	}
	
	void Start() {
		mainThread = System.Threading.Thread.CurrentThread;
	}
}
