using UnityEngine;

/// <summary>
/// Adds nothing to Singleton; its lazily found or created instance is simply a MonoBehaviour that
/// can host coroutines.
/// </summary>
public class GlobalCoroutineRunner : Singleton<GlobalCoroutineRunner>
{
}
