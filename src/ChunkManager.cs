/*
 * Holds no code; the tests check that the player's death disables it.
 */
using UnityEngine;

public class ChunkManager : MonoBehaviour
{
}
