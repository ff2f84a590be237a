/*
 * Marks a unit as leaving after-images of its model while it moves; the images are drawing only.
 */
using UnityEngine;

public class ActAfterImageEffect : MonoBehaviour
{
}
