/*
 * Runs one play of a rhythm-game song: Start caches the note nodes and prefabs, and LoadOver,
 * which RePlay also calls, resets the counters, shows the song image, builds a ScoreProcesser,
 * picks prop sites and then starts or defers the countdown. The countdown calls GamePlay by name,
 * which restarts the music and sets gameReadyStart. From then on, Update spawns notes through
 * GamePlaying and CreateTune as the audio time nears each hit object's start, and toggles climax
 * mode in easy songs. The fields tuneIndex, propsIndex, depth, comboValue and nodeColor act as
 * cursors through the song. Play ends through GameLose when HP runs out, or through GameOver when
 * the music stops at time zero, and the panels that follow send button messages back to RePlay,
 * GameExit or HideScorePanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Start reads the inherited audio property into audioSource, and Update and GameLose use audio
/// directly, so an AudioSource must sit on this same object.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour
{
    [HideInInspector]
    public AudioSource audioSource;
    /// <summary>
    /// Static, so the array is shared and kept between loads; SetProps reorders it in place each
    /// time, so its order differs from one load to the next.
    /// </summary>
    static public string[] props = new string[] { "LightCurtain", "HiflashProp", "PerfectShow", "Applause", "SuperLightCurtain" };
    /// <summary>
    /// Holds hit-object indices that carry a prop, sorted ascending by SetProps, because CreateTune
    /// only compares the entry at propsIndex with tuneIndex and can never go back to an earlier
    /// site.
    /// </summary>
    private int[] propsSite;
    /// <summary>
    /// Index of the next unused entry in propsSite; it only moves forward, once for each prop that
    /// is shown.
    /// </summary>
    private int propsIndex;

    public AudioClip missClip { get; set; }
    [HideInInspector]
    public AudioClip hitNormal;
    [HideInInspector]
    public AudioClip hitFinish;
    [HideInInspector]
    public AudioClip hitWhistle;
    [HideInInspector]
    public AudioClip hitClap;
    [HideInInspector]
    public AudioClip sliderTick;
    [HideInInspector]
    public AudioClip sliderSlide;

    public GameObject[] allPlayersBase { get; set; }
    public Music currMusic;
    private Transform nodePanel;
    private GameObject labelCombosNode;
    /// <summary>
    /// Seconds between a note's spawn and its start time; SetNodesCircle also uses it as each
    /// ring's TweenScale duration, so the ring finishes shrinking at the note's start time.
    /// </summary>
    private float circleLeadTime = 1.2f;//节奏点显示时间
    [HideInInspector]
    public NormalNode[] baseNodes;
    private MoveNode[] moveNodes;
    public Queue<int> comboQueue = new Queue<int>();
    private bool gameReadyStart = false;
    /// <summary>
    /// When false, notes follow the nodeColor sequence and the attribute labels are hidden; when
    /// true, each note picks a random node and the attribute score panel is used.
    /// </summary>
    static public bool useAttribute = false;

    public Camera myCamera;
    public UIMainGameInfo uiInfoPanel;
    public UISlider hpSlider;
    public ScoreProcesser scoreProcesser;
    public GameProps gameProps;
    public Transform propsUsedTr;

    /// <summary>
    /// Index of the next hit object to spawn; CreateTune advances it once per call whatever the
    /// note type.
    /// </summary>
    int tuneIndex = 0;

    /// <summary>
    /// Outside easy songs GamePlay sets this true for the whole song; in easy songs only
    /// CheckClimaxMode turns it on and off.
    /// </summary>
    public bool climaxMode = false;//初始为非Climax模式
    /// <summary>
    /// Makes the climax entry test run only once per climax section; it is set again when that
    /// section ends.
    /// </summary>
    bool firstCheck = true;

    /// <summary>
    /// Z offset that grows by one for each note spawned in climax mode; it is passed to the node
    /// factories and also lowers the widget depth of the combo labels.
    /// </summary>
    Vector3 depth = Vector3.zero;

    private int sfxindex;


    #region Initial
    void Awake()
    {
        // -1 leaves the frame rate at the platform's default.
        Application.targetFrameRate = -1;
        UICamera.currentCamera = myCamera;
        currMusic = new Music(new NotesParser());//对歌曲各属性进行初始化

        //是否为低端符合
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            // Every platform other than the Windows and macOS editors is treated as a low-end
            // machine.
            lowMachine = true;
        }
        Debug.Log(lowMachine);
    }
    void Start()
    {
        // The lead time has to be set before SetNodesCircle runs further down, or the rings would
        // keep the 1.2 s default.
        circleLeadTime = LoadManager.speedRate;
        gameReadyStart = false;
        audioSource = audio;
        scoreGroupPrefab=Resources.Load("Prefabs/General/ScoreGroup") as GameObject;
        starPrefab = Resources.Load("Prefabs/General/star") as GameObject;
        labelCombosNode = Resources.Load("Prefabs/General/LabelCombosNode")as GameObject;
        nodePanel = transform.FindChild("BaseNodes");
        statePanel = transform.FindChild("StatePanel");
        baseNodes = nodePanel.GetComponentsInChildren<NormalNode>();
        // The node panels stay hidden until GamePlay or CheckClimaxMode shows them.
        nodePanel.gameObject.SetActiveRecursively(false);
        moveNodes = transform.FindChild("MoveNodes").GetComponentsInChildren<MoveNode>();
        transform.FindChild("MoveNodes").gameObject.SetActiveRecursively(false);
        // Must come after baseNodes and moveNodes are filled, because it walks both arrays.
        SetNodesCircle();    //先给基础节点设置，出现过程中时间
        // A separate AudioSource handles sound effects and end jingles, so they do not share the
        // music source that is stopped, paused and sought.
        InstantiateAudioPool();
        // Couple games have no HP bar, and GamePlaying never calls GameLose there either.
        if (Application.loadedLevelName == "CoupleGame")
        {
            hpSlider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the shrinking-ring tween of every static and moving node to circleLeadTime, so a ring
    /// reaches its end size when the music reaches the note.
    /// </summary>
    void SetNodesCircle()
    {
        foreach (BaseNode node in baseNodes)
        {
            node.transform.FindChild("Circle").GetComponent<TweenScale>().duration = circleLeadTime;
        }
        foreach (BaseNode node in moveNodes)
        {
            node.transform.FindChild("movePoint").FindChild("Circle").GetComponent<TweenScale>().duration = circleLeadTime;
        }
    }
    #endregion

    #region LoadMusic
    [HideInInspector]
    public GameObject scoreGroupPrefab;
    [HideInInspector]
    public GameObject starPrefab;

    /// <summary>
    /// Resets the per-play counters and shows the song image for 4 s. Then it either waits for an
    /// outside call, in a couple game outside the editor, or invokes StartCountdown when the image
    /// is removed. It also builds a new ScoreProcesser and prop layout.
    /// </summary>
    public void LoadOver()
    {
        tuneIndex = 0;
        comboValue = 0;
        // Temporary object that holds the song image; it is destroyed 4 s later.
        GameObject go = new GameObject();
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        UITexture tex = go.AddComponent<UITexture>();
        audioSource.clip = currMusic.audioMusic;//设置音乐
        Debug.Log("cu:" + currMusic.SongImage);
        tex.mainTexture = currMusic.textures[currMusic.SongImage];
        tex.MakePixelPerfect();
        tex.shader = Shader.Find("Unlit/Transparent Colored");
        // Two alpha tweens on the same object: it fades in over the first second, then fades out
        // from 3 s. Each tween component is removed one second after its delay ends.
        AddTweenColor(go, 0, 1);
        AddTweenColor(go, 1, 0, 3f);
        Destroy(go, 4f);

        //IF COUPLE MODEL WAITING OPPONENTS
        if (Application.loadedLevelName == "CoupleGame" && !Application.isEditor)
        {
            // StartCountdown is not invoked on this path, so another caller has to start the
            // countdown once the game is resumed.
            UIKitAdapter.NotifyGamePause();
        }
        else
            Invoke("StartCountdown", 4f);

        // Starts the spawn depth from zero again, so a replay does not inherit the previous play's
        // offsets.
        depth = Vector3.zero;

        scoreProcesser = new ScoreProcesser(currMusic, 1000);
        // Easy songs start with full HP, hide the HP bar and mark the climax sections on the
        // progress bar.
        if (LoadManager.songDiff == SongDiff.Diff_Easy)
        {
            scoreProcesser.hp = scoreProcesser.MaxHp;
            hpSlider.gameObject.SetActiveRecursively(false);
            float[] points = new float[currMusic.ClimaxValues.Count];
            for (int i = 0; i < points.Length; i++)
            {
                // Converts each climax start from milliseconds to a fraction of the clip length
                // for the progress bar, e.g. 60000 ms in a 120 s clip gives 0.5.
                points[i] = currMusic.ClimaxValues[i].mValues1 / 1000f / audioSource.clip.length;
            }
            uiInfoPanel.SetSongClimaxPoints(points);
        }
        // Needs currMusic already loaded, because prop sites are drawn from its hit objects.
        SetProps();
    }

    /// <summary>
    /// Chooses which notes carry props and in what order the props appear, then rebuilds GameProps.
    /// A SuperLightCurtain at the front of the order is used at once instead of being placed on a
    /// note.
    /// </summary>
    void SetProps()
    {
        // Each SuperLightCurtain entry reserves a leading slot with site 0. With the initial
        // array, which holds one such entry, propsSite[0] = 0 and i = 1, so the random loop fills
        // slots from index 1.
        propsSite = new int[props.Length];
        int i = 0;
        foreach (string s in props)
        {
            if (s.Equals("SuperLightCurtain"))
            {
                propsSite[0] = 0;
                i++;
            }
        }

        // Rejection sampling: a site is retried (i-- then continue) until it is unique and lands
        // on a circle note, so the sites are first cut to the circle notes in the allowed range.
        int circles = 0;
        // Caps the number of sites at what can be filled. For example, with i = 1 and only 2
        // eligible circles, propsSite is cut to length 3; without the cap the retry loop below
        // could never finish.
        for (int k = 20; k < currMusic.HitObjectsValues.Count - 20; k++)
            if (currMusic.HitObjectsValues[k].mType == HitObjectsValues.HitObjectType.HitObjectType_Circle) circles++;
        if (i + circles < propsSite.Length) propsSite = new int[i + circles];
        for (; i < propsSite.Length; i++)
        {
            // Prop sites are note indices drawn from [20, count-20), so the first and last 20
            // notes never carry a prop; a song of 40 hit objects or fewer has no site.
            int site = UnityEngine.Random.Range(20, currMusic.HitObjectsValues.Count - 20);
            // Set when the drawn site repeats an earlier slot or is not a circle; either case
            // rejects the draw.
            bool flag = false;
            for (int j = 0; j < i; j++)
            {
                if (propsSite[j] == site)
                {
                    flag = true;
                }
            }
            if (currMusic.HitObjectsValues[site].mType != HitObjectsValues.HitObjectType.HitObjectType_Circle)
            {
                flag = true;
            }
            if (flag)
            {
                // Undoes the loop's i++, so the same slot is drawn again.
                i--;
                continue;
            }

            propsSite[i] = site;
        }

        // Each pass swaps any earlier larger entry with the one at i2, which leaves the prefix
        // sorted ascending; for example [0,57,31] becomes [0,31,57]. The same pass also swaps
        // props[i2] with a random position of props.
        for (int i2 = 0; i2 < propsSite.Length; i2++)
        {
            for (int j = 0; j < i2; j++)
            {
                if (propsSite[i2] < propsSite[j])
                {
                    int temp = propsSite[j];
                    propsSite[j] = propsSite[i2];
                    propsSite[i2] = temp;
                }
            }




            // The random index spans all of props, but only positions below propsSite.Length are
            // used as the other side of a swap.
            int index = UnityEngine.Random.Range(0, props.Length);
            string temp2 = props[index];
            props[index] = props[i2];
            props[i2] = temp2;
        }

        // Moves every SuperLightCurtain to the front, keeping them in their current relative
        // order, so props[0] lines up with the reserved site 0.
        int superIndex = 0;
        for (int i2 = 0; i2 < props.Length; i2++)
        {
            if (props[i2].Equals("SuperLightCurtain"))
            {
                string temp = props[i2];
                props[i2] = props[superIndex];
                props[superIndex] = temp;
                superIndex++;
            }
        }





        propsIndex = 0;
        // Clears the props of an earlier play before a replay builds new ones.
        if (gameProps != null)
        {
            gameProps.RemoveAll();
        }
        gameProps = new GameProps(props, propsUsedTr, this);
        // The leading SuperLightCurtain takes effect at the start. propsIndex skips its site 0 so
        // that CreateTune does not also show it on the first note.
        if (props != null && props.Length > 0 && props[0] == "SuperLightCurtain")
        {
            gameProps.UseProps(null, "SuperLightCurtain");
            gameProps.props.Remove("SuperLightCurtain");
            propsIndex++;
        }
    }

    /// <summary>
    /// Fills the HP bar outside couple games and shows the countdown prefab. When the countdown
    /// ends it calls GamePlay on this object by name, so renaming GamePlay breaks the start of
    /// play.
    /// </summary>
    public void StartCountdown()
    {
        if (Application.loadedLevelName != "CoupleGame")
            StartSetHpSlider();
        GameObject go = Resources.Load("Prefabs/General/UICountdown") as GameObject;
        GameObject cd = Instantiate(go) as GameObject;
        cd.transform.parent = transform;
        cd.transform.localPosition = Vector3.zero;
        cd.transform.localScale = Vector3.one;
        UICountdown countDown = cd.GetComponent<UICountdown>();
        countDown.musicCtrl = this;
        countDown.PlayCountdown();
        countDown.startReceiver = gameObject;
        countDown.callStartMothed = "GamePlay";
    }

    /// <summary>
    /// Tweens only alpha on white; the component removes itself delay + 1 seconds after it is
    /// added.
    /// </summary>
    private void AddTweenColor(GameObject go, float from = 0, float to = 1, float delay = 0)
    {
        TweenColor tw = go.AddComponent<TweenColor>();
        tw.from = new Color(1, 1, 1, from);
        tw.to = new Color(1, 1, 1, to);
        tw.delay = delay;
        Destroy(tw, delay + 1);
    }

    /// <summary>
    /// Resets the score and UI and restarts the music at 0.01 s. The Update end check needs a
    /// stopped source at exactly time 0, and this offset is just past that value. It then sets the
    /// starting climax state, node labels, player poses and camera animation.
    /// </summary>
    public void GamePlay()
    {
        scoreProcesser.Reset();
        uiInfoPanel.SetCombosNum(0);
        uiInfoPanel.SetTotalScore(0);
        uiInfoPanel.SetScoreProgress(ScoreLevel.Level_D, 0f);
        gameReadyStart = true;
        audioSource.Stop();
        audioSource.Play();
        audioSource.time = 0.01F;

        // Easy songs start outside climax with the static nodes visible and their fill bars empty;
        // checkClimaxIndex restarts at the first section.
        if (currMusic.songDiff == SongDiff.Diff_Easy)
        {
            nodePanel.gameObject.SetActiveRecursively(true);
            climaxMode = false;
            foreach (NormalNode node in baseNodes)
                node.transform.FindChild("full").GetComponent<UISprite>().fillAmount = 0f;
            firstCheck = true;
            checkClimaxIndex = 0;
        }
        else
        {
            climaxMode = true;
        }

        foreach (NormalNode node in baseNodes)
        {

            node.transform.FindChild("Circle").gameObject.active = false;
            node.transform.FindChild("fire").gameObject.active = false;
            // Each node's label shows the player's attribute for its ability: Sing reads
            // mAttrValues[0], Dance [1] and Show [2].
            switch (node.abilityType)
            {
                case AbilityType.Sing:
                    node.transform.FindChild("Label").FindChild("Label").GetComponent<UILabel>().text = "" + LoadManager.mAttrValues[0];
                    break;
                case AbilityType.Dance:
                    node.transform.FindChild("Label").FindChild("Label").GetComponent<UILabel>().text = "" + LoadManager.mAttrValues[1];
                    break;
                case AbilityType.Show:
                    node.transform.FindChild("Label").FindChild("Label").GetComponent<UILabel>().text = "" + LoadManager.mAttrValues[2];
                    break;
            }
            if (!useAttribute)
            {
                node.transform.FindChild("Label").gameObject.SetActiveRecursively(false);
            }
        }
        //INITIAL PLAYER POSE
        for (int i = 0; i < allPlayersBase.Length; i++)
        {
            GameObject player = allPlayersBase[i];
            if (player != null)
            {

                player.transform.position = Vector3.zero;
                player.animation.Play("startDance");
            }
        }


        // 播放密集舞
        if (Camera.main.transform.parent != null)
        {
            // Adds the animation queue to the camera's parent on first play and reuses it
            // afterwards; GameLose later looks up this component to stop it.
            if (Camera.main.transform.parent.gameObject.GetComponent<AnimationQueuePlayN>() == null)
                Camera.main.transform.parent.gameObject.AddComponent<AnimationQueuePlayN>().PlayQueue();
            else
                Camera.main.transform.parent.gameObject.GetComponent<AnimationQueuePlayN>().PlayQueue();
        }
	        if(!Application.isEditor)
        {
            // Tells the native layer that the countdown is over; this is skipped in the editor.
            MyUIKit.loadingDone("CountDownOver");
        }
    }

    #endregion
    #region ControlFunction
    /// <summary>
    /// The W, Q and M keys act even before play starts. W sends a sample result string whose
    /// dance-score field is 50, which runs the couple end flow, and M forces a loss. After that,
    /// each frame spawns due notes, updates climax mode and checks for the end of the song.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            uiInfoPanel.SetFever("-1");
            SetDanceInfo("0,2,3,0,0,0,0,2,50,0,0,0,");
            return;
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            uiInfoPanel.SetFever("-1");
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            GameLose();
        }
        if (!gameReadyStart)
        {
            return;
        }
        GamePlaying();
        CheckClimaxMode();
        // Pausing keeps the time above zero and GameLose moves it to 0.1, so neither of them
        // counts as the song ending here.
        if (!audio.isPlaying && audio.time == 0)
        {
            GameOver();
        }
    }

    /// <summary>
    /// Keeps the lose sequence from starting more than once per play; RePlay clears it.
    /// </summary>
    bool m_isGameLose = false;
    /// <summary>
    /// Makes GameOver run only once, even though Update and SetDanceInfo can both call it.
    /// </summary>
    public bool m_isGameOver = false;

    /// <summary>
    /// Called from the TryAgain button with that button's object; destroying its parent removes the
    /// lose panel. It then resets the players and runs LoadOver again, which starts a new
    /// countdown.
    /// </summary>
    public void RePlay(GameObject go)
    {
        m_isGameLose = false;
        MyUIKit.GetAudioPermissions();

        if (go != null)
            Destroy(go.transform.parent.gameObject);

        for (int i = 0; i < allPlayersBase.Length; i++)
        {
            GameObject temp = allPlayersBase[i];
            if (temp != null)
            {
                temp.transform.position = Vector3.zero;
                temp.animation.Play("idleDance");
            }
        }

        gameReadyStart = false;
        // Frees the assets the finished play no longer references before the next load.
        Resources.UnloadUnusedAssets();

        LoadOver();
    }

    /// <summary>
    /// Runs once per play: it puts the players on the ground under their first child and plays
    /// lose1, lose2 or lose3 (the upper bound of Range is excluded). It also stops the camera queue
    /// and the music and plays the lose jingle, then shows the lose panel after 3 s.
    /// </summary>
    public void GameLose()
    {
        if (m_isGameLose == false)
        {
            m_isGameLose = true;
            for (int i = 0; i < allPlayersBase.Length; i++)
            {
                GameObject temp = allPlayersBase[i];
                if (temp != null)
                {
                    temp.SetActiveRecursively(true);
                    // Moves the root onto its first child and then drops it to y = 0; for example,
                    // a child at (2, 1.5, 0) places the player at (2, 0, 0).
                    temp.transform.position = temp.transform.GetChild(0).position;
                    temp.transform.position -= Vector3.up * temp.transform.position.y;
                    temp.animation.Play("lose" + UnityEngine.Random.Range(1, 4));
                }
            }

            if (Camera.main.transform.parent != null)
            {
                Camera.main.transform.parent.gameObject.GetComponent<AnimationQueuePlayN>().Stop();
            }

            audio.Stop();
            audio.time = 0.1F;

            AudioClip clipMiss = Resources.Load("Audio/General/end_lose") as AudioClip;
            AudioSource.PlayClipAtPoint(clipMiss, Vector3.zero);

            Invoke("GameLosePanel", 3F);
        }
    }
    /// <summary>
    /// Only the Dance level gets a panel with TryAgain, wired to RePlay, and Exit. Every other
    /// level gets the couple version, with Exit only, and hides the static nodes.
    /// </summary>
    private void GameLosePanel()
    {
        if (Application.loadedLevelName == "Dance")
        {
            GameObject go = Resources.Load("Prefabs/General/Lose") as GameObject;
            GameObject go1 = Instantiate(go) as GameObject;
            go1.transform.parent = transform.parent;
            go1.transform.localScale = Vector3.one;
            go1.transform.localPosition = Vector3.zero;
            UIButtonMessage script1 = go1.transform.FindChild("TryAgain").GetComponent<UIButtonMessage>();
            script1.target = gameObject;
            script1.functionName = "RePlay";
            UIButtonMessage script2 = go1.transform.FindChild("Exit").GetComponent<UIButtonMessage>();
            script2.target = gameObject;
            script2.functionName = "GameExit";
        }
        else
        {
            GameObject go = Resources.Load("Prefabs/General/LoseCouple") as GameObject;
            GameObject go1 = Instantiate(go) as GameObject;
            go1.transform.parent = transform.parent;
            go1.transform.localScale = Vector3.one;
            go1.transform.localPosition = Vector3.zero;
            UIButtonMessage script1 = go1.transform.FindChild("Exit").GetComponent<UIButtonMessage>();
            script1.target = gameObject;
            script1.functionName = "GameExit";
            foreach (NormalNode node in baseNodes)
            {
                if (node != null)
                {
                    node.gameObject.SetActive(false);
                }
            }
        }

    }

    private UICoupleDriefingPanel m_coupleDebriefingPage;

    /// <summary>
    /// Turns off every child collider so notes can no longer be hit, hides the nodes and the info
    /// panel, and uploads the score. It starts the debriefing by name so that HideScorePanel can
    /// stop the same coroutine by name.
    /// </summary>
    public void GameOver()
    {
        if (m_isGameOver) return;
        m_isGameOver = true;
        gameReadyStart = false;
        audio.time = 0;
        foreach (BoxCollider clider in gameObject.GetComponentsInChildren<BoxCollider>())
        {
            clider.enabled = false;
        }
        nodePanel.gameObject.SetActiveRecursively(false);
        uiInfoPanel.gameObject.SetActiveRecursively(false);
        scoreProcesser.UploadScore();

        StartCoroutine("ShowDebriefingPage");
    }



    /// <summary>
    /// Both branches wait 3 s; the couple panel then shows a waiting state until SetDanceInfo
    /// supplies the opponent's results.
    /// </summary>
    private IEnumerator ShowDebriefingPage()
    {
        //IF IS COUPLE MODEL, WAITING FOR OPPONENT SCORE PROCESSER DONE
        if (Application.loadedLevelName == "CoupleGame")
        {
            yield return new WaitForSeconds(3);
            ShowCouplePanel();
        }
        else
        {
            yield return new WaitForSeconds(3F);
            ShowScorePanel();
        }
    }

    /// <summary>
    /// Freezes game time and input colliders. The music is paused only once play has started, so a
    /// pause during the countdown leaves the music alone.
    /// </summary>
    public void GamePause()
    {
        if (Time.timeScale != 0)
        {
            Time.timeScale = 0;
        }
        if (gameReadyStart)
        {
            audioSource.Pause();
        }
        foreach (BoxCollider clider in gameObject.GetComponentsInChildren<BoxCollider>())
        {
            clider.enabled = false;
        }

    }
    /// <summary>
    /// Always sets the time scale back to 1 and turns colliders on, and it resumes the music only
    /// if play had started.
    /// </summary>
    public void GameContinue()
    {
        Time.timeScale = 1;
        if (gameReadyStart)
        {
            audioSource.Play();
        }
        foreach (BoxCollider clider in gameObject.GetComponentsInChildren<BoxCollider>())
        {
            clider.enabled = true;
        }
    }

    /// <summary>
    /// Sends "true" to the native exit only for the score panel's ButtonOK; every other sender,
    /// such as a lose panel's Exit button, sends "false".
    /// </summary>
    public void GameExit(GameObject sender)
    {
        Time.timeScale = 1;
        if (sender.name.Equals("ButtonOK"))
        {
            MyUIKit.ExitDance("true");

        }
        else
        {
            MyUIKit.ExitDance("false");

        }

    }
    #endregion
    #region main
    /// <summary>
    /// Index of the current climax section in currMusic.ClimaxValues; GamePlay resets it for easy
    /// songs.
    /// </summary>
    private int checkClimaxIndex = 0;

    /// <summary>
    /// Only for easy songs. At 0.6 s past a section's start, the test runs once and enters climax
    /// if the first node's fill bar is full; past the section's end it always leaves climax and
    /// moves to the next section. For example, mValues1 = 30000 and mValues2 = 45000 give a check
    /// after 30.6 s and an exit after 45 s.
    /// </summary>
    private void CheckClimaxMode()
    {

        if (currMusic.songDiff != SongDiff.Diff_Easy)
            return;

        if (checkClimaxIndex >= currMusic.ClimaxValues.Count)
            return;
        if (audioSource.time > currMusic.ClimaxValues[checkClimaxIndex].mValues1 / 1000.0F + 0.6f && firstCheck)
        {

            //当进入了一段完美攻略区.
            firstCheck = false;

            // Only the first node's fill is read, and the test must equal exactly 1.
            if (baseNodes[0].transform.FindChild("full").GetComponent<UISprite>().fillAmount == 1)
            {

                climaxMode = true;
                nodePanel.gameObject.SetActiveRecursively(false);
                foreach (NormalNode node in baseNodes)
                {
                    node.ResetCircleTweens();
                }

            }
        }
        else if (audioSource.time > currMusic.ClimaxValues[checkClimaxIndex].mValues2 / 1000.0F)
        {
            // Restores the static-node state and advances to the next section whether or not
            // climax was entered in this one.
            firstCheck = true;
            climaxMode = false;
            checkClimaxIndex++;
            nodePanel.gameObject.SetActiveRecursively(true);
            foreach (NormalNode node in baseNodes)
            {
                node.transform.FindChild("Circle").gameObject.active = false;
                node.transform.FindChild("fire").gameObject.active = false;
                node.transform.FindChild("full").GetComponent<UISprite>().fillAmount = 0f;
                if (!useAttribute)
                {
                    node.transform.FindChild("Label").gameObject.SetActiveRecursively(false);
                }
            }
        }
    }
    //播放音乐中
    private void GamePlaying()
    {
        if (tuneIndex < currMusic.HitObjectsValues.Count)
        {
            if (audioSource.time > currMusic.HitObjectsValues[tuneIndex].mStartTime / 1000.0f - circleLeadTime)
            {
                CreateTune();
            }
            if (tuneIndex > 0)
                if (scoreProcesser.PerSecondLoseHpAndCheckLose(hpSlider, isBreakTime())
                    && Application.loadedLevelName != "CoupleGame")
                {
                    GameLose();
                    gameReadyStart = false;
                }
        }

        uiInfoPanel.SetSongProgressBar(audioSource.time / audioSource.clip.length);
    }

    int comboValue = 0;
    int nodeColor;
    /// <summary>
    /// Returns true when the current audio time lies inside any break period; the drain check gets
    /// this flag so breaks can be treated differently.
    /// </summary>
    private bool isBreakTime()
    {
        bool isBreak = false;
        for (int i = 0; i < currMusic.BreakPeriods.Count; i++)
        {
            BreakPeriods bre = currMusic.BreakPeriods[i];
            // Break times are given in milliseconds.
            if (MyUtil.BetweenFloat(audioSource.time, bre.mStartTime / 1000f, bre.mEndTime / 1000f))
            {
                isBreak = true;
                break;
            }
        }
        return isBreak;
    }

    //创建节点
    private void CreateTune()
    {
        if (climaxMode)
        {
            // The static nodes stay hidden for every note spawned in climax.
            nodePanel.gameObject.SetActiveRecursively(false);
            // Hit objects whose type value is 1 or 2 continue the combo count; those with 5 or 6
            // restart it at 1 and, without attributes, move to a new node.
            if (currMusic.HitObjectsValues[tuneIndex].mTypeValue == 1 || currMusic.HitObjectsValues[tuneIndex].mTypeValue == 2)
            {
                comboValue++;
            }
            else if (currMusic.HitObjectsValues[tuneIndex].mTypeValue == 5 || currMusic.HitObjectsValues[tuneIndex].mTypeValue == 6)
            {
                comboValue = 1;
                if (!useAttribute)
                {
                    GetNodeColor();
                }
            }

            GameObject go = null;
            if (currMusic.HitObjectsValues[tuneIndex].mType == HitObjectsValues.HitObjectType.HitObjectType_Circle)
            {
                int selectColor = useAttribute ? UnityEngine.Random.Range(0, baseNodes.Length) : nodeColor;
                // If the index falls outside baseNodes, no circle is made and go stays null.
                if (baseNodes != null && selectColor < baseNodes.Length && baseNodes[selectColor]!=null)
                {
                    go = baseNodes[selectColor].InstantiateCircleNew(currMusic.HitObjectsValues[tuneIndex], depth);
                }
                // The prop is placed on the created circle; only circle notes can use up a prop
                // site.
                if (propsIndex < propsSite.Length && propsSite[propsIndex] == tuneIndex)
                {
                    GameObject props = Instantiate(Resources.Load("Prefabs/General/Prop")) as GameObject;
                    gameProps.ShowPropSprite(go, props);
                    propsIndex++;
                }
            }
            else if (currMusic.HitObjectsValues[tuneIndex].mType == HitObjectsValues.HitObjectType.HitObjectType_Slider && currMusic.HitObjectsValues[tuneIndex].mArrayMakePoints.Length > 0)
            {
                int selectColor = useAttribute ? UnityEngine.Random.Range(0, baseNodes.Length) : nodeColor;
                go = moveNodes[selectColor].DrawLine(currMusic.HitObjectsValues[tuneIndex], depth);
            }
            if (go != null)
            {
                // The combo label is parented to the note and scaled up 8 times. Its label and
                // sprite depths drop by 5 per depth step, so at depth.z = 3 both are lowered by
                // 15.
                GameObject combosLabel = Instantiate(labelCombosNode as GameObject) as GameObject;
                combosLabel.transform.parent = go.transform;
                combosLabel.transform.localPosition = Vector3.zero;
                combosLabel.transform.localScale = Vector3.one * 8;
                UILabel label = combosLabel.GetComponentInChildren<UILabel>();
                label.text = comboValue.ToString();
                label.depth -= (int)depth.z * 5;
                UISprite sp = combosLabel.GetComponentInChildren<UISprite>();
                sp.depth -= (int)depth.z * 5;

            }
            else if (currMusic.HitObjectsValues[tuneIndex].mType == HitObjectsValues.HitObjectType.HitObjectType_Arc)
            {

            }
            // Advances for every climax spawn, even when nothing was created.
            depth += Vector3.forward;

        }
        else
        {
            // Outside climax there is no combo; a random static node fires its ring without the
            // hit object's data, and any due prop is attached to that node.
            comboValue = 0;
            int randomNum = UnityEngine.Random.Range(0, baseNodes.Length);
            baseNodes[randomNum].InstantiateCircle();
            try
            {
                if (propsIndex < propsSite.Length && propsSite[propsIndex] == tuneIndex)
                {
                    GameObject props = Instantiate(Resources.Load("Prefabs/General/Prop")) as GameObject;
                    gameProps.ShowPropSprite(baseNodes[randomNum].gameObject, props);
                    propsIndex++;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        tuneIndex++;
    }
    #endregion
    #region AudioPool

    public AudioSource audioPool { get; set; }

    /// <summary>
    /// Builds a child object with its own AudioSource for one-shot effects; its zero scale keeps
    /// the child itself out of view.
    /// </summary>
    private void InstantiateAudioPool()
    {
        GameObject pool = new GameObject("AudioPool");
        pool.transform.parent = transform;
        pool.transform.localPosition = Vector3.zero;
        pool.transform.localScale = Vector3.zero;
        audioPool = pool.AddComponent<AudioSource>();
    }
    #endregion

    #region StatePanel
    /// <summary>
    /// Seeks the music to a fraction of the clip, so 0.25 of a 200 s clip moves to 50 s.
    /// </summary>
    void OnChangeProgress(float val)
    {
        audioSource.time = audioSource.clip.length * val;
    }
    #endregion
    #region coupleScorePanel
    /// <summary>
    /// Reads twelve comma-separated integers in a fixed order, and a trailing comma only adds an
    /// ignored empty field. Missing or non-numeric fields make int.Parse throw. A dance score of 0
    /// does nothing; any other value ends the game and fills the couple panel with both players'
    /// results.
    /// </summary>
    public void SetDanceInfo(string info)
    {
        string[] infos = info.Split(',');
        int feelBonus = int.Parse(infos[0]);
        int feelLvl = int.Parse(infos[1]);
        int feelPerc = int.Parse(infos[2]);
        int heartBonus = int.Parse(infos[3]);
        int opponentScoreLevel = int.Parse(infos[4]);
        int opponentScore = int.Parse(infos[5]);
        int opponentCharm = int.Parse(infos[6]);
        bool danceSuccess = int.Parse(infos[7]) == 0 ? false : true;
        int danceScore = int.Parse(infos[8]);
        int heartBonusPencentage = int.Parse(infos[9]);
        bool isMaxFever = int.Parse(infos[10]) == 0 ? false : true;
        int totalHeart = int.Parse(infos[11]);
        if (danceScore != 0)
        {
            //SOMETHING WHEN OPPONENTS FINISH
            GameOver();
            Debug.Log("music contrller set dance info:" + info);

            // The panel may not exist yet if the opponent's results arrive before the local
            // debriefing timer runs out.
            if (m_coupleDebriefingPage == null) ShowCouplePanel();
            m_coupleDebriefingPage.SetWaitingState(false);

            m_coupleDebriefingPage.opponentScore.text = opponentScore.ToString();
            m_coupleDebriefingPage.opponentCharm.text = opponentCharm.ToString();
            m_coupleDebriefingPage.SetOpponentCharmScoreLevel((ScoreLevel)opponentScoreLevel);

            scoreProcesser.GetCharmScore();

            Debug.Log("get current fever lvl:" + uiInfoPanel.feverCtrl.curFever);
            // The fever level is clamped to 0..6 before it becomes an enum name, and the
            // lowercased name completes the fever sprite name.
            string feverLvl = ((FeverSlider.SliderType)Mathf.Clamp(uiInfoPanel.feverCtrl.curFever, 0, 6)).ToString().ToLower();
            //using UIkit sprite animation
            m_coupleDebriefingPage.feverSprite.spriteName = "DD_fever_" + feverLvl;
            Debug.Log("set fever sprite:" + "DD_fever_" + feverLvl);

            m_coupleDebriefingPage.mainCharCharm.text = scoreProcesser.totalScoreCharmMiddle.SafeValue.ToString();
            m_coupleDebriefingPage.mainCharScore.text = scoreProcesser.mTotalScore.SafeValue.ToString();

            m_coupleDebriefingPage.SetMainCharmScoreLevel(scoreProcesser.GetScoreLevel());

            m_coupleDebriefingPage.totoalScore.text = danceScore.ToString();

            //RECEIVE INFOMATION
            m_coupleDebriefingPage.feelBonus = feelBonus;
            m_coupleDebriefingPage.feelLvl = feelLvl;
            m_coupleDebriefingPage.feelPercentage = feelPerc;
            m_coupleDebriefingPage.heartBonus = heartBonus;
            m_coupleDebriefingPage.danceSuccess = danceSuccess;
            m_coupleDebriefingPage.feverSprteName = "DD_fever_" + feverLvl;
            m_coupleDebriefingPage.danceScore = danceScore;
            m_coupleDebriefingPage.heartBonusPercentage = heartBonusPencentage;
            m_coupleDebriefingPage.isMaxFever = isMaxFever;
            m_coupleDebriefingPage.totalHeart = totalHeart;

            Debug.Log("cur fever sprite name:" + m_coupleDebriefingPage.feverSprite.spriteName);

        }
    }


    #endregion
    #region scorePanel

    /// <summary>
    /// Creates the couple debriefing panel once, in its waiting state, and keeps it in
    /// m_coupleDebriefingPage; each call then sets up the end stage again.
    /// </summary>
    public void ShowCouplePanel()
    {
        if (m_coupleDebriefingPage == null)
        {
            GameObject resGo = Resources.Load("Prefabs/General/CoupleDebriefing") as GameObject;
            GameObject coupleScorePage = Instantiate(resGo) as GameObject;
            coupleScorePage.transform.parent = transform;
            coupleScorePage.transform.localScale = Vector3.one;
            coupleScorePage.transform.localPosition = Vector3.zero;
            coupleScorePage.transform.localEulerAngles = Vector3.zero;
            coupleScorePage.name = "CoupleScorePage";

            UICoupleDriefingPanel script = coupleScorePage.GetComponent<UICoupleDriefingPanel>();

            script.SetCamera(myCamera);

            script.parent = this;

            m_coupleDebriefingPage = script;

            m_coupleDebriefingPage.SetWaitingState(true);
        }

        ShowDebriefingStage();
    }


    GameObject objScorePanel;


    /// <summary>
    /// Builds the score panel the first time only, from the attribute or non-attribute prefab, and
    /// fills its fixed statistics. Each call then shows the panel again, refreshes the level
    /// progress and rewires the OK and photo buttons.
    /// </summary>
    public void ShowScorePanel()
    {
        scoreProcesser.GetCharmScore();
        UIScorePanel uiscr = null;
        if (objScorePanel == null)
        {
            GameObject goScorePanel = Resources.Load(useAttribute ? "Prefabs/General/UIScorePanel" : "Prefabs/General/UIScorePanelNoAttr") as GameObject;
            objScorePanel = Instantiate(goScorePanel) as GameObject;

            uiscr = objScorePanel.GetComponent<UIScorePanel>();
            if (!useAttribute) uiscr.LoadHeads();

            uiscr.SetTechnicInfo(scoreProcesser.mTotalScoreTechn.SafeValue, scoreProcesser.ClickFantasticCount.SafeValue, scoreProcesser.ClickPerfectCount.SafeValue,
                scoreProcesser.ClickGoodCount.SafeValue, scoreProcesser.ClickMissCount.SafeValue, scoreProcesser.maxCombos.SafeValue);
            uiscr.SetAttributeInfo(scoreProcesser.mTotalScoreAttr.SafeValue,
                scoreProcesser.mSingValue.SafeValue, scoreProcesser.mDanceValue.SafeValue, scoreProcesser.mShowValue.SafeValue, scoreProcesser.ClickSings.SafeValue,
                scoreProcesser.ClickDances.SafeValue, scoreProcesser.ClickShows.SafeValue, scoreProcesser.totalScoreAttrSing.SafeValue,
                scoreProcesser.totalScoreAttrDance.SafeValue, scoreProcesser.totalScoreAttrShow.SafeValue, currMusic.PreferAttr,
                scoreProcesser.totalScoreCharmRight.SafeValue, scoreProcesser.totalScoreCharmMiddle.SafeValue, scoreProcesser.totalScoreCharmLeft.SafeValue, scoreProcesser.mtotalScoreCharm.SafeValue);
            uiscr.SetTitleImage(currMusic.textures[currMusic.TitleImage]);
        }
        objScorePanel.SetActiveRecursively(true);
        objScorePanel.transform.parent = transform.parent;
        objScorePanel.transform.localPosition = new Vector3(0, 0, -1f);
        objScorePanel.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        if (uiscr == null) uiscr = objScorePanel.GetComponent<UIScorePanel>();
        uiscr.SetScoreProgress(scoreProcesser.GetScoreLevel(), scoreProcesser.GetLevelProgress());
        uiscr.ShowScorePanel();
        UIButtonMessage buttonOK = objScorePanel.transform.FindChild("UIControl").FindChild("ButtonOK").GetComponent<UIButtonMessage>();
        if (buttonOK)
        {
            buttonOK.target = gameObject;//将组件的信息传给当前脚本所在对象
            buttonOK.functionName = "GameExit";//获取点击事件
        }
        UIButtonMessage photoShare = objScorePanel.transform.FindChild("UIControl").FindChild("PhotoShare").GetComponent<UIButtonMessage>();
        if (photoShare)
        {
            photoShare.target = gameObject;
            // The photo button sends SendPhotoShare on Android; on other platforms it sends
            // HideScorePanel, which shows the posing scene and then shares.
            if (Application.platform != RuntimePlatform.Android)
            {
                photoShare.functionName = "HideScorePanel";
            }
            else
            {
                photoShare.functionName = "SendPhotoShare";
            }
            //新手教程不需要拍照功能，去掉照片按钮
            if (LoadManager.teachModel || LoadManager.newPlayerModel)
            {
                Destroy(photoShare.gameObject);
            }
        }
        ShowDebriefingStage();

    }


    /// <summary>
    /// sfxName is clip name recource Audio/General foloder
    /// </summary>
    /// <param name="sfxName"></param>
    public void PlaySFX(string sfxName)
    {
        AudioClip ac = Resources.Load("Audio/General/" + sfxName) as AudioClip;
        audioPool.PlayOneShot(ac);
    }

    /// <summary>
    /// Copy of the second player that is shown in front of the camera during debriefing; it is made
    /// once and reused.
    /// </summary>
    GameObject mainPlayer;



    /// <summary>
    /// Lines the players up at x = i - 1, so three players stand at -1, 0 and 1. It puts the copied
    /// main player in front of the camera and plays the win or lose result.
    /// </summary>
    private void ShowDebriefingStage()
    {
        for (int i = 0; i < allPlayersBase.Length; i++)
        {
            GameObject temp = allPlayersBase[i];
            if (temp != null)
            {
                temp.transform.position = Vector3.right * (i - 1);
                temp.animation.Play("idle_dd_01");
            }
        }

        // Reads allPlayersBase[1], so the array needs at least two entries.
        if (mainPlayer == null && allPlayersBase[1] != null)
        {
            mainPlayer = Instantiate(allPlayersBase[1]) as GameObject;
        }
        if (mainPlayer != null)
        {
            mainPlayer.SetActiveRecursively(true);
            mainPlayer.transform.parent = Camera.main.transform;
            mainPlayer.transform.localPosition = new Vector3(1, -0.8f, 3f);
            // lose3 is the default pose; an S or A level replaces it with win3 right after.
            mainPlayer.animation.Play("lose3");
            mainPlayer.transform.localEulerAngles = new Vector3(0, 200, 0);

            // Only S and A play the win jingle; every other level plays the lose jingle.
            if (scoreProcesser.GetScoreLevel() == ScoreLevel.Level_S || scoreProcesser.GetScoreLevel() == ScoreLevel.Level_A)
            {
                mainPlayer.animation.Play("win3");
                AudioClip clipWin = Resources.Load("Audio/General/end_win") as AudioClip;
                audioPool.PlayOneShot(clipWin);
            }
            else if (scoreProcesser.GetScoreLevel() == ScoreLevel.Level_D || scoreProcesser.GetScoreLevel() == ScoreLevel.Level_C)
            {
                AudioClip clipMiss = Resources.Load("Audio/General/end_lose") as AudioClip;
                audioPool.PlayOneShot(clipMiss);
            }
            else
            {
                AudioClip clipMiss = Resources.Load("Audio/General/end_lose") as AudioClip;
                audioPool.PlayOneShot(clipMiss);
            }
            // If the finger camera already exists, it is turned off and the camera goes back to
            // the fixed stage view.
            if (Camera.main.gameObject.GetComponent<CameraMoveByFinger>() != null)
            {
                Camera.main.gameObject.GetComponent<CameraMoveByFinger>().enabled = false;
                Camera.main.transform.position = new Vector3(0, 1.3f, 4.4f);
            }
        }
    }
    private void SendPhotoShare()
    {
        MyUIKit.Share("PhotoShare");
       
    }

    private void HideScorePanelDelay()
    {
        if (objScorePanel != null)
        {
            objScorePanel.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Stops the pending debriefing, hides the score panel and the copied player, and puts the
    /// players into their show poses. It enables finger camera control on the second player's
    /// chest, adding the component the first time, and then shares on platforms other than Android.
    /// </summary>
    private void HideScorePanel()
    {
        StopCoroutine("ShowDebriefingPage");
        if (objScorePanel != null)
        {
            objScorePanel.SetActiveRecursively(false);
        }
        if (mainPlayer != null)
        {
            mainPlayer.SetActiveRecursively(false);
        }
        for (int i = 0; i < allPlayersBase.Length; i++)
        {
            GameObject game = allPlayersBase[i];
            if (game == null)
            {
                continue;
            }
            game.transform.position = Vector3.zero;
            if (i == 0)
            {
                // Player 0 takes pose 2, player 1 pose 1 and player 2 pose 3; ChangePose uses the
                // same order.
                game.animation.CrossFade("showpose_a" + 2);
            }
            else if (i == 1)
            {
                game.animation.CrossFade("showpose_a" + 1);
            }
            else if (i == 2)
            {
                game.animation.CrossFade("showpose_a" + 3);
            }
        }
        if (Camera.main.gameObject.GetComponent<CameraMoveByFinger>() == null)
        {
            Camera.main.transform.parent = null;
            Camera.main.transform.position = new Vector3(0, 1.3f, 4.4f);
            Camera.main.transform.eulerAngles = Vector3.up * 180;
            CameraMoveByFinger script = Camera.main.gameObject.AddComponent<CameraMoveByFinger>();
            // Needs the Root_M/BackA_M/Chest_M bone path in the second player's hierarchy.
            script.lookAtTarget = allPlayersBase[1].transform.FindChild("Root_M").FindChild("BackA_M").FindChild("Chest_M");
            script.Set();
        }
        else
        {
            Camera.main.gameObject.GetComponent<CameraMoveByFinger>().enabled = true;
        }
        if (Application.platform != RuntimePlatform.Android)
        {
            MyUIKit.Share("PhotoShare");
        }
    }

    /// <summary>
    /// Adds a sparkle on each player's Root_M bone and cross-fades to the named show pose, using
    /// the same player-to-suffix order as HideScorePanel.
    /// </summary>
    private void ChangePose(string pose)
    {
        GameObject go = Resources.Load("Prefabs/General/Sparkle") as GameObject;
        for (int i = 0; i < allPlayersBase.Length; i++)
        {
            GameObject game = allPlayersBase[i];
            if (game == null)
            {
                continue;
            }
            GameObject go2 = Instantiate(go) as GameObject;
            go2.transform.parent = game.transform.FindChild("Root_M");
            go2.transform.localPosition = Vector3.zero;
            if (i == 0)
            {
                game.animation.CrossFade("showpose_" + pose + 2);
            }
            else if (i == 1)
            {
                game.animation.CrossFade("showpose_" + pose + 1);
            }
            else if (i == 2)
            {
                game.animation.CrossFade("showpose_" + pose + 3);
            }
        }
    }



    /// <summary>
    /// Picks a random node different from the current one: if the draw repeats nodeColor, it steps
    /// one neighbour up or down and wraps at the ends. With 4 nodes and nodeColor 3, a repeat
    /// stepping up gives 0. With a single node the index stays 0.
    /// </summary>
    private void GetNodeColor()
    {
        int getColor = UnityEngine.Random.Range(0, baseNodes.Length);
        if (getColor == nodeColor)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
                nodeColor = nodeColor < baseNodes.Length - 1 ? nodeColor + 1 : 0;
            else
                nodeColor = nodeColor > 0 ? nodeColor - 1 : baseNodes.Length - 1;
        }
        else nodeColor = getColor;
    }
    #endregion
    #region 准备
    /// <summary>
    /// Found under this object in Start.
    /// </summary>
    [HideInInspector]
    public Transform statePanel;

    /// <summary>
    /// Set in Awake for every platform other than the two editors.
    /// </summary>
    [HideInInspector]
    public bool lowMachine = false;
    #endregion

    #region 开始时，进度条表现
    /// <summary>
    /// Over 2 s, animates HP from 0 to half the maximum on Hard and to the full maximum on Normal.
    /// Easy does nothing here, because LoadOver already filled its HP.
    /// </summary>
    public void StartSetHpSlider()
    {
        if (currMusic.songDiff == SongDiff.Diff_Hard)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", scoreProcesser.MaxHp / 2, "time", 2, "onupdate", "ValueToUpdate"));
        }
        else if (currMusic.songDiff == SongDiff.Diff_Normal)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", scoreProcesser.MaxHp, "time", 2, "onupdate", "ValueToUpdate"));
        }

    }
    /// <summary>
    /// iTween calls this by the name given in the hash, passing each tweened value; that value is
    /// written to HP and shown on the slider.
    /// </summary>
    private void ValueToUpdate(float delta)
    {
        scoreProcesser.hp = delta;
        scoreProcesser.SetHpSlider(hpSlider);
    }
    #endregion


    /// <summary>
    /// Restores the time scale first, so a game left while paused does not stay frozen.
    /// </summary>
    public void ExitDance()
    {
        Time.timeScale = 1;
        MyUIKit.ExitDance("true");
    }
}
