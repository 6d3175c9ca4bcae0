/*
 * Positions and pitches an easing camera rig from WorldCamera's ZoomValue, for the setup where
 * zoom is not the camera's z. Each frame it smooths its own copy of the zoom value, maps it to
 * 0..1 within the current window's zoom range, and uses that to place the transform on an
 * elliptical arc in the local y-z plane and to tilt it about x. The gizmos draw the same arc.
 */
using UnityEngine;
using Advance.Utilities;
using Agenda.Map;

public class WorldCameraEase : MonoBehaviour
{
    public WorldCamera WorldCamera;

    private Transform _myTransform;

    [Header("Values")]
    public float DesiredValue;
    public float FinalValue;

    public Vector3 CenterPosition = new Vector3(0, 0, 12.5f);
    public float RadiusZ = 12.5f;
    public float RadiusY = 12.5f;
    public float PositionMaxAngle = 360;
    public float PositionMinAngle = 270;

    public float RotationXMaxAngle;
    public float RotationXMinAngle = -45;
    public float ValueSmoothing = 5;

    // Use this for initialization
    private void Start()
    {
        // Replaces any reference assigned in the inspector with the singleton.
        WorldCamera = WorldCamera.Instance;
        _myTransform = transform;
    }

    // Update is called once per frame
    private void Update()
    {
        DesiredValue = WorldCamera.ZoomValue;

        if (Mathf.Abs(FinalValue - DesiredValue) > AgendaConstants.FloatComparisonThreshold)
        {
            FinalValue = Mathf.Lerp(FinalValue, DesiredValue, ValueSmoothing * Time.deltaTime);

            float max = WorldCamera.CurrentWindow.ZoomRange.Max;
            float min = WorldCamera.CurrentWindow.ZoomRange.Min;

            // With the defaults, t = 0 gives 270°, cos 0 and sin -1, so pos is (0, 0, 12.5 - 12.5)
            // = (0, 0, 0). t = 1 gives 360°, so pos is (0, 12.5, 12.5).
            float t = Mathf.InverseLerp(min, max, FinalValue);
            float posAngle = Mathf.Lerp(PositionMinAngle, PositionMaxAngle, t) * Mathf.Deg2Rad;
            Vector3 pos = CenterPosition + new Vector3(0, RadiusY * Mathf.Cos(posAngle), RadiusZ * Mathf.Sin(posAngle));

            float rotXAngle = Mathf.Lerp(RotationXMinAngle, RotationXMaxAngle, t);
            _myTransform.rotation = Quaternion.Euler(rotXAngle, 0, 0);

            _myTransform.localPosition = pos;
        }
    }

    private void OnDrawGizmos()
    {
        Vector3 origin = transform.parent.position;
        Gizmos.DrawWireSphere(transform.position, 0.5f);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(origin + CenterPosition, 0.5f);

        // Samples 100 points from the minimum to the maximum angle. At each end it draws a green
        // line in the forward direction for the pitch that the end would use.
        int res = 100;
        Vector3 lastPosition = Vector3.zero;
        for (int i = 0; i < res; i++)
        {
            float ratio = (float)i / (res - 1);
            float posAngle = Mathf.Lerp(PositionMinAngle, PositionMaxAngle, ratio) * Mathf.Deg2Rad;

            Vector3 position = CenterPosition + new Vector3(0, RadiusY * Mathf.Cos(posAngle), RadiusZ * Mathf.Sin(posAngle));
            position += origin;
            if (i > 0)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(position, lastPosition);
            }
            lastPosition = position;

            if (i == 0 || i == res - 1)
            {
                Gizmos.color = Color.green;
                float rotXAngle = Mathf.Lerp(RotationXMinAngle, RotationXMaxAngle, ratio);
                Quaternion q = Quaternion.Euler(rotXAngle, 0, 0);
                Gizmos.DrawLine(lastPosition, lastPosition + q * Vector3.forward);
            }
        }
    }
}
