using UnityEngine; 


public class GameManager : MonoBehaviour
{ 
    public PausePanelParameter paramerets;
    public void PauseGame(GameObject pausePanel)
    {

        paramerets.Title.text = "Pause";
        paramerets.ButtonText.text = "Resume";


        // Checked before the flip below: the panel shows only when pausing, at any running speed.
        pausePanel.SetActive(Time.timeScale != 0f);

        Time.timeScale = Time.timeScale == 0f ? 1 : 0;
    } 
} 
