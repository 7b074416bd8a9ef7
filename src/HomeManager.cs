/*
 * Handlers for the home menu. On the first Start it spawns the ads prefab once. Button methods
 * load a scene by name, open this app's store page, or open a social page in its app when that app
 * is installed and in the browser otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeManager : MonoBehaviour
{
    public GameObject AdsObject;

    /// <summary>
    /// Static, so it stays true across scene loads: returning to the home scene does not spawn the
    /// ads object a second time.
    /// </summary>
    static bool IsAdAdded = false;

    string rateUsLink
    {
        get
        {
            return "https://play.google.com/store/apps/details?id="
                + Application.bundleIdentifier;
        }
    }

    string fbLink = "fb://page/100000000000000";

    string facebookLink = "https://www.facebook.com/Example-Studio-100000000000000/";
    // Start is called before the first frame update
    void Start()
    {
        if(!IsAdAdded && AdsObject)
        {
            Instantiate(AdsObject);
            IsAdAdded = true;
        }
    }


    public void PlayGame(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void RateUS()
    {
        Application.OpenURL(rateUsLink);
    }

    public void LikeUS()
    {
        // When the package check fails, the browser URL is opened in its place.
        if (CheckFacebookAppInstall.checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL(fbLink);
        }
        else
        {
            Application.OpenURL(facebookLink);
        }
    }
}
