using UnityEngine;

/// <summary>
/// The base of the project's scene scripts, such as LevelController.
/// </summary>
public class MonoBehaviourBase : MonoBehaviour {
}
