using UnityEngine;

/// Marks the root of the game scene prefab that AppLifeCycle holds.
public class GameScenePrefab : MonoBehaviour
{
}
