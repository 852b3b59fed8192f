/*
 * A small worker pool for ITask objects. Tasks wait in Tasks, and Start tops up worker threads to
 * ThreadCount. Each worker moves a task from the queue to ActiveTasks, runs it outside the lock,
 * and records completed ones in FinishedTasks and FinishedCount. One lock object guards the queue
 * and lists for the pool and all its workers, and a worker exits as soon as it finds the queue
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace BELLERO
{
	public interface ITask
	{
		void Terminate();
		void Exec();
		bool IsCompleted { get; }
	}
	public class ThreadPool<T> where T : ITask
	{
		protected object thisLock = new object();
		public int ThreadCount = 1;
		protected List<_Thread> threads;
		public event EventHandler ThreadStarted;
		protected ApartmentState apartment;

		public Queue<T> Tasks = new Queue<T>();
		public List<T> ActiveTasks = new List<T>();
		public List<T> FinishedTasks = new List<T>();
		public int FinishedCount;
		public int TotalCount;

		public ThreadPool(ApartmentState apartment)
		{
			this.apartment = apartment;
			threads = new List<_Thread>();
		}
		public void Start()
		{
			lock (thisLock)
			{
				var list = new List<_Thread>();
				// Keeps workers that have not yet seen an empty queue and starts new ones up to
				// ThreadCount. Because workers quit on an empty queue, tasks added after every
				// worker has stopped need another Start.
				foreach (var e in threads) if (e.IsAlive) list.Add(e);
				for (int i = list.Count; i < ThreadCount; i++)
				{
					var thread = new _Thread(thisLock, this, apartment);
					thread.Priority = ThreadPriority.BelowNormal;
					list.Add(thread);
					thread.Start();
				}
				threads = list;
			}
		}
		public void Join()
		{
			// Waits for every worker thread without taking the lock.
			for (int i = 0; i < threads.Count; i++)
				threads[i].Join();
		}
		public void Terminate()
		{
			lock (thisLock)
			{
				// Signals running tasks and drops queued ones; running tasks end in their own
				// time.
				foreach (var task in ActiveTasks)
					task.Terminate();
				Tasks.Clear();
			}
		}
		public void TerminateJoin()
		{
			Terminate();
			Join();
		}
		// TaskListだけ残して他はクリアする。
		public void ClearExceptTasks()
		{
			// Waits for the workers, then resets counters and lists but keeps the queue, so
			// TotalCount becomes the queued count.
			Join();
			FinishedCount = 0;
			TotalCount = Tasks.Count;
			ActiveTasks.Clear();
			FinishedTasks.Clear();
			threads.Clear();
		}
		public void AddTasks(Queue<T> tasks)
		{
			lock (thisLock)
			{
				foreach (var task in tasks) Tasks.Enqueue(task);
				// Total counts finished, running and queued tasks; 3 finished, 1 active and 4
				// queued give 8.
				TotalCount = FinishedCount + ActiveTasks.Count + Tasks.Count;
			}
		}
		public void SetTasks(Queue<T> tasks)
		{
			lock (thisLock)
			{
				// Replaces the queue object itself, so workers take tasks from the caller's queue
				// from then on.
				Tasks = tasks;
				TotalCount = FinishedCount + ActiveTasks.Count + Tasks.Count;
			}
		}
		public void AddTask(T task)
		{
			lock (thisLock)
			{
				Tasks.Enqueue(task);
				TotalCount = FinishedCount + ActiveTasks.Count + Tasks.Count;
			}
		}
		public void Clear()
		{
			Join();
			FinishedCount = 0;
			TotalCount = 0;
			Tasks.Clear();
			ActiveTasks.Clear();
			FinishedTasks.Clear();
			threads.Clear();
		}
		public void ClearQueue()
		{
			lock (thisLock)
			{
				Tasks.Clear();
				TotalCount = Tasks.Count;
			}
		}
		public bool IsTask
		{
			get
			{
				lock (thisLock)
				{
					return Tasks.Count > 0 || ActiveTasks.Count > 0 || FinishedTasks.Count > 0;
				}
			}
		}
		public int Progress
		{
			get
			{
				if (TotalCount == 0) return 100;
				// Integer percentage rounded down, so 3 of 8 gives 37; an empty total counts as
				// 100.
				return FinishedCount * 100 / TotalCount;
			}
		}

		protected class _Thread
		{
			object locker;
			ThreadPool<T> pool;
			Thread thread;
			bool ending;

			public _Thread(object locker, ThreadPool<T> threadPool, ApartmentState apartment)
			{
				this.locker = locker;
				this.pool = threadPool;
				thread = new Thread(new ThreadStart(Exec));
				thread.SetApartmentState(apartment);
				ending = false;
			}
			public void Start() { thread.Start(); }
			public void Join() { thread.Join(); }
			public ThreadPriority Priority
			{
				get { return thread.Priority; }
				set { thread.Priority = value; }
			}
			/// <summary>
			/// Turns false once the worker has seen an empty queue, even before its thread has
			/// actually ended.
			/// </summary>
			public bool IsAlive { get { return thread != null && !ending; } }
			void Exec()
			{
				try
				{
					// Raised on the worker thread, with the worker object as sender.
					if (pool.ThreadStarted != null) pool.ThreadStarted(this, EventArgs.Empty);
					for (;;)
					{
						T task;
						lock (locker)
						{
							// Dequeuing and adding to ActiveTasks happen under one lock, so no two
							// workers take the same task.
							if (pool.Tasks.Count == 0) { ending = true; return; }
							task = pool.Tasks.Dequeue();
							pool.ActiveTasks.Add(task);
						}
						task.Exec();
						lock (locker)
						{
							// Tasks whose IsCompleted is false leave ActiveTasks without being
							// counted, so Progress can stay below 100.
							if (task.IsCompleted)
							{
								pool.FinishedCount++;
								pool.FinishedTasks.Add(task);
							}
							pool.ActiveTasks.Remove(task);
						}
					}
				}
				finally
				{
					// スレッド終了時の後始末
					var dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
					// Shuts down a Dispatcher if one was created for this worker thread, whether
					// the loop ended normally or by an exception.
					if (dispatcher != null)
						dispatcher.InvokeShutdown();
				}
			}
		}
	}
}
