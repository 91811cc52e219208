/*
 * Component whose Start and Update are empty; it adds no behaviour.
 */
using UnityEngine;

public class S_Interactable : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
