/*
 * Toggles an exit overlay with Escape, keeping its visibility in a flag; OnResume hides it and
 * OnExit quits the application.
 */
using UnityEngine;

public class ExitMenu : MonoBehaviour
{
    public GameObject exitUI;
    /// <summary>
    /// Mirrors exitUI's shown state so each Escape press alternates opening and closing.
    /// </summary>
    private bool isActive;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && !isActive)
        {
            exitUI.SetActive(true);
            isActive = true;
        } else if(Input.GetKeyDown(KeyCode.Escape) && isActive)
        {
            exitUI.SetActive(false);
            isActive = false;
        }
    }

    public void OnResume(){
        exitUI.SetActive(false);
        isActive = false;
    }

    public void OnExit(){
        Application.Quit();
    }
}
