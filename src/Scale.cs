/*
 * Sets up a two-pan balance and draws its strings. Awake places the two ScalePlate objects at the
 * ends of the bar, passes each plate its travel limit, draws the horizontal bar between two pulley
 * points once, and caches where the vertical strings start. Update then redraws each vertical
 * string from that cached start to a marker under its plate, so the strings follow the plates as
 * they move. Every child path passed to transform.Find must exist under this object, or the lookup
 * returns null and the following access throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scale : MonoBehaviour
{
    /// <summary>
    /// Serves both as how far below the bar each plate starts and as the furthest each plate may
    /// move from that start.
    /// </summary>
    public float childHangingLength = 1.25f; //good value, Mathf.cos(30f) ~= .8660254
    /// <summary>
    /// Each plate sits half this distance from the center, so 2 puts them one unit to either side.
    /// </summary>
    public float horizontalLineLength = 2f;

    //Auto-assign in inspector
    public Transform leftScalePlate;
    public Transform rightScalePlate;
    /// <summary>
    /// Bar renderer on this object; its two points are set only in Awake and Update never touches
    /// it.
    /// </summary>
    private LineRenderer lineRenderer;
    private LineRenderer leftVerticalLineRenderer;
    private LineRenderer rightVerticalLineRenderer;
    /// <summary>
    /// World positions read once in Awake; Update reuses them every frame.
    /// </summary>
    private Vector3 leftVerticalStartPos;
    private Vector3 rightVerticalStartPos;
    public Transform pulleyLeft;
    public Transform pulleyRight;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        // Editor view of the rest layout: the bar, plus a string of childHangingLength at each
        // end, the same geometry Awake uses to place the plates.
        Gizmos.DrawLine(new Vector3(transform.position.x - horizontalLineLength * 0.5f, transform.position.y, 0f),
                            new Vector3(transform.position.x + horizontalLineLength * 0.5f, transform.position.y, 0f));
        Gizmos.DrawLine(new Vector3(transform.position.x - horizontalLineLength * 0.5f, transform.position.y, 0f),
                            new Vector3(transform.position.x - horizontalLineLength * 0.5f, transform.position.y - childHangingLength, 0f));
        Gizmos.DrawLine(new Vector3(transform.position.x + horizontalLineLength * 0.5f, transform.position.y, 0f),
                            new Vector3(transform.position.x + horizontalLineLength * 0.5f, transform.position.y - childHangingLength, 0f));

    }

    void Update()
    {
        // The end point is looked up by path every frame, so it tracks the plate's child marker
        // wherever the plate has moved.
        List<Vector3> vericalLinePositionsLeft = new List<Vector3>
        {
            leftVerticalStartPos, transform.Find("ScalePlateLeft/LineRenderEndVertical").position
        };

        leftVerticalLineRenderer.startColor = Color.black;
        leftVerticalLineRenderer.endColor = Color.black;
        leftVerticalLineRenderer.startWidth = 0.05f;
        leftVerticalLineRenderer.endWidth = 0.05f;
        leftVerticalLineRenderer.SetPositions(vericalLinePositionsLeft.ToArray());
        // The points come from Transform.position, which is in world coordinates, so the renderer
        // must use world space to draw them where they are.
        leftVerticalLineRenderer.useWorldSpace = true;

        //==================================================================

        List<Vector3> vericalLinePositionsRight = new List<Vector3>
        {
            rightVerticalStartPos, transform.Find("ScalePlateRight/LineRenderEndVertical").position
        };

        rightVerticalLineRenderer.startColor = Color.black;
        rightVerticalLineRenderer.endColor = Color.black;
        rightVerticalLineRenderer.startWidth = 0.05f;
        rightVerticalLineRenderer.endWidth = 0.05f;
        rightVerticalLineRenderer.SetPositions(vericalLinePositionsRight.ToArray());
        rightVerticalLineRenderer.useWorldSpace = true;


    }

    /// <summary>
    /// Places both plates at the ends of the bar at the same height. This shared height is what
    /// ScalePlate's clamp on the other plate relies on. The hanging length is passed on as each
    /// plate's travel limit. Awake, so the plates' Start reads the height set here.
    /// </summary>
    void Awake()
    {
        // Example: center (0, 0), bar length 2 and hanging length 1.25 put the left plate at (-1,
        // -1.25) and the right one at (1, -1.25); z is forced to 0.
        leftScalePlate.position = new Vector3(transform.position.x - horizontalLineLength * 0.5f, transform.position.y - childHangingLength, 0f);
        // Each plate object needs a ScalePlate component, otherwise GetComponent returns null and
        // this line throws.
        leftScalePlate.GetComponent<ScalePlate>().defaultPlateHangingDistance = childHangingLength;

        rightScalePlate.position = new Vector3(transform.position.x + horizontalLineLength * 0.5f, transform.position.y - childHangingLength, 0f);
        rightScalePlate.GetComponent<ScalePlate>().defaultPlateHangingDistance = childHangingLength;

        lineRenderer = GetComponent<LineRenderer>();
        List<Vector3> positions = new List<Vector3>
        {
            transform.Find("Pulley/PulleyLeft/LineRenderStartHorizontal").position, transform.Find("Pulley/PulleyRight/LineRenderStartHorizontal").position
        };
        lineRenderer.startColor = Color.black;
        lineRenderer.endColor = Color.black;
        lineRenderer.startWidth = 0.05f;
        lineRenderer.endWidth = 0.05f;
        // The endpoints are the two pulleys' horizontal start markers, read once here; if the
        // pulleys move later, the bar keeps its old points.
        lineRenderer.SetPositions(positions.ToArray());
        lineRenderer.useWorldSpace = true;

        // The vertical string renderers sit on the pulley objects, not on the plates.
        leftVerticalLineRenderer = transform.Find("Pulley/PulleyLeft").GetComponent<LineRenderer>();
        rightVerticalLineRenderer = transform.Find("Pulley/PulleyRight").GetComponent<LineRenderer>();

        // Cached once, so Update draws from where the pulleys were at Awake.
        leftVerticalStartPos = transform.Find("Pulley/PulleyLeft/LineRenderStartVertical").position;
        rightVerticalStartPos = transform.Find("Pulley/PulleyRight/LineRenderStartVertical").position;
    }


}
