using UnityEngine;

/// <summary>
/// Respawn marker; it has no behaviour of its own.
/// </summary>
public class S_SpawnPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
