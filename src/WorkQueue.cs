using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using LitJson;

/// <summary>
/// Runs work off the main thread and hosts coroutines that outlive scenes. A result is handed
/// back on the main thread in the frame after the work was queued (waiting for the work if it is
/// not done yet, since frames do not follow the wall clock).
/// </summary>
public class WorkQueue : Singleton<WorkQueue>
{
	public class Result
	{
		public string error;
		public object retVal;
	}

	public static void Do(Action work)
	{
		Task.Run(delegate
		{
			try
			{
				work();
			}
			catch (Exception e)
			{
				Log.Error("WorkQueue: {0}", e);
			}
		});
	}

	/// <summary>
	/// done gets the work's return value, or the error it threw. JSON comes back as a JsonObject.
	/// </summary>
	public static void Do(Func<object> work, Action<Result> done)
	{
		Task<Result> task = Task.Run(delegate
		{
			Result result = new Result();
			try
			{
				result.retVal = work();
				if (result.retVal is JsonData)
				{
					result.retVal = (JsonObject)(JsonData)result.retVal;
				}
			}
			catch (Exception e)
			{
				result.error = e.Message;
			}
			return result;
		});
		instance.StartCoroutine(HandBack(task, done));
	}

	private static IEnumerator HandBack(Task<Result> task, Action<Result> done)
	{
		yield return null;
		done(task.Result);
	}
}
