/*
 * Destroys its own game object time seconds after Start runs.
 */
using UnityEngine;

public class Delete : MonoBehaviour
{
    public float time;
    void Start()
    {
        Destroy(this.gameObject, time);
    }
}
