/*
 * An empty marker component. It adds no behaviour of its own to its object.
 */
using UnityEngine;

public class GameScenePrefab : MonoBehaviour
{
}
