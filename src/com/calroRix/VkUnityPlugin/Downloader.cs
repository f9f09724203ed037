/*
 * Runs a web request as a coroutine on this component, then hands the finished WWW and the
 * caller's extra parameters to a callback. The component must stay active for the coroutine to
 * finish.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
	public class Downloader : MonoBehaviour
	{
		public void download(string murl, Action<WWW, object[]> doWhenFinished, params object[] parameters)
		{
			base.StartCoroutine(this._download(murl, doWhenFinished, parameters));
		}

		private IEnumerator _download(string url, Action<WWW, object[]> doWhenFinished, object[] parameters)
		{
			string _request = url;
			// The URL is escaped here, so callers pass it unescaped.
			WWW www = new WWW(Uri.EscapeUriString(_request));
			yield return www;
			if (doWhenFinished != null)
			{
				doWhenFinished(www, parameters);
			}
			yield break;
		}
	}
}
