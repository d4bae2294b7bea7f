/*
 * Sends form-encoded POST requests to the game server and turns the JSON answer into a typed
 * Response. A coroutine starts the HTTP call on the thread pool and polls it once per frame. It
 * then calls onComplete with the parsed response and the caller's data, or calls onFail after any
 * failure.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class NetworkController : Singleton<NetworkController>
{
	/// <summary>
	/// The server address comes from the GAME_SERVER_URL environment variable and falls back to a
	/// local address when that variable is unset or empty.
	/// </summary>
	public static string BASE_URL = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))
		? "http://127.0.0.1:8085/" : Environment.GetEnvironmentVariable("GAME_SERVER_URL");

	/// <summary>
	/// One client is shared by all requests; any call that runs longer than five seconds is
	/// cancelled and reaches onFail.
	/// </summary>
	private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

	public Request CreateRequest()
	{
		return new Request();
	}

	public void GenericSend<T>(Request request, string url, Callback<T> onComplete, Callback onFail = null) where T : Response, new()
	{
		// The one-argument callback is wrapped so both overloads share one path; its data is
		// always null.
		GenericSend<T, object>(request, null, url, (response, data) => onComplete(response), onFail);
	}

	public void GenericSend<T, U>(Request request, U data, string url, Callback<T, U> onComplete, Callback onFail) where T : Response, new()
	{
		StartCoroutine(Send(request, data, url, onComplete, onFail));
	}

	// The POST runs off the main thread; the answer reaches the callbacks on the main thread.
	private IEnumerator Send<T, U>(Request request, U data, string url, Callback<T, U> onComplete, Callback onFail) where T : Response, new()
	{
		Task<Hashtable> task = Task.Run(() => Post(url, request));
		while (!task.IsCompleted)
		{
			yield return null;
		}
		// Both faulted and cancelled tasks land here, including timeouts, network errors and
		// bodies that are not a JSON object.
		if (task.Status != TaskStatus.RanToCompletion)
		{
			Debug.LogWarning("Request " + url + " failed: " + task.Exception?.GetBaseException().Message);
			if (onFail != null) onFail();
			yield break;
		}
		T response = new T();
		// An HTTP error status still counts as success when the body is a JSON object; the
		// server's own status then arrives in response.code.
		response.FromJson(task.Result);
		if (onComplete != null) onComplete(response, data);
	}

	private static async Task<Hashtable> Post(string url, Request request)
	{
		using (HttpResponseMessage answer = await client.PostAsync(url, new FormUrlEncodedContent(request.fields)).ConfigureAwait(false))
		{
			Hashtable json = (await answer.Content.ReadAsStringAsync().ConfigureAwait(false)).hashtableFromJson();
			if (json == null) throw new InvalidOperationException("not a JSON object: HTTP " + (int)answer.StatusCode);
			return json;
		}
	}
}
