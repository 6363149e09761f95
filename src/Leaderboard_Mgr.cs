using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scores on the Facebook graph's scores edge. Static calls return 0 or do nothing while no
/// instance exists.
/// </summary>
public class Leaderboard_Mgr : MonoBehaviour
{
	public static Leaderboard_Mgr instance = null;

	private Dictionary<string, int> m_Scores = new Dictionary<string, int>();	//last known score per user id

	void Start()
	{
		instance = this;
	}

	static public int GetScore(string userId)
	{
		if(instance != null)
			return instance.GetScore_Internal(userId);
		return 0;
	}

	static public void SetScore(string userId, int score)
	{
		if(instance != null)
			instance.SetScore_Internal(userId, score);
	}

	int GetScore_Internal(string userId)
	{
		// The reply may come later; until then the last known score is returned.
		FB.API(userId + "/scores", HttpMethod.GET, result => Score_Callback(userId, result));

		int score;
		m_Scores.TryGetValue(userId, out score);
		return score;
	}

	void SetScore_Internal(string userId, int score)
	{
		m_Scores[userId] = score;

		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData["score"] = score.ToString();
		FB.API("/me/scores", HttpMethod.POST, null, formData);
	}

	void Score_Callback(string userId, IGraphResult result)
	{
		if(result.Error != null || result.RawResult == null)
			return;

		// The reply is {"data":[{"score":N,"user":{...}}]}.
		IDictionary scoreData = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as IDictionary;
		IList entries = scoreData != null ? scoreData["data"] as IList : null;
		if(entries != null && entries.Count > 0)
			m_Scores[userId] = System.Convert.ToInt32((entries[0] as IDictionary)["score"]);
	}
}
