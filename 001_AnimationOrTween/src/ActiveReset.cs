/*
 * Records the object's local position and scale in Awake and restores both whenever an OnActive
 * message reaches it.
 */
using UnityEngine;

public class ActiveReset : MonoBehaviour
{
    private Vector3 position;
    private Vector3 scale;
    void Awake()
    {
        position = this.transform.localPosition;
        scale = this.transform.localScale;
    }

    void OnActive()
    {
        this.transform.localPosition = position;
        this.transform.localScale = scale;
    }
}
