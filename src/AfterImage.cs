/*
 * Empty marker component that after-image copies are fetched by, through GetComponent<AfterImage>
 * in AfterImageHandler.
 */
using UnityEngine;

public class AfterImage : MonoBehaviour
{
}
