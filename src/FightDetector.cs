/*
 * Copies the parent AIAgent's Fighting flag into the Animator's "Fighting" bool every frame, so
 * the attack animation follows attack range.
 */
using UnityEngine;

public class FightDetector : MonoBehaviour
{
    private Animator anim;
    private AIAgent agent;

    void Start()
    {
        anim = GetComponent<Animator>();
        agent = GetComponentInParent<AIAgent>();
    }

    void Update()
    {
        anim.SetBool("Fighting", agent.Fighting);
    }
}
