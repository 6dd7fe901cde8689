/*
 * Applies level events to the NPC. StopTear deactivates every tear object directly, and the other
 * triggers go to the Animator.
 */
using UnityEngine;

public class BathRoomNPC : MonoBehaviour {

    [HideInInspector]
    public enum AniTigger
    {
        StopTear,
        DisorederedHair,
        TurnNormal
    }

    [Header("Animation")]
    [SerializeField]
    Animator m_animator;
    [SerializeField]
    Bone2D.Slot[] tears;

    void Start()
    {

    }

    public void ChangeAni(AniTigger trigger)
    {
        switch(trigger)
        {
            case AniTigger.StopTear:
                for(int i = 0; i < tears.Length; i++)
                {
                    tears[i].gameObject.SetActive(false);
                }
                break;
            case AniTigger.DisorederedHair:
            case AniTigger.TurnNormal:
                // The Animator trigger name is the enum name itself, so the Animator parameters
                // must be spelled exactly "DisorederedHair" and "TurnNormal".
                m_animator.SetTrigger(trigger.ToString());
                break;
        }
    }
}
