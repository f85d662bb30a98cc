/*
 * A component with no members; the tests expect the player's death to disable it.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
}
