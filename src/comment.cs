/*
 * Holds a free-text note, edited in the Inspector as a 5 to 10 line text area.
 */
using UnityEngine;

public class comment : MonoBehaviour
{
    [TextArea(5, 10)]
    public string note;
}
