/*
 * Plays the footstep one-shot sound at the origin each time PlayFootstep is called.
 */
using UnityEngine;

public class PlayerFootstepAnimationEvent : MonoBehaviour
{
    public void PlayFootstep()
    {
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Footsteps, Vector3.zero);
    }
}
