/*
 * A single button script whose job is picked by the per-instance setButton number. Start reads
 * that number once, finds the canvas groups the choice needs and registers one click handler.
 * Handlers switch canvas groups on or off, save or restart through the BaseMechanick on the object
 * named like the main camera, or flip the difficulty held in StaticBase. The static callmenu flag
 * is shared by every instance and read by RenameClone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BaseMenuUI : MonoBehaviour {

    CanvasGroup gameUI, mainMenu, helpMenu;
    public Button button;

    /// <summary>
    /// True while the toggle button has the main menu open; RenameClone skips its countdown while
    /// it is set.
    /// </summary>
    public static bool callmenu = false;
    /// <summary>
    /// Handler choice in Start: 0 toggles the menu, 1 new game, 2 quit, 3 menu start, 4 restart, 5
    /// difficulty, 6 help, 7 leave help; any other value registers nothing.
    /// </summary>
    public int setButton;
    public GameObject helpObject;

	void Start () {

        button = GetComponent<Button>();

        // mainMenu and gameUI are only looked up for 0 and 1, and helpMenu only for 6, so other
        // handlers must not touch them.
        if (setButton == 0)
        {
            mainMenu = GameObject.Find("MainMenu").GetComponent<CanvasGroup>();
            gameUI = GameObject.Find("GameUI").GetComponent<CanvasGroup>();
            
            button.onClick.AddListener(SetOnClick);
        }

        if (setButton == 1)
        {
            mainMenu = GameObject.Find("MainMenu").GetComponent<CanvasGroup>();
            gameUI = GameObject.Find("GameUI").GetComponent<CanvasGroup>();

            button.onClick.AddListener(SetOnNewGame);
        }

        if (setButton == 2)
        {
            button.onClick.AddListener(SetQuit);
        }

        if (setButton == 3)
        {
            button.onClick.AddListener(SetMenuNewGame);
        }

        if (setButton == 4)
        {
            button.onClick.AddListener(SetRestartGame);
        }

        if(setButton == 5)
        {
            button.onClick.AddListener(SetDifficulty);
        }

        if(setButton == 6)
        {
            helpMenu = GameObject.Find("HelpMenu").GetComponent<CanvasGroup>();
            button.onClick.AddListener(SetHelp);
        }

        if(setButton == 7)
        {
            button.onClick.AddListener(SetHelpExit);
        }

    }

    /// <summary>
    /// Relabels the difficulty button every frame from StaticBase.difficulty; a value other than 0
    /// or 1 leaves the label as it was.
    /// </summary>
    private void Update()
    {
        if(setButton == 5)
        {
            if(StaticBase.difficulty == 1)
            {
                GetComponentInChildren<Text>().text = "Hard";
            }

            if(StaticBase.difficulty == 0)
            {
                GetComponentInChildren<Text>().text = "Normal";
            }
        }
    }

    /// <summary>
    /// The callmenu flag records which group is visible, so a second click restores the first
    /// state.
    /// </summary>
    void SetOnClick()
    {
        if(!callmenu)
        {
            gameUI.alpha = 0;
            gameUI.interactable = false;
            gameUI.blocksRaycasts = false;

            mainMenu.alpha = 1;
            mainMenu.interactable = true;
            mainMenu.blocksRaycasts = true;

            callmenu = true;
        }
        else
        {
            gameUI.alpha = 1;
            gameUI.interactable = true;
            gameUI.blocksRaycasts = true;

            mainMenu.alpha = 0;
            mainMenu.interactable = false;
            mainMenu.blocksRaycasts = false;

            callmenu = false;
        }
    }

    void SetOnNewGame()
    {
        gameUI.alpha = 1;
        gameUI.interactable = true;
        gameUI.blocksRaycasts = true;

        mainMenu.alpha = 0;
        mainMenu.interactable = false;
        mainMenu.blocksRaycasts = false;

        // Coroutines stop before Save and SetNewGame run; newgame being true also makes every
        // BaseName object destroy itself.
        BaseMechanick baseMech = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();
        baseMech.StopAllCoroutines();
        baseMech.Save();
            baseMech.newgame = true;
            baseMech.SetNewGame();
            callmenu = false;
    }

    void SetQuit()
    {
        BaseMechanick baseMech = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();
        baseMech.Save();
        Application.Quit();
    }

    void SetMenuNewGame()
    {
        // SetStart(true) enables BaseMechanick and the start objects, then SetComplet(false) hides
        // the completion objects and disables StartGame again.
        StartGame starGame = GameObject.Find(Camera.main.name).GetComponent<StartGame>();
        starGame.enabled = true;
        starGame.SetStart(true);
        starGame.SetComplet(false);
    }

    void SetRestartGame()
    {
        BaseMechanick baseMech = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();
        baseMech.Save();

        // The flag is static and survives the scene reload, so it is cleared first.
        callmenu = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    private void OnApplicationQuit()
    {
        BaseMechanick baseMech = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();
        baseMech.Save();
    }

    /// <summary>
    /// The diffswith flag mirrors difficulty (false with 0, true with 1), so each click alternates
    /// between Normal and Hard.
    /// </summary>
    void SetDifficulty()
    {
        if(!StaticBase.diffswith)
        {
            StaticBase.difficulty = 1;
            StaticBase.diffswith = true;
        }
        else
        {
            StaticBase.difficulty = 0;
            StaticBase.diffswith = false;
        }
    }

    void SetHelp()
    {
        helpMenu.alpha = 1;
        helpMenu.interactable = true;
        helpMenu.blocksRaycasts = true;

        // GameObject.Find only returns active objects; once hidden, these stay hidden until
        // SetHelpExit reloads the scene.
        GameObject baseLog = GameObject.Find("LogObject");
        GameObject startUI = GameObject.Find("StartUI");
        GameObject startMenu = GameObject.Find("StartMenu");

        baseLog.SetActive(false);
        startUI.SetActive(false);
        startMenu.SetActive(false);

        helpObject.SetActive(true);
    }

    void SetHelpExit()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }
}
