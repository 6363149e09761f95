using UnityEngine;

public class Leaderboard_Mgr : MonoBehaviour
{
    public static Leaderboard_Mgr instance = null;

    static public int GetScore(string userId)
    {
        return 0;
    }

    static public void SetScore(string userId, int score)
    {
    }
}
