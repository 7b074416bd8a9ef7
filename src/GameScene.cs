/*
 * Runs one play session. A countdown gates play through the static IsGameStarted, and the distance
 * readout is how far PipeTrans has moved along z. Buttons fire after the pointer rests on them for
 * one second, filling a progress bar. When another script sets the static IsGameEnd, the game-over
 * screen shows and a new best is saved under the "Best" key. Game over and leaving for Home both
 * raise Ads_Script.Need_Interstitial_Ads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScene : MonoBehaviour
{

    private int countDownValue;
    public Text countDown_Text;

    public Text BestDist_Text;
    public Text DistCover_text;

    public Text BestDist_Text2;
    public Text DistCover_text2;

    public Text pausePanelTitle;

    public GameObject PlayButton;
    public GameObject RestartButton;
    public GameObject pause_Panel;
    public GameObject header_panel;

    public Transform PipeTrans;

    private int currentButtonIndex;
    private float currentTimeRemain;
    private int MaxTimeToTriggerClick = 1;
    public Image ProgressBarImage;
    public static bool IsGameStarted = false;
    private bool isPointerOnUI;

    private bool isButtonClicked;
    /// <summary>
    /// Absolute z offset from startZ, rounded to a whole number; for example startZ 10 and z -32.6
    /// give 42.6, which rounds to 43.
    /// </summary>
    private float DistanceCover
    {
        get
        {
            float d = PipeTrans.position.z - startZ;
            d = Mathf.Abs(d);
            d = Mathf.RoundToInt(d);
            return d;
        }
    }
    private float startZ;
    private int BestDistance;

    public static bool IsGameEnd;
    private bool isgameEnded;

    private void Start()
    {
        isgameEnded = false;
        isButtonClicked = false;
        IsGameEnd = false;
        currentTimeRemain = 0;
        isPointerOnUI = false;

        Time.timeScale = 1;

        countDownValue = 5;

        // Each Count_Down call lowers the value by one, so the game starts after five one-second
        // steps. Invoke follows Time.timeScale, so pausing stops the countdown.
        Invoke("Count_Down", 1);
        IsGameStarted = false;
        ProgressBarImage.fillAmount = 0f;
        BestDistance = PlayerPrefs.GetInt("Best", 0);


        startZ = PipeTrans.position.z;

        pause_Panel.SetActive(false);
        header_panel.SetActive(true);


        DistCover_text.text = 0 + "M";
        DistCover_text2.text = 0 + "M";
        BestDist_Text.text = BestDistance + "M";
        BestDist_Text2.text = BestDistance + "M";
    }

    private void Count_Down()
    {

        // The clamp keeps the shown value from going below zero.
        countDownValue = Mathf.Clamp(countDownValue - 1, 0, 100);
        countDown_Text.gameObject.SetActive(true);
        countDown_Text.text = countDownValue.ToString();

        if (countDownValue > 0)
        {

            Invoke("Count_Down", 1);
        }

        else if (countDownValue <= 0)
        {

            IsGameStarted = true;
            countDown_Text.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (IsGameStarted)
        {

            DistCover_text.text = DistanceCover + "M";
            DistCover_text2.text = DistanceCover + "M";
            BestDist_Text.text = BestDistance + "M";
            BestDist_Text2.text = BestDistance + "M";
        }

        // isgameEnded makes GameEnd run only once, even though IsGameEnd stays true.
        if (IsGameEnd && !isgameEnded)
        {

            GameEnd();
            isgameEnded = true;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {

            GoBack();
        }

        if (Input.GetKeyDown(KeyCode.P))
        {

            // Toggles time only, without switching panels as PauseGame does.
            Time.timeScale = Time.timeScale == 0f ? 1 : 0;
        }

        StartTimmer();
    }

    private void StartTimmer()
    {
        if (isPointerOnUI && !isButtonClicked)
        {

            // While paused deltaTime is 0, so a fixed 0.015 per frame is added instead and dwell
            // clicks still work on the pause panel; reaching 1 then takes about 67 frames.
            currentTimeRemain += Time.deltaTime > 0 ? Time.deltaTime : 0.015f;

            ProgressBarImage.fillAmount = currentTimeRemain / MaxTimeToTriggerClick;

            if (currentTimeRemain >= MaxTimeToTriggerClick)
            {

                ProgressBarImage.fillAmount = 0f;
                // isButtonClicked blocks firing again until OnPointerEnterUI or OnPointerExitUI
                // clears it.
                isButtonClicked = true;
                currentTimeRemain = 0f;
                OnButtonClick();
            }

        }

        else
        {

            currentTimeRemain = 0f;
        }
    }

    private void OnButtonClick()
    {

        // Indexes 0 and 1 both toggle pause, 2 restarts, 3 goes Home, and 4 only logs an error.
        switch (currentButtonIndex)
        {

            case 0:

                PauseGame();
                break;
            case 1:

                PauseGame();
                break;
            case 2:

                RestartGame();
                break;
            case 3:

                GoBack();
                break;
            case 4:

                Debug.LogError("Btm index" + currentButtonIndex);
                break;

            default:

                break;
        }
    }

    public void OnPointerEnterUI(int index)
    {

        ProgressBarImage.fillAmount = 0f;
        isButtonClicked = false;
        currentButtonIndex = index;
        isPointerOnUI = true;
    }

    public void OnPointerExitUI()
    {

        ProgressBarImage.fillAmount = 0f;
        isButtonClicked = false;
        isPointerOnUI = false;
    }

    public delegate void GamePaused();
    public void PauseGame()
    {

        pausePanelTitle.text = "Game Pause";

        PlayButton.SetActive(true);
        RestartButton.SetActive(false);

        // The panels are set from the new timeScale: the pause panel shows when stopped and the
        // header shows when running.
        Time.timeScale = Time.timeScale == 0f ? 1 : 0;

        pause_Panel.gameObject.SetActive(Time.timeScale == 0f);
        header_panel.gameObject.SetActive(Time.timeScale != 0f);
    }

    public void GameEnd()
    {

        pausePanelTitle.text = "Game Over";
        // The stored best is an int and DistanceCover is already rounded, so the rounded value is
        // what gets saved.
        if (PlayerPrefs.GetInt("Best", 0) < DistanceCover)
        {


            PlayerPrefs.SetInt("Best", Mathf.RoundToInt(DistanceCover));
            BestDistance = Mathf.RoundToInt(DistanceCover);
        }

        PlayButton.SetActive(false);
        RestartButton.SetActive(true);

        // Raised before time is frozen; the ad coroutine waits in real time, so it still runs at
        // timeScale 0.
        Ads_Script.Need_Interstitial_Ads = true;


        Time.timeScale = 0;

        pause_Panel.gameObject.SetActive(Time.timeScale == 0f);
        header_panel.gameObject.SetActive(Time.timeScale != 0f);
    }

    public void RestartGame()
    {

        // Reloading runs Start again, which resets timeScale to 1 and the static flags.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void GoBack()
    {

        Ads_Script.Need_Interstitial_Ads = true;

        SceneManager.LoadScene("Home");
    }

    void OnTriggerEnter(Collider other)
    {

        Debug.LogWarning(other.gameObject.name);

        if (other.gameObject.name.Equals("MainCart"))
        {

            // Invoke uses scaled time, so this pause happens one game-time second after the object
            // named "MainCart" enters.
            Invoke("PauseGame", 1f);
        }
    }
}
