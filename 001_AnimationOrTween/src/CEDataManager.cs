/*
 * Holds the shared game state for a chain-linking sphere game: color textures per level, a
 * reusable sphere pool, the current chain, the score, the timers and the wave-launch settings read
 * by the controller. Spheres move between the pool (inactive) and producedSpheres (in play), and
 * chain members are also listed in lineLinkedSperes. Clearing a chain pools its spheres and picks
 * the score multiplier. It then scores, adds time and checks for a level-up, which widens the
 * color set and speeds waves up. Construction needs Camera.main to carry a MainTriggerController,
 * since the prefabs, textures and labels are read from it.
 */
using UnityEngine;
using System.Collections;



public class CEDataManager 
{
    /// <summary>
    /// Field initializers run before the constructor body, so the main camera with this component
    /// must exist when the object is created.
    /// </summary>
    private MainTriggerController _mainTriggerController = Camera.main.GetComponent<MainTriggerController>();
    
    private ArrayList _tipsLabelArray = new ArrayList();
    
    private Texture _yellowTexture;
    private Texture _bYellowTexture;
    
    private Texture _greenTexture;
    private Texture _bGreenTexture;
    
    private Texture _blueTexture;
    private Texture _bBlueTexture;
    
    private Texture _redTexture;
    private Texture _bRedTexture;
    
    private Texture _orangeTexture;
    private Texture _bOrangeTexture;
    
    private Font _arialBold;
    
    private GameObject _sphereExplosion_particlePref;
    
    private GUIText _tipsLabelPref;
    private UILabel _labelPrefab;
    private UISprite _combsSpritePrefab;
    /// <summary>
    /// These are parallel lists indexed by color type: _colors holds base textures, _touchedColors
    /// holds linked textures, and _starColors holds the tint for particles and tip labels. They
    /// start with two entries and grow at levels 2, 4 and 5, while _spriteNames always holds five
    /// names in the same color order.
    /// </summary>
    private ArrayList _colors = new ArrayList();
    private ArrayList _starColors = new ArrayList();
    private ArrayList _touchedColors = new ArrayList();
    
    /// <summary>
    /// _batchSpherePool holds inactive reusable spheres and _producedSpheres holds the ones in
    /// play. DequeueReusableSphere and AddDequeueReusableSphere move a sphere between the two
    /// lists.
    /// </summary>
    private ArrayList _batchSpherePool = new ArrayList();      
    private ArrayList _producedSpheres = new ArrayList();
    private ArrayList _lineLinkedSperes = new ArrayList();
    
    /// <summary>
    /// Color of the chain being drawn, assigned through the property from outside; it is -1 at
    /// start and after a restart.
    /// </summary>
    private int _linkedColorType = -1;
    
    private bool _hasStar = false;
    private float _starProbability = 9.6f;
    /// <summary>
    /// Color type given to stars. It lies outside the 0..4 color indexes, so code that indexes
    /// _starColors maps a star to 0 or uses the chain color instead.
    /// </summary>
    private int _starType = 100;
    
    private float _gameTime = 20.0f;               
    private float _levelTime = 20.0f;              
    private bool _isPauseTime = false;                  
    private bool _gameFinished = false;
    private bool _willGameOver = false;
    
    private float _linkedTotalTime = 5.0f;         
    private float _linkedTime = 5.0f;              
    
    private UISprite _additionSprite;           
    /// <summary>
    /// Bonus color shown by _additionSprite. Clearing a chain of this color uses the 1.5 factor and
    /// rerolls the bonus color.
    /// </summary>
    private int _additionColorType = -1;   
    private ArrayList _spriteNames = new ArrayList();  

    private int _score = 0;
    private int _levelUpgradeScore = 10000;         
    private int _currentLevelLinkedScore = 0;       
    private const int _baseScore = 100;                   
    private float _additionFactor = 1.5f;           
    private UISprite _praiseTipSpritePref;           
    
    private Vector3 _leftUpperPos = new Vector3(0.3f,0.9f,16.0f);
    
    private int _levelModulus = 1;                 
    private float _launchWaveIntervalTime = 10.0f;
    private float _launchStartWaveTime = 0.0f;
    private float _pauseLanchedTime = 0.0f;
    
    private float _launchMinSpeed = -4.0f; 
    private float _launchMaxSpeed = -5.0f; 
    private float _xLaunchIncremental = 25.0f;     
    private float _xLaunchMax = 55.0f;             
    
    private float _randomMinProduceNum = 1.0f;     
    private float _randomMaxProduceNum = 4.0f;     


    private bool _isComputerPlatform;              

    public CEDataManager()
    {
        // Only iPhone and Android players count as non-computer, and sound effects are played only
        // on those.
        _isComputerPlatform = !(Application.platform == RuntimePlatform.IPhonePlayer ||
                                Application.platform == RuntimePlatform.Android);

        // InitTexture must fill _colors and _spriteNames before the bonus color is drawn from
        // them. The int form of Random.Range excludes its upper bound, so with two colors the
        // result is 0 or 1.
        InitTexture();
        
        _additionColorType = Random.Range(0, _colors.Count);
        _additionSprite = _mainTriggerController.additionSprite;
        _additionSprite.spriteName = (string)_spriteNames[_additionColorType];
        
        _sphereExplosion_particlePref = _mainTriggerController.sphereExplosion_particlePref;
        _tipsLabelPref = _mainTriggerController.tipsLabelPref;
        _labelPrefab = _mainTriggerController.labelPrefab;
        _combsSpritePrefab = _mainTriggerController.combosSpritePrefab;
        
        _arialBold  = _mainTriggerController.arialBold;
    }
    
    public int colorsCount
    {
        get{return _colors.Count;}
    }    
    
    public int starType
    {
        get{return _starType;}
    }
    
    public ArrayList batchSpherePool
    {
        get{return _batchSpherePool;}
    }
    
    public ArrayList producedSpheres
    {
        get{return _producedSpheres;}
    }
    
    public ArrayList lineLinkedSperes
    {
        get{return _lineLinkedSperes;}
    }
    
    public int linkedColorType
    {
        get{return _linkedColorType;}
        set{_linkedColorType = value;}
    }
    
    public bool hasStar
    {
        get{return _hasStar;}
    }
    
    public float starProbability
    {
        get{return _starProbability;}
    }
    
    public int score
    {
        get{return _score;}
    }
    
    public int levelUpgradeScore
    {
        get{return _levelUpgradeScore;}
    }
    
    public int currentLevelLinkedScore
    {
        get{return _currentLevelLinkedScore;}
    }
    
    public float levelTime
    {
        get{return _levelTime;}
        // Zero or negative values clamp to 0, so the level timer never goes below zero through
        // this setter.
        set{
            if (value > 0.0f)
            {
                _levelTime = value;
            }else{
                _levelTime = 0.0f;
            }
        }
    }
    
    public bool isPauseTime
    {
        get{return _isPauseTime;}
        set{_isPauseTime = value;}
    }
    
    public bool gameFinished
    {
        get{return _gameFinished;}
        set{_gameFinished = value;}
    }
    
    public bool willGameOver
    {
        get{return _willGameOver;}
        set{_willGameOver = value;}
    }

    public float linkedTime
    {
        get{return _linkedTime;}
        set{_linkedTime = value;}
    }
    
    public float linkedTotalTime
    {
        get{return _linkedTotalTime;}
    }
    
    public float additionColorType
    {
        get{return _additionColorType;}
    }
    
    public int levelModulus
    {
        get{return _levelModulus;}
        set{_levelModulus = value;}
    }
    
    public float launchWaveIntervalTime
    {
        get{return _launchWaveIntervalTime;}
        set{_launchWaveIntervalTime = value;}
    }
    
    public float launchStartWaveTime
    {
        get{return _launchStartWaveTime;}
        set{_launchStartWaveTime = value;}
    }
    
    public float pauseLanchedTime
    {
        get{return _pauseLanchedTime;}
        set{_pauseLanchedTime = value;}
    }
    
    public float launchMinSpeed
    {
        get{return _launchMinSpeed;}
    }
    
    public float launchMaxSpeed
    {
        get{return _launchMaxSpeed;}
    }
    
    public float xLaunchIncremental
    {
        get{return _xLaunchIncremental;}
        set{_xLaunchIncremental = value;}
    }
    
    public float xLaunchMax
    {
        get{return _xLaunchMax;}
    }
    
    public float randomMinProduceNum
    {
        get{return _randomMinProduceNum;}
    }
    
    public float randomMaxProduceNum
    {
        get{return _randomMaxProduceNum;}
    }

    public bool isComputerPlatform
    {
        get{return _isComputerPlatform;}
    }
    void OnDestroy()
    {
    
    }

    void InitTexture()
    {
        _yellowTexture = _mainTriggerController.yellowTexture;
        _bYellowTexture =  _mainTriggerController.bYellowTexture;
        _greenTexture = _mainTriggerController.greenTexture;
        _bGreenTexture =  _mainTriggerController.bGreenTexture;
        _blueTexture = _mainTriggerController.blueTexture;
        _bBlueTexture =  _mainTriggerController.bBlueTexture;
        
        _redTexture = _mainTriggerController.redTexture;
        _bRedTexture =  _mainTriggerController.bRedTexture;
        
        _orangeTexture = _mainTriggerController.orangeTexture;
        _bOrangeTexture =  _mainTriggerController.bOrangeTexture;
        
        
        _praiseTipSpritePref = _mainTriggerController.levelSpritePref;

        _spriteNames.Add("YellowIconSprite");
        _spriteNames.Add("GreenIconSprite");
        _spriteNames.Add("BlueIconSprite");
        _spriteNames.Add("RedIconSprite");
        _spriteNames.Add("OrangeIconSprite");
    
        _colors.Add(_yellowTexture);
        _colors.Add(_greenTexture);           
        
        _touchedColors.Add(_bYellowTexture);  
        _touchedColors.Add(_bGreenTexture);   
        
        _starColors.Add(new Color(252.0f/255.0f,216/255.0f,0.0f,0.8f));
        _starColors.Add(new Color(142.0f/255.0f,221.0f/255.0f,76.0f/255.0f,0.8f));
    }
    
    public void RestartGame()
    {
        // Trimming back to yellow and green first means the bonus color drawn below is picked from
        // only those two.
        _colors.RemoveRange(2,_colors.Count - 2);
        _starColors.RemoveRange(2,_starColors.Count - 2);
        _touchedColors.RemoveRange(2, _touchedColors.Count - 2);
        
        // Both loops run backward because AddDequeueReusableSphere also removes each sphere from
        // _producedSpheres, so the lower indices stay valid.
        int tempLinked = _lineLinkedSperes.Count;
        for (int i = tempLinked - 1; i >= 0 ; i--)
        {
            GameObject tempRemovedLinked = _lineLinkedSperes[i] as GameObject;
            _lineLinkedSperes.Remove(tempRemovedLinked);
            AddDequeueReusableSphere(tempRemovedLinked);
        }
        
        int tempProduce = _producedSpheres.Count;
        for (int  i = tempProduce -1; i >= 0; i--)
        {
            GameObject tempRemovedProduce = _producedSpheres[i] as GameObject;
            AddDequeueReusableSphere(tempRemovedProduce);
        }
    
        _linkedColorType = -1;
        
        _hasStar = false;
        _starProbability = 9.6f;
        _gameTime = 20.0f;             
        _levelTime = _gameTime;            
        _isPauseTime = false;                
        _gameFinished = false;
        _willGameOver = false;
        _linkedTotalTime = 5.0f;       
        _linkedTime = _linkedTotalTime;                 
        _score = 0;
        
        _levelUpgradeScore = 10000;       
        _currentLevelLinkedScore = 0;     
        
        _additionColorType = Random.Range(0, _colors.Count);
        _additionSprite.spriteName = (string)_spriteNames[_additionColorType];
    
        _levelModulus = 1;               
        _launchWaveIntervalTime = 10.0f;
        _launchStartWaveTime = 0.0f;   
        _pauseLanchedTime = 0.0f;
        
        _launchMinSpeed = -4.0f; 
        _launchMaxSpeed = -5.0f; 
        _randomMinProduceNum = 1.0f;
    }
    
    
    
    public Texture BaseSphereColor(int r)
    {
        return (Texture)_colors[r];
    }
    
    public Texture LinkedBaseSphereColor(int r)
    {
        return (Texture)_touchedColors[r];
    }
    
    /// <summary>
    /// A null sphere is ignored.
    /// </summary>
    public void AddProducedSphere(GameObject spherePref)
    {
        if (spherePref)
        {
            _producedSpheres.Add(spherePref);
        }
    }
    
    /// <summary>
    /// Prebuilds 40 hidden spheres so that play can reuse them instead of instantiating new ones.
    /// </summary>
    public void InitBatchSpherePool(GameObject spherePref)
    {
        for (int i = 0; i < 40; i++ )
        {
            GameObject go = GameObject.Instantiate(spherePref ) as GameObject;
            BaseSphere tempSphere = go.GetComponent<BaseSphere>();
            tempSphere.InitSphere();
            tempSphere.SetSphereActive(false);
            _batchSpherePool.Add(go);
        }
    }
    
    /// <summary>
    /// Builds one extra sphere directly into play, bypassing the pool.
    /// </summary>
    public GameObject CreateBatchSphere(GameObject spherePref)
    {
        GameObject go = GameObject.Instantiate(spherePref ) as GameObject;
        BaseSphere tempSphere = go.GetComponent<BaseSphere>();
        tempSphere.InitSphere();
        tempSphere.SetSphereActive(true);
        
        _producedSpheres.Add(go);
        
        return go;
    }
    
    /// <summary>
    /// Destroys only the pooled spheres; spheres in play are left untouched.
    /// </summary>
    public void DrainBatchSpherePool()
    {
        int t = _batchSpherePool.Count;
        for (int i = t-1; i >= 0; i--)
        {
            GameObject go = _batchSpherePool[i] as GameObject;
            _batchSpherePool.Remove(go);
            GameObject.Destroy(go);
        }
    }
    
    /// <summary>
    /// Scans the pool from the front and stops at the first inactive entry. It then activates that
    /// sphere and moves it into _producedSpheres. An empty pool returns null.
    /// </summary>
    public GameObject DequeueReusableSphere()
    {
        GameObject sphere = null;
        for (int i = _batchSpherePool.Count, k = 0; k < i; k++)
        {
            sphere = _batchSpherePool[k] as GameObject;
            if (!sphere.active){
                break;
            }
        }
        if (null != sphere)
        {
            BaseSphere tempSphere = sphere.GetComponent<BaseSphere>();
            tempSphere.SetSphereActive(true);
            _producedSpheres.Add(sphere);
            _batchSpherePool.Remove(sphere);
        }
   
        return sphere;
    }
    
    /// <summary>
    /// Reverse of DequeueReusableSphere: pools and hides the sphere. Removing a sphere that is not
    /// in _producedSpheres leaves that list unchanged.
    /// </summary>
    public void AddDequeueReusableSphere(GameObject spherePref)
    {
        if (null == spherePref)
            return;
        
        _batchSpherePool.Add(spherePref);
        
        BaseSphere tempSphere = spherePref.GetComponent<BaseSphere>();
        tempSphere.SetSphereActive(false);
        _producedSpheres.Remove(spherePref);
    }
    
    public void RemoveProducedSphere(GameObject spherePref)
    {
        if (spherePref)
        {
            _producedSpheres.Remove(spherePref);
        }
    }
    
    /// <summary>
    /// Cancels the chain: restores every member's visuals, empties the list and costs 3 seconds of
    /// level time, floored at 0.
    /// </summary>
    public void RemoveLinkedSphere()
    {
        foreach(GameObject sphere in _lineLinkedSperes)
        {
            BaseSphere temSphere = sphere.GetComponent<BaseSphere>();
            temSphere.isLinked = false;
        }
        
        int count = _lineLinkedSperes.Count;
        _lineLinkedSperes.RemoveRange(0,count);
        if (_levelTime > 3.0f)
        {
            _levelTime -= 3.0f;
        }else{
            _levelTime = 0.0f;
        }
    }
    
    /// <summary>
    /// Restarts every chain member's shrinking ring so that all of them count down together from
    /// the moment the newest sphere joined.
    /// </summary>
    public void HasAddLineLinkedSphere()
    {
        foreach (GameObject sphere in _lineLinkedSperes)
        {
            BaseSphere temSphere = sphere.GetComponent<BaseSphere>();
            temSphere.ResetLinkedChildrenScale();
        }
    }
    
    /// <summary>
    /// Null or duplicate spheres return false. A new member marks itself linked, refills
    /// _linkedTime to the full allowance and resyncs all rings.
    /// </summary>
    public bool AddLineLinkedSphere(GameObject spherePref)
    {
        if (spherePref && !_lineLinkedSperes.Contains (spherePref))
        {
            BaseSphere temSphere = spherePref.GetComponent<BaseSphere>();
            temSphere.isLinked = true;
            _lineLinkedSperes.Add(spherePref);
            _linkedTime = _linkedTotalTime;
            
            HasAddLineLinkedSphere();
            
            return true; 
        }
        
        return false;
    }
    
    /// <summary>
    /// Returns the chain's tail, or null while the chain is empty.
    /// </summary>
    public GameObject LastLineLinkedSphere()
    {
        int tempCount = _lineLinkedSperes.Count;
        
        if (tempCount > 0)
        {
            GameObject tempSphere = _lineLinkedSperes[tempCount - 1] as GameObject;
            return tempSphere;
        }
        
        return null;
    }
    
    /// <summary>
    /// Clears every sphere in play before a level change. Each sphere is unlinked, those with x
    /// between -16 and 16 explode in their own color (stars use color 0), and all go back to the
    /// pool.
    /// </summary>
    public void ScreenCleanUp()
    {
        int count = _producedSpheres.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            GameObject temSphere = _producedSpheres[i] as GameObject;
            
            Vector3 pos = temSphere.transform.position; 
            BaseSphere tempSphereType = temSphere.GetComponent<BaseSphere>();
            tempSphereType.isLinked = false;
            
            if (pos.x > -16.0f && pos.x < 16.0f)
            {
                int colorType = 0;
                if (tempSphereType.colorType != _starType)
                {
                    colorType = tempSphereType.colorType;
                }
                EmitParticle(colorType, pos);
            }
            
            AddDequeueReusableSphere(temSphere);
        }
    }
    
    /// <summary>
    /// Runs after each scored chain. It does nothing until the score reaches the threshold, or
    /// while the game is finished or ending.
    /// </summary>
    void LevelUp()
    {
        if (_score >= _levelUpgradeScore && !_gameFinished && !_willGameOver)
        {
            ScreenCleanUp();
            _currentLevelLinkedScore = 0;   
            _levelModulus += 1;
            // Going past level 5 ends the game as won instead of applying a level table entry.
            if (_levelModulus > 5)
            {
                _mainTriggerController.GameFinished("You Win!");
                return;
            }
            // Each level changes the pace. Stars start at level 2; blue, red and orange join at
            // levels 2, 4 and 5. The wave interval drops from 10 to 3.9 s, speeds rise to
            // -10..-11, and the chain allowance drops from 5 to 3 s.
            switch(_levelModulus)
            {
                case 2:
                      // Thresholds are relative to the current score: reaching level 2 with 10400
                      // points sets the next target to 40400.
                      _levelUpgradeScore = _score + 30000;           
                      _hasStar = true;
                      _launchStartWaveTime = 2.0f;
                      _launchWaveIntervalTime = 8.6f;

                      _colors.Add(_blueTexture);
                      _touchedColors.Add(_bBlueTexture);
                      _starColors.Add(new Color(15.0f/255.0f,89.0f/255.0f,194.0f/255.0f,0.8f));
                     
                      break;
                    
                case 3:
                      _gameTime = 15.0f;
                      _linkedTotalTime = 4.0f;
                      _levelUpgradeScore = _score + 60000;           
                      _starProbability = 9.3f;
                      _randomMinProduceNum = 2.0f;
                      _launchWaveIntervalTime = 6.7f;
                      _launchMinSpeed = -7.0f; 
                      _launchMaxSpeed = -8.0f; 
                      break;
                      
                case 4:
                      _levelUpgradeScore = _score + 120000;           
                      _starProbability = 9.0f;
                      _launchWaveIntervalTime = 5.8f;
                      
                      _colors.Add(_redTexture);
                      _touchedColors.Add(_bRedTexture);
                      _starColors.Add(new Color(253.0f/255.0f,1.0f/255.0f,0.0f,0.8f));
                      break;
                
                case 5:
                      _linkedTotalTime = 3.0f;
                      _levelUpgradeScore = _score + 200000;
                      _starProbability = 8.8f;
                      _launchWaveIntervalTime = 3.9f;
                      _launchMinSpeed = -10.0f; 
                      _launchMaxSpeed = -11.0f; 
                     
                      _colors.Add(_orangeTexture);
                      _touchedColors.Add(_bOrangeTexture);
                      _starColors.Add(new Color(137.0f/255.0f,78.0f/255.0f,246.0f/255.0f,0.8f));
                      break;
                      
                default: break;
            }
            
            // Both timers refill only after the switch, so new _gameTime and _linkedTotalTime
            // values take effect here.
            _levelTime = _gameTime;          
            _linkedTime = _linkedTotalTime;  
            
            _mainTriggerController.LaunchLevelUpWave();
            
            if (_mainTriggerController)
            {
                _mainTriggerController.scoreLabel.text = _score + "/" + _levelUpgradeScore;
            }
        }

    }
    
    /// <summary>
    /// Adds the chain length squared times 0.08 s, capped at _gameTime: a 4-chain gives 1.28 s and
    /// a 10-chain gives 8 s.
    /// </summary>
    void AddLevelTime(int linkedCount)
    {
      _levelTime += linkedCount * linkedCount * 0.08f;
      if (_levelTime >= _gameTime)
          _levelTime = _gameTime;
    }

    void PraiseTip(int count)
    {
        // Only chains longer than 3 get a praise sprite. It is parented under the root panel at
        // local x 750 and sized by MakePixelPerfect.
        if (count > 3)
        {
            string levelSpriteName;
            // The float form of Random.Range includes its maximum, so the cast gives 3..9 and,
            // rarely, 10, which falls through to the default sprite.
            int i = (int)Random.Range(3.0f, 10.0f);
            switch(i)
            {
                case 3:
                    levelSpriteName = "little_game words_goodjob_hd";
                    break;
                case 4:
                    levelSpriteName = "little_game words_great_hd";
                    break;
                case 5: 
                    levelSpriteName = "little_game words_ohyeah_hd";
                    break;
                case 6:
                    levelSpriteName = "little_game words_welldone_hd";
                    break;
                case 7:
                    levelSpriteName = "little_game words_wow_hd";
                    break;
                case 8:
                    levelSpriteName = "little_game words_yougotit_hd";
                    break;
                case 9:
                    levelSpriteName = "little_game words_haha_hd";
                    break;
                default:
                    levelSpriteName = "little_game words_goodjob_hd";
                    break;
            }
            
            UISprite tipLabelSprite = GameObject.Instantiate(_praiseTipSpritePref) as UISprite;
            tipLabelSprite.transform.parent = _mainTriggerController.rootPanel.transform;
            tipLabelSprite.transform.localPosition = new Vector3(750,0,0);
            tipLabelSprite.transform.localScale = new Vector3(1,1,1);
            tipLabelSprite.spriteName = levelSpriteName;
            tipLabelSprite.MakePixelPerfect();
        }

    }
    
    /// <summary>
    /// Gives every per-sphere tip label queued by AddTipLabel since the last call the same
    /// "+addScore" text, starts its fade, then empties the queue.
    /// </summary>
    void ShowSphereScoreTips(int sphereScore)
    {
        foreach(GUIText tempTipLabel in _tipsLabelArray)
        {
            tempTipLabel.text = "+"+sphereScore;
            TipsLabel tipsLabelScript = tempTipLabel.GetComponent<TipsLabel>();
            tipsLabelScript.AnimationAlphaDisAppeared(); 
        }
        _tipsLabelArray.RemoveRange(0,_tipsLabelArray.Count);
    }
    
    void AddTipLabel(int colorType, Vector3 position)
    {
        // GUIText is placed in viewport space, so the world position is converted with the main
        // camera. The label then waits in _tipsLabelArray until ShowSphereScoreTips sets its text.
        Vector3 viewPort = Camera.main.WorldToViewportPoint(position);
    
        GUIText tipsLabel = GameObject.Instantiate(_tipsLabelPref,viewPort,Quaternion.Euler(Vector3.zero)) as GUIText;
        tipsLabel.material.color = (Color)_starColors[colorType];
        _tipsLabelArray.Add(tipsLabel);
    }

    /// <summary>
    /// Handed to LabelAddScoreHelper as the callback for when a floating score label disappears. It
    /// rewrites the score label from the current _score and threshold.
    /// </summary>
    void DelayAddLinkedScore(int linkedScore)
    {
        if (_mainTriggerController)
        {
            _mainTriggerController.scoreLabel.text = _score + "/" + _levelUpgradeScore;
        }
    }

    /// <summary>
    /// The score label travels toward a target shifted left by half of the width beyond 960 pixels.
    /// The "X count" label and its sprite are added only for chains longer than 3. Counts of 10 or
    /// more get a wider sprite offset to fit two digits.
    /// </summary>
    void HandleScoreTip(int linkedScore, int count)
    {
        float winWidth = (Screen.width - 960) * 0.5f;
        // The start point is random within x -300..200 and y -180..0 in root-panel local units.
        // Each tween keeps its prefab destination and only adds the width shift.
        float x = Random.Range(-300.0f, (200.0f));
        float y =  Random.Range(-180.0f, (0.0f));
                             
        Vector3 viewPort = new Vector3(x,y,0.0f);
        UILabel labelTip = GameObject.Instantiate(_labelPrefab) as UILabel;
        TweenPosition tp =  labelTip.GetComponent<TweenPosition>();
        tp.from = viewPort;
        tp.to += new Vector3(-winWidth,0,0);
        
        LabelAddScoreHelper labelAddScoreHelper = labelTip.GetComponent<LabelAddScoreHelper>();
        labelAddScoreHelper.showScore = linkedScore;
        labelAddScoreHelper.tipLabelDisAppearDelegate = DelayAddLinkedScore;
     
        labelTip.transform.parent = _mainTriggerController.rootPanel.transform;
        labelTip.transform.localPosition = viewPort;
        labelTip.transform.localScale = new Vector3(15,15,1);

        labelTip.text = "+" + linkedScore;
        if (count > 3)
        {
            // The combo label sits 40 units below the score label. The ring sprite sits 7 further
            // down and is shifted right by flagX, which is also added to its tween target.
            viewPort.y -= 40;
            
            UILabel comboLabel = GameObject.Instantiate(_labelPrefab) as UILabel;
            TweenPosition comboTp =  comboLabel.GetComponent<TweenPosition>();
            comboTp.from = viewPort;
            comboTp.to += new Vector3(-winWidth,-40,0);
            comboLabel.transform.parent = _mainTriggerController.rootPanel.transform;
            comboLabel.transform.localPosition = viewPort;
            comboLabel.transform.localScale = new Vector3(15,15,1);
            comboLabel.text = "X"+count; 

            viewPort.y -= 7;
            float flagX = 0;
            if (count < 10)
            {
               flagX = 47.0f;
               viewPort.x += 47.0f;

            }
            else{
                flagX = 62.0f;
                viewPort.x += 62.0f;
            }
            UISprite comboSprite = GameObject.Instantiate(_combsSpritePrefab) as UISprite;
            TweenPosition circleTp =  comboSprite.GetComponent<TweenPosition>();
            circleTp.from = viewPort;
            circleTp.to += new Vector3(flagX-winWidth,-47,0);
            comboSprite.transform.parent = _mainTriggerController.rootPanel.transform;
            comboSprite.transform.localPosition = viewPort;
            comboSprite.transform.localScale = new Vector3(137,30,1);
        }
    }
    
    void HandledScoreAndTime(int count)
    {
        // Example at level 1 with a bonus-color chain of 4: addScore = (int)(100 * 1.5 * 1 * 4) =
        // 600 per sphere, and linkedScore = 600 * 4 = 2400. Without the bonus the values are 400
        // and 1600, so the score grows with the square of the chain length.
        int addScore = (int)(_baseScore * _additionFactor * _levelModulus * count);
        int linkedScore = addScore * count;
        _currentLevelLinkedScore += linkedScore;
        _score += linkedScore;

        // The order matters here. The tips use the scores computed above, and LevelUp runs last so
        // that it sees the new total and can refill the timer after AddLevelTime.
        HandleScoreTip(linkedScore, count);
        ShowSphereScoreTips(addScore);

        PraiseTip(count);

        AddLevelTime(count);
        LevelUp();
    }
    
    void EmitParticle(int colorType, Vector3 position)
    {
        GameObject explosion_particle = GameObject.Instantiate(_sphereExplosion_particlePref, position, Quaternion.Euler(Vector3.zero)) as GameObject;
        ParticleAnimator pa = explosion_particle.GetComponent<ParticleAnimator>();
        // Entries 2 and 3 of the particle color animation take the color's tint, and the array is
        // then written back through the property.
        Color[] c = pa.colorAnimation;
        Color temp = (Color)_starColors[colorType];
        for (int i = 2; i < 4; i++)
        {
            c[i] = temp;
        }
        pa.colorAnimation = c;
    }
    
    void DestroyLinkedSpheres(int count)
    {
        // Walks the chain backward so that removing index i leaves the lower indices valid.
        // Spheres at x -20 or less are pooled without effects.
        for (int i = count - 1; i >= 0; i--)
        {
            GameObject temSphere = _lineLinkedSperes[i] as GameObject;
            if (temSphere.transform.position.x > -20.0f)
            {
                Vector3 linkedPosition = temSphere.transform.position;
            
                EmitParticle(_linkedColorType, linkedPosition);
                AddTipLabel(_linkedColorType, linkedPosition);
            }
    
            _lineLinkedSperes.Remove(temSphere);
            AddDequeueReusableSphere(temSphere);
        }
    
        // This must run before HandledScoreAndTime, which multiplies by _additionFactor.
        _additionFactor = 1.0f;
        if (_linkedColorType == _additionColorType)
        {
            _additionFactor = 1.5f;
            _additionColorType = Random.Range(0, _colors.Count);
            _additionSprite.spriteName = (string)_spriteNames[_additionColorType];
        }
    }
    
    public void DestroyAddLineLinkedSpheres()
    {
        int count = _lineLinkedSperes.Count;
        // A single linked sphere does not score; it is cancelled with the 3-second time penalty
        // instead.
        if (count == 1)
        {
            RemoveLinkedSphere();
            return;
        }
        if (!_isComputerPlatform)
        {
            UIKitAdapter.playSoundEffect("mingxing_jineng2.mp3");
        }
        DestroyLinkedSpheres(count);
        HandledScoreAndTime(count);
    }
    
    public void TouchStarToDestroyLinkedSpheres()
    {
        int count = _lineLinkedSperes.Count;
        // With no chain, a star touch does nothing.
        if (count == 0)
        {
            return;
        }
        if (!_isComputerPlatform)
        {
            UIKitAdapter.playSoundEffect("mingxing_jineng2.mp3");
        }
        DestroyLinkedSpheres(count);
        // After the chain goes, every sphere in play with x between -18 and 18 that matches the
        // chain color or is a star is also pooled and added to count. For example, a 3-chain plus
        // 5 such spheres scores as count 8.
        int countt = _producedSpheres.Count;
        for (int i = countt - 1; i >= 0; i--)
        {
            GameObject temSphere = _producedSpheres[i] as GameObject;
            Vector3 pos = temSphere.transform.position; 
            BaseSphere tempSphereType = temSphere.GetComponent<BaseSphere>();
            if (pos.x > -18.0f && pos.x < 18.0f)
            {
                if (tempSphereType.colorType == _linkedColorType || tempSphereType.colorType == _starType)
                {
                    EmitParticle(_linkedColorType, pos);
                    AddTipLabel(_linkedColorType, pos);
                    AddDequeueReusableSphere(temSphere);
                    // These extra spheres also queue tip labels, so ShowSphereScoreTips labels
                    // them with the per-sphere score.
                    count++;
                }
            }
        }
        
        HandledScoreAndTime(count);
    }

}
