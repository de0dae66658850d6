/*
 * Drives the main menu scene. It switches between the menu, settings, store and in-app store
 * panels, toggles sound and music through AudioManager, and runs a weapon store backed by
 * PlayerPrefs. Each weapon has a 1-based id that indexes the entries list and names its UnlockN
 * key, while CurrentWep holds the equipped id and Cash holds the money GameManager banked. Start
 * writes the unlock keys on the first run, and each purchase or equip calls ReInit, which rebuilds
 * the cash labels and every entry's buttons from the saved values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public GameObject settingPanel;
    public GameObject mainMenuGUI;
    public GameObject storeGUI;
    public GameObject IAPGUI;

    public GameObject stickEntry;
    public GameObject dirkEntry;
    public GameObject sSwordEntry;
    public GameObject lSwordEntry;
    public GameObject scimEntry;
    public GameObject spearEntry;
    public GameObject maceEntry;
    public GameObject hatchetEntry;
    public GameObject baxeEntry;
    /// <summary>
    /// Filled by InitEntries; position in this list, not field order, sets each weapon's id.
    /// </summary>
    public ArrayList entries;
    public GameObject noAdsButton;


    [Header("Buttons")]
    public Button soundButton;
    public Button musicButton;

    [Header("Images")]
    public Sprite offImage;
    public Sprite onImage;

    public Text menuScore;
    public Text storeScore;


    /// <summary>
    /// Local copies of the SFX and Music settings that the toggle methods flip and save.
    /// </summary>
    int sound = 1;
    int music = 1;


    void Awake()
    {
        //Set UI
        
        if (PlayerPrefs.GetInt("Ads", 1) == 0)
        {
            noAdsButton.SetActive(false);
        }

        sound = PlayerPrefs.GetInt("SFX", 1);
        music = PlayerPrefs.GetInt("Music", 1);

        if (PlayerPrefs.GetInt("SFX", 1) == 0)
        {
            soundButton.image.sprite = offImage;
        }
        else
        {
            soundButton.image.sprite = onImage;
        }

        if (PlayerPrefs.GetInt("Music", 1) == 0)
        {
            musicButton.image.sprite = offImage;
        }
        else
        {
            musicButton.image.sprite = onImage;
        }
    }

    void Start()
    {
        InitEntries();

        
        //INIT Setting
        if (!PlayerPrefs.HasKey("CurrentWep"))
        {
            // A missing CurrentWep marks a first run: weapon 1 is owned and equipped, and ids 2
            // through entries.Count (2 to 9 with nine entries) are written as locked.
            PlayerPrefs.SetInt("Unlock1", 1);
            PlayerPrefs.SetInt("CurrentWep", 1);
            for (int i = 2; i < entries.Count + 1; i++)
            {
                string str = "Unlock" + i.ToString();
                PlayerPrefs.SetInt(str, 0);
            }
        }
        ReInit();
    }

    //Get Total Score
    void UpdateCurrency()
    {
        menuScore.text = "$" + PlayerPrefs.GetInt("Cash", 0).ToString();
        storeScore.text = "$" + PlayerPrefs.GetInt("Cash", 0).ToString();
    }
    public void ReInit()
    {
        UpdateCurrency();
        ConfigEntries();
    }

    public void SoundOnOff()
    {
        AudioManager.instance.PlayButtonClickSound();
        if (sound == 0)
        {
            AudioManager.instance.soundSource.volume = 1;
            soundButton.image.sprite = onImage;
            PlayerPrefs.SetInt("SFX", 1);
            PlayerPrefs.Save();
            sound = 1;
        }
        else
        {
            AudioManager.instance.soundSource.volume = 0;
            soundButton.image.sprite = offImage;
            PlayerPrefs.SetInt("SFX", 0);
            PlayerPrefs.Save();
            sound = 0;
        }
    }

    public void MusicOnOff()
    {
        AudioManager.instance.PlayButtonClickSound();
        if (music == 0)
        {
            // Music may never have started if it was off when AudioManager started, so turning it
            // on restarts the track from the beginning; turning it off only mutes it.
            AudioManager.instance.PlayBackgroundSound();
            AudioManager.instance.bakcgroundAudioSource.volume = 1;
            musicButton.image.sprite = onImage;
            PlayerPrefs.SetInt("Music", 1);
            PlayerPrefs.Save();
            music = 1;
        }
        else
        {
            AudioManager.instance.bakcgroundAudioSource.volume = 0;
            musicButton.image.sprite = offImage;
            PlayerPrefs.SetInt("Music", 0);
            PlayerPrefs.Save();
            music = 0;
        }
    }

    public void Setting()
    {
        AudioManager.instance.PlayButtonClickSound();
        settingPanel.SetActive(true);
        mainMenuGUI.SetActive(false);
    }

    public void BackSetting()
    {
        AudioManager.instance.PlayButtonClickSound();
        settingPanel.SetActive(false);
        mainMenuGUI.SetActive(true);
    }

    public void Play()
    {
        AudioManager.instance.PlayButtonClickSound();

        //INIT GameScene Play
        if (PlayerPrefs.GetInt("Cash", 0) == 0)
        {
            // GetInt returns 0 for a missing key, so this only writes Cash when it is absent or
            // already 0, which makes sure the key exists afterwards.
            PlayerPrefs.SetInt("Cash", 0);
        }
        PlayerPrefs.Save();

        SceneManager.LoadScene(2);
    }

    public void Exit()
    {
        AudioManager.instance.PlayButtonClickSound();
        Application.Quit();
    }

    public void NoAds()
    {
        AudioManager.instance.PlayButtonClickSound();
    }

    public void OpenStore()
    {
        AudioManager.instance.PlayButtonClickSound();
        storeGUI.SetActive(true);
        mainMenuGUI.SetActive(false);
    }

    public void CloseStore()
    {
        AudioManager.instance.PlayButtonClickSound();
        storeGUI.SetActive(false);
        mainMenuGUI.SetActive(true);
    }

    /// <summary>
    /// The in-app store swaps with the store panel, and the main menu stays hidden the whole time.
    /// </summary>
    public void OpenIAPStore()
    {
        AudioManager.instance.PlayButtonClickSound();
        storeGUI.SetActive(false);
        IAPGUI.SetActive(true);
    }

    public void CloseIAPStore()
    {
        AudioManager.instance.PlayButtonClickSound();
        storeGUI.SetActive(true);
        IAPGUI.SetActive(false);
    }

    // Indexing By PlayerPrefs KeyValue Mapping by each weapon type
    void InitEntries()
    {
        // The order here sets the ids: stickEntry 1, dirkEntry 2, spearEntry 3, through baxeEntry
        // 9. It differs from the field order, so reordering changes which UnlockN key each entry
        // reads.
        entries = new ArrayList
        {
            stickEntry,
            dirkEntry,
            spearEntry,
            sSwordEntry,
            lSwordEntry,
            hatchetEntry,
            scimEntry,
            maceEntry,
            baxeEntry
        };
    }

    /// <summary>
    /// Each entry needs children named BuyButton, UseButton and CostTitle; Find returns null
    /// otherwise, and the .gameObject access after it throws.
    /// </summary>
    void ConfigEntries()
    {

        int i = 1;
        foreach (GameObject obj in entries)
        {
            Transform root = obj.GetComponent<Transform>();
            GameObject buyButtonGo = root.Find("BuyButton").gameObject;
            GameObject useButtonGo = root.Find("UseButton").gameObject;
            Button buyButton = buyButtonGo.GetComponent<Button>();
            Button useButton = useButtonGo.GetComponent<Button>();

            GameObject costTextGo = root.Find("CostTitle").gameObject;
            Text costUI = costTextGo.GetComponent<Text>();

            string unlockStr = "Unlock" + i.ToString();

            print("Unlock " + i + " : " + PlayerPrefs.GetInt(unlockStr));
            if (PlayerPrefs.GetInt(unlockStr) == 1)
            {
                // Owned entries overwrite their cost label. That is why the cost is parsed only in
                // the locked branch below, where the label still holds its original text.
                costUI.text = "[Owned]";
                buyButtonGo.SetActive(false);
                useButtonGo.SetActive(true);

                // The equipped weapon's Use button is disabled so the current choice cannot be
                // picked again.
                if (PlayerPrefs.GetInt("CurrentWep") == i)
                {
                    useButton.interactable = false;
                }
                else
                {
                    useButton.interactable = true;
                }

            }
            else
            {
                buyButtonGo.SetActive(true);
                useButtonGo.SetActive(false);

                // The label is read as one leading character followed by digits, so "$250" gives
                // 250; any other format makes int.Parse throw.
                int cost = int.Parse(costUI.text.Substring(1, costUI.text.Length - 1));

                // Buying is enabled when Cash is at least the cost, for example 250 in Cash
                // against a cost of 250.
                if (PlayerPrefs.GetInt("Cash") < cost) //cannot afford
                {
                    buyButton.interactable = false;
                }
                else
                {
                    buyButton.interactable = true;
                }
            }
            i++;
        }
    }

    public void UseWep(int id)
    {
        AudioManager.instance.PlayButtonClickSound();
        PlayerPrefs.SetInt("CurrentWep", id);
        ReInit();
    }

    /// <summary>
    /// id is 1-based like the UnlockN keys, so entries[id - 1] is its entry. No cash check is made
    /// here; affordability depends on ConfigEntries having disabled the button.
    /// </summary>
    public void BuyWep(int id)
    {
        AudioManager.instance.PlayButtonClickSound();
        GameObject obj = (GameObject)entries[id - 1];
        Transform objRoot = obj.GetComponent<Transform>();
        GameObject costTextGo = objRoot.Find("CostTitle").gameObject;
        Text costUI = costTextGo.GetComponent<Text>();

        int cost = int.Parse(costUI.text.Substring(1, costUI.text.Length - 1));  //cost
        print(cost);

        // Cash is reduced, the weapon unlocked and then equipped through UseWep, whose ReInit
        // refreshes labels and buttons with the new balance.
        int tmp = PlayerPrefs.GetInt("Cash");  //totalscore
        tmp -= cost;
        PlayerPrefs.SetInt("Cash", tmp);

        PlayerPrefs.SetInt("Unlock" + id.ToString(), 1);
        UseWep(id);
    }
}
