/************************************
 *  Facebook_Mgr.cs
 *  This script handles the Facebook login, the local player's
 *  data and the friends acquired through facebook.
 * ******************************************/

using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton set in Start; every static accessor returns a default when no instance exists. Login
/// runs Facebook_Login, then LoginCallback, then RequestBasicData, then PlayerData_Callback, which
/// requests the local picture and the friends list. Sharing asks for publish rights if they are
/// missing, then waits up to five seconds for them before posting the feed.
/// </summary>
public class Facebook_Mgr : MonoBehaviour
{
    // PUBLIC VARIABLES
    public static Facebook_Mgr instance = null;

    // PRIVATE VARIABLES
    private bool m_IsInit = false;
    /// <summary>
    /// True only between LogInWithReadPermissions and its LoginCallback.
    /// </summary>
    private bool m_IsLoginPending = false;

    /// <summary>
    /// True from RequestBasicData until the /me request fails or the friends callback finishes. It
    /// blocks duplicate data requests.
    /// </summary>
    private bool m_IsDataRequestPending = false;
    /// <summary>
    /// Set only after a parsed friends response. Once true, RequestBasicData returns early, so this
    /// instance never fetches the data again.
    /// </summary>
    private bool m_IsDataReady = false;
    /// <summary>
    /// Set by LoginPublishCallback and polled every frame by QueueShareOnFacebook.
    /// </summary>
    private bool m_HasPublishRights = false;

    private Texture2D m_LocalPlayer_UserPicture = null;
    private string m_LocalPlayer_Name = string.Empty;
    private string m_LocalPlayer_ID = string.Empty;

    /// <summary>
    /// One entry per friend. Its picture stays null until its own picture request succeeds.
    /// </summary>
    public class FB_FriendData
    {
        public string m_userId;
        public string m_userName;
        public Texture2D m_userPicture;

        public FB_FriendData(string userId, string userName)
        {
            this.m_userId = userId;
            this.m_userName = userName;
            this.m_userPicture = null;
        }

        /// <summary>
        /// On an error or a missing texture, the picture keeps its previous value.
        /// </summary>
        public void FB_ImageCallback(IGraphResult userPicture )
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Received Picture Callback for " + m_userName);
            }
            if (string.IsNullOrEmpty(userPicture.Error))
            {
                if (userPicture.Texture != null)
                {
                    m_userPicture = userPicture.Texture;
                }
            }
        }
    }

    /// <summary>
    /// Holds friends in the order of the friends response, which is the order the index-based
    /// accessors use.
    /// </summary>
    List<FB_FriendData> m_FB_Friends = new List<FB_FriendData>();

    /// <summary>
    /// Holds the arguments of the latest share between ShareOnFacebook_Internal and CallFBFeed;
    /// they are cleared if the wait for publish rights times out.
    /// </summary>
    string m_linkCaption = string.Empty;
    string m_linkDescription = string.Empty;
    string m_linkName = string.Empty;
    string m_link = string.Empty;
    string m_picture = string.Empty;

    string FeedToId = string.Empty;
    string FeedMediaSource = string.Empty;
    string FeedActionName = string.Empty;
    string FeedActionLink = string.Empty;
    string FeedReference = string.Empty;

    /// <summary>
    /// Controls every Debug.Log call in this class, including those in the nested FB_FriendData,
    /// which can read this private static.
    /// </summary>
    private static bool PrintDebugOutput = false;

    /// <summary>
    /// Reads the SDK state directly, so it works even before any instance exists.
    /// </summary>
    static public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    static public bool IsLoginPending()
    {
        if (instance != null)
        {
            return instance.m_IsLoginPending;

        }
        return false;
    }

    static public string GetLocalPlayerUserID()
    {
        if (instance != null)
        {
            return instance.m_LocalPlayer_ID;
        }
        return string.Empty;
    }

    static public string GetLocalPlayerName()
    {
        if (instance != null)
        {
            return instance.m_LocalPlayer_Name;
        }
        return string.Empty;
    }

    static public Texture2D GetLocalPlayerUserPicture()
    {
        if (instance != null)
        {
            return instance.m_LocalPlayer_UserPicture;
        }
        return null;
    }

    static public bool IsDataRequestPending()
    {
        if (instance != null)
        {
            return instance.m_IsDataRequestPending;
        }
        return false;
    }

    static public bool IsDataReady()
    {
        if (instance != null)
        {
            return instance.m_IsDataReady;
        }
        return false;
    }

    static public int GetFriendCount()
    {
        if (instance != null)
        {
            return instance.m_FB_Friends.Count();
        }
        return 0;
    }

    /// <summary>
    /// An index outside 0 to count−1 yields an empty string; with 3 friends, index 3 returns empty.
    /// </summary>
    static public string GetFriendName(int index)
    {
        if (instance != null)
        {
            if (index < 0 || index >= instance.m_FB_Friends.Count())
            {
                return string.Empty;
            }
            return instance.m_FB_Friends[index].m_userName;
        }
        return string.Empty;
    }

    static public string GetFriendUserID(int index)
    {
        if (instance != null)
        {
            if (index < 0 || index >= instance.m_FB_Friends.Count())
            {
                return string.Empty;
            }
            return instance.m_FB_Friends[index].m_userId;
        }
        return string.Empty;
    }

    /// <summary>
    /// Null also covers a friend whose picture has not arrived yet or whose picture request failed.
    /// </summary>
    static public Texture2D GetFriendUserPicture(int index)
    {
        if (instance != null)
        {
            if (index < 0 || index >= instance.m_FB_Friends.Count())
            {
                return null;
            }
            return instance.m_FB_Friends[index].m_userPicture;
        }
        return null;
    }

    /// <summary>
    /// Does nothing until Start has assigned the instance.
    /// </summary>
    static public void ShareOnFacebook(string linkCaption, string linkDescription, string linkName, string link, string picture)
    {
        if (instance == null)
        {
            return;
        }
        instance.ShareOnFacebook_Internal(linkCaption, linkDescription, linkName, link, picture);
    }

    void Start()
    {
        // A later instance overwrites this reference; static calls made before any Start do
        // nothing.
        instance = this;

        Facebook_Init();
    }

    static public void Init()
    {
        if (instance != null)
        {
            instance.Facebook_Init();

        }
    }

    void Facebook_Init()
    {
        // m_IsInit becomes true only in OnInitComplete, so a call made before init completes calls
        // FB.Init again.
        if (!m_IsInit)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("FB.Init() called with " + FB.AppId);
            }
            FB.Init(OnInitComplete, OnHideUnity);
        }
    }

    void OnInitComplete()
    {
        m_IsInit = true;
        if (PrintDebugOutput)
        {
            Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        if (PrintDebugOutput)
        {
            Debug.Log("Is game showing? " + isGameShown);
        }
    }

    static public void Login()
    {
        if (instance != null)
        {
            instance.Facebook_Login();
        }
    }

    void Facebook_Login()
    {
        // An existing session skips the login dialog and goes straight to the data request.
        if (FB.IsLoggedIn)
        {
            RequestBasicData();
        }
        else
        {
            // Marked before the SDK call so callers can poll IsLoginPending until LoginCallback
            // clears it.
            m_IsLoginPending = true;
            List<string> perms = new List<string>();
            perms.Add("public_profile");
            perms.Add("user_friends");
            if (PrintDebugOutput)
            {
                Debug.Log("Facebook Login called.");
            }
            FB.LogInWithReadPermissions(perms, LoginCallback);

        }
    }

    /// <summary>
    /// Publish permissions are requested separately from the read login; the result arrives in
    /// LoginPublishCallback.
    /// </summary>
    void Facebook_Login_ForPublish()
    {
        List<string> perms = new List<string>();
        perms.Add("publish_actions");
        if (PrintDebugOutput)
        {
            Debug.Log("Attempting to gain publish rights");
        }
        FB.LogInWithPublishPermissions(perms, LoginPublishCallback);
    }


    void LoginPublishCallback(IResult result)
    {
        if (PrintDebugOutput)
        {
            Debug.Log("Login Publish Callback called");

        }

        if (result.Error != null)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Error Response:\n" + result.Error);
            }
        }
        else if (!result.Cancelled)
        {
            // A reply with no error that was not cancelled counts as granted; this flag is never reset.
            m_HasPublishRights = true;
        }
    }

    void LoginCallback(IResult result)
    {
        if (PrintDebugOutput)
        {
            Debug.Log("Login Callback called");
        }

        // Cleared before branching, so an error, a cancel or a success all end the pending state.
        m_IsLoginPending = false;

        if (result.Error != null)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Error Response:\n" + result.Error);
            }
            PlayerPrefs.SetInt("FacebookAuthorized", 0);

        }
        else if (!FB.IsLoggedIn)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Login canceled by Player");
            }

            PlayerPrefs.SetInt("FacebookAuthorized", 0);
        }
        else
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Login was successful!");
            }

            // The PlayerPrefs key FacebookAuthorized records the latest outcome: 1 on success, 0
            // on error or cancel.
            PlayerPrefs.SetInt("FacebookAuthorized", 1);

            RequestBasicData();
        }
    }

    // Request Data from facebook
    void RequestBasicData()
    {
        // Returns early when data is ready or a request is in flight, so repeated Login calls do
        // not start parallel fetches.
        if (m_IsDataReady || m_IsDataRequestPending)
        {
            return;
        }
        if (PrintDebugOutput)
        {
            Debug.Log("Now requesting some basic data");
        }
        // The friend list is emptied before the fetch so a new response does not append
        // duplicates.
        m_FB_Friends.Clear();
        m_IsDataReady = false;
        m_IsDataRequestPending = true;

        FB.API("/me", HttpMethod.GET, PlayerData_Callback);
    }

    //Process information about the player
    protected void PlayerData_Callback(IResult result)
    {
        // An error or empty reply clears the pending flag so a later request can retry. A success
        // leaves it set until the friends callback runs.
        if (result.Error != null)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Error Response:\n" + result.Error);
            }
            m_IsDataRequestPending = false;
        }
        else if (result.RawResult != null)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Success Response:\n" + result.RawResult);
            }

            // MiniJSON turns the raw reply into a dictionary; only its name and id keys are read.
            IDictionary playerData = (Facebook.MiniJSON.Json.Deserialize(result.RawResult)) as IDictionary;

            m_LocalPlayer_Name = playerData["name"].ToString();
            m_LocalPlayer_ID = playerData["id"].ToString();

            if (PrintDebugOutput)
            {
                Debug.Log("Facebook Name: " + m_LocalPlayer_Name);
            }
            // Both requests go out at once with no ordering between them. The picture callback
            // does not touch the flags, so IsDataReady can be true before the local picture
            // arrives.
            FB.API("/me/picture", HttpMethod.GET, LocalPlayerPicture_Callback);
            FB.API("/me/friends", HttpMethod.GET, FriendData_Callback);
        }
        else
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Empty Response\n");
            }
            m_IsDataRequestPending = false;
        }
    }

    protected void FriendData_Callback(IResult result)
    {
        // Every branch ends by clearing the pending flag, but only a parsed response sets the data
        // as ready.
        if (result.Error != null)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Error Response:\n" + result.Error);
            }
        }
        else if (result.RawResult != null)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Success Response:\n" + result.RawResult);
            }

            IDictionary friendData = (Facebook.MiniJSON.Json.Deserialize(result.RawResult)) as IDictionary;
            if (friendData != null)
            {
                IList friends = friendData["data"] as IList;
                // The count is read once before the loop.
                for (int count = friends.Count, offset = 0; offset < count; offset++)
                {
                    IDictionary player = friends[offset] as IDictionary;
                    string playerName = player["name"].ToString();
                    string playerID = player["id"].ToString();

                    FB_FriendData newPlayer = new FB_FriendData(playerID, playerName);
                    m_FB_Friends.Add(newPlayer);
                    // Each friend's picture request reports to that friend's own entry, so replies
                    // may come back in any order.
                    FB.API(playerID + "/picture", HttpMethod.GET, newPlayer.FB_ImageCallback);
                    if (PrintDebugOutput)
                    {
                        Debug.Log("Facebook Friend Found: " + playerName + " (" + playerID + ")");
                    }
                }
                m_IsDataReady = true;
            }
        }
        else
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Empty Response\n");
            }
        }
        m_IsDataRequestPending = false;
    }

    protected void LocalPlayerPicture_Callback(IGraphResult result)
    {
        // On an error or a missing texture, the local picture keeps its previous value.
        if (string.IsNullOrEmpty(result.Error))
        {
            if (result.Texture != null)
            {
                m_LocalPlayer_UserPicture = result.Texture;
            }
        }
    }

    void ShareOnFacebook_Internal(string linkCaption, string linkDescription, string linkName, string link, string picture)
    {
        // Stopping the named coroutine first drops any share still waiting, so only the latest
        // arguments get posted.
        StopCoroutine("QueueShareOnFacebook");
        // The publish login is requested before the arguments are stored and the wait begins;
        // LoginPublishCallback sets the flag the coroutine polls.
        if (!m_HasPublishRights)
        {
            Facebook_Login_ForPublish();
        }
        m_linkCaption = linkCaption;
        m_linkDescription = linkDescription;
        m_linkName = linkName;
        m_link = link;
        m_picture = picture;
        StartCoroutine("QueueShareOnFacebook");

    }

    IEnumerator QueueShareOnFacebook()
    {
        if (PrintDebugOutput)
        {
            Debug.Log("Share On Facebook Queued");
        }
        // Counts down by frame time; at 60 frames per second this is about 300 frames. If rights
        // are already held, the loop is skipped and the share goes out right away.
        float timeOut = 5.0f;
        while (!m_HasPublishRights && timeOut > 0.0f)
        {
            timeOut -= Time.deltaTime;
            yield return null;
        }

        if (!m_HasPublishRights)
        {
            if (PrintDebugOutput)
            {
                Debug.Log("Aborting Facebook Sharing");
            }
            // On timeout, the stored arguments are cleared and nothing is posted.
            m_linkCaption = string.Empty;
            m_linkDescription = string.Empty;
            m_linkName = string.Empty;
            m_link = string.Empty;
            m_picture = string.Empty;
            yield break;
        }

        if (PrintDebugOutput)
        {
            Debug.Log("We have publishing rights, now sharing");
        }
        CallFBFeed();
    }

    void CallFBFeed()
    {
        // An empty string becomes a null Uri. A non-empty string that is not a valid absolute URI
        // makes the Uri constructor throw.
        System.Uri link = string.IsNullOrEmpty(m_link) ? null : new System.Uri(m_link);
        System.Uri picture = string.IsNullOrEmpty(m_picture) ? null : new System.Uri(m_picture);
        FB.FeedShare(FeedToId, link, m_linkName, m_linkCaption, m_linkDescription, picture, FeedMediaSource, FeedCallback);
    }

    void FeedCallback(IShareResult result)
    {
        // The result is only logged; neither errors nor success are reported to callers.
        if (PrintDebugOutput)
        {
            Debug.Log("Feed Callback: " + (result.Error ?? result.RawResult));
        }
    }
}
