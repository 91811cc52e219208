/*
 * Component whose Start and Update bodies are empty, adding no behaviour.
 */
using UnityEngine;

public class DestroyEnemyOnTouch : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
