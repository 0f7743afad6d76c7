/*
 * Runs a pair-matching game: clicks raycast into objects tagged "Stone" to reveal them into
 * selectA and selectB, and each frame SetSelecter destroys a same-named pair for points or, on a
 * mismatch, costs a move and resets the combo. Score, level, quest, countdown and bonus state live
 * in public fields shared by Update, the click handler and one-second coroutines that reschedule
 * themselves by starting a fresh copy until a counter hits its stop value. The round ends when the
 * step bar drains, moves run out or the clock reaches 0:00; a tap then leads to SetNewGame. Best,
 * last and total scores plus StaticBase difficulty settings persist in save.dat.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseMechanick : MonoBehaviour
{
    [Header("Objects")]
    public AudioSource source;
    public AudioClip[] sound;
    public GameObject[] stones;
    public GameObject allstones;
    public int allstonenumb;
    /// <summary>
    /// The first and second stones picked; SetSelecter compares them by GameObject name.
    /// </summary>
    public GameObject selectA;
    public GameObject selectB;
    public GameObject partdestr;

    [Header("Data")]
    [Tooltip("Комбо счетчик")]
    public int comb = 1;
    [Tooltip("Цвет фона")]
    public Color color;
    [Tooltip("Открыть все фишки")]
    public bool openAll;
    [Tooltip("Задания")]
    public int quest;
    [Tooltip("Текст задания")]
    public string questString;
    [Tooltip("Награда за задание")]
    public int qscr;
    [Tooltip("Таймер выдачи заданий")]
    public int qtim;
    [Tooltip("Базовое значение таймера выдачи заданий")]
    public int qdtim;
    [Tooltip("Таймер закрытия")]
    public int opsec;
    [Tooltip("Базовое значение таймера зактытия")]
    public int opdef;
    [Tooltip("Общий счет очьков")]
    public int score;
    [Tooltip("Лучший счет очьков")]
    public int best;
    [Tooltip("Последний счет очьков")]
    public int early;
    [Tooltip("Всего было полученно за все время")]
    public int allscore;
    [Tooltip("Уровень")]
    public int level;
    [Tooltip("Очки для повышения уровня")]
    public int levelscore;
    [Tooltip("Очки уровня")]
    public int basescore;
    [Tooltip("Счетчик до исчезновения сообщения")]
    public int secmess;
    [Tooltip("Счетчик до исчезновения сообщения о подборе предмета")]
    public int helpmess;
    [Tooltip("Базовое значение счетчика до исчезновения сообщения о подборе предмета")]
    public int helpmessdef;
    [Tooltip("Счетчик сообщения о конце игры")]
    public int secover;
    [Tooltip("Номер арены")]
    public int area;
    [Tooltip("Скорость времени")]
    public float speedtimer;
    [Tooltip("Минут до конца игры")]
    public int mintime;
    [Tooltip("Секунд до конца игры")]
    public int sectime;
    [Tooltip("Счетчик готовности")]
    public int secgo;
    [Tooltip("Скорость счетчика хода игрока")]
    public float stepwait;
    [Tooltip("Максимальное число ходов")]
    public float maxsteps;
    [Tooltip("Число ходов на данный момент")]
    public float onsteps;
    [Tooltip("Конец игры")]
    public bool gameover;
    [Tooltip("Новая игра")]
    public bool newgame;
    [Tooltip("Подтверждение о конеце игры")]
    public bool overok;
    [Tooltip("Мелодия конец игры")]
    public bool melodyover;
    [Tooltip("Мелодия старта игры")]
    public bool melodystart;

    [Header("Convas UI")]
    public Text texscore;
    public Text texbest;
    public Text texearly;
    public Text texall;
    public Text texlvl;
    public Text texgo;
    public Text texnext;
    public Text textime;
    public Text texquest;
    public Text texmess;
    public Image line;
    public Image lexp;

    /// <summary>
    /// Static counter that SetSelecter and SetNewGame reset to 0 after each pair decision and each
    /// new game.
    /// </summary>
    public static int num;

    [Serializable]
    private class PlayerData
    {
        public int best;
        public int early;
        public int allscore;
        public int difficulty;
        public bool diffswith;
    }

    public void Awake()
    {
        Load();
    }

    private void Start()
    {
        // Lerping a colour with itself returns that colour, so this simply tints the skybox red.
        RenderSettings.skybox.SetColor("_Tint", Color.Lerp(Color.red, Color.red, 1));
        // Start takes its starting counters from the Inspector base values, while SetNewGame uses
        // fixed literals for most of them.
        onsteps = maxsteps;
        helpmess = helpmessdef;
        opsec = opdef;
        qtim = qdtim;
        texmess.text = " ";
        StartCoroutine(SetQuest());
        StartCoroutine(SetReady());
        StartCoroutine(SetSecond());
        
    }

    private void Update()
    {
        // SetUi runs before SetGameover, so on a game-over frame SetGameover overwrites the texts
        // SetUi has just written.
        SetUi();
        SetGameover();
        SetTimer();
        SetCameraRotate();

        // Level-up example: with score 40 at level 2 the next threshold becomes 40 + 2 * 25 = 90,
        // measured against basescore, which restarts at 0; one minute is added and the level text
        // shows for 3 SetMessage ticks.
        if (basescore >= levelscore)
        {
            // Each channel is drawn between 0.6 and 1, so the new skybox tint stays light.
            color = new Color(UnityEngine.Random.Range(0.6f, 1f), UnityEngine.Random.Range(0.6f, 1f), UnityEngine.Random.Range(0.6f, 1f));
            RenderSettings.skybox.SetColor("_Tint", Color.Lerp(color, color, 1));
            SetSound(6);
            mintime += 1;
            basescore = 0;
            secmess = 3;
            StartCoroutine(SetMessage());
            levelscore = score + (level * 25);
            area = 1;
            level += 1;
        }
        if (!gameover)
        {
            // Clicks are ignored while the menu is open, while the pointer is over UI, and until
            // the ready countdown has passed below 0.
            if (!BaseMenuUI.callmenu && !EventSystem.current.IsPointerOverGameObject())
            {
                if (secgo < 0 && (Input.GetMouseButtonDown(0)))
                {
                    SetClickStone();
                    // Returning skips SetSelecter on the click frame, so a pair completed by this
                    // click is judged on the next frame.
                    return;
                }
                
            }
        }
        else
        {
            // The first tap after game over starts the restart countdown; overok stops further
            // taps from starting more of them.
            if (gameover && !overok && Input.GetMouseButtonDown(0))
            {
                StartCoroutine(SetGameOverTime());
                overok = true;
            }
        }

        SetSelecter();

    }
    public void SetCameraRotate()
    {
        // Eases this object back to the identity rotation at up to 225 degrees per second.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(Vector3.zero), 225 * Time.deltaTime);
    }
    public void SetSelecter()
    {
        if (selectA != null && selectB != null)
        {
            // Two stones match when their GameObject names are equal, so stones of one type must
            // share a name; each gets a particle effect at its position before removal.
            if (selectA.name == selectB.name)
            {
                SetSound(4);
                Instantiate(partdestr, selectA.transform.position, selectA.transform.rotation);
                Instantiate(partdestr, selectB.transform.position, selectB.transform.rotation);
                // Destroy takes effect after the current frame's update, so both objects still
                // answer .name in the checks below; on later frames they compare equal to null
                // under Unity's overloaded ==, which stops this block repeating.
                Destroy(selectA.transform.gameObject);
                Destroy(selectB.transform.gameObject);
                // The quest reward pays only while qtim sits at its base value, that is after
                // SetQuest has drawn a quest; a new SetQuest chain is started and quest is cleared
                // to -1.
                if (qtim == qdtim)
                {
                    if (selectA.name == "stone_" + quest && selectB.name == "stone_" + quest)
                    {
                        SetSound(6);
                        SetAddScore(qscr);
                        StartCoroutine(SetQuest());
                        quest = -1;
                    }
                }
                // Flat points per pair depend on StaticBase.difficulty: 1 at 0, 3 at 1, none for
                // any other value.
                if (StaticBase.difficulty == 0)
                {
                    SetAddScore(1);
                }
                if (StaticBase.difficulty == 1)
                {
                    SetAddScore(3);
                }
                line.fillAmount = 1;
                comb += 1;
                num = 0;
            }
            // A mismatch keeps the second stone as the new first pick, costs one move and resets
            // the combo to 1.
            if (selectA.name != selectB.name)
            {
                selectA = selectB;
                selectB = null;
                onsteps -= 1;
                comb = 1;
                num = 0;
            }
        }
    }
    public void SetAddScore(int scr)
    {
        // Example: scr 3 at level 2 with comb 4 adds (3 + 2) * 4 = 20 to score and basescore,
        // while allscore gains only the raw 3.
        score += (scr + level) * comb;
        basescore += (scr + level) * comb;
        allscore += scr;
    }

    /// <summary>
    /// Called by SetGameOverTime when its countdown ends; resets round state to fixed starting
    /// values while best, early, allscore and maxsteps carry over.
    /// </summary>
    public void SetNewGame()
    {
        // Stops the last game's timers, so that only one quest timer counts in the new game.
        StopAllCoroutines();
        RenderSettings.skybox.SetColor("_Tint", Color.Lerp(Color.red, Color.red, 1));
        num = 0;
        speedtimer = 1;
        stepwait = 0.08f;
        mintime = 1;
        sectime = 20;
        score = 0;
        basescore = 0;
        area = 0;
        levelscore = 12;
        level = 1;
        line.fillAmount = 1;
        onsteps = maxsteps;
        opsec = opdef;
        openAll = false;
        qtim = qdtim;
        quest = -1;
        comb = 1;
        // Gives a five-second Ready countdown before clicks count, and a four-tick restart delay
        // for the next game over.
        secgo = 5;
        secover = 4;
        texmess.text = " ";
        secmess = 0;
        overok = false;
        melodyover = false;
        melodystart = false;
        StartCoroutine(SetQuest());
        StartCoroutine(SetReady());
        StartCoroutine(SetSecond());
        gameover = false;

    }

    /// <summary>
    /// Raycasts from the mouse position; the hit object's tag decides between revealing a stone and
    /// collecting a bonus.
    /// </summary>
    public void SetClickStone()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.gameObject.tag == "Stone")
            {
                MeshRenderer mehsShell = hit.transform.GetComponent<MeshRenderer>();
                // A stone is expected to carry a MeshRenderer, a child named "stone" with its own
                // MeshRenderer, and a Swither whose sec is reset to dsec on every click.
                MeshRenderer meshInseide = hit.transform.Find("stone").gameObject.GetComponent<MeshRenderer>();
                Swither swither = hit.transform.GetComponent<Swither>();
                swither.sec = swither.dsec;

                // Sound 0 plays if the shell was already showing and sound 9 if the inside was;
                // the shell is then forced visible and the inside hidden.
                if (mehsShell.enabled)
                {
                    SetSound(0);
                }
                else if (meshInseide.enabled)
                {
                    SetSound(9);
                }
                mehsShell.enabled = true;
                meshInseide.enabled = false;

                // Clicking the first pick again keeps it selected and clears selectB; any other
                // stone becomes selectB for SetSelecter to judge.
                if (selectA != null)
                {
                    if (selectA.GetInstanceID() != hit.transform.gameObject.GetInstanceID())
                    {
                        selectB = hit.transform.gameObject;
                    }
                    else if (selectA.GetInstanceID() == hit.transform.gameObject.GetInstanceID())
                    {
                        selectA = hit.transform.gameObject;
                        selectB = null;
                        return;
                    }
                }
                else if (selectA == null)
                {
                    selectA = hit.transform.gameObject;
                }
            }

            // Each bonus is identified by its exact object name; it plays sound 11 then 12, shows
            // a text that SetHelp clears after helpmess ticks, and is destroyed.
            if (hit.transform.gameObject.tag == "Bonus")
            {
                helpmess = helpmessdef;
                SetSound(11);
                //Scores
                if (hit.transform.gameObject.name == "bonus_1")
                {
                    SetSound(12);
                    score += 100;
                    texmess.text = "+100 Score";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_1A")
                {
                    SetSound(12);
                    score += 225;
                    texmess.text = "+225 Score";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_1B")
                {
                    SetSound(12);
                    score += 320;
                    texmess.text = "+320 Score";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //time for move
                if (hit.transform.gameObject.name == "bonus_2")
                {
                    SetSound(12);
                    // A smaller stepwait slows how fast the step bar drains, which gives the
                    // player more time per move.
                    stepwait -= 0.01f;
                    texmess.text = "Wait Time Increased";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_2A")
                {
                    SetSound(12);
                    stepwait -= 0.015f;
                    texmess.text = "Wait Time Increased";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //Add limit
                if (hit.transform.gameObject.name == "bonus_3")
                {
                    SetSound(12);
                    onsteps += 5;
                    texmess.text = "Number of moves +5";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_3A")
                {
                    SetSound(12);
                    onsteps += 10;
                    texmess.text = "Number of moves +10";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //time limit
                if (hit.transform.gameObject.name == "bonus_4")
                {
                    SetSound(12);
                    mintime += 1;
                    texmess.text = "Added 1 minute!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_4A")
                {
                    SetSound(12);
                    mintime += 2;
                    texmess.text = "Added 2 minute!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_4B")
                {
                    SetSound(12);
                    mintime += 3;
                    texmess.text = "Added 3 minute!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //open all
                if (hit.transform.gameObject.name == "bonus_5")
                {
                    SetSound(12);
                    // openAll stays true until SetOpenAll has counted opsec down to 0.
                    openAll = true;
                    StartCoroutine(SetOpenAll());
                    texmess.text = "All stones are open";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //total limit
                if (hit.transform.gameObject.name == "bonus_6")
                {
                    SetSound(12);
                    // SetNewGame does not reset maxsteps, so this increase lasts into later
                    // rounds.
                    maxsteps += 3;
                    texmess.text = "Maximum number of moves +3";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //quest now
                if (hit.transform.gameObject.name == "bonus_7")
                {
                    SetSound(12);
                    // Setting the timer to 1 makes SetQuest pick a new quest at its next tick or
                    // the one after; an active quest means no SetQuest runs, so one is started.
                    qtim = 1;
                    if (quest >= 0) { StartCoroutine(SetQuest()); }
                    texmess.text = "New Quest!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_7A")
                {
                    SetSound(12);
                    qtim = 1;
                    if (quest >= 0) { StartCoroutine(SetQuest()); }
                    texmess.text = "New Quest!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                if (hit.transform.gameObject.name == "bonus_7B")
                {
                    SetSound(12);
                    qtim = 1;
                    if (quest >= 0) { StartCoroutine(SetQuest()); }
                    texmess.text = "New Quest!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //comb 5
                if (hit.transform.gameObject.name == "bonus_8")
                {
                    SetSound(12);
                    // The raised multiplier applies to every SetAddScore call until the next
                    // mismatch resets comb to 1.
                    comb += 5;
                    texmess.text = "Score +X5!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }
                //comb 10
                if (hit.transform.gameObject.name == "bonus_8A")
                {
                    SetSound(12);
                    comb += 10;
                    texmess.text = "Score +X10!";
                    StartCoroutine(SetHelp());
                    Destroy(hit.transform.gameObject);
                }

            }

        }
    }

    /// <summary>
    /// Writes save.dat when the app is paused and reads it back on resume.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Save();
        }
        else
        {
            Load();
        }
    }    
    public void Save()
    {
        // File.Create replaces any existing save; the write order here must match the read order
        // in Load.
        FileStream file = File.Create(Application.persistentDataPath + "/save.dat");
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(best);
        writer.Write(early);
        writer.Write(allscore);
        writer.Write(StaticBase.difficulty);
        writer.Write(StaticBase.diffswith);
        writer.Close();
    }
    public void Load()
    {
        // Without a save file the fields keep their Inspector values.
        if (File.Exists(Application.persistentDataPath + "/save.dat"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/save.dat", FileMode.Open);
            BinaryReader reader = new BinaryReader(file);
            PlayerData data = new PlayerData();
            data.best = reader.ReadInt32();
            data.early = reader.ReadInt32();
            data.allscore = reader.ReadInt32();
            data.difficulty = reader.ReadInt32();
            data.diffswith = reader.ReadBoolean();
            reader.Close();
            best = data.best;
            early = data.early;
            allscore = data.allscore;
            StaticBase.difficulty = data.difficulty;
            StaticBase.diffswith = data.diffswith;
        }
    }

    public void SetUi()
    {
        // Copied to float so the ratio below is not integer division; for example basescore 30 of
        // levelscore 60 fills lexp to 0.5.
        float exp = basescore;
        float lexpscore = levelscore;

        // Quest indexes outside -1 to 9 leave the previous label in place.
        if (quest == 0) { questString = "Quest: ''Double crystals'' "; }
        if (quest == 1) { questString = "Quest: ''Big crystals'' "; }
        if (quest == 2) { questString = "Quest: ''Emeralds''  "; }
        if (quest == 3) { questString = "Quest: ''Stars''  "; }
        if (quest == 4) { questString = "Quest: ''Hearts''  "; }
        if (quest == 5) { questString = "Quest: ''Gold shields''  "; }
        if (quest == 6) { questString = "Quest: ''Heavenly shields''  "; }
        if (quest == 7) { questString = "Quest: ''Heavenly hearts''  "; }
        if (quest == 8) { questString = "Quest: ''Celestial crystals''  "; }
        if (quest == 9) { questString = "Quest: ''Red shields''  "; }
        if (quest == -1) { questString = " "; }

        if (comb >= 2) { texscore.text = "SCORE X" + comb + " " + score.ToString("0000000");
            // The shown reward matches what SetAddScore pays for the quest: qscr 10 at level 2
            // with comb 3 shows +36S.
            if(quest >= 0) { texquest.text = questString + "+" + ((qscr + level) * comb) + "S"; }
            else { texquest.text = " "; }
        }
        else
        {
            texscore.text = "SCORE " + score.ToString("0000000");
            if (quest >= 0) { texquest.text = questString + "+" + (qscr + level) + "S"; }
            else { texquest.text = " "; }
        }
        texbest.text = "BEST " + best.ToString("0000000");
        texearly.text = "EARLY " + early.ToString("0000000");
        texall.text = allscore.ToString("0000000");
        texlvl.text = "LVL " + level.ToString() + " - " + area.ToString() + "\n" + onsteps + "/" + maxsteps;
        textime.text = "TIME " + mintime.ToString("00") + ":" + sectime.ToString("00");
        lexp.fillAmount = ((exp / lexpscore) * 100) / 100;
        if (secmess > 0)
        {
            texnext.text = " " + "\n" + "Level" + "\n" + level.ToString();
        }
        else
        {
            texnext.text = " ";
        }

        // At -1 the start melody plays once through SetMelody; below that the step bar drains each
        // frame unless the menu is open.
        if (secgo >= 0) { texgo.text = "Ready!" + " \n" + secgo.ToString("00"); }
        else if (secgo == -1) { SetMelody(8); texgo.text = "GO!"; }
        else { if (!BaseMenuUI.callmenu) { line.fillAmount -= stepwait * Time.deltaTime; } texgo.text = string.Empty; }
    }

    public void SetGameover()
    {
        // Runs every frame; once any end condition holds, gameover stays true and the end texts,
        // best and early are rewritten each frame.
        if (gameover || line.fillAmount <= 0 || onsteps <= 0)
        {
            gameover = true;
            if (best < score)
            {
                best = score;
            }
            SetMelody(3);
            early = score;
            texbest.text = "YOU " + texscore.text;
            texgo.text = "GAME OVER" + "\n" + "YOU " + texscore.text;
            texscore.text = "Tap and wait restart.";
            texearly.text = " ";
            texquest.text = " ";
            texmess.text = " ";
            mintime = 0;
            sectime = 0;
            StopCoroutine(SetSecond());
            StopCoroutine(SetReady());
            StopCoroutine(SetMessage());
        }
    }
    /// <summary>
    /// Two latches: melodystart lets the first call of a round play, and melodyover lets one
    /// further call play once gameover is set; SetNewGame clears both.
    /// </summary>
    public void SetMelody(int i)
    {
        if (!melodyover)
        {
            if (gameover)
            {
                source.PlayOneShot(sound[i]);
                melodyover = true;
            }
        }
        if (!melodystart)
        {
            source.PlayOneShot(sound[i]);
            melodystart = true;
        }
    }

    public void SetTimer()
    {
        if (!gameover)
        {
            // Borrows a minute once SetSecond pushes sectime below 0, so 2:-1 becomes 1:59.
            if (sectime < 0)
            {
                if (mintime > 0)
                {
                    mintime -= 1;
                }
                SetSound(1);
                sectime = 59;
            }
        }
    }

    public void SetSound(int i)
    {
        source.PlayOneShot(sound[i]);
    }

    IEnumerator SetSecond()
    {
        // Ends the round at 0:00, otherwise removes one second (held while the menu is open) and
        // starts a new copy, so one chain runs per game.
        yield return new WaitForSeconds(speedtimer);

        if (mintime == 0 && sectime == 0)
        {
            mintime = 0;
            sectime = 0;
            // Emptying the step bar also satisfies SetGameover's end check.
            line.fillAmount = 0;
            gameover = true;
            StopCoroutine(SetReady());
            StopCoroutine(SetMessage());
            StopCoroutine(SetSecond());
        }
        else
        {
            if (!BaseMenuUI.callmenu)
            {
                SetSound(2);
                sectime -= 1;
            }

            StartCoroutine(SetSecond());
        }
    }

    IEnumerator SetReady()
    {
        // Counts secgo down once per second with a tick sound until -2, where the chain ends.
        yield return new WaitForSeconds(1);

        if (secgo == -2)
        {
            StopCoroutine(SetReady());
        }
        else
        {
            if (!BaseMenuUI.callmenu)
            {
                SetSound(7);
                secgo -= 1;
            }
            StartCoroutine(SetReady());

        }
    }

    IEnumerator SetMessage()
    {
        // Counts secmess down to 0, at which point SetUi hides the level-up text.
        yield return new WaitForSeconds(1);

        if (secmess == 0)
        {
            StopCoroutine(SetMessage());
        }
        else
        {
            if (!BaseMenuUI.callmenu)
            {
                secmess -= 1;
            }
            StartCoroutine(SetMessage());

        }
    }

    IEnumerator SetHelp()
    {
        // Each bonus resets helpmess and starts another chain, and every running chain decrements
        // the same counter.
        yield return new WaitForSeconds(1f);

        if (helpmess == 0)
        {
            texmess.text = " ";
            StopCoroutine(SetHelp());
        }
        else
        {
            if (!BaseMenuUI.callmenu) 
                {
                helpmess -= 1;
            }
            StartCoroutine(SetHelp());
        }
    }
    IEnumerator SetGameOverTime()
    {
        // Counts secover down after the game-over tap, then calls SetNewGame.
        yield return new WaitForSeconds(1);

        if (secover == 0)
        {
            SetNewGame();
            StopCoroutine(SetGameOverTime());
        }
        else
        {
            if (!BaseMenuUI.callmenu)
            {
                secover -= 1;
            }
            StartCoroutine(SetGameOverTime());
        }
    }

    IEnumerator SetOpenAll()
    {
        // opsec only counts down while openAll is true.
        yield return new WaitForSeconds(1);

        if (opsec == 0)
        {
            openAll = false;
            opsec = opdef;
            StopCoroutine(SetOpenAll());
        }
        else
        {
            if (openAll == true)
            {
                opsec -= 1;
            }
            StartCoroutine(SetOpenAll());
        }
    }

    IEnumerator SetQuest()
    {
        // Random.Range's integer upper bound is exclusive, so difficulty 0 draws quests 0 to 4 and
        // difficulty 1 draws 0 to 8; reaching 0 ends the chain until SetSelecter or a quest bonus
        // starts another.
        yield return new WaitForSeconds(1);

        if (qtim == 0)
        {
            if (StaticBase.difficulty == 0) { quest = UnityEngine.Random.Range(0, 5); }
            if (StaticBase.difficulty == 1) { quest = UnityEngine.Random.Range(0, 9); }
            SetSound(13);
            qtim = qdtim;
            StopCoroutine(SetQuest());
        }
        else
        {
            if (qtim > 0)
            {
                qtim -= 1;
            }
            StartCoroutine(SetQuest());
        }
    }
}
