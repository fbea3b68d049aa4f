using UnityEngine;

/// <summary>
/// Base Class for MVP Views.
/// </summary>
public class ViewBase : MonoBehaviour
{
}
