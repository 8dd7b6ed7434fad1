/*
 * Copies the resource at a WWW-readable location to a file and reports the result through a
 * callback: the download error, the write exception text, or null on success. UnbundleBlocking
 * drives the same coroutine by hand and sleeps until the download finishes.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using System;
using System.Threading;

static public class UnbundleUtility
{
	public delegate void UnbundleCallback(string error);

	static public IEnumerator UnbundleCoroutine(string from, string to, UnbundleCallback cb)
	{
		WWW download = new WWW(from);
		yield return download;

		if(download.error != null)
		{
			cb(download.error);
			yield break;
		}
	
		try
		{
			System.IO.File.WriteAllBytes(to, download.bytes);
		}
		catch(System.Exception e)
		{
			cb("Exception: "+e.ToString());
			yield break;
		}

		cb(null);
	}

	static public string UnbundleBlocking(string from, string to)
	{
		string error = null;

		IEnumerator ie = UnbundleCoroutine(from, to, delegate(string err) {
			error = err;
		});

		// The first MoveNext runs up to yield return download and exposes the WWW as Current; the
		// second runs the rest, including the callback.
		ie.MoveNext();
		WWW www = ie.Current as WWW;

		while(!www.isDone)
		{
			Thread.Sleep(1);
		}

		ie.MoveNext();

		return error;
	}
}
