/*
 * Fetches the text of a fixed account's recent tweets and adds each one to a caller-supplied
 * queue. LoadTweets gets an app-only bearer token through a form POST with Basic credentials,
 * reads the timeline with that token, invalidates the token, then parses the JSON array. The HTTP
 * helpers are used in the order BuildRequest, PostData, GetResponseBody.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Net.Security;
using SimpleJSON;
	
public class TweetLoader : MonoBehaviour {

	const string ApiKey = "YOUR_API_KEY";
	const string ApiKeyEncoded = "YOUR_API_KEY";

	const string ApiSecret = "YOUR_API_SECRET";
	const string ApiSecretEncoded = "YOUR_API_SECRET";

	/// <summary>
	/// The key and secret are joined with a colon, and the Base64 of their UTF-8 bytes forms the
	/// Basic credentials for both token endpoints.
	/// </summary>
	const string TokenCredentials = ApiKey + ":" + ApiSecret;
	static readonly string TokenCredentialsEncoded = Convert.ToBase64String (Encoding.UTF8.GetBytes (TokenCredentials));

	public static void LoadTweets (Queue<string> tweets) {

		Log.Debug("Getting tweets");

        // Sets a certificate check for the whole process that passes only when no SSL policy
        // errors are reported.
        ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

        // Any failure in the token request, the timeline read, invalidation or parsing is logged
        // and swallowed, and tweets already queued stay in the queue.
        try {
			var accessToken = GetAccessToken();
			Log.Debug("Got accessToken");

			var request = WebRequest.Create (@"https://api.twitter.com/1.1/statuses/user_timeline.json?screen_name=ARUKnews");
			request.Method = "GET";
			request.Headers ["Authorization"] = "Bearer " + accessToken;
			var responseBody = GetResponseBody(request);

			InvalidateAccessToken(accessToken);

			var json = JSONNode.Parse(responseBody);
			Log.Debug("Tweets: " + json.AsArray.Count);


			foreach( JSONNode tweet in json.Childs) {
				var textNode = tweet ["text"];
				// Only &gt; and &amp; are unescaped. &amp; is replaced last, so "&amp;gt;" becomes
				// "&gt;" and not ">".
				var text = textNode.Value.Replace("&gt;", ">");
				text = text.Replace("&amp;", "&");
				Log.Debug((string)tweet["created_at"] + " = " + text);
				// Each text is enqueued under a lock on the queue object itself.
				lock (tweets) tweets.Enqueue( text );

			}


		} catch (Exception e) {
			Log.Debug("Error in twitter integration: " + e);
		}


		
	}

	private static string GetAccessToken() {

		Log.Debug("Getting AccessToken");

		var request = BuildRequest("https://api.twitter.com/oauth2/token");

		PostData("grant_type=client_credentials", request);

		// Get the response.
		var responseBody = GetResponseBody( request );

		Log.Debug("Got responseBody");

		JSONNode parsed = JSONNode.Parse(responseBody);

		// A token type other than bearer throws, and LoadTweets catches and logs it.
		if (parsed["token_type"].Value != "bearer")
			throw new Exception("Got invalid token_type: " + parsed["token_type"].Value);

		return parsed["access_token"].Value;
	}

	private static void InvalidateAccessToken(string accessToken) {
		Log.Debug("Invalidating accessToken");

		var request = BuildRequest("https://api.twitter.com/oauth2/invalidate_token");
		PostData("access_token=" + accessToken, request);

		// Get the response.
		GetResponseBody( request );
	}


	private static WebRequest BuildRequest(string url) {
		Log.Debug("Building request for URL: " + url);
		var request = WebRequest.Create (url);
		request.Method = "POST";
		request.Headers ["Authorization"] = "Basic " + TokenCredentialsEncoded;
		request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";

		return request;
	}

	private static void PostData(string postData, WebRequest request) {
		Log.Debug("Posting data");
		byte[] byteArray = Encoding.UTF8.GetBytes (postData);
		// ContentLength is the UTF-8 byte count, not the character count.
		request.ContentLength = byteArray.Length;

		var requestStream = request.GetRequestStream ();
		requestStream.Write (byteArray, 0, byteArray.Length);
		requestStream.Close ();
	}

	private static string GetResponseBody( WebRequest request) {
		Log.Debug("Getting response");
		// GetResponse throws WebException for failed HTTP statuses, so callers get either the full
		// body or an exception; the response, stream and reader are all disposed.
		using(var response = request.GetResponse ()) {

			Log.Debug ("Status: " + ((HttpWebResponse)response).StatusDescription);

			using(var dataStream = response.GetResponseStream ()) {
				using(var reader = new StreamReader (dataStream))	{
					return reader.ReadToEnd ();
				}
			}
		}

	}

}
