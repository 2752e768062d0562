/*
 * Moves a pooled sphere leftward across a fixed z plane and shows whether it is linked. Each frame
 * it does nothing while the shared CEDataManager reports a pause. Once x leaves the -25..58 band
 * it returns itself to the manager's pool, then it applies its x and y speeds. Linking swaps its
 * two child planes: the base ring shrinks, and a larger ring appears and contracts over the
 * manager's linkedTotalTime. InitSphere must run before the render, link or activity methods, and
 * dataManager must be set before the first Update or link change.
 */
using UnityEngine;

public class BaseSphere : MonoBehaviour
{
    private float _speed = -5.0f;   // sphere's moving speed at the x axis

    private float _ySpeed;

    private int _colorType;
    public int colorType
    {
        get{return _colorType;}
        set{_colorType = value;}
    }

    private float _zPlane = 18.0f;

    
    private CEDataManager _dataManager;
    public CEDataManager dataManager
    {
        get{return _dataManager;}
        set{_dataManager = value;}
    }
    
    private bool _isLinked;
    
    private Vector3 _normalScale; 
    
    private Vector3 _linkedScale;      
    
    private float _linkedScaleSpeed; 
    
    private GameObject _basePlane;
    public GameObject basePlane
    {
        get{return _basePlane;}
    }
    
    private GameObject _linkedPlane;
    public GameObject linkedPlane
    {
        get{return _linkedPlane;}
    }
    
    public float speed
    {
        get{return _speed;}
        set{_speed = value;}
    }
    
    public float ySpeed
    {
        set{_ySpeed = value;}
        get{return _ySpeed;}
    }
    
    public bool isLinked
    {
        // For non-star spheres, linking first captures both planes' scales and shrinks the base
        // plane by 4. It then sets a shrink rate that brings the linked ring down to that shrunken
        // base size in linkedTotalTime. Example: base 10, ring 15 and time 5 give (15 - 10 + 4) /
        // 5 = 1.8 per second, so the ring goes from 15 to 6. Unlinking restores the captured
        // scales and hides the ring. Star spheres only record the flag.
        set{
            _isLinked = value;
            if (_colorType != _dataManager.starType)
            {
                if (_isLinked)
                {
                    _normalScale = _basePlane.transform.localScale;
                    _basePlane.transform.localScale = new Vector3(_normalScale.x - 4.0f, _normalScale.y - 4.0f, _normalScale.z - 4.0f); 
                    
                    _linkedScale = _linkedPlane.transform.localScale;
                    _linkedPlane.active = true;
                    
                    _linkedScaleSpeed = (_linkedScale.x - _normalScale.x + 4.0f)/_dataManager.linkedTotalTime;
                    
                }else{
                    _basePlane.transform.localScale = _normalScale;
                    _linkedPlane.transform.localScale = _linkedScale;
                    _linkedPlane.active = false;
                }
            }
        }
        
        get{return _isLinked;}
    }

    public void InitSphere()
    {
        _isLinked = false;
        _basePlane = gameObject.transform.FindChild("BaseCirclePlane").gameObject;
        _linkedPlane = gameObject.transform.FindChild("LinkedCirclePlane").gameObject;
    }
    
    public void RenderChildrenInSphere(Texture normalTexture, Texture linkedTexture)
    {
        // A y scale of 0 keeps the planes flat. These starting scales of 10 and 15 are the ones
        // the link arithmetic above works from.
        _basePlane.transform.localScale = new Vector3(10, 0, 10);
        _basePlane.renderer.material.mainTexture = normalTexture;
        
        _linkedPlane.transform.localScale = new Vector3(15, 0, 15);      
        _linkedPlane.renderer.material.mainTexture = linkedTexture;
        _linkedPlane.active = false;
        _isLinked = false;
       
    }

    public void RenderChildrenInStar(Texture starTexture)
    {
        _basePlane.renderer.material.mainTexture = starTexture;
        _basePlane.transform.localScale = new Vector3(10, 0, 10);
        
        _linkedPlane.active = false;
        _isLinked = false;
    }
    
    public void ResetLinkedChildrenScale()
    {
        _linkedPlane.transform.localScale = _linkedScale;
    }
    
    /// <summary>
    /// Deactivation hides both planes. Activation re-shows only the base plane, so the linked ring
    /// stays hidden until the next link.
    /// </summary>
    public void SetSphereActive(bool active)
    {
        _basePlane.active = active;
        if (!active)
        {
            _linkedPlane.active = active;
        }
        gameObject.active = active;
    }
    
    public bool GetSphereActive()
    {
        return gameObject.active;
    }
    
    void OnDestroy()
    {
    
    }

    void Start () 
    {

    }

    void Update()
    {
        if (_dataManager.isPauseTime)
            return;
    
        if (transform.position.x < -25.0f || transform.position.x > 58.0f)
        {
                // A linked sphere that drifts out of the band is only hidden, not pooled, so it
                // stays in the manager's chain list until the chain is cleared or the game
                // restarts.
                if (_isLinked)
                {
                    if (gameObject.active)
                    {
                        _basePlane.active = false;
                        _linkedPlane.active = false;
                        gameObject.active = false;
                    }
                    
                    return;
                }
            
            _dataManager.AddDequeueReusableSphere(gameObject);
        }

        float deltaX = _speed * Time.deltaTime;
        float deltaY = 0;
        // Vertical drift applies only while y is between -9 and 5.2; outside that band the sphere
        // keeps its height.
        if (transform.position.y < 5.2f)
        {
            if (transform.position.y > -9.0f)
                deltaY = _ySpeed * Time.deltaTime;
        }
        Vector3 p = transform.position;
        p.x += deltaX;
        p.y += deltaY;
        p.z = _zPlane;
        transform.position = p;

        // Contracts the ring's x and z each frame at the rate set in isLinked.
        // ResetLinkedChildrenScale puts it back to full size when the chain grows.
        if (_isLinked && _colorType != _dataManager.starType)
        {
            float a = _linkedScaleSpeed*Time.deltaTime;
            Vector3 t = _linkedPlane.transform.localScale;
            t.x -= a;
            t.z -= a;
            _linkedPlane.transform.localScale = t;
        }
    }

}
