/*
 * Signs the player in to Google Play Games shortly after the object wakes. Awake starts a
 * coroutine that waits two seconds, configures PlayGamesPlatform, activates it as the Social
 * backend and then calls Authenticate. ProcessAuthentication stores the user name on success.
 * SocialProcessing stays true from the coroutine's start until that callback runs. MenuManager's
 * achievement checks do anything only once this sign-in has succeeded.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections;
using UnityEngine;

public class OnLineManager : MonoBehaviour
{
    public static OnLineManager instance = null;

    private int login = 0;
    private string PlayerInfo = "";


    private bool SocialProcessing = false;


 


    public bool GameCenterLinked = false;

    void Awake()
    {
        instance = this;

        StartCoroutine(TryConnectSocial());
    }

    IEnumerator TryConnectSocial()
    {
        SocialProcessing = true;

        yield return new WaitForSeconds(2f);



            // Create client configuration
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        // Initialize and activate the platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // After Activate, Social.localUser and Social.ReportProgress go through Play Games.
        PlayGamesPlatform.Activate();


        Debug.Log("Try authenticate Social");

        Social.localUser.Authenticate(ProcessAuthentication);

        yield return null;
    }

    private void ProcessAuthentication(bool success)
    {
        if (success && Social.localUser.authenticated)
        {
            Debug.Log("Social authenticated");

            PlayerInfo = Social.Active.localUser.userName;

        }else
        {
            Debug.Log("Social NOT authenticated, try connect PF normal");


        }

        SocialProcessing = false;
    }

        

   
   


    // Use this for initialization
    void Start()
    {

    }


   


   

}
