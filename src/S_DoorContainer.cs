/*
 * Holds a set of door objects that can be shown or hidden together, plus a separate lastDoor that
 * OpenLastDoor hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class S_DoorContainer : MonoBehaviour
{
    public List<GameObject> listOfDoors = new List<GameObject>();

    public GameObject lastDoor;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetActiveAllDoors(bool b)
    {
        foreach(GameObject g in listOfDoors)
        {
            g.SetActive(b);
        }
    }

    public void OpenLastDoor()
    {
        lastDoor.SetActive(false);
    }
}
