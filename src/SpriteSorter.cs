/*
 * Sorts sprites by height so that lower objects draw on top: sortingOrder is minus y, truncated
 * toward zero, so y = 2.7 gives -2.
 */
using UnityEngine;

public class SpriteSorter : MonoBehaviour
{
    private void LateUpdate()
    {
        GetComponent<SpriteRenderer>().sortingOrder = (int)-transform.position.y;
    }
}
