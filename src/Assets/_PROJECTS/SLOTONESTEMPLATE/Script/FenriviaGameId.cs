/*
 * Maps a short lobby key to a game id string through a fixed lookup table; GetGameId rebuilds the
 * table on every call, so an instance needs no separate setup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivia.Slot
{
	public class FenriviaGameId
	{

		Dictionary<string, string> gameId = new Dictionary<string, string>();
		public void Init()
		{
			// A fresh dictionary each time keeps repeated calls from throwing on duplicate Add
			// keys.
			gameId = new Dictionary<string, string>();
			gameId.Add("2", "800002");
			gameId.Add("5", "800005");
			gameId.Add("1", "800006");
			gameId.Add("4", "800012");
			gameId.Add("10", "800010");
			gameId.Add("7", "800011");
			gameId.Add("8", "800001");
			gameId.Add("9", "800003");
			gameId.Add("11", "800007");
			gameId.Add("12", "800004");
			gameId.Add("13", "800008");
			gameId.Add("14", "800009");
			gameId.Add("15", "800013");
		}

		public string GetGameId(string key)
		{
			Init();
			string id = "";
			// On a missing key TryGetValue sets id to null, so an unknown key returns null.
			gameId.TryGetValue(key, out id);
			return id;
		}
	}
}
