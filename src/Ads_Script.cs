/*
 * Loads and shows interstitial ads through the ads component, driven by static flags that other
 * scripts set. Start keeps this object alive across scene loads and requests the first
 * interstitial. Update starts the show coroutine when Need_Interstitial_Ads is raised, and
 * requests the next interstitial once Interstitial_Shown turns true.
 */
using System.Collections;
using UnityEngine;

public class Ads_Script : MonoBehaviour {

    public GoogleMobileAdsDemoScript ads;
 
    public static bool Need_Interstitial_Ads;
    public static bool Interstitial_Shown;

    public static string Android_Banner_Id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    public static string Android_Interstitial_Id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    public static string Android_Video_Ads_Id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

    
    void Start () 
    { 
        // GoBack in GameScene raises the flag and then loads another scene, so this object must
        // survive the load to act on it.
        DontDestroyOnLoad(transform.gameObject); 
        ads.RequestInterstitial(); 
    } 
    
    IEnumerator Show_Interstitial_Ads ()

    { 

        yield return new WaitForSecondsRealtime (0.03f); 

        ads.ShowInterstitial (); 
        // Keeps retrying every 0.03 real seconds, also while paused at timeScale 0, while
        // Interstitial_Shown stays false.
        if (!Interstitial_Shown) 
        { 
            StartCoroutine (Show_Interstitial_Ads ()); 
            

        } 
        
    } 
    
    IEnumerator Show_Video_Ads ()

    { 

        yield return new WaitForSeconds (0.03f); 

    } 

    
    void Update () {
        
        if (Need_Interstitial_Ads) 
        { 
            
            StartCoroutine (Show_Interstitial_Ads()); 
            // Cleared in the same frame so the next Update does not start a second retry chain.
            Need_Interstitial_Ads = false; 
        } 
        if (Interstitial_Shown) {
            // Cleared before requesting so each shown ad leads to exactly one new request.
            Interstitial_Shown = false;
            ads.RequestInterstitial();
        }
    } 

    void Need_Inter_Ads ()

    { 
        Need_Interstitial_Ads = true; 

    } 
} 
