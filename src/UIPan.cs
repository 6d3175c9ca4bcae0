/*
 * Slides a UI element along offsetVector at Speed units per second from a recorded start, jumping
 * back once the offset passes ResetOffset.
 */
using UnityEngine;

public class UIPan : MonoBehaviour
{
    public RectTransform MyRectTransform;

    public float Speed = 5f;
    public Vector3 offsetVector = Vector3.right;
    public float AccumulatedOffset = 0;

    public float ResetOffset = 1000;

    private Vector3 initialPosition;

    /// <summary>
    /// Runs when the component is added or reset in the editor, recording the start position.
    /// </summary>
    void Reset()
    {
        MyRectTransform = GetComponent<RectTransform>();
        initialPosition = MyRectTransform.anchoredPosition3D;
    }

    void Update()
    {
        AccumulatedOffset += Time.deltaTime*Speed;
        MyRectTransform.anchoredPosition3D = initialPosition + offsetVector*AccumulatedOffset;

        // With Speed 5 and ResetOffset 1000, the element jumps back after about 200 seconds.
        if (AccumulatedOffset > ResetOffset)
        {
            AccumulatedOffset = 0;
        }
    }
}
