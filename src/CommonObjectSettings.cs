/*
 * Holds one public weight value per object, set in the Inspector.
 */
using UnityEngine;

public class CommonObjectSettings : MonoBehaviour
{
    public float weightOfThisObject;
}
