using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class SocialManager : MonoBehaviour
{
    public static System.Action<bool> AuthenticationCallback = null;
    private static bool autentificate;
    void Awake()
    {
        Social.Active = new GoogleSocial();

    }

    public static bool Autentificate
    {
        get { return autentificate; }
        set { autentificate = value; }
    }

    void Start()
    {
        // Authenticate and register a ProcessAuthentication callback
        // This call needs to be made before we can proceed to other calls in the Social API
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    // This function gets called when Authenticate completes
    // Note that if the operation is successful, Social.localUser will contain data from the server. 
    void ProcessAuthentication(bool success)
    {
        Autentificate = success;


        if (AuthenticationCallback != null)
        {
            AuthenticationCallback(success);
        }
      
    }

    public void ShowShareDialog(string prefillText = null, string urlToShare = null)
    {
        PlayGameServices.showShareDialog(prefillText, urlToShare);
    }
}
