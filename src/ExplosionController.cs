using UnityEngine;

/// <summary>
/// Removes the explosion when its animation finishes.
/// </summary>
public class ExplosionController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Called by an animation event at the end of the explosion clip.
    /// </summary>
    private void OnAnimationEventFinish()
    {
        Destroy(gameObject);
    }
}
