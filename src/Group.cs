/*
 * Destroys this container object once all of its child objects are gone.
 */
using UnityEngine;

public class Group : MonoBehaviour
{
    void Update()
    {
        if (transform.childCount == 0)
            Destroy(gameObject);
    }
}
