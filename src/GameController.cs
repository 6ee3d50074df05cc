/*
 * Runs one play session of a sewer escape game as a singleton that Player calls to loot numbered
 * search spots, pick up the sewer key, unlock doors, send the player back to spawn and finish the
 * run. Looting counts item types in a dictionary and fills a three-slot combination, and the note
 * panel shows the looted spot's text until C is pressed. The timer counts up every frame while
 * time is running. A win with both the key and the full combination stops time and shows a name
 * field; submitting merges the run into three PlayerPrefs score slots and loads scene 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameController : MonoBehaviour {
    
    public GameObject player;
    public GameObject door_1_block;
    public GameObject door_2_block;
    public GameObject spawnLocation;
    public GameObject winLocation;
    public GameObject notePrefab;
    public GameObject trashPrefab;
    public SearchableLocation[] searchableLocations;
    public UnlockableDoor[] unlockableDoors;

    public TextMeshProUGUI inventoryText;
    public TextMeshProUGUI noteText;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI hintText;

    public GameObject gameWinPanel;
    public TextMeshProUGUI endGameText;
    public TMP_InputField userInputfield;

    /// <summary>
    /// Maps each item type to how many were found; the inventory panel lists the entries in the
    /// dictionary's enumeration order.
    /// </summary>
    public Dictionary<string, int> inventory = new Dictionary<string, int>();
    private bool viewingNote;
    /// <summary>
    /// Starts true so the intro hint set in Start is cleared by C or by the first note that opens.
    /// </summary>
    private bool viewingHint = true;
    private bool hasSewerKey;
    /// <summary>
    /// Tells Update whose itemText to redraw while a loot note is open.
    /// </summary>
    private int lastSearchedIndex;
    /// <summary>
    /// True while the message from PlayerReset is on the note panel; it stops Update from
    /// overwriting that message with the last loot text.
    /// </summary>
    private bool playerNeedsToReset;

    private string playerName = "";

    private float playerTimer;

    private static GameController _instance;

    /// <summary>
    /// Each slot holds one digit or an empty string, so with the middle digit missing the inventory
    /// shows "4--3".
    /// </summary>
    private string [] comboLockKey = {"", "", ""};
    private bool paused;
    public GameObject pauseMenuPanel;

    /// <summary>
    /// Returns whatever Awake stored; if no controller has woken yet it logs an error and returns
    /// null.
    /// </summary>
    public static GameController Instance {
        get 
        {
            if (_instance == null)
            {
                Debug.LogError("No game controller");
            }

            return _instance;
        }
    }

    private void Awake() 
    {
      _instance = this;      
    }

    // Start is called before the first frame update
    void Start()
    {
        gameWinPanel.SetActive(false);
        pauseMenuPanel.SetActive(false);
        // The global time scale carries over into a reloaded scene, so it is set back to 1 in case
        // a pause or a win left it at 0.
        Time.timeScale = 1;
        hintText.SetText("You fell into the Haunted Sewer! You need to escape so you can go trick-or-treating!\n" +
                        "Search Dirty Sewers to find clues on how to escape!" +
                        "\n\nPress C to close");

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePauseGame();
        }

        // Time.deltaTime is scaled, so the timer stops while paused or after a win sets the time
        // scale to 0.
        playerTimer += Time.deltaTime;
        // The "#.#" format gives 12.34 as "12.3" and 0.5 as ".5", and a time of exactly 0 shows as
        // an empty string.
        timerText.SetText("Time: " + playerTimer.ToString("#.#"));
        if (viewingHint)
        {
            // An opening note also clears the hint, so the intro text never sits under a note.
            if (Input.GetKeyDown("c") || viewingNote)
            {
                hintText.SetText("");
                viewingHint = false;
            }
        }
        if (viewingNote)
        {
            if (Input.GetKeyDown("c"))
            {
                viewingNote = false;
                noteText.SetText("");
                if (playerNeedsToReset)
                {
                    playerNeedsToReset = false;
                }
            }
        }

        // The loot text is redrawn every frame while the note is open; its literal backslash-n
        // pairs become real line breaks here.
        if (viewingNote && !playerNeedsToReset)
        {
            noteText.SetText(searchableLocations[lastSearchedIndex].itemText.Replace("\\n", "\n") + "\n\nPress C to close");
        }

        if (gameWinPanel.activeSelf)
        {
            // The typed name is copied every frame while the win panel shows, so
            // SubmitPlayerNameAndScore reads the latest input.
            playerName = userInputfield.text;
        }
    }

    // toggles pause
    public void TogglePauseGame () 
    {
        // The win has stopped time, so a pause and resume must not start it again.
        if (gameWinPanel.activeSelf)
        {
            return;
        }

        // resume
        if (paused == true)
        {
            Time.timeScale = 1;
            pauseMenuPanel.SetActive(false);
            paused = !paused;
        }
        // pause
        else if (paused == false)
        {
            Time.timeScale = 0;
            pauseMenuPanel.SetActive(true);
            paused = !paused;
        }
    }

    /// <summary>
    /// The id is one character taken from the end of a spot's name, so only indexes 0 to 9 can be
    /// reached. The component is destroyed last, after its itemType and itemValue have been read.
    /// </summary>
    public void Loot(char id)
    {
        int index = int.Parse(id.ToString());
        searchableLocations[index].becomeSearched();
        lastSearchedIndex = index;
        string itemType = searchableLocations[index].itemType;
        
        // for combo locks (look at hints)
        if (itemType == "combo")
        {
            UpdateComboLockKey(searchableLocations[index].itemValue);
        }
        viewingNote = true;
        // The new loot text replaces a reset message that is still open.
        playerNeedsToReset = false;

        // The first item of a type adds a count of 1 and later ones add to it, so two combo notes
        // show "combo: 2".
        if (inventory.ContainsKey(itemType)) {
            inventory[itemType] += 1;
        } else {
            inventory.Add(itemType, 1);
        }
        searchableLocations[index].Die();
        UpdateInventoryText();
    }

    private void UpdateInventoryText()
    {
        string text = "";
        foreach (KeyValuePair<string, int> entry in inventory)
        {
            text += string.Format("{0}: {1}\n", entry.Key, entry.Value);
        }
        
        // The combination line appears only once the sewer key is held, even if digits were found
        // before that.
        if (hasSewerKey)
        {
            text += "Combo: ";
            // The slots are joined with hyphens and no trailing one, so {"4","8","3"} becomes
            // "4-8-3".
            for (int i = 0; i < comboLockKey.Length; i++)
            {
                if (i == comboLockKey.Length-1)
                {
                    text += comboLockKey[i];
                } else {
                    text = text + comboLockKey[i] + "-";
                }
            }
        }
        inventoryText.SetText(text);
    }

    public bool LocationAlreadySearched(int index)
    {
        return searchableLocations[index].getSearched();
    }

    /// <summary>
    /// Only "sewer_key" is stored; any other name just refreshes the inventory text.
    /// </summary>
    public void AddKeyItem(string itemName)
    {
        if (itemName == "sewer_key") 
        {
            inventory.Add(itemName, 1);
            hasSewerKey = true;
        }
        UpdateInventoryText();
    }

    // =============== COMBO LOCK STUFF ===============
    public void UpdateComboLockKey(string value)
    {
        // Each digit has a fixed slot and any other value is ignored, so the order in which notes
        // are found does not matter.
        switch (value) 
        {
            case "4":
                comboLockKey[0] = "4";
                break;
            case "8":
                comboLockKey[1] = "8";
                break;
            case "3":
                comboLockKey[2] = "3";
                break;
        }
    }

    public bool SewerKey()
    {
        return hasSewerKey;
    }

    public void UnlockDoor(int index)
    {
        unlockableDoors[index].unlockDoor();
    }

    public bool CodeComplete()
    {
        // UpdateComboLockKey writes nothing but these three digits, so this is true once all three
        // slots have been found.
        if (comboLockKey[0] == "4" && comboLockKey[1] == "8" && comboLockKey[2] == "3")
        {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// The inventory, the combination and any unlocked doors are kept; only the position changes
    /// and a message is shown.
    /// </summary>
    public void PlayerReset(string text)
    {
        player.transform.position = spawnLocation.transform.position;
        viewingNote = true;
        noteText.SetText(text + "\n\nPress C to close");
        playerNeedsToReset = true;
    }

    public void PlayerWins()
    {
        // Reaching the finish without the key and the full code means the doors were bypassed, so
        // the player is reset instead of winning.
        if (hasSewerKey && CodeComplete())
        {
            Time.timeScale = 0; // pause the game
            endGameText.SetText("You escaped the Haunted Sewer!\nGo trick or treating! Enjoy life! Never come back to the Haunted Sewer!\n" + 
                                "You escaped in " + playerTimer + "s.\nDon't forget to submit your name! (And Press the Submit Button!)\n"+
                                "You will be returned to the main menu after submission!");
            gameWinPanel.SetActive(true);
        } else {
            PlayerReset("You are a cheater! You phased through walls... maybe you're a ghost!?\n" +
                        "Back to the start you go...");
        }
    }

    public void SubmitPlayerNameAndScore()
    {
        // Names shorter than three characters are ignored and the win panel stays open.
        if (playerName.Length < 3)
        {
            return;
        }

        // Each slot stores "name!@#$time". A missing key returns an empty string, which fails the
        // separator check below.
        string firstHighScore = PlayerPrefs.GetString("first");
        string secondHighScore = PlayerPrefs.GetString("second");
        string thirdHighScore = PlayerPrefs.GetString("third");

        string firstName = "<empty>";
        string secondName = "<empty>";
        string thirdName = "<empty>";

        // These huge defaults let any run beat an empty slot.
        float firstTime = 1000000000000f; // default values
        float secondTime = 1000000000000f;
        float thirdTime = 10000000000000f;

        if (firstHighScore.Contains("!@#$"))
        {
            firstName = firstHighScore.Split("!@#$")[0];
            firstTime = float.Parse(firstHighScore.Split("!@#$")[1]);
        }
        if (secondHighScore.Contains("!@#$"))
        {
            secondName = secondHighScore.Split("!@#$")[0];
            secondTime = float.Parse(secondHighScore.Split("!@#$")[1]);
        }
        if (thirdHighScore.Contains("!@#$"))
        {
            thirdName = thirdHighScore.Split("!@#$")[0];
            thirdTime = float.Parse(thirdHighScore.Split("!@#$")[1]);
        }

        // Each better time shifts the slots below it down. With 30, 45 and 60 stored, a run of 40
        // fails this check and passes the next one: second becomes 40, third becomes the old 45
        // and 60 is dropped.
        if (playerTimer < firstTime)
        {
            PlayerPrefs.SetString("first", playerName + "!@#$" + playerTimer);
            if (firstHighScore.Contains("!@#$"))
            {
                PlayerPrefs.SetString("second", firstName + "!@#$" + firstTime);
            }
            if (secondHighScore.Contains("!@#$"))
            {
                PlayerPrefs.SetString("third", secondName + "!@#$" + secondTime);
            }
        }

        // The lower bounds let only one of the three branches run.
        if (playerTimer >= firstTime && playerTimer < secondTime)
        {
            PlayerPrefs.SetString("second", playerName + "!@#$" + playerTimer);
            if (secondHighScore.Contains("!@#$"))
            {
                PlayerPrefs.SetString("third", secondName + "!@#$" + secondTime);
            }
        }

        if (playerTimer >= secondTime && playerTimer < thirdTime)
        {
            PlayerPrefs.SetString("third", playerName + "!@#$" + playerTimer);
        }

        // Returns to the scene at build index 0.
        SceneManager.LoadScene(0);
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

}
