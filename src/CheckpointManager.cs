/*
 * Each frame makes the last activated Checkpoint in list order the current one, and keeps the old
 * index if none is activated. It then deactivates every checkpoint object listed before that one,
 * so list order must follow level progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{
    public List<GameObject> checkPoints;
    public int currentCheckpoint;

    public void Update()
    {
        for (int i = 0; i < checkPoints.Count; i++) 
        {
            if (checkPoints[i].GetComponent<Checkpoint>().isActivated)
            {
                currentCheckpoint = i;
            }           
        }

        for (int i = 0; i < currentCheckpoint; i++)
        {
            checkPoints[i].SetActive(false);
        }
    }
}
