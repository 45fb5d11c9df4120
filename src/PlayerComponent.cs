/*
 * Base for player parts: finds the PlayerController on this object or its parents once, then
 * caches it.
 */
using UnityEngine;

public class PlayerComponent : MonoBehaviour
{
    protected PlayerController m_PlayerController;
    protected PlayerController PlayerController { get { return m_PlayerController == null ? m_PlayerController = GetComponentInParent<PlayerController>() : m_PlayerController; } }
}
