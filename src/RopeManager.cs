/*
 * Draws a fishing line as a chain of points. While IsFish is set and EndPoint is given, each frame
 * lays Segments + 1 points from this object toward EndPoint, SegmentLength apart, on the
 * LineRenderer; with IsFish off no line is shown. ResetRope puts EndPoint, Segments and
 * SegmentLength back to what they were at Start.
 */
using UnityEngine;

public class RopeManager : MonoBehaviour
{
    public Transform EndPoint;
    public int Segments = 5;
    public float SegmentLength = 3f;
    public bool IsFish;

    private Transform firstEndPoint;
    private int firstSegments;
    private float firstSegmentLength;
    private LineRenderer lineRenderer;

    void Start()
    {
        firstEndPoint = EndPoint;
        firstSegments = Segments;
        firstSegmentLength = SegmentLength;
        lineRenderer = GetComponent<LineRenderer>();
    }

    void Update()
    {
        if (IsFish == false || EndPoint == null)
        {
            lineRenderer.positionCount = 0;
            return;
        }

        Vector3 start = transform.position;
        Vector3 direction = (EndPoint.position - start).normalized;
        Vector3[] points = new Vector3[Segments + 1];
        for (int i = 0; i <= Segments; i++)
        {
            points[i] = start + direction * (SegmentLength * i);
        }

        lineRenderer.positionCount = points.Length;
        lineRenderer.SetPositions(points);
    }

    public void ResetRope()
    {
        EndPoint = firstEndPoint;
        Segments = firstSegments;
        SegmentLength = firstSegmentLength;
    }
}
