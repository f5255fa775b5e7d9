using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick: while dragged, thrust is the pointer's horizontal offset from the stick's centre
/// over its radius, from -1 to 1; letting go returns it to 0.
/// </summary>
public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    [SerializeField]
    private float radius = 100f;

    [HideInInspector]
    public float thrust;

    public void OnDrag(PointerEventData eventData)
    {
        thrust = Mathf.Clamp((eventData.position.x - transform.position.x) / radius, -1f, 1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        thrust = 0f;
    }
}
