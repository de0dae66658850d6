/*
 * Keeps the screen awake, loads scene index 1, and on desktop clears all PlayerPrefs when
 * deletePref is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Preloader : MonoBehaviour {

    public bool deletePref;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SceneManager.LoadScene(1);
        if (deletePref && SystemInfo.deviceType == DeviceType.Desktop)
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
